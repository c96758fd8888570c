/*
 * Shows one level's entry in a list: two laurel sprites rate the player's best deaths and best
 * time against the level's gold and silver targets, and the picture is dimmed to half alpha when
 * the level is locked.
 */
using UnityEngine;

public class LevelView : MonoBehaviour
{
	[SerializeField]
	private UISprite deathsLaur;
	[SerializeField]
	private UISprite timeLaur;
	[SerializeField]
	private UISprite picture;
	
	
	
	private Level data;
	
	private static string emptyLaurSpriteName = "LaurTransparent";
	private static string halfLaurSpriteName = "LaurHalfTransparent";
	private static string fulllaurSpriteName = "Laur";
	
	public void SetLevel(Level _data)
	{
		// A negative best means no record and shows the empty laurel. Otherwise, at or under gold
		// shows full and at or under silver shows half. Example: gold 2, silver 5 and best 4 give
		// half.
		if(_data.PlayerBest.targetDeaths >= 0 && _data.PlayerBest.targetDeaths <= _data.GoldTarget.targetDeaths)
		{
			deathsLaur.spriteName = fulllaurSpriteName;
		}
		else if(_data.PlayerBest.targetDeaths >= 0 && _data.PlayerBest.targetDeaths <= _data.SilverTarget.targetDeaths)
		{
			deathsLaur.spriteName = halfLaurSpriteName;
		}
		else
		{
			deathsLaur.spriteName = emptyLaurSpriteName;
		}
		
		if(_data.PlayerBest.targetSeconds >= 0 && _data.PlayerBest.targetSeconds <= _data.GoldTarget.targetSeconds)
		{
			timeLaur.spriteName = fulllaurSpriteName;
		}
		else if(_data.PlayerBest.targetSeconds >= 0 &&_data.PlayerBest.targetSeconds <= _data.SilverTarget.targetSeconds)
		{
			timeLaur.spriteName = halfLaurSpriteName;
		}
		else
		{
			timeLaur.spriteName = emptyLaurSpriteName;
		}
		
		if(!_data.Unlocked)
		{
			picture.alpha = 0.5f;
		}
		else
		{
			picture.alpha = 1.0f;
		}
	}
}
