/*
 * Exercises trigger volumes and buttons in small scenes built inside Open, then drives them with
 * Touch, Host.Step and direct velocity or position changes, and asserts on particle playback,
 * object activity, camera targets and transform positions. Zone wraps the repeated setup of a
 * player-only ActivatorsTriggerVolume. Objects created inside the Open callback are captured into
 * locals declared before it so the assertions can reach them afterwards.
 */
using UnityEngine;
using Xunit;

// Trigger volumes and buttons.
public class TriggerButtonTests : LevelTest
{
	/// <summary>
	/// Builds a box volume and sets it to apply one action to the given activators, reacting only
	/// to the player layer; the test relies on that layer filter when a pickup touch has no effect.
	/// </summary>
	static ActivatorsTriggerVolume Zone(string name, ActivatorAction action, params Activator[] activators)
	{
		GameObject zone = Make(name);
		Scenes.Box(zone, true);
		return Add<ActivatorsTriggerVolume>(zone, "activators", activators, "action", action, "activationLayers", Layer(LayersDefined.PLAYER));
	}

	[Fact]
	public void ActivatorsTriggerVolumeActsOnEveryActivatorOnceUntilRestored()
	{
		ParticlesActivator sparks = null;
		ArrowThreeTutorial arrow = null;
		ActivatorsTriggerVolume on = null, off = null, back = null;
		Open(() =>
		{
			sparks = Sparks("Sparks");
			arrow = Add<ArrowThreeTutorial>(sparks.gameObject);
			on = Zone("On", ActivatorAction.ACTIVATE, sparks);
			off = Zone("Off", ActivatorAction.DEACTIVATE, sparks);
			back = Zone("Back", ActivatorAction.REVERT, arrow);
			// The nested Later zone is handed to ActivateNow, so Fireworks must already be playing
			// once Open returns, and the Now object itself must be gone.
			Add<ActivateNow>(Make("Now"), "activatorsTriggerVolume", Zone("Later", ActivatorAction.ACTIVATE, Sparks("Fireworks")));
		});
		Assert.True(GameObject.Find("Fireworks").GetComponent<ParticleSystem>().isPlaying);
		Assert.Null(GameObject.Find("Now"));

		// The pickup is not on the player layer, so this touch must leave the sparks idle.
		Touch(on, PickupController.instance);
		Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);
		Touch(on, Stella);
		Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
		Touch(off, Stella);
		Assert.False(sparks.gameObject.activeSelf);
		// Reverting through the arrow component brings the sparks object back active but not
		// playing.
		Touch(back, Stella);
		Assert.True(sparks.gameObject.activeSelf);
		Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);
		// A second touch of the same ACTIVATE zone does nothing: each zone acts once until
		// RestoreObjects resets it.
		Touch(on, Stella);
		Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);

		RestoreManager.Instance.RestoreObjects();
		Touch(on, Stella);
		Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void AlarmMakesThePlayerFlashOncePerLife()
	{
		// The curve rises from 0 to 1 at half a second and falls back to 0 at one second, so the
		// flash peaks at 0.5 s and is over by 1.1 s.
		AlarmTriggerVolume alarm = null;
		Open(() =>
		{
			GameObject volume = Make("Alarm");
			Scenes.Box(volume, true);
			alarm = Add<AlarmTriggerVolume>(volume, "activationLayers", Layer(LayersDefined.PLAYER),
				"animCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
		});
		Material material = player.Model.GetComponent<MeshRenderer>().material;
		Touch(alarm, Stella);
		Host.Step(0.5f);
		// At the curve's peak the green channel is close to 0, within one decimal place.
		Assert.Equal(0, material.color.g, 1);
		Host.Step(0.6f);
		Assert.Equal(Color.white, material.color);
		// A second touch in the same life must not flash again; only Die followed by Restore
		// allows a new flash.
		Touch(alarm, Stella);
		Host.Step(0.5f);
		Assert.Equal(Color.white, material.color);

		player.Die(Vector3.up);
		player.Restore();
		Touch(alarm, Stella);
		Host.Step(0.5f);
		Assert.Equal(0, material.color.g, 1);
	}

	[Fact]
	public void TargetCameraSwitchFollowsThePushedBallAndComesBack()
	{
		PushableSphere ball = null;
		TargetCameraSwitchVolume volume = null;
		Open(() =>
		{
			// Nodes sit at x 10, 12 and 14, the last raised to y 2, so the final leg runs along
			// (2, 2, 0), the (1, 1, 0) direction checked later.
			PushableSphereNode last = Add<PushableSphereNode>(Make("Node3", 14, 2));
			PushableSphereNode middle = Add<PushableSphereNode>(Make("Node2", 12, 0), "nextNode", last);
			PushableSphereNode first = Add<PushableSphereNode>(Make("Node1", 10, 0), "nextNode", middle);
			ball = Add<PushableSphere>(Body("Ball"), "firstNode", first, "maxVelocity", 0.2f);
			GameObject switcher = Make("Switch");
			Scenes.Box(switcher, true);
			volume = Add<TargetCameraSwitchVolume>(switcher, "pushSphere", ball, "activationLayers", Layer(LayersDefined.PLAYER));
		});
		Touch(volume, Stella);
		Host.Step(1.1f);
		Assert.Equal(ball.transform, player.MainCamera.Target);
		// After 1.1 s the camera base has moved to the first node at x 10.
		Assert.Equal(10, player.MainCamera.BaseTransform.position.x, 2);
		// While the camera follows the ball, added velocity must not move the player.
		player.AddVelocity(new Vector3(5, 0, 0));
		Assert.Equal(0, player.BaseRigidbody.velocity.x);

		ball.Activate();
		// The set speed of 3 must be clamped to maxVelocity 0.2 within two seconds.
		ball.rigidbody.velocity = new Vector3(3, 0, 0);
		ball.transform.position = new Vector3(11.8f, 0, 0);
		Host.Step(2);
		Assert.Equal(0.2f, ball.rigidbody.velocity.magnitude, 3);
		Assert.True(Vector3.Dot(ball.transform.forward, new Vector3(1, 1, 0).normalized) > 0.95f);
		// Placed behind the first node at x 7, the ball is snapped back onto it at (10, 0, 0)
		// after one step.
		ball.transform.position = new Vector3(7, 0, 0);
		Host.Step();
		Assert.Equal(new Vector3(10, 0, 0), ball.transform.position);

		ball.Deactivate();
		Host.Step(1.1f);
		Assert.Equal(player.BaseTransform, player.MainCamera.Target);
		Assert.Equal(10, player.MainCamera.Properties.FollowRate);
		Assert.False(ball.collider.enabled);
	}

	[Fact]
	public void ForceButtonNeedsAHardHitAndRisesAfterThePlayerLeaves()
	{
		ForceButton button = null;
		ParticlesActivator sparks = null, smoke = null, dust = null;
		Open(() =>
		{
			sparks = Sparks("Sparks");
			smoke = Sparks("Smoke");
			dust = Sparks("Dust");
			button = Button("Button", "toActivate", new[] { sparks }, "toDeactivate", new[] { smoke }, "toRestore", new[] { dust },
				"minRequiredMagnitude", 2f, "restoreToPreviousState", true, "canBeDeactivated", true);
		});
		smoke.Activate();
		dust.Activate();
		Touch(button, Stella);
		Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);
		button.Activate();
		Host.Step();
		// A downward speed of 1 is below minRequiredMagnitude 2 and must not fire; 3 in the next
		// touch does.
		player.BaseRigidbody.velocity = new Vector3(0, -1, 0);
		Touch(button, Stella);
		Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);
		player.BaseRigidbody.velocity = new Vector3(0, -3, 0);
		Touch(button, Stella);
		Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
		Assert.False(smoke.GetComponent<ParticleSystem>().isPlaying);
		Host.Step();
		Assert.Equal(-0.2f, GameObject.Find("ButtonCap").transform.localPosition.y, 3);

		// Exiting alone is not enough: the button stays active until the player is also moved
		// away, and only then does the cap rise back to 0 and the button deactivate.
		Touch(button, Stella, false);
		Host.Step(0.5f);
		Assert.True(button.IsActivated);
		player.BaseTransform.position = new Vector3(5, 1, 0);
		Host.Step(0.5f);
		Assert.Equal(0, GameObject.Find("ButtonCap").transform.localPosition.y, 3);
		Assert.False(button.IsActivated);

		// Restoring stops the dust that was started before the button was pressed.
		button.Restore();
		Assert.False(dust.GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void ForceButtonInInterpolatedModeShowsTheForce()
	{
		ForceButton button = null;
		InterpolatedScale gauge = null;
		Open(() =>
		{
			gauge = Add<InterpolatedScale>(Make("Gauge"), "toScale", new Vector3(1, 2, 1), "fromScale", Vector3.one);
			button = Button("Button", "minRequiredMagnitude", 4f, "useInterpolationForForce", true, "interpolatedObject", gauge);
		});
		button.Activate();
		Host.Step();
		// A speed of 2 against minRequiredMagnitude 4 gives half the force, so the gauge scale y
		// settles near 1.5, halfway between fromScale 1 and toScale 2.
		player.BaseRigidbody.velocity = new Vector3(0, -2, 0);
		Touch(button, Stella);
		Host.Step(0.14f);
		Assert.InRange(gauge.transform.localScale.y, 1.45f, 1.55f);
		Host.Step(2);
		// Once the hit has passed, the gauge falls back to scale 1 and the button is not left
		// active.
		Assert.Equal(1, gauge.transform.localScale.y, 2);
		Assert.False(button.IsActivated);
	}

	[Fact]
	public void WeightButtonWantsEnoughPickables()
	{
		WeightButton button = null;
		ParticlesActivator sparks = null;
		Pickable[] balls = new Pickable[2];
		Open(() =>
		{
			sparks = Sparks("Sparks");
			GameObject pad = Make("Pad", 9, 0);
			Scenes.Box(pad, true);
			button = Add<WeightButton>(pad, "moveableTransform", Make("Cap", 0, 0, 0, pad).transform, "toActivate", new[] { sparks },
				"toDeactivate", None, "toRestore", None, "activationLayers", Layer(Scenes.PickableLayer), "requiredPickables", 2);
			// Two pickables are needed because requiredPickables is 2.
			for (int i = 0; i < 2; i++)
				balls[i] = Add<Pickable>(Body("Ball" + i, 9, 0, Scenes.PickableLayer));
		});
		button.Activate();
		Touch(button, balls[0]);
		Host.Step(0.5f);
		Assert.False(button.IsActivated);
		Touch(button, balls[1]);
		// Touching with the same ball twice is not counted twice; otherwise one exit would leave
		// two counted and the cap would stay at -0.2.
		Touch(button, balls[1]);
		Host.Step(0.5f);
		Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(-0.2f, GameObject.Find("Cap").transform.localPosition.y, 3);
		Touch(button, balls[1], false);
		Host.Step(0.5f);
		// With one ball left, the cap sits at -0.1, half the full-load depth of -0.2.
		Assert.Equal(-0.1f, GameObject.Find("Cap").transform.localPosition.y, 3);
	}

	[Fact]
	public void PushButtonDepthDrivesItsInterpolatedObjects()
	{
		PushButton button = null;
		InterpolatedMover door = null;
		Open(() =>
		{
			door = Add<InterpolatedMover>(Make("Door"), "toPosition", new Vector3(0, 10, 0));
			button = Add<PushButton>(Body("Push", 3, 0), "objectsToInterpolate", new AInterpolatedObject[] { door },
				"minPushStrength", 1f, "maxRestoreForce", 1f, "pushSound", Scenes.Clip("Push"));
		});
		// At depth -2.5 the door sits at y 5, half of its toPosition 10, and the spring pushes
		// back at maxRestoreForce 1.
		button.transform.localPosition = new Vector3(3, -2.5f, 0);
		Host.Step();
		Assert.Equal(5, door.transform.localPosition.y, 3);
		Assert.Equal(1, button.rigidbody.velocity.y, 3);
		Host.Collide(button.collider, Stella, Vector3.down, new Vector3(3, -2, 0), Vector3.up);
		button.rigidbody.velocity = Vector3.zero;
		Host.Step();
		Assert.Equal(0.02f, button.rigidbody.velocity.y, 3);
		Assert.True(button.audio.isPlaying);

		// Pushing to -7 is clamped to -5, the full depth, which drives the door all the way to y
		// 10.
		button.transform.localPosition = new Vector3(3, -7, 0);
		Host.Step();
		Assert.Equal(-5, button.transform.localPosition.y, 3);
		Assert.Equal(10, door.transform.localPosition.y, 3);
		// Deactivating returns the door to y 0.
		button.Deactivate();
		Host.Step();
		Assert.Equal(0, door.transform.localPosition.y, 3);
	}
}
