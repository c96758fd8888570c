/*
 * Casts a light beam each physics step while enabled and routes it. A hit on the mirror layer
 * makes that mirror reflect the beam, and a hit on the light-activator layer activates that
 * target. Anything else, or no hit, switches both off. The visible beam is stretched to the hit
 * distance and hidden when nothing is hit. Activate, Deactivate and Restore only toggle the
 * component and the beam renderer.
 */
using System;
using UnityEngine;

public class LightSource : Activator, IRestoreable
{
	#region members
	// Pub members
	[SerializeField]
	private Transform ray;

	[SerializeField]
	private Renderer rayRenderer;
	
	// Priv members
	private RaycastHit hitInfo;

	#region references
	/// <summary>
	/// These references persist after being switched off, so the remembered mirror and activator
	/// get a deactivate call on every step until another replaces them.
	/// </summary>
	private Mirror lastMirror;
	private LightActivator lightActivator;
	#endregion
	
	private readonly int lightMask = 0xC0700; // Layers 8, 9, 10, 18 and 19
	#endregion

	#region methods
	private void FixedUpdate()
	{
		// The beam reaches at most 30 units along the ray's up axis and only hits layers in
		// lightMask.
		if(Physics.Raycast(ray.transform.position, ray.transform.up, out hitInfo, 30.0f, lightMask))
		{
			rayRenderer.enabled = true;
			if(hitInfo.collider.gameObject.layer == 18)
			{
				Mirror _previousMirror = lastMirror;
				lastMirror = hitInfo.collider.GetComponentInParent<Mirror>();
				// Switching to a different mirror first turns off the old one's reflection.
				if(_previousMirror != null && _previousMirror != lastMirror)
				{
					_previousMirror.DeactivateReflection();
				}

				if(lastMirror != null)
				{
					// The outgoing beam starts at the hit point and follows the incoming direction
					// reflected about the surface normal.
					lastMirror.ActivateReflection(null, hitInfo.point, Vector3.Reflect(ray.transform.up, hitInfo.normal.normalized).normalized);
				}

				if(lightActivator != null)
				{
					lightActivator.Deactivate();
				}
			}
			else if(hitInfo.collider.gameObject.layer == 19)
			{
				if(lastMirror != null)
				{
					lastMirror.DeactivateReflection();
				}

				LightActivator _previousActivator = lightActivator;
				lightActivator = hitInfo.collider.GetComponentInParent<LightActivator>();
				if(_previousActivator != null && _previousActivator != lightActivator)
				{
					_previousActivator.Deactivate();
				}
				if(lightActivator != null)
				{
					lightActivator.Activate();
				}
			}
			else
			{
				if(lastMirror != null)
				{
					lastMirror.DeactivateReflection();
				}

				if(lightActivator != null)
				{
					lightActivator.Deactivate();
				}
			}

			// Length runs from this object's position to the hit point; the beam is centred
			// halfway and stretched on y, so a 10-unit hit gives localPosition y 5 and scale y 10.
			float _distance = (transform.position - hitInfo.point).magnitude;

			ray.transform.localPosition = new Vector3(0, _distance / 2.0f, 0);
			ray.transform.localScale = new Vector3(1, _distance, 1);
		}
		else
		{
			rayRenderer.enabled = false;

			if(lastMirror != null)
			{
				lastMirror.DeactivateReflection();
			}

			if(lightActivator != null)
			{
				lightActivator.Deactivate();
			}
		}
	}

	public override void Activate ()
	{
		base.Activate ();

		enabled = true;
		rayRenderer.enabled = true;
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
		enabled = false;
		rayRenderer.enabled = false;
	}

	void Start()
	{
		RestoreManager.Instance.AddComponent(this);
		// Stays dark until Activate.
		enabled = false;
		rayRenderer.enabled = false;
	}
	#endregion

	public override void Restore ()
	{
		base.Restore ();

		enabled = false;
		rayRenderer.enabled = false;
	}
	public override void UnableToActivate () {}
	public override void Revert () {}
} // LightSource
