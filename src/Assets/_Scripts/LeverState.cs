public enum LeverState
{
	NEUTRAL,
	LEFT,
	RIGHT
}
