/*
 * Builds small level scenes through LevelTest.Open, drives activators, interpolated objects and
 * physics bodies directly, and steps game time with Host.Step. It then checks transforms,
 * colliders, rigidbodies and the audio clips chosen. Each test declares its objects as null
 * locals, assigns them inside the build lambda and uses them only after Open has loaded the scene
 * and stepped 0.6 s. Touch and Hit report contacts, while RestoreManager.Instance.RestoreObjects
 * or an object's own Restore puts registered state back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Moving things and physics objects.
public class MovingPhysicsTests : LevelTest
{
	[Fact]
	public void MovementActivatorEasesThereAndBackUnlessOneWay()
	{
		MovementActivator platform = null, lift = null;
		Collider blade = null;
		Open(() =>
		{
			blade = Scenes.Box(Make("Blade"), false);
			platform = Add<MovementActivator>(Make("Platform", 0, 5), "toPosition", new Vector3(4, 5, 0), "moveTime", 1f,
				"easingType", EaseType.EaseInOut, "killCollider", blade);
			lift = Add<MovementActivator>(Make("Lift"), "toPosition", new Vector3(0, 3, 0), "moveTime", 1f, "isOneWay", true);
		});
		platform.Activate();
		lift.Activate();
		Host.Step(0.3f);
		// The platform eases in and out: 0.3 s into a 1 s move it is between 0.8 and 0.95 of the
		// way along its 4 units, and its killCollider is a trigger while it moves.
		Assert.InRange(platform.transform.position.x, 0.8f, 0.95f);
		Assert.True(blade.isTrigger);
		Host.Step(0.8f);
		Assert.Equal(4, platform.transform.position.x, 3);
		// At rest at x 4, the blade is solid again.
		Assert.False(blade.isTrigger);
		// Revert brings the platform back to x 0, but the one-way lift stays at y 3.
		platform.Revert();
		lift.Revert();
		Host.Step(1.1f);
		Assert.Equal(0, platform.transform.position.x, 3);
		Assert.Equal(3, lift.transform.position.y, 3);
		// RestoreObjects still returns the lift to its start.
		RestoreManager.Instance.RestoreObjects();
		Assert.Equal(0, lift.transform.position.y);
	}

	[Fact]
	public void BlockableCrusherStopsOnABoxCrushesThePlayerAndRearmsItsButton()
	{
		MovementActivatorBlockable crusher = null;
		GameObject box = null;
		ForceButton button = null;
		Open(() =>
		{
			box = Body("Box");
			GameObject pad = Make("Button", 9, 0);
			Scenes.Box(pad, true);
			// A button with empty activator lists, handed to the crusher as buttonToRestore.
			button = Add<ForceButton>(pad, "moveableTransform", pad.transform, "toActivate", new Activator[0], "toDeactivate", new Activator[0]);
			GameObject top = Make("Crusher", 0, 3);
			Host.Set(Scenes.Box(top, true), "size", new Vector3(4, 1, 1));
			Add<AudioSource>(top);
			crusher = Add<MovementActivatorBlockable>(top, "toPosition", new Vector3(0, 8, 0), "moveTime", 1f, "activeTime", 1f,
				"blockableObject", box.transform, "objectsToInterpolate", new InterpolatedMover[0], "buttonToRestore", button,
				"goUpClip", Scenes.Clip("Up"), "goDownClip", Scenes.Clip("Down"));
		});
		crusher.Activate();
		Host.Step(0.5f);
		// Half a second into the move, the box touches the crusher, which then holds still.
		Touch(crusher, box.collider);
		float blockedAt = crusher.transform.position.y;
		Host.Step(0.5f);
		Assert.Equal(blockedAt, crusher.transform.position.y);
		// The blocking box is frozen in rotation and in position on all three axes.
		Assert.Equal(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY
			| RigidbodyConstraints.FreezePositionZ, box.rigidbody.constraints);
		// Moving the box away lets the crusher carry on within 0.1 s.
		box.transform.position = new Vector3(5, 0, 0);
		Host.Step(0.1f);
		Assert.True(crusher.transform.position.y > blockedAt);

		box.transform.position = Vector3.zero;
		Host.Step(2.2f);
		// After 2.2 s the crusher is on the "Down" clip.
		Assert.Equal("Down", crusher.audio.clip.name);
		// Touching Stella while the crusher is active kills her. A second later the crusher is
		// back at y 3 and its button is enabled again.
		Touch(crusher, Stella);
		Host.Step(1);
		Assert.False(player.Model.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(3, crusher.transform.position.y, 3);
		Assert.True(button.enabled);
	}

	[Fact]
	public void InterpolatedObjectsFollowTheirValue()
	{
		InterpolatedMover mover = null;
		InterpolatedRotator rotator = null;
		InterpolatedScale scale = null;
		InterpolatedMaterialTilingAndOffset tiling = null;
		Collider blade = null;
		Open(() =>
		{
			blade = Scenes.Box(Make("Blade"), true);
			mover = Add<InterpolatedMover>(Make("Mover", 1, 0), "toPosition", new Vector3(1, 4, 0), "killVolume", blade);
			rotator = Add<InterpolatedRotator>(Make("Rotator"), "toRotation", 90f);
			scale = Add<InterpolatedScale>(Make("Scale"), "fromScale", Vector3.one, "toScale", new Vector3(3, 3, 3));
			GameObject water = Make("Water");
			Add<MeshRenderer>(water);
			tiling = Add<InterpolatedMaterialTilingAndOffset>(water, "fromTiling", new Vector2(1, 1), "toTiling", new Vector2(2, 2),
				"toOffset", new Vector2(1, 0));
		});
		// All four read the same halfway value: the mover goes from y 0 to 4 and lands at 2, the
		// rotator from 0 to 90 at 45, the scale from 1 to 3 at 2, the tiling from 1 to 2 at 1.5
		// and the offset from 0 to 1 at 0.5.
		foreach (AInterpolatedObject interpolated in new AInterpolatedObject[] { mover, rotator, scale, tiling })
			interpolated.InterpolatedValue = 0.5f;
		Assert.Equal(2, mover.transform.localPosition.y, 3);
		// Halfway along, the mover's kill volume is off.
		Assert.False(blade.enabled);
		Assert.Equal(45, rotator.transform.eulerAngles.z, 2);
		Assert.Equal(2, scale.transform.localScale.x, 3);
		Assert.Equal(1.5f, tiling.renderer.material.mainTextureScale.x, 3);
		Assert.Equal(0.5f, tiling.renderer.material.mainTextureOffset.x, 3);
		// At a value of 0.05, near the start, the kill volume is on again.
		mover.InterpolatedValue = 0.05f;
		Assert.True(blade.enabled);
	}

	[Fact]
	public void StepRotatorTurnsAStepAtATime()
	{
		StepRotatorActivator wheel = null;
		Open(() => wheel = Add<StepRotatorActivator>(Make("Wheel"), "randomSoundsList", new[] { Scenes.Clip("Click") }));
		// Angles after each Activate: 45, then 90, then 180, with a click clip playing after the
		// first.
		wheel.Activate();
		Host.Step(0.5f);
		Assert.Equal(45, wheel.transform.eulerAngles.z, 1);
		Assert.True(wheel.audio.isPlaying);
		wheel.Activate();
		Host.Step(0.6f);
		Assert.Equal(90, wheel.transform.eulerAngles.z, 2);
		wheel.Activate();
		Host.Step(1.1f);
		Assert.Equal(180, wheel.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void SequenceObjectRotatesThroughItsElementsAndLoops()
	{
		SequenceObject windmill = null, still = null;
		Open(() =>
		{
			windmill = Add<SequenceObject>(Make("Windmill"), "rotationSpeed", 10f, "elements", new SequenceElement[] {
				new RotateSequenceElement { RotationAngle = new Vector3(0, 0, 90) },
				new RotateSequenceElement { RotationAngle = new Vector3(0, 0, 180) } });
			still = Add<SequenceObject>(Make("Still"), "elements", new SequenceElement[0]);
		});
		// A sequence with no elements does nothing when activated, and the windmill stays still
		// until its own Activate.
		still.Activate();
		Host.Step(1);
		Assert.Equal(0, still.transform.eulerAngles.z);
		Assert.Equal(0, windmill.transform.eulerAngles.z);
		windmill.Activate();
		Host.Step(0.5f);
		// About 45 degrees after 0.5 s and about 135 after 1.5 s, then anywhere from 120 to 150 a
		// second later.
		Assert.InRange(windmill.transform.eulerAngles.z, 40, 50);
		Host.Step(1);
		Assert.InRange(windmill.transform.eulerAngles.z, 130, 140);
		Host.Step(1);
		Assert.InRange(windmill.transform.eulerAngles.z, 120, 150);
		// Restore returns it to 0, and it starts turning again at once.
		windmill.Restore();
		Assert.Equal(0, windmill.transform.eulerAngles.z);
		Host.Step(0.5f);
		Assert.InRange(windmill.transform.eulerAngles.z, 40, 50);
	}

	[Fact]
	public void AnimationActivatorAndArrowerPlayWhenActivated()
	{
		AnimationActivator gate = null;
		Arrower arrower = null;
		GameObject arrow = null;
		Open(() =>
		{
			GameObject door = Make("Gate");
			Add<Animation>(door);
			gate = Add<AnimationActivator>(door, "unableToActivateAnimation", "Locked");
			arrow = Make("Arrow");
			// The bow starts disabled, and its range box is 4 units tall.
			arrower = Add<Arrower>(Make("Bow"), "enabled", false, "arrow", arrow.transform, "speed", 2f,
				"rangeBox", Host.Set(Scenes.Box(Make("Range"), true), "size", new Vector3(1, 4, 1)));
		});
		// UnableToActivate plays the "Locked" clip; Activate plays and enables the animation, and
		// Deactivate stops and disables it.
		gate.UnableToActivate();
		Assert.True(gate.animation.IsPlaying("Locked"));
		gate.Activate();
		Assert.True(gate.animation.isPlaying && gate.animation.enabled);
		gate.Deactivate();
		Assert.False(gate.animation.isPlaying || gate.animation.enabled);

		arrower.Activate();
		Host.Step(1);
		// At speed 2, the arrow is near y 0 after 1 s and between -1.8 and -1.4 after 2.2 s.
		Assert.InRange(arrow.transform.position.y, -0.2f, 0.2f);
		Host.Step(1.2f);
		Assert.InRange(arrow.transform.position.y, -1.8f, -1.4f);
		arrower.Deactivate();
		// Deactivate hides the arrow.
		Assert.False(arrow.activeSelf);
	}

	[Fact]
	public void PhysicsActivatorFallsWithItsDeathVolumeLiveWhileMoving()
	{
		PhysicsActivator rock = null;
		DeathVolume edge = null;
		Open(() =>
		{
			GameObject rim = Make("Edge");
			Scenes.Box(rim, false);
			edge = Add<DeathVolume>(rim, "activationLayers", Layer(LayersDefined.PLAYER));
			rock = Add<PhysicsActivator>(Body("Rock", 0, 5), "initialImpulse", new Vector2(0, -3), "deathVolume", edge);
		});
		MeshRenderer stella = player.Model.GetComponent<MeshRenderer>();
		// While the rock rests, touching its death volume does not kill.
		Touch(edge, Stella);
		Assert.True(stella.enabled);
		rock.Activate();
		// Activate sets the velocity to exactly (0,-3.1,0), 0.1 more downward than the impulse's
		// -3.
		Assert.Equal(new Vector3(0, -3.1f, 0), rock.rigidbody.velocity);
		// After a step with the rock moving, the same touch kills Stella.
		Host.Step();
		Touch(edge, Stella);
		Assert.False(stella.enabled);

		// With the player restored and the rock stopped, the volume is harmless again, and the
		// rock has turned kinematic.
		player.Restore();
		rock.rigidbody.velocity = Vector3.zero;
		Host.Step();
		Touch(edge, Stella);
		Assert.True(stella.enabled);
		Assert.True(rock.rigidbody.isKinematic);
		rock.transform.position = new Vector3(0, -9, 0);
		// Restore puts the rock back at its start, (0,5,0).
		rock.Restore();
		Assert.Equal(new Vector3(0, 5, 0), rock.transform.position);
	}

	[Fact]
	public void SwitchedActivatorsPassItOn()
	{
		BrokenTreeActivator tree = null;
		Pipe pipe = null;
		ParticlesActivator steam = null;
		Pickable stone = null;
		Open(() =>
		{
			tree = Add<BrokenTreeActivator>(Make("Tree"), "TreeColliders", new[] { Add<MeshCollider>(Make("Trunk")) });
			steam = Sparks("Steam");
			pipe = Add<Pipe>(Make("Pipe"), "subActivators", new Activator[] { steam });
			stone = Add<Pickable>(Body("Stone"), "disableAtRestore", true);
			Add<ScaleBehaviour>(stone.gameObject);
		});
		// The tree's colliders are enabled by Activate and disabled by Deactivate.
		tree.Activate();
		Assert.True(GameObject.Find("Trunk").GetComponent<MeshCollider>().enabled);
		tree.Deactivate();
		Assert.False(GameObject.Find("Trunk").GetComponent<MeshCollider>().enabled);
		// The pipe passes Activate and Restore on to its steam particles.
		pipe.Activate();
		Assert.True(Playing(steam));
		pipe.Restore();
		Assert.False(Playing(steam));

		// The stone's ScaleBehaviour starts disabled; Activate enables both it and the Pickable
		// and sets continuous collision detection.
		Assert.False(stone.GetComponent<ScaleBehaviour>().enabled);
		stone.Activate();
		Assert.True(stone.enabled && stone.GetComponent<ScaleBehaviour>().enabled);
		Assert.Equal(CollisionDetectionMode.Continuous, stone.rigidbody.collisionDetectionMode);
		stone.transform.position = new Vector3(3, 3, 0);
		stone.rigidbody.mass = 0.01f;
		// RestoreObjects resets the position and sets the mass back to 1; with disableAtRestore
		// set, it also hides the stone.
		RestoreManager.Instance.RestoreObjects();
		Assert.Equal(Vector3.zero, stone.transform.position);
		Assert.Equal(1, stone.rigidbody.mass);
		Assert.False(stone.gameObject.activeSelf);
	}

	[Fact]
	public void BodiesComeBackAndSoundTheirHits()
	{
		RestoreableObject crate = null;
		BigBox bigBox = null;
		GameObject floor = null, stone = null;
		Ramp ramp = null;
		Open(() =>
		{
			crate = Add<RestoreableObject>(Body("Crate", 2, 2));
			GameObject big = Body("BigBox", 4, 0);
			Add<AudioSource>(big);
			bigBox = Add<BigBox>(big, "hitSound", Scenes.Clip("Crash"), "hitSound2", Scenes.Clip("Thud"));
			floor = Body("Floor", 0, -1);
			stone = Body("Pebble", 0, 0);
			Add<DropSound>(stone, "dropClip", Scenes.Clip("Tock"));
			GameObject rampBox = Body("RampBox", 0, 1);
			GameObject slope = Body("Ramp", 8, 0);
			rampBox.transform.parent = slope.transform;
			rampBox.transform.localPosition = new Vector3(0, 1, 0);
			ramp = Add<Ramp>(slope, "boxObject", rampBox.transform, "moveAudio", Scenes.Clip("Creak"), "kickAudio", Scenes.Clip("Kick"));
		});
		crate.transform.position = new Vector3(9, 9, 0);
		crate.rigidbody.velocity = Vector3.one;
		// Deactivate stops the crate and puts it to sleep, Activate wakes it, and RestoreObjects
		// moves it back to (2,2,0).
		crate.Deactivate();
		Assert.True(crate.rigidbody.IsSleeping() && crate.rigidbody.velocity == Vector3.zero);
		crate.Activate();
		Assert.False(crate.rigidbody.IsSleeping());
		RestoreManager.Instance.RestoreObjects();
		Assert.Equal(new Vector3(2, 2, 0), crate.transform.position);

		// A hit at speed 11 plays "Crash" from 0.3 s in. A speed-2 hit right after leaves "Crash"
		// in place, while one a second later plays "Thud".
		Hit(bigBox, Stella, 11);
		Assert.Equal("Crash", bigBox.audio.clip.name);
		Assert.Equal(0.3f, bigBox.audio.time);
		Hit(bigBox, Stella, 2);
		Assert.Equal("Crash", bigBox.audio.clip.name);
		Host.Step(1);
		Hit(bigBox, Stella, 2);
		Assert.Equal("Thud", bigBox.audio.clip.name);
		// Deactivate hides the big box.
		bigBox.Deactivate();
		Assert.False(bigBox.gameObject.activeSelf);

		Host.Step(1);
		// A falling pebble that lands plays its drop clip, but an immediate repeat contact plays
		// nothing.
		stone.rigidbody.velocity = new Vector3(0, -3, 0);
		Host.Collide(stone.collider, floor.collider, Vector3.down, Vector3.zero, Vector3.up);
		Assert.True(stone.audio.isPlaying);
		stone.audio.Stop();
		Host.Collide(stone.collider, floor.collider, Vector3.down, Vector3.zero, Vector3.up);
		Assert.False(stone.audio.isPlaying);

		// Tilting the ramp to 20 degrees selects the creak clip.
		ramp.transform.rotation = Quaternion.Euler(0, 0, 20);
		Host.Step();
		Assert.Equal("Creak", ramp.audio.clip.name);
		Transform rampBox = GameObject.Find("RampBox").transform;
		// A contact with the box moving at 2 in x raises its speed to 3 and plays the kick clip.
		rampBox.rigidbody.velocity = new Vector3(2, 0, 0);
		Host.Collide(ramp.collider, rampBox.collider, Vector3.zero, Vector3.zero, Vector3.up, false);
		Assert.Equal(3, rampBox.rigidbody.velocity.x, 3);
		Assert.Equal("Kick", ramp.audio.clip.name);
		// With the box dropped to local y -8, the next step puts it back at (0,1,0) and levels the
		// ramp.
		rampBox.localPosition = new Vector3(0, -8, 0);
		Host.Step();
		Assert.Equal(new Vector3(0, 1, 0), rampBox.localPosition);
		Assert.Equal(0, ramp.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void BallDropAndDropSetDealOutTheirClones()
	{
		BallDrop dropper = null;
		DropSet leaves = null;
		Open(() =>
		{
			// The ball prefab is a Pickable body on the pickable layer.
			Pickable ball = Host.Prefab(null, () => Body("Ball", 0, 0, Scenes.PickableLayer)).AddComponent<Pickable>();
			dropper = Add<BallDrop>(Make("Dropper"), "ballItemReference", ball, "dropPoint", Make("DropPoint", 0, 10).transform);
			GameObject leaf = Host.Prefab(null, () => { GameObject go = Make("Leaf"); Add<MeshRenderer>(go); return go; });
			leaves = Add<DropSet>(Make("Tree", 20, 10), "objectReference", leaf, "maxObjects", 3, "targetPosition", Make("Ground", 20, 0).transform,
				"dropTime", 1f, "delayBetweenDrops", 0.4f);
		});
		// The dropper deals out three balls, at y 10, 12 and 14, while the scene is built.
		Pickable[] balls = Object.FindObjectsOfType<Pickable>();
		Assert.Equal(new[] { 10f, 12, 14 }, balls.Select(b => b.transform.position.y).OrderBy(y => y));
		// Two Activate calls put two enabled balls at y 9.
		dropper.Activate();
		dropper.Activate();
		Assert.Equal(2, balls.Count(b => b.enabled && b.transform.position.y == 9));
		// Deactivate returns all three balls to 10, 12 and 14.
		dropper.Deactivate();
		Assert.Equal(new[] { 10f, 12, 14 }, balls.Select(b => b.transform.position.y).OrderBy(y => y));

		// With maxObjects 3, dropTime 1 and delay 0.4: no leaves before Activate, one after 0.5 s
		// and two after 1 s. At 1 s the first leaf is between y 3 and 5, and by 1.5 s it is
		// hidden.
		Assert.Empty(leaves.GetComponentsInChildren<MeshRenderer>());
		leaves.Activate();
		Host.Step(0.5f);
		MeshRenderer first = leaves.GetComponentsInChildren<MeshRenderer>().Single();
		Host.Step(0.5f);
		Assert.Equal(2, leaves.GetComponentsInChildren<MeshRenderer>().Length);
		Assert.InRange(first.transform.position.y, 3, 5);
		Host.Step(0.5f);
		Assert.False(first.gameObject.activeSelf);
		// Restore removes every leaf.
		leaves.Restore();
		Assert.Empty(leaves.GetComponentsInChildren<MeshRenderer>());
	}

	[Fact]
	public void DeathBoxBurstsAndGathersAgain()
	{
		Open(() => { });
		// Instantiates the DeathBox prefab, which starts inactive.
		DeathBoxController box = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/DeathBox"))).GetComponent<DeathBoxController>();
		Assert.False(box.gameObject.activeSelf);
		// Activate with direction right and 1 shows the box, plays its particles and gives the
		// first side a velocity of (10,0,0) with physics on.
		box.Activate(Vector3.right, 1);
		Assert.True(box.gameObject.activeSelf && box.GetComponent<ParticleSystem>().isPlaying);
		Rigidbody side = box.transform.GetChild(0).rigidbody;
		Assert.Equal(new Vector3(10, 0, 0), side.velocity);
		Assert.False(side.isKinematic);
		// Even after the side is moved, 1.1 s later the box is hidden and the side is kinematic
		// and back at local zero.
		side.transform.localPosition = new Vector3(5, 5, 5);
		Host.Step(1.1f);
		Assert.False(box.gameObject.activeSelf);
		Assert.True(side.isKinematic);
		Assert.Equal(Vector3.zero, side.transform.localPosition);
	}
}
