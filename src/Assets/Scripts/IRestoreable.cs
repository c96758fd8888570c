public interface IRestoreable
{
	void Restore();
}
