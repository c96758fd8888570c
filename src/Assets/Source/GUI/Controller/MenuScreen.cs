public enum MenuScreen
{
	NONE,
	MAIN,
	SETTINGS,
	CREDITS,
	CHAPTERS
}
