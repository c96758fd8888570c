/*
 * Shows a tutorial yes/no popup and returns the player's choice through a callback, using the same
 * pattern as the quit popup. Awake must set the static instance before ShowTutorialQuestion or
 * Hide is called. The handler stored on show is called once, with true from Accept or false from
 * Cancel, and is then cleared by Hide.
 */
using System;
using UnityEngine;

public class TutorialPopup : MonoBehaviour
{
	private static TutorialPopup instance;
	
	[SerializeField]
	private GameObject mainTween;
	
	private Action<bool>	currentHandler;
	
	
	///-----------------------------------------------------------------------------
	public static void ShowTutorialQuestion( Action<bool> resultHandler )
	{
		if ( resultHandler == null ) 
		{
			return;
		}
		
		instance.currentHandler = resultHandler;
		instance.GetComponent<UIPanel>().enabled = true;
		NGUITools.PlayTweens(instance.mainTween, false, 10);
	}
	
	///-----------------------------------------------------------------------------
	public static void Hide()
	{
		// Clearing the handler first turns any later Accept or Cancel into a no-op until the next
		// ShowTutorialQuestion.
		instance.currentHandler = null;
		instance.GetComponent<UIPanel>().enabled = false;
		NGUITools.PlayTweens(instance.mainTween, false, 9);
	}
	
	///-----------------------------------------------------------------------------
	public void Accept()
	{   
		if ( instance.currentHandler == null ) 
		{
			return;
		}
		
		instance.currentHandler( true );
		Hide();
	}

	///-----------------------------------------------------------------------------
	public void Cancel()
	{
		if ( instance.currentHandler == null ) 
		{
			return;
		}
		
		instance.currentHandler( false );
		Hide();
	}

	///-----------------------------------------------------------------------------
	private void Awake()
	{
		instance = this;
	}
}
