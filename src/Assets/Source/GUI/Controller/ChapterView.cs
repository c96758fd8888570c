/*
 * Drives the chapter menu. SetData fills one LevelView per level and picks the starting level,
 * then Update reads the scroll position every frame to track the level in view, updating the dots,
 * the play button state and a background colour fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChapterView : MonoBehaviour 
{
	[SerializeField]
	List<LevelView> levels;
	[SerializeField]
	List<UISprite> dots;
	[SerializeField]
	UIScrollView scrollView;
	[SerializeField]
	Collider playButtonCollider;
	[SerializeField]
	UISprite playButtonSprite;
	[SerializeField]
	UISprite mainBackground;
	[SerializeField]
	AudioClip chapterSwitchSound;

	public int CurrentLevel
	{
		get
		{
			return currentLevel;
		}
	}

	int currentLevel = 0;
	/// <summary>
	/// Highest unlocked index; levels above it get a disabled, half-transparent play button.
	/// </summary>
	int bestUnlocked = 0;

	LevelsData data;

	public void SetData(LevelsData _data, int showLevel = 0, bool justbegan = false)
	{
		if(GameManager.Instance.IsTrial == true)
		{
			for(int i = GameManager.Instance.MaxLevelsForTrial; i < levels.Count; i++)
				Destroy(levels[i].gameObject);
			levels.RemoveRange(GameManager.Instance.MaxLevelsForTrial, levels.Count - GameManager.Instance.MaxLevelsForTrial);
			
			for(int i = GameManager.Instance.MaxLevelsForTrial; i < dots.Count; i++)
				Destroy(dots[i].gameObject);
			dots.RemoveRange(GameManager.Instance.MaxLevelsForTrial, dots.Count - GameManager.Instance.MaxLevelsForTrial);
			
			// Recentres the remaining dots: with 5 dots the row's parent moves to x = -2 * 50 =
			// -100.
			dots[0].transform.parent.localPosition = new Vector3(-Mathf.FloorToInt(dots.Count / 2) * 50, -270, 0);
		}

		currentLevel = showLevel;
		data = _data;
		bestUnlocked = _data.GetBestUnlockedLevel();
		Debug.Log("Best unlocked: " + bestUnlocked);
		// A fresh start always shows the best unlocked level; otherwise a requested level beyond
		// it is pulled back to it.
		if(currentLevel > bestUnlocked || justbegan == true)
			currentLevel = bestUnlocked;


		if(currentLevel >= levels.Count)
			currentLevel = Mathf.Clamp(currentLevel, 0, levels.Count - 1);
		if(bestUnlocked >= levels.Count)
			bestUnlocked = Mathf.Clamp(bestUnlocked, 0, levels.Count - 1);

		
		for(int i = 0; i < levels.Count; i++)
			levels[i].SetLevel(_data.GetLevel(i));
		
		dots[currentLevel].color = Color.white;

		StartCoroutine(LerpBackgroundColor(data.GetLevel(currentLevel).BackgroundColor));

		levels[currentLevel].SendMessage("OnClick");
	}

	void Update()
	{
		// Maps scroll offset to an index: x = -500 gives Floor(-700) / 600 ≈ -1.17, absolute value
		// 1.17, cast to level 1.
		int _tempLevel = (int)Mathf.Abs(Mathf.Floor(scrollView.transform.localPosition.x - 200) / 600);
		if(_tempLevel != currentLevel)
		{
			// No switch sound is played in the first two seconds after startup.
			if(Time.realtimeSinceStartup > 2)
				NGUITools.PlaySound(chapterSwitchSound, GameManager.Instance.Volume);
			currentLevel = _tempLevel;
			
			if(currentLevel <= bestUnlocked)
				SetUnlocked();
			else
				SetLocked();
			
			for(int i = 0; i < dots.Count; i++)
			{
				if(currentLevel == i)
					dots[i].color = Color.white;
				else
					dots[i].color = new Color(1, 1, 1, 0.5f);
			}
			// Stops any fade still running, so two fades do not fight over the background colour.
			StopAllCoroutines();
			if(data.GetLevel(currentLevel) != null)
				StartCoroutine(LerpBackgroundColor(data.GetLevel(currentLevel).BackgroundColor));
		}
	}

	IEnumerator LerpBackgroundColor(Color _target)
	{
		Color _current = mainBackground.color;
		float timer = 0;

		while(timer <= 1)
		{
			mainBackground.color = Color.Lerp(_current, _target, timer);

			// timer rises by twice the frame time, so the fade lasts about half a second.
			timer += Time.deltaTime * 2f;
			yield return null;
		}

		mainBackground.color = _target;
	}

	void SetUnlocked()
	{
		playButtonCollider.enabled = true;
		playButtonSprite.alpha = 1f;
	}
	void SetLocked()
	{
		playButtonCollider.enabled = false;
		playButtonSprite.alpha = 0.5f;
	}
}
