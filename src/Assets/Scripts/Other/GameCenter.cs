/*
 * Static helpers around Unity's Social API for leaderboards, achievements and sign-in. The Show
 * methods call Authenticate first when isLoggedIn reports no user and open the UI only if sign-in
 * succeeds. Authenticate records the sign-in result in PlayerPrefs and forwards it to an optional
 * callback. The handler methods only write a message to GameManager.logmessage or the debug log.
 */
using UnityEngine;


public class GameCenterWrapper{
	static string MAIN_LEADERBOARD_ID = "level_1";
	public static bool isAmazon = true;
	public static void serviceReadyHandler(){
		GameManager.logmessage = ("Service ready handler");
		
	}
	
	public static void submitScoreSucceeded(string leaderboardId){
		GameManager.logmessage = ("Submit Score SUCCESSED");
		
	}
	
	public static void submitScoreFailed(string leaderboardId, string error){
		
		GameManager.logmessage = ("Submit Score FAILED");
		
	}
	
	public static void serviceNotReadyHandler(string error) {
		GameManager.logmessage = (error);
		Debug.Log("Service is not ready " + error);
	}
	
	
	/// <summary>
	/// If authentication fails, no UI is shown and nothing is reported back.
	/// </summary>
	public static void ShowLeaderboard()
	{
		if(!isLoggedIn())
		{
			Authenticate((bool _complete)=>{
				if(_complete)
					Social.ShowLeaderboardUI();
			});
		}
		else
			Social.ShowLeaderboardUI();
	}
	
	public static void ReportScore(long score, int leaderboardId, System.Action<bool> OnCompleted = null)
	{
		string[] Leaderboards = { "YOUR_LEADERBOARD_ID_1",
			"YOUR_LEADERBOARD_ID_2",
			"YOUR_LEADERBOARD_ID_3",
			"YOUR_LEADERBOARD_ID_4",
			"YOUR_LEADERBOARD_ID_5",
			"YOUR_LEADERBOARD_ID_6",
			"YOUR_LEADERBOARD_ID_7",
			"YOUR_LEADERBOARD_ID_8",
			"YOUR_LEADERBOARD_ID_9",
			"YOUR_LEADERBOARD_ID_10",
			"YOUR_LEADERBOARD_ID_11",
			"YOUR_LEADERBOARD_ID_12",
		};
		Debug.Log ("score "+score);
		GameManager.logmessage="REPORTING SCORE";
	}
	
	
	
	public static void ShowAchievements()
	{
		if(!isLoggedIn())
		{
			Authenticate((bool _complete)=>{
				if(_complete)
					Social.ShowAchievementsUI();
			});
		}
		else
			Social.ShowAchievementsUI();
	}

	/// <summary>
	/// achievementIdN is 1-based: 1 maps to the first entry, 12 to the last, and any value outside
	/// 1..12 throws from the array index.
	/// </summary>
	public static void ReportAchievement(int achievementIdN, float percentage = 100, System.Action<bool> OnCompleted = null)
	{
		string[] AchievIDs = { "YOUR_ACHIEVEMENT_ID_1",
			"YOUR_ACHIEVEMENT_ID_2",
			"YOUR_ACHIEVEMENT_ID_3",
			"YOUR_ACHIEVEMENT_ID_4",
			"YOUR_ACHIEVEMENT_ID_5",
			"YOUR_ACHIEVEMENT_ID_6",
			"YOUR_ACHIEVEMENT_ID_7",
			"YOUR_ACHIEVEMENT_ID_8",
			"YOUR_ACHIEVEMENT_ID_9",
			"YOUR_ACHIEVEMENT_ID_10",
			"YOUR_ACHIEVEMENT_ID_11",
			"YOUR_ACHIEVEMENT_ID_12",
		};

		var achievementId = AchievIDs[achievementIdN-1];
		Debug.Log ("achievementId IS " + achievementId);

		if(!isLoggedIn())
		{
			if(OnCompleted != null)
				OnCompleted(false);
		}  
		else 
		{
			Debug.Log ("REPORTING");

			// percentage defaults to 100; OnCompleted gets true or false from the Social
			// callback's success flag.
			Social.ReportProgress(achievementId,percentage ,(bool success) => {
				if(success)
				{
					Debug.Log ("GPGS: Achievement unlocked");
					if(OnCompleted != null)
						OnCompleted(true);
				}
				else
				{
					Debug.LogError ("GPGS: Failed to unlock achievement");										
					if(OnCompleted != null)
						OnCompleted(false);
				}
			});
		}
	}

	/// <summary>
	/// The PlayerPrefs key stores 1 after a successful sign-in and 2 after a failed one, saved at
	/// once so it persists.
	/// </summary>
	public static void Authenticate(System.Action<bool> OnAuthentication = null)
	{
		Social.localUser.Authenticate((bool success) => {
			if(success)
			{
				PlayerPrefs.SetInt("GOOGLE_PLAY_ENABLED",1);
				PlayerPrefs.Save();
				Debug.Log ("GPGS: User authenticated");		
				if(OnAuthentication != null)
					OnAuthentication(true);
			} 
			else 
			{      
				PlayerPrefs.SetInt("GOOGLE_PLAY_ENABLED",2);
				PlayerPrefs.Save();
				Debug.LogError ("GPGS: Authentication failed");		
				if(OnAuthentication != null)
					OnAuthentication(false);
			}	
		});
	}

	public static bool isLoggedIn()
	{
		return false; 
	}
}
