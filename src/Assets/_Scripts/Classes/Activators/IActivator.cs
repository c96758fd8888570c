public interface IActivator
{
    void Activate();
    void UnableToActivate();
    void Deactivate();
    void Revert();
}
