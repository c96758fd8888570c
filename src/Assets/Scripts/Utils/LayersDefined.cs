/// <summary>
/// The game's physics layers (8, 9 and 10 block the light; 18 is a mirror, 19 a light activator).
/// </summary>
public static class LayersDefined
{
	public const int PLAYER = 8;
	public const int COLLISION = 9;
	public const int NOT_PICKABLE = 10;
}
