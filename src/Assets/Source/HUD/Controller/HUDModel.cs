/*
 * Holds the current HUD screen, takes change requests from HUDView, and raises OnScreenChanged
 * only when the screen actually changes, so repeated requests for the current screen do nothing.
 */
using System;
using UnityEngine;

public class HUDModel : MonoBehaviour
{

	#region Components
	HUDView view;
	#endregion

	#region Variables
	HUDScreen currentScreen;
	#endregion

	#region - Events -
	public event Action<HUDScreen> OnScreenChanged;
	#endregion

	public HUDScreen CurrentScreen 
	{
		get { return currentScreen; }
		set {
			if(currentScreen != value)
			{
				currentScreen = value;
				NotifyScreenChanged();
			}
		}
	}

	#region MonoActions
	void Awake()
	{
		view = GetComponent<HUDView>();
	}

	void OnEnable()
	{
		// Subscribes on enable and unsubscribes on disable, so a disabled model ignores the view's
		// requests; view comes from Awake, which runs first.
		view.OnScreenChangeRequest += HandleOnScreenChangeRequest;
	}
	
	void OnDisable()
	{
		view.OnScreenChangeRequest -= HandleOnScreenChangeRequest;
	}
	#endregion

	#region View Callbacks
	void HandleOnScreenChangeRequest (HUDScreen obj)
	{
		this.CurrentScreen = obj;
	}
	#endregion

	#region Notify others
	void NotifyScreenChanged ()
	{
		if(OnScreenChanged != null)
			OnScreenChanged(currentScreen);
	}
	#endregion
}
