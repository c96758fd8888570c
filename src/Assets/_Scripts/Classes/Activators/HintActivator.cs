/*
 * Shows a hint after a delay. Activate sets a deadline. Once that time passes, Update plays the
 * hint tween, tells the HUD which hint index to show, and moves the hint button to y -46. Revert
 * and Deactivate clear the deadline, hide the hint fully and reset the HUD index to -1.
 */
using UnityEngine;

public class HintActivator : Activator
{
    float timeToActivate;
    bool isActivated;

    [SerializeField]
    GameObject hintButton;

    [SerializeField]
    GameObject hintTween;

    [SerializeField]
    HUDView hudView;

    [SerializeField]
    int hintIndex;

    float waitTime = 90;

    protected override void Initialize()
    {
        base.Initialize();
        Deactivate();
    }

    public override void Activate()
    {
        base.Activate();
        // Initialize calls Deactivate, which zeroes this value, so a first activation at Time.time
        // 10 sets the deadline to 100.
        timeToActivate += Time.time + waitTime;
    }

    public void Update()
    {
        // A value of zero means no hint is pending; isActivated makes the hint appear once per
        // activation.
        if (timeToActivate > 0 && timeToActivate < Time.time && !isActivated)
        {

            isActivated = true;

            NGUITools.PlayTweens(hintTween, false, 10);
            hudView.setCurrentHintIndex(hintIndex);
            hintButton.transform.localPosition = new Vector3(hintButton.transform.localPosition.x, -46, hintButton.transform.localPosition.z);
        }
    }
	
	#region implemented abstract members of Activator
	public override void UnableToActivate ()
	{
	}
	public override void Revert ()
	{
		isActivated = false;
        timeToActivate = 0;
        hudView.hideHintFully();
        hudView.setCurrentHintIndex(-1);
	}
	public override void Deactivate ()
	{
		isActivated = false;
        timeToActivate = 0;
        hudView.hideHintFully();
        hudView.setCurrentHintIndex(-1);
		base.Deactivate ();
	}
    public override void Restore ()
    {
        base.Restore ();
		Deactivate ();
    }
	#endregion
}
