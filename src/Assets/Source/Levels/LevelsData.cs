/*
 * Holds the level list, gives each Level its index in Initialize, and answers lookups by index or
 * by name; saving a best score also unlocks the next level.
 */
using UnityEngine;

public class LevelsData : MonoBehaviour 
{
	[SerializeField]
	Level[] levels;

	int bestLevel;

	public int MaxLevels
	{
		get
		{
			return levels.Length;
		}
	}

	public void Initialize()
	{
		for(int i = 0; i < levels.Length; i++)
		{
			levels[i].SetId(i);
		}
	}

	public int GetBestUnlockedLevel()
	{
		for(int i = 0; i < levels.Length; i++)
		{
			// Returns the index just before the first locked level; reaching the end of the loop
			// means every level is unlocked.
			if(levels[i].Unlocked == false)
				return i - 1;
		}
		if(levels[levels.Length - 1].Unlocked == true)
			return levels.Length - 1;
		return 0;
	}
	
	public int GetSceneIndex(string _name)
	{
		for(int i = 0; i < levels.Length; i++)
		{
			if(levels[i].LevelName == _name)
				return i;
		}
		return -1;
	}

	public Level GetLevel(int _i)
	{
		// An index past the end gives null instead of throwing.
		if(levels.Length > _i)
			return levels[_i];
		return null;
	}

	public string GetLevelName(int _level)
	{
		return levels[_level].LevelName;
	}

	public LevelScore GetPlayerBest(int _level)
	{
		return levels[_level].PlayerBest;
	}

	public void SetPlayerBest(int _level, LevelScore _score)
	{
		levels[_level].PlayerBest = _score;
		// Finishing the last level unlocks nothing further.
		if(_level+1 < levels.Length)
			levels[_level+1].Unlocked = true;
	}
}
