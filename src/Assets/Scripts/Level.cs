/*
 * Describes one level's designer-set targets and background colour, and keeps its unlock flag and
 * best score in PlayerPrefs under keys built from the level's index. SetId must run before
 * Unlocked or PlayerBest are used, because it fixes that key prefix and loads the stored best.
 */
using UnityEngine;

/// <summary>
/// Pairs a time and a death count, used both for the silver and gold targets and for the player's
/// best result.
/// </summary>
[System.Serializable]
public class LevelScore
{
	public float targetSeconds;
	public int targetDeaths;
}

[System.Serializable]
public class Level
{
	[SerializeField] private string levelName;
	[SerializeField] private LevelScore silverTarget;
	[SerializeField] private LevelScore goldTarget;
	[SerializeField] private Color backgroundColor;

	/// <summary>
	/// Loaded in SetId; -1 in a field means no result has been stored yet.
	/// </summary>
	LevelScore playerBest;

	int id;

	public int ID
	{
		get { return id; }
	}

	public Color BackgroundColor
	{
		get { return backgroundColor; }
	}

	public string LevelName
	{
		get
		{
			return levelName;
		}
	}
	public LevelScore GoldTarget
	{
		get
		{
			return goldTarget;
		}
	}
	public LevelScore SilverTarget
	{
		get
		{
			return silverTarget;
		}
	}
	public bool Unlocked
	{
		get
		{
			// Stored as 0 or 1 under "L_<id>_UNLOCKED"; a missing key reads as locked.
			return PlayerPrefs.GetInt("L_" + id + "_UNLOCKED", 0) == 0 ? false : true;
		}
		set
		{
			PlayerPrefs.SetInt("L_" + id + "_UNLOCKED", value == true ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public LevelScore PlayerBest
	{
		get
		{
			return playerBest;
		}
		set
		{
			// Each field keeps its own minimum: a best of {3 deaths, 40 s} and a new result of {5
			// deaths, 30 s} give {3 deaths, 30 s}.
			if(value.targetDeaths < playerBest.targetDeaths || playerBest.targetDeaths < 0)
				playerBest.targetDeaths = value.targetDeaths;
			if(value.targetSeconds < playerBest.targetSeconds || playerBest.targetSeconds < 0f)
				playerBest.targetSeconds = value.targetSeconds;

			PlayerPrefs.SetInt("L_" + id + "_D", playerBest.targetDeaths);
			PlayerPrefs.SetFloat("L_" + id + "_T", playerBest.targetSeconds);

			Debug.Log("Saving score: " + value.targetDeaths + ", " + value.targetSeconds + " LVL: " + id);
			PlayerPrefs.Save();
		}
	}

	public void SetId(int _id)
	{
		this.id = _id;

		// The first level is always unlocked, and that is written to PlayerPrefs at once.
		if(id == 0)
			Unlocked = true;

		playerBest = new LevelScore();
		playerBest.targetDeaths = PlayerPrefs.GetInt("L_" + id + "_D", -1);
		playerBest.targetSeconds = PlayerPrefs.GetFloat("L_" + id + "_T", -1f);

	}
}
