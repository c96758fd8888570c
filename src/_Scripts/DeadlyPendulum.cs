/*
 * Lowers a pendulum model in equal steps until a set of buttons are all pressed, then fires its
 * activators and freezes. Initialize splits dropOffset into dropSteps step lengths. Update
 * alternates a wait of delayBetweenDrops seconds with a linear move of one step over dropTime
 * seconds, writes the length to the model's local y and checks the buttons every frame. Restore
 * zeroes the progress and clears the activated flag.
 */
using System;
using UnityEngine;

public class DeadlyPendulum : Activator, IRestoreable
{
	#region variables
	// Reference variables

	[SerializeField]
	private float dropOffset;

	/// <summary>
	/// Length of one step: dropOffset 6 with 3 steps gives 2 per step.
	/// </summary>
	private float dropLength;

	[SerializeField]
	private int dropSteps = 3;

	[SerializeField]
	private float delayBetweenDrops = 4;

	[SerializeField]
	private float dropTime = 2;

	/// <summary>
	/// Steps finished so far; no new drop starts once it reaches dropSteps.
	/// </summary>
	private float currentStep;

	[SerializeField]
	private AudioClip dropSound;

	[SerializeField]
	private Pendulum mainPendulum;

	[SerializeField]
	private Transform model;

	private float timer;

	private float currentLength;
	private float previousLength;

	private bool dropping;

	[SerializeField]
	private EaseType easingType;

	private Easer easer;

	[SerializeField]
	private AButton[] requiredActiveButtons;

	[SerializeField]
	private Activator[] toActivate;

	/// <summary>
	/// Set once all required buttons are active; Update then returns at once, so the model stays
	/// where it is.
	/// </summary>
	private bool activated;

	#endregion
	
	#region methods
	// Activation methods
	private void Update()
	{
		if(activated)
			return;

		timer+=Time.deltaTime;

		if(!dropping)
		{
			// A drop starts only after the wait and while steps remain; its start length is kept
			// for the blend.
			if(timer >= delayBetweenDrops && currentStep < dropSteps)
			{
				dropping = true;
				timer = 0;
				previousLength = currentLength;
				gameObject.PlaySound(dropSound, false, 1f);
			}
		}
		else
		{
			// The blend clamps at 1; with dropTime 2, the model is halfway through the step after
			// 1 s.
			currentLength = Mathf.Lerp(previousLength, previousLength + dropLength, timer / dropTime);

			if(timer >= dropTime)
			{
				dropping = false;
				currentStep++;
				timer = 0;
			}
		}

		model.localPosition = new Vector3(0, currentLength, 0);


		if(!activated)
		{
			// Any inactive button ends this frame's check; an empty list fires the activators on
			// the first Update.
			for (int _i = 0; _i < requiredActiveButtons.Length; _i++)
			{
				if(!requiredActiveButtons[_i].IsActivated)
				{
					return;
				}
			}

			activated = true;

			for(int _i = 0; _i < toActivate.Length; _i++)
			{
				toActivate[_i].Activate();
			}
		}
	}

	protected override void Initialize ()
	{
		base.Initialize ();

		easer = Ease.FromType(easingType);

		// A dropSteps of 0 gives an infinite or NaN step, but no drop starts because currentStep <
		// 0 never holds.
		dropLength = dropOffset / dropSteps;
	}

	#endregion
	
	#region extern methods
	// Activation methods
	public override void UnableToActivate () {}
	public override void Activate ()
	{
		Debug.Log("DAVAJ!");
		// Enables the component so Update runs.
		enabled = true;
		base.Activate ();
	}
	public override void Revert () {}

	void Start()
	{
		RestoreManager.Instance.AddComponent(this);
	}

	public override void Restore ()
	{
		base.Restore ();

		// The enabled flag is not changed here.
		timer = 0;
		currentStep = 0;
		currentLength = 0;
		previousLength = 0;
		dropping = false;

		activated = false;
	}
	#endregion
} // DeadlyPendulum
