/*
 * Outlives scene changes to drive a level transition. When a scene whose name contains Preloader
 * loads, it frees memory, resets time scale, waits half a second, then loads
 * GameManager.Instance.LevelToLoad asynchronously. It waits until the next scene-load callback
 * sets levelLoaded, frees memory again and destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;

public class Preloader : MonoBehaviour
{
	private bool levelLoaded = false;
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void OnLevelWasLoaded(int _id)
	{
		if(Application.loadedLevelName.Contains("Preloader"))
		{
			StartCoroutine(LoadScene());
		}
		else
		{
			levelLoaded = true;
		}
	}
	
	private IEnumerator LoadScene()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		Time.timeScale = 1;
		yield return new WaitForSeconds(0.5f);	
		yield return Application.LoadLevelAsync(GameManager.Instance.LevelToLoad);
		while(!levelLoaded)
		{
			yield return new WaitForEndOfFrame();
		}
		Resources.UnloadUnusedAssets();
		GC.Collect();
		Destroy(gameObject);
	}
}
