/*
 * Waits for four rotating bird pieces to reach a set pattern, then locks their buttons and fires a
 * list of activators. Update polls the pattern about once per second. isDone makes the result fire
 * only once until Restore clears it.
 */
using UnityEngine;
using System;

public class FourBirdsActivator : Activator
{
    [SerializeField]
    StepRotatorActivatorEgipt[] birds;

    [SerializeField]
    ForceButton[] buttons;    

    float timer;
    bool isDone;

    protected override void Initialize()
    {
        base.Initialize();
        Deactivate();
    }

    public override void Activate()
    {
        enabled = true;
        base.Activate();
    }

    [SerializeField]
    Activator[] toActivate;


    public void Update()
    {
        // Frame time accumulates here, and the timer is zeroed at one second, so the pattern is
        // checked about once a second rather than every frame.
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            timer = 0;
            CheckBirds();
        }
    }


    protected void CheckBirds()
    {
        // The pattern is read from each bird's value: the first and last at 2, the middle two at
        // 0.
        if (!isDone && birds[0].value == 2 && birds[1].value == 0 && birds[2].value == 0 && birds[3].value == 2)
        {
            Debug.Log("GO!");
            isDone = true;
            foreach (var item in buttons)
            {
                item.enabled = false;
            }
			foreach (var item in toActivate)
            {
				item.Activate();
            }
        }
    }

    public override void UnableToActivate()
    {
        //can't unable to activate!
    }

    public override void Revert()
    {
        //can't deactivate
    }

    public override void Deactivate()
    {        
        base.Deactivate();        
    }

    public override void Restore()
    {
        base.Restore();
        // Clearing isDone lets a matching pattern fire the activators again.
        isDone = false;
        Deactivate();
    }
}
