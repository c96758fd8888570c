/*
 * Fills the end-of-level summary from a finished run's score. It shows only that level's share
 * screen, rates deaths and time with laurel sprites against the level's gold and silver targets,
 * prints the run's values, and shows the stored player best only where it beats this run.
 */
using System;
using UnityEngine;

public class SummaryView : MonoBehaviour
{
	[SerializeField]
	private UILabel deathsLabel;
	[SerializeField]
	private UILabel timeLabel;
	
	[SerializeField]
	private UISprite deathsLaurSprite;
	[SerializeField]
	private UISprite timeLaurSprite;
	[SerializeField]
	private UISprite chapterSprite;
	
	[SerializeField]
	private UILabel bestTime;
	[SerializeField]
	private UILabel bestDeaths;

	[SerializeField]
	private GameObject[] FBScreens;

	public int currentLevel;
	
	private static string emptyLaurSpriteName = "LaurTransparent";
	private static string halfLaurSpriteName = "LaurHalfTransparent";
	private static string fulllaurSpriteName = "Laur";

	public void SetSummary(int _level, LevelScore _data)
	{
		currentLevel = _level;
		foreach (GameObject go in FBScreens) {
			go.SetActive(false);
		}
		// _level indexes FBScreens directly, so it must be a valid index into that array.
		FBScreens [_level].SetActive (true);
		Level levelData = GameManager.Instance.LevelsData.GetLevel(_level);
		
		if(_data.targetDeaths <= levelData.GoldTarget.targetDeaths)
		{
			deathsLaurSprite.spriteName = fulllaurSpriteName;
		}
		else if(_data.targetDeaths >= 0 && _data.targetDeaths <= levelData.SilverTarget.targetDeaths)
		{
			deathsLaurSprite.spriteName = halfLaurSpriteName;
		}
		else
		{
			deathsLaurSprite.spriteName = emptyLaurSpriteName;
		}
		
		if(_data.targetSeconds <= levelData.GoldTarget.targetSeconds)
		{
			timeLaurSprite.spriteName = fulllaurSpriteName;
		}
		else if(_data.targetSeconds <= levelData.SilverTarget.targetSeconds)
		{
			timeLaurSprite.spriteName = halfLaurSpriteName;
		}
		else
		{
			timeLaurSprite.spriteName = emptyLaurSpriteName;
		}
		
		deathsLabel.text = _data.targetDeaths.ToString();
		
		
		TimeSpan timeSpan = TimeSpan.FromSeconds(_data.targetSeconds);
		
		// Example: 75.25 seconds gives 1 minute, 15 seconds and 250 milliseconds, shown as
		// 01:15:250.
		timeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
		
		LevelScore playerData = GameManager.Instance.LevelsData.GetPlayerBest(_level);
		
		// A negative stored best means no record. The best line appears only when the record is
		// strictly lower than this run, so it stays empty when this run ties it.
		if(playerData.targetSeconds >= 0 && playerData.targetSeconds < _data.targetSeconds)
		{	
			timeSpan = TimeSpan.FromSeconds(playerData.targetSeconds);
			
			bestTime.text = "Best: " + string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
		}
		else
		{
			bestTime.text = string.Empty;
		}
		
		if(playerData.targetDeaths >= 0 && playerData.targetDeaths < _data.targetDeaths)
		{
			bestDeaths.text = "Best: " + playerData.targetDeaths.ToString();
		}
		else
		{
			bestDeaths.text = string.Empty;
		}

		// Sprite names count from 1 while _level counts from 0, so level 0 uses Chapter1.
		chapterSprite.spriteName = "Chapter" + (_level+1);
	}
}
