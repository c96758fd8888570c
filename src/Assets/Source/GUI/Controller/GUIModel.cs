/*
 * Holds the current menu screen, updates it when the view asks for a change, and raises
 * OnMenuScreenChanged only when the value really changes.
 */
using System;
using UnityEngine;

public class GUIModel : MonoBehaviour
{
	GUIView view;

	MenuScreen currentMenu;
	public MenuScreen CurrentMenu
	{
		get
		{
			return currentMenu;
		}
		set
		{
			// Setting the screen that is already current fires no event.
			if(value != currentMenu)
			{
				currentMenu = value;
				NotifyCurrentMenuChanged();
			}
		}
	}

	public event Action<MenuScreen> OnMenuScreenChanged;

	void Awake()
	{
		view = GetComponent<GUIView>();
	}

	/// <summary>
	/// Subscription follows the enabled state, so a disabled model ignores the view's requests.
	/// </summary>
	void OnEnable()
	{
		view.OnScreenChangeRequest += HandleOnScreenChangeRequest;
	}
	void OnDisable()
	{
		view.OnScreenChangeRequest -= HandleOnScreenChangeRequest;
	}

	void HandleOnScreenChangeRequest(MenuScreen newScreen)
	{
		this.CurrentMenu = newScreen;
	}

	void NotifyCurrentMenuChanged()
	{
		if(OnMenuScreenChanged != null)
			OnMenuScreenChanged(currentMenu);
	}
}
