public enum ActivatorAction
{
	ACTIVATE,
	DEACTIVATE,
	REVERT
}
