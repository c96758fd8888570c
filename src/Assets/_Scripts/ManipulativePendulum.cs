/*
 * A pendulum whose bob the player can push along its line to change its length, and which hands a
 * swing to the linked ExtendedPendulum when struck sideways. While not swinging, FixedUpdate caps
 * the bob's speed and clamps its local height between minLength and maxLength. The bob moves only
 * while the player touches it and the root is unrotated, and the line is resized to reach it. A
 * hit from the NOT_PICKABLE layer, or a mainly horizontal hit harder than minPushForce, asks the
 * pendulum set to run with the hit's x direction. StartPendulum and StopPendulum pin and release
 * the bob around that swing.
 */
using UnityEngine;

public class ManipulativePendulum : Activator, IRestoreable
{
	#region members
	[SerializeField]
	private Transform sphere;

	[SerializeField]
	private Transform line;

	[SerializeField]
	private Transform root;
	
	/// <summary>
	/// Set on player contact and cleared when the player leaves; while false the bob cannot move.
	/// </summary>
	public bool isColliding;
	
	/// <summary>
	/// Bob position captured when a swing starts and held for its whole duration.
	/// </summary>
	private Vector3 localPos = Vector3.zero;

	[SerializeField]
	public ExtendedPendulum attachedPendulum;

	[SerializeField]
	public NewtonPendulumSet pendulumSet;

	#region sizeStuff
	[SerializeField]
	private float minLength = 3.0f;
	[SerializeField]
	private float maxLength = 10.0f;

	[SerializeField]
	private float maxPushVelocity = 0.1f;

	[SerializeField]
	private float minPushForce = 10.0f;
	#endregion

	/// <summary>
	/// True while the attached pendulum swings; FixedUpdate then only pins the bob.
	/// </summary>
	public bool activated;
	public ExtendedPendulum Pendulum
	{
		get{return attachedPendulum;}
	}

	private void FixedUpdate()
	{
		if(activated)
		{
			sphere.localPosition = localPos;
			return;
		}


		if(sphere.rigidbody.velocity.magnitude > maxPushVelocity)
		{


			// The adjust sound plays only if it is not already playing and at least 0.5 s have
			// passed since the last deactivation.
			if (!AdjustAudio.isPlaying && !activated && timeDeactivation + 0.5f < Time.time)
			{
				AdjustAudio.Play();
			}
			// Keeps the direction but caps the speed at maxPushVelocity.
			sphere.rigidbody.velocity = sphere.rigidbody.velocity.normalized * maxPushVelocity;
		}

		// Hitting either limit stops the bob and snaps it there, so a y of 11 with maxLength 10
		// becomes 10.
		if(sphere.localPosition.y > maxLength)
		{
			sphere.rigidbody.velocity = Vector3.zero;
			sphere.localPosition = new Vector3(0, maxLength, 0);
		}
		else if(sphere.localPosition.y < minLength)
		{
			sphere.rigidbody.velocity = Vector3.zero;
			sphere.localPosition = new Vector3(0, minLength, 0);
		}

		// root.rotation.z is the quaternion component, nonzero once the root is turned about z.
		if(!isColliding || root.rotation.z != 0)
		{
			sphere.rigidbody.velocity = Vector3.zero;
		}
		
		// Only the local y is kept, so the bob slides along the line.
		sphere.transform.localPosition = new Vector3(0, sphere.transform.localPosition.y, 0);
		
		// The line is scaled by the negated bob height and centred halfway to it.
		line.transform.localScale = new Vector3(0.5f, -sphere.localPosition.y, 0.5f);
		line.transform.localPosition = new Vector3(0, sphere.localPosition.y / 2, 2);
	}

	private void OnCollisionExit(Collision _collision)
	{
		if(_collision.gameObject.layer == LayersDefined.PLAYER)
		{
			isColliding = false;
		}
	}
	
	public void StartPendulum(float _angle, float _dir)
	{
		activated = true;
		localPos = sphere.localPosition;
		attachedPendulum.SetPropertiesAndActivate(_angle, _dir);
	}
	
	public void StopPendulum()
	{
		activated = false;
		timeDeactivation = Time.time;
		attachedPendulum.StopInMiddle();
	}
	
	private void OnCollisionEnter(Collision _collision)
	{	
		if(_collision.gameObject.layer == LayersDefined.PLAYER)
		{
			isColliding = true;

		}
		else if(_collision.gameObject.layer == LayersDefined.NOT_PICKABLE)
		{
			Vector3 _dir = (sphere.position - _collision.transform.position).normalized;
			
			// Drops the vertical part so only the horizontal push direction is passed on.
			_dir.y = 0;
			
			_dir = _dir.normalized;
			
			pendulumSet.Run(this, _dir.x, true);
			
			if(!audio.isPlaying)
			{
				audio.Play();
			}

			return;
		}

		Vector3 _direction = (sphere.position - _collision.transform.position).normalized;
		
		// Only hits more horizontal than vertical count; the rest are ignored.
		if(Mathf.Abs(_direction.x) > Mathf.Abs(_direction.y))
		{
			_direction.y = 0;


			_direction = _direction.normalized;
			

		}
		else
			return;
		
		if(_collision.relativeVelocity.magnitude > minPushForce)
		{
			if(!audio.isPlaying)
			{
				audio.Play();
			}
			
			pendulumSet.Run(this, _direction.x, false);
			
		}
		else
		{
			Debug.Log("Not enough force");
		}
		
	}
	#endregion

	#region extern methods
	// Activation methods
	public override void Activate ()
	{
		base.Activate ();
		enabled = true;
	}
	
	public override void Deactivate ()
	{
		// Freezes this object's own rigidbody before the base deactivation.
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		

		base.Deactivate();
		enabled = false;
	}
	
	public override void UnableToActivate () {}
	public override void Revert () {}


	void Start()
	{
		RestoreManager.Instance.AddComponent(this);
		enabled = false;
	}

	public override void Restore ()
	{
		base.Restore ();
		enabled = false;
	}
	#endregion

	/// <summary>
	/// Time of the last stop, written here and by ExtendedPendulum; it drives the 0.5 s sound
	/// delay.
	/// </summary>
	public float timeDeactivation;

	[SerializeField]
	private AudioSource AdjustAudio;
}
