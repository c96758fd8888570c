/*
 * When a player enters and Player.canEnterAlarmTrigger allows it, flashes the player model's
 * material from its base colour to alarmColor along animCurve, plays the activation sound and
 * activates. While a flash from this volume is running, further entries here are ignored.
 */
using UnityEngine;
using System.Collections;

public class AlarmTriggerVolume : ATriggerVolume
{
	[SerializeField] private Color alarmColor = Color.red;
    [SerializeField] private AnimationCurve animCurve;
	[SerializeField] private float animationSpeed = 1.0f;
    private bool showingAlarm = false;

    /// <summary>
    /// Static, so it is shared by every alarm volume: the base colour is captured once, on the
    /// first flash, so a flash that starts during another one does not take the tinted colour as
    /// its base.
    /// </summary>
    private static bool colorSet = false;
    private static Color baseColor;

	protected override void TriggerEntered(Collider _collider)
	{
        if (!showingAlarm && _collider.transform.parent != null)
        {
		    Player _player = _collider.transform.parent.GetComponent<Player>();
		    if ((_player != null) && (_player.canEnterAlarmTrigger(gameObject)))
		    {
                showingAlarm = true;
                StartCoroutine(Alarm(_player));
                if (enabled)
                {
                    gameObject.PlaySound(activationSound, loopSound, 1.0f);
                }
                
                Activate();
            }
        }
	}

    private IEnumerator Alarm(Player _player)
    {
        Material _material = _player.Model.renderer.material;

        if (!colorSet)
        {
            baseColor = _material.color;
            colorSet = true;
        }

        float timer = 0;
        while (timer <= 1.0f)
        {
            _material.color = Color.Lerp(baseColor, alarmColor, animCurve.Evaluate(timer));
            // The flash lasts about 1 / animationSpeed seconds, so a speed of 2 gives half a
            // second.
            timer += Time.deltaTime * animationSpeed;
            yield return null;
        }

        _material.color = baseColor;

        showingAlarm = false;
    }
}
