/*
 * Runs a colour-sequence puzzle on the player's look. Activate plays the full sound track once.
 * While the track plays, Update splits the elapsed time into 0.8 second steps and tints every
 * MeshRenderer under the Player with one of seven colours per step, then restores the saved
 * material values. When the track ends, it calls the button's restoreNow once. Separately,
 * playColor with isSingle set feeds checkCounter, which fires toActivate once when steps 0 to 6
 * arrive in order.
 */
using UnityEngine;

public class FullAudioActivator : Activator
{
	

	[SerializeField]
	AudioSource 		fullAudio;

	[SerializeField]
	ForceButton button;


	[SerializeField]
	Activator			toActivate;

	float audioStartTime;

	float timePerSound = 0.8f;

	int lastSound = -1;

	Color originalBoxColorReflection;
	Color originalBoxColorMain;
	Color originalBoxColorShininess;

	MeshRenderer[] meshRenderers;
	Texture reflectionCubemap;

	Color[] boxColors = new Color[7];

	/// <summary>
	/// This is false while the full track runs, so Update detects the end of playback exactly once.
	/// </summary>
	protected bool isActive = true;

	protected override void Initialize()
	{
		base.Initialize();        				
		
		boxColors[0] = new Color(0, 0.5f, 0, 0.5f);
		boxColors[1] = new Color(0, 0, 0.5f, 0.5f);
		boxColors[2] = new Color(1f, 0.9f, 0, 0.5f);
		boxColors[3] = new Color(1, 0, 0.76f, 0.5f);
		boxColors[4] = new Color(1, 1, 1, 0.5f);
		boxColors[5] = new Color(0f, 0.88f, 0.96f, 0.5f);
		boxColors[6] = new Color(1, 0, 0, 0.5f);
		
		Player player = GameObject.FindObjectOfType<Player>();
		meshRenderers = player.gameObject.GetComponentsInChildren<MeshRenderer>();
		
		foreach (var item in meshRenderers)
		{
			originalBoxColorReflection = item.material.GetColor("_ReflectColor");
			originalBoxColorMain = item.material.GetColor("_Color");
			originalBoxColorShininess = item.material.GetColor("_SpecColor");
			reflectionCubemap = item.material.GetTexture("_Cube");
		}		

		Deactivate();
	}

	public override void Activate()
	{		
		if (!fullAudio.isPlaying)
		{
			isActive = false;
			fullAudio.Play();
			audioStartTime = Time.time;
		}
		base.Activate();
	}

	bool isDone;

	/// <summary>
	/// Index of the last correctly matched step in the player's sequence; -1 means nothing has
	/// matched yet.
	/// </summary>
	int counter = -1;

	public void Update()
	{
		if (!fullAudio.isPlaying)
		{			
			if (!isActive)
			{
				Debug.Log("RESTORING NOW!!!");
				lastSound = -1;

				button.restoreNow();
				isActive = true;
			}
		}
		else
		{
			// Example: 2.0 seconds after the start, 2.0 / 0.8 = 2.5, which floors to step 2, the
			// third colour.
			float time = Time.time - audioStartTime;
			float soundId = Mathf.Floor(time / timePerSound);
			
			// lastSound makes each step apply once instead of on every frame of that step.
			if (lastSound != (int) soundId)
			{				

				lastSound = (int)soundId;
				if (soundId < 7)
				{                    
					Debug.Log("NEXT IS " + soundId);
					playColor((int)soundId);
				}
				else
				{                    
					// At step 7 or later the track's sequence is over, so single-play progress is
					// cleared and the saved material values are put back.
					revertCounter();
                    revertColor();
				}
				
			}
		}
	}

    /// <summary>
    /// Tints every player renderer with boxColors[soundId] and drops the reflection cubemap. Only
    /// single plays (isSingle) count toward the sequence, so the full track never advances it.
    /// </summary>
    public void playColor(int soundId, bool isSingle = false)
	{
		foreach (var item in meshRenderers)
		{
			item.material.SetColor("_ReflectColor", boxColors[soundId]);
			item.material.SetColor("_Color", boxColors[soundId]);
			item.material.SetColor("_SpecColor", boxColors[soundId]);
			item.material.SetTexture("_Cube", null);
		}
        if (isSingle)
        {
            checkCounter(soundId);
        }
	}

	public void revertColor()
	{
		foreach (var item in meshRenderers)
		{
			item.material.SetColor("_ReflectColor", originalBoxColorReflection);
			item.material.SetColor("_Color", originalBoxColorMain);
			item.material.SetColor("_SpecColor", originalBoxColorShininess);
			item.material.SetTexture("_Cube", reflectionCubemap);
		}
	}

    public void checkCounter(int soundId)
    {
        //zero always registered
        int diff = counter + 1;

        // Trace: starting at -1, steps 0, 1 and 2 raise the counter to 2. A 5 then resets it to
        // -1. A later 0 always sets it to 0, restarting the sequence.
        if (diff == soundId)
        {
			Debug.Log("INCREASE CNTER");
            counter++;
            // Reaching 6 means all seven steps matched; isDone keeps toActivate from firing a
            // second time.
            if (counter == 6 && !isDone)
            {
                isDone = true;
                toActivate.Activate();
            }
        }
        else
        {
			if (soundId > 0)
			{
				revertCounter();
			}
			if (soundId == 0)
            {
				Debug.Log("ZERO ALWAYS GOOD");
                counter = 0;
            }
        }
    }

    public void revertCounter()
    {
		Debug.Log("REVERT COUNTER");
        counter = -1;
    }

    public override void Revert()
    {
    }

    public override void Deactivate()
    {        
        base.Deactivate();
    }

    public override void Restore()
    {
        base.Restore();
        Deactivate();                   
    }

    public override void UnableToActivate()
    {
    }
}
