public enum SequenceElementType
{
	Rotate
}
