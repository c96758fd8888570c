/*
 * Runs level puzzle scripts end to end. Each test builds a small scene inside Open, wiring
 * components by private field name through Host.Set. It then calls Activate, moves transforms or
 * toggles colliders, advances time with Host.Step, and checks door heights, particle playback,
 * renderer flags and component state. The helpers at the top build the shared pieces: doors,
 * tilted mirrors, light eyes, levers, weights, an organ and a three-pendulum cradle. Order matters
 * throughout: a change is made first, then enough time is stepped for movers to finish, usually
 * 0.7 s against a 0.5 s door move. Restore, Revert and RestoreObjects calls check that puzzles
 * return to their start state.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Light, pendulums, levers, clock, wheels, scale, tune, birds, enemy, tutorial.
public class PuzzleTests : LevelTest
{
	// An instance of a script's private serializable class, with its fields set.
	static object Nested(Type owner, string name, params object[] fields)
	{
		// Finds the non-public nested type by name, builds it with its parameterless constructor,
		// and fills its fields from the name/value pairs. A misspelt type name gives GetNestedType
		// a null result, so CreateInstance fails before any field is set.
		return Host.Set(System.Activator.CreateInstance(owner.GetNestedType(name, BindingFlags.NonPublic)), fields);
	}

	static MovementActivator Door(string name)
	{
		// The door starts at (50,0,0) and rises to (50,5,0) in 0.5 s. Tests therefore read y 5 as
		// opened and y 0 as shut, and the 0.7 s steps leave time for a full move either way.
		return Add<MovementActivator>(Make(name, 50, 0), "toPosition", new Vector3(50, 5, 0), "moveTime", 0.5f);
	}

	static Mirror MirrorAt(string name, float x, float y)
	{
		GameObject mirror = Body(name, x, y, 18);
		// The collider is shrunk to a thin 2 by 0.2 slab and tilted 45°. In Lamp's layout this
		// sends the lamp's upward beam sideways at the first mirror and upward again at the
		// second.
		Host.Set(mirror.collider, "size", new Vector3(2, 0.2f, 1));
		mirror.transform.rotation = Quaternion.Euler(0, 0, 45);
		// The ray child sits at the mirror's origin. Tests look up its MeshRenderer with
		// GetComponentInChildren to see whether the mirror is passing a beam on.
		GameObject ray = Make(name + "Ray", 0, 0, 0, mirror);
		return Add<Mirror>(mirror, "ray", ray.transform, "rayRenderer", Add<MeshRenderer>(ray), "wheelSound", Scenes.Clip("Squeak"));
	}

	// A lamp under the first of two mirrors that hand its beam on to the eye above the second.
	LightSource Lamp(out Mirror first, out Mirror second)
	{
		// The beam is a child of the lamp at (10,0), so LightSource is added to the lamp object
		// through the beam's parent.
		GameObject beam = Make("Beam", 0, 0, 0, Make("Lamp", 10, 0));
		LightSource lamp = Add<LightSource>(beam.transform.parent.gameObject, "ray", beam.transform, "rayRenderer", Add<MeshRenderer>(beam));
		// Mirror1 sits 5 units straight above the lamp, and Mirror2 is 5 units to its right at the
		// same height. An eye at (15,10) therefore catches the twice-reflected beam.
		first = MirrorAt("Mirror1", 10, 5);
		second = MirrorAt("Mirror2", 15, 5);
		return lamp;
	}

	static LightActivator Eye(string name, float x, float y, Activator door, bool enabled = true)
	{
		GameObject eye = Make(name, x, y, 19);
		// The eye's box collider is what the beam strikes. Passing enabled false keeps the eye out
		// of the beam's path until a test turns its collider on.
		Scenes.Box(eye, false).enabled = enabled;
		return Add<LightActivator>(eye, "toActivate", new Activator[] { door });
	}

	static void Light(params Activator[] activators)
	{
		// Activates each piece in the order given, then steps 0.7 s so any door the beam opens has
		// finished its 0.5 s move.
		foreach (Activator activator in activators)
			activator.Activate();
		Host.Step(0.7f);
	}

	[Fact]
	public void LightReflectsThroughTheMirrorsToItsActivatorAndRevertsWhenItLeaves()
	{
		// These locals start null because Open's lambda assigns them while the scene is built.
		LightSource lamp = null;
		Mirror first = null, second = null;
		MovementActivator door = null;
		LightActivator eye = null;
		Collider wall = null;
		Open(() =>
		{
			lamp = Lamp(out first, out second);
			door = Door("Door");
			eye = Host.Set(Eye("Eye", 15, 10, door), "isSingleActivate", true);
			Button("Switch", "toRestore", new Activator[] { eye });
			// The wall at (10,3.5) lies between the lamp and the first mirror. It starts disabled
			// so the beam passes, and enabling it cuts the beam off.
			wall = Host.Set(Scenes.Box(Make("Wall", 10, 3.5f, LayersDefined.COLLISION), false), "enabled", false);
		});
		Light(lamp, first, second);
		// y 5 means the eye saw the beam and opened the door, and the second mirror's renderer
		// shows it is passing the beam on.
		Assert.Equal(5, door.transform.position.y, 3);
		Assert.True(second.GetComponentInChildren<MeshRenderer>().enabled);

		wall.enabled = true;
		Host.Step(0.7f);
		// With the beam blocked, the door falls back to 0 and the second mirror's beam is hidden.
		Assert.Equal(0, door.transform.position.y, 3);
		Assert.False(second.GetComponentInChildren<MeshRenderer>().enabled);

		// A single-activate eye opens once, and again after the level is restored.
		wall.enabled = false;
		Host.Step(0.7f);
		// Unblocking the beam does not reopen the door, because the eye fires only once.
		// RestoreObjects clears that, and relighting opens the door again.
		Assert.Equal(0, door.transform.position.y, 3);
		RestoreManager.Instance.RestoreObjects();
		Light(lamp, first, second);
		Assert.Equal(5, door.transform.position.y, 3);
	}

	[Fact]
	public void TheBeamTurnsOffTheMirrorsAndEyesItLeaves()
	{
		LightSource lamp = null;
		Mirror first = null, second = null, third = null, fourth = null;
		MovementActivator[] doors = new MovementActivator[6];
		LightActivator far = null, near = null, under = null, lower = null;
		Open(() =>
		{
			lamp = Lamp(out first, out second);
			// Mirror3 lies left of the first mirror and catches its beam when that mirror is
			// turned. Mirror4 sits just under the first mirror in the lamp's path, with its
			// collider off until a test enables it.
			third = MirrorAt("Mirror3", 5, 5);
			fourth = MirrorAt("Mirror4", 10, 4);
			fourth.collider.enabled = false;
			for (int i = 0; i < 6; i++)
				doors[i] = Door("Door" + i);
			// The eyes are laid out as follows. Eye is above Mirror2. Far and the nearer Near lie
			// on the horizontal path past Mirror2. Down is below Mirror3. Under and the lower
			// Lower sit in the lamp's upward path below the first mirror. Near, Under and Lower
			// start hidden.
			Eye("Eye", 15, 10, doors[0]);
			far = Eye("Far", 20, 5, doors[1]);
			near = Eye("Near", 18, 5, doors[2], false);
			under = Eye("Under", 10, 3.5f, doors[3], false);
			Eye("Down", 5, 0, doors[4]);
			lower = Eye("Lower", 10, 2.5f, doors[5], false);
		});
		Func<int, float> door = i => doors[i].transform.position.y;
		// Toggles a collider and steps 0.7 s, so each assertion after a turn sees doors that have
		// finished moving.
		Action<Component, bool> turn = (target, on) => { target.collider.enabled = on; Host.Step(0.7f); };
		Light(lamp, first, second, third, fourth);
		Assert.Equal(5, door(0), 3);

		// The first mirror turns its beam from the second mirror to the third one, then past it onto nothing.
		first.transform.rotation = Quaternion.Euler(0, 0, 135);
		Host.Step(0.7f);
		Assert.Equal(5, door(4), 3);
		Assert.Equal(0, door(0), 3);
		// With Mirror3 gone, the leftward beam strikes nothing and door 4 shuts.
		turn(third, false);
		Assert.Equal(0, door(4), 3);

		// Back to the second mirror, then past it onto an eye, onto a nearer eye, and onto nothing.
		first.transform.rotation = Quaternion.Euler(0, 0, 45);
		Host.Step(0.7f);
		// With Mirror2's collider off, the horizontal beam runs on to Far at x 20. Door 0 shuts
		// and door 1 opens.
		turn(second, false);
		Assert.Equal(0, door(0), 3);
		Assert.Equal(5, door(1), 3);
		// Near at x 18 now intercepts the beam before Far, so only door 2 is open.
		turn(near, true);
		Assert.Equal(0, door(1), 3);
		Assert.Equal(5, door(2), 3);
		// Far is hidden without a step so that, once Near goes, the beam meets nothing at all.
		far.collider.enabled = false;
		turn(near, false);
		Assert.Equal(0, door(2), 3);

		// The lamp's own beam from the first mirror to a lower one, back, onto an eye, a lower eye and nothing.
		turn(near, true);
		// Mirror4 now catches the lamp's beam below the first mirror, and the eye beyond the first
		// mirror loses its light.
		turn(fourth, true);
		Assert.Equal(0, door(2), 3);
		turn(fourth, false);
		// Under at y 3.5 intercepts the lamp's beam before the first mirror, so door 3 opens and
		// door 2 shuts. Lower at y 2.5 is nearer still and takes the beam over.
		turn(under, true);
		Assert.Equal(5, door(3), 3);
		Assert.Equal(0, door(2), 3);
		turn(lower, true);
		Assert.Equal(5, door(5), 3);
		Assert.Equal(0, door(3), 3);
		// The first mirror and Under are hidden without stepping, so removing Lower leaves the
		// beam lighting nothing.
		first.collider.enabled = false;
		under.collider.enabled = false;
		turn(lower, false);
		Assert.Equal(0, door(5), 3);

		// The lit first mirror's beam, and what it lights, go out when the lamp's beam leaves it.
		turn(first, true);
		Assert.Equal(5, door(2), 3);
		turn(first, false);
		Assert.False(first.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.Equal(0, door(2), 3);
	}

	[Fact]
	public void PendulumsSwingAndActivateAtTheirAngle()
	{
		Pendulum bell = null;
		ExtendedPendulum swing = null;
		ParticlesActivator ding = null, whoosh = null;
		Open(() =>
		{
			ding = Sparks("Ding");
			whoosh = Sparks("Whoosh");
			GameObject rope = Make("Bell", 10);
			rope.transform.rotation = Quaternion.Euler(0, 0, 30);
			// The bell starts at 30° and fires at 330°. The swing also starts at 30° and fires at
			// 0°, and each takes 1 s per swing.
			bell = Add<Pendulum>(rope, "activators", new Activator[] { ding }, "pendulumCollider", Scenes.Box(rope, false),
				"actiavationAngle", 330f, "swingTime", 1f);
			GameObject arm = Make("Swing", 20);
			arm.transform.rotation = Quaternion.Euler(0, 0, 30);
			swing = Add<ExtendedPendulum>(arm, "activators", new Activator[] { whoosh }, "pendulumCollider", Scenes.Box(arm, false),
				"actiavationAngle", 0f, "swingTime", 1f);
		});
		bell.Activate();
		swing.Activate();
		Host.Step(0.1f);
		// Just after activation the bell's collider has become a trigger, and its ding has not yet
		// played.
		Assert.True(bell.collider.isTrigger);
		Assert.False(Playing(ding));
		Host.Step(1.7f);
		Assert.True(Playing(whoosh));
		// By 1.8 s the swing has played its sound, disabled itself and come to rest at its
		// starting 30°.
		Assert.False(swing.enabled);
		Assert.Equal(30, swing.transform.eulerAngles.z, 2);
		Host.Step(1.5f);
		Assert.True(Playing(ding));
		// Restore stops the bell's particles and returns it to its starting 30°.
		bell.Restore();
		Assert.False(Playing(ding));
		Assert.Equal(30, bell.transform.eulerAngles.z, 2);
	}

	// Three pendulums hanging under a set; the middle one at the given height.
	NewtonPendulumSet Cradle(float middle, out MovementActivator doors)
	{
		NewtonPendulumSet set = null;
		MovementActivator door = null;
		Open(() =>
		{
			door = Door("Doors");
			GameObject cradle = Make("Cradle", 30, 10);
			ManipulativePendulum[] pendulums = new ManipulativePendulum[3];
			set = Add<NewtonPendulumSet>(cradle, "doors", door);
			for (int i = 0; i < 3; i++)
			{
				GameObject hanger = Body("P" + i, 0, 0, 0);
				hanger.transform.parent = cradle.transform;
				// The hangers sit 2 units apart at local x -2, 0 and 2. The outer two hang at y
				// -10 and the middle one at the given height, so -10 lines all three up and -8
				// raises the middle one out of line.
				hanger.transform.localPosition = new Vector3(2 * i - 2, i == 1 ? middle : -10, 0);
				Add<AudioSource>(hanger);
				GameObject sphere = Make("Sphere" + i, 0, -3, 0, hanger);
				Add<Rigidbody>(sphere);
				GameObject arm = Make("Arm" + i, 0, 0, 0, hanger);
				ExtendedPendulum swing = Add<ExtendedPendulum>(arm, "activators", None, "pendulumCollider", Scenes.Box(arm, false));
				pendulums[i] = Add<ManipulativePendulum>(hanger, "sphere", sphere.transform, "line", Make("Line" + i, 0, 0, 0, hanger).transform,
					"root", hanger.transform, "attachedPendulum", swing, "pendulumSet", set, "AdjustAudio", hanger.GetComponent<AudioSource>());
				// Each arm's ExtendedPendulum is linked back to its ManipulativePendulum. The
				// pendulums array is set on the set only after all three exist.
				Host.Set(swing, "mpComp", pendulums[i]);
			}
			Host.Set(set, "pendulums", pendulums);
		});
		set.Activate();
		Host.Step();
		// The rock lies to the left of the cradle, and hitting P0, the leftmost hanger, with it
		// starts the cradle.
		Collider rock = Scenes.Box(Make("Rock", 24, 0, LayersDefined.NOT_PICKABLE), false);
		Hit(GameObject.Find("P0").collider, rock, 5);
		doors = door;
		return set;
	}

	/// <summary>
	/// A pendulum counts as swinging while its arm's ExtendedPendulum component is enabled.
	/// </summary>
	static bool Swinging(int pendulum) { return GameObject.Find("Arm" + pendulum).GetComponent<ExtendedPendulum>().enabled; }

	[Fact]
	public void ValidNewtonCradleSwingsEndToEndAndOpensTheDoors()
	{
		MovementActivator doors;
		NewtonPendulumSet set = Cradle(-10, out doors);
		Assert.True(set.isValid && set.isRunning);
		// In a lined-up cradle the hit on P0 passes through, so only the far pendulum 2 swings
		// away.
		Assert.True(Swinging(2));
		Assert.False(Swinging(0) || Swinging(1));
		Host.Step(2.5f);
		Assert.Equal(5, doors.transform.position.y, 3);
		// By 4.8 s the swing has come back through to pendulum 0 and pendulum 2 has stopped. One
		// second later the doors are shut again.
		Host.Step(2.3f);
		Assert.True(Swinging(0));
		Assert.False(Swinging(2));
		Host.Step(1);
		Assert.Equal(0, doors.transform.position.y, 3);
	}

	[Fact]
	public void RestoringTheCradleBeforeItsDoorsOpenKeepsThemShut()
	{
		MovementActivator doors;
		NewtonPendulumSet set = Cradle(-10, out doors);
		Host.Step(1);
		// Restoring 1 s in and reactivating must not let the earlier hit open the doors within the
		// next 2 s.
		RestoreManager.Instance.RestoreObjects();
		set.Activate();
		Host.Step(2);
		Assert.Equal(0, doors.transform.position.y, 3);
	}

	[Fact]
	public void InvalidNewtonCradleSwingsOnlyTheHitPendulum()
	{
		MovementActivator doors;
		NewtonPendulumSet set = Cradle(-8, out doors);
		// With the middle pendulum out of line the set is invalid. Only the struck pendulum swings
		// and the doors never move.
		Assert.False(set.isValid);
		Assert.True(Swinging(0));
		Assert.False(Swinging(1) || Swinging(2));
		Host.Step(2.5f);
		Assert.Equal(0, doors.transform.position.y);
	}

	[Fact]
	public void DeadlyPendulumDropsStepByStepUntilItsButtonsAreActive()
	{
		DeadlyPendulum blade = null;
		ForceButton left = null, right = null;
		ParticlesActivator bridge = null;
		Open(() =>
		{
			bridge = Sparks("Bridge");
			left = Button("Left");
			right = Button("Right");
			GameObject hanger = Make("Blade", 0, 10);
			// The blade drops -3 in 3 steps of -1 each, with 1 s between drops, until both buttons
			// are active.
			blade = Add<DeadlyPendulum>(hanger, "dropOffset", -3f, "dropSteps", 3, "delayBetweenDrops", 1f, "dropTime", 0.5f,
				"model", Make("BladeModel", 0, 0, 0, hanger).transform, "requiredActiveButtons", new AButton[] { left, right },
				"toActivate", new Activator[] { bridge });
		});
		Transform model = GameObject.Find("BladeModel").transform;
		Host.Step(1);
		// After 1 s one step has dropped the model to -1.
		Assert.Equal(-1, model.localPosition.y, 3);
		Press(left);
		Host.Step(0.1f);
		Assert.False(Playing(bridge));
		Press(right);
		Host.Step(0.1f);
		// The bridge fires only once the second button is pressed. From then on the blade stays at
		// -1 for the following 3 s.
		Assert.True(Playing(bridge));
		Host.Step(3);
		Assert.Equal(-1, model.localPosition.y, 3);
	}

	Lever MakeLever(string name, float x, LeversActivator activator)
	{
		GameObject lever = Make(name, x);
		Scenes.Box(lever, false);
		return Add<Lever>(lever, "activator", activator, "leverObject", Make(name + "Handle", 0, 0, 0, lever), "switchSound", Scenes.Clip("Clack"));
	}

	void HitFrom(Lever lever, float side)
	{
		// Places the player one unit to the given side of the lever before hitting it, because the
		// side of the hit decides which way the lever turns.
		player.BaseTransform.position = lever.transform.position + new Vector3(side, 0, 0);
		Hit(lever, Stella, 3);
		Host.Step(0.6f);
	}

	[Fact]
	public void LeversTurnByTheSideTheyAreHitOnAndFireWhenAllAreRight()
	{
		Lever first = null, second = null;
		ParticlesActivator gate = null, fence = null;
		Open(() =>
		{
			gate = Sparks("Gate");
			fence = Sparks("Fence");
			LeversActivator levers = Add<LeversActivator>(Make("Levers"), "toActivate", new Activator[] { gate }, "toDeactivate", new Activator[] { fence });
			first = MakeLever("Lever1", 10, levers);
			second = MakeLever("Lever2", 20, levers);
			Host.Set(levers, "leversCorrectStates", new[] {
				Nested(typeof(LeversActivator), "LeverToState", "lever", first, "state", LeverState.LEFT),
				Nested(typeof(LeversActivator), "LeverToState", "lever", second, "state", LeverState.RIGHT) });
		});
		// The fence is activated first so that its deactivation can be seen once the levers are
		// right.
		fence.Activate();
		// A hit from the right (+1) turns the first lever LEFT, with its handle tilted between 40°
		// and 45°. A second hit from the same side leaves it LEFT.
		HitFrom(first, 1);
		Assert.Equal(LeverState.LEFT, first.CurrentState);
		Assert.InRange(GameObject.Find("Lever1Handle").transform.localRotation.eulerAngles.z, 40, 45);
		HitFrom(first, 1);
		Assert.Equal(LeverState.LEFT, first.CurrentState);
		Assert.False(Playing(gate));
		HitFrom(second, -1);
		Assert.Equal(LeverState.RIGHT, second.CurrentState);
		// Both levers now match their correct states, so the gate fires and the fence is
		// deactivated.
		Assert.True(Playing(gate));
		Assert.False(Playing(fence));
		// A hit from the other side moves the lever only one step, from RIGHT back to NEUTRAL.
		// Restore then sets the handle back to 0°.
		HitFrom(second, 1);
		Assert.Equal(LeverState.NEUTRAL, second.CurrentState);
		second.Restore();
		Assert.Equal(0, GameObject.Find("Lever2Handle").transform.localRotation.eulerAngles.z);
	}

	static Transform Arm(string name, float z)
	{
		Transform arm = Make(name).transform;
		arm.rotation = Quaternion.Euler(0, 0, z);
		return arm;
	}

	[Fact]
	public void ClockFiresWhenTheArmsShowTheirHours()
	{
		Transform hours = null, minutes = null, precise = null;
		ParticlesActivator chime = null, bell = null;
		Open(() =>
		{
			chime = Sparks("Chime");
			bell = Sparks("Bell");
			hours = Arm("Hours", 0);
			minutes = Arm("Minutes", 0);
			// The hour arm must show 3 and the minute arm 9. The rotations used below work out at
			// -30° per hour: 3 gives -90°, and 9 gives -270°, which is the same angle as 90°.
			Add<ClockActivator>(Make("Clock"), "toActivate", new Activator[] { chime }, "toDeactivate", None, "clocksToHours", new[] {
				Nested(typeof(ClockActivator), "ClockArmToHour", "clockArm", hours, "hour", 3),
				Nested(typeof(ClockActivator), "ClockArmToHour", "clockArm", minutes, "hour", 9) });
			precise = Arm("Third", -60);
			Add<ClockActivator>(Make("PreciseClock"), "isPrecise", true, "toActivate", new Activator[] { bell }, "toDeactivate", None,
				"clocksToHours", new[] { Arm("First", 85), Arm("Second", -33), precise }.Select(arm =>
					Nested(typeof(ClockActivator), "ClockArmToHour", "clockArm", arm)));
		});
		// With every arm still at its start angle, neither clock fires.
		Host.Step(1.1f);
		Assert.False(Playing(chime) || Playing(bell));
		hours.rotation = Quaternion.Euler(0, 0, -90);
		minutes.rotation = Quaternion.Euler(0, 0, 90);
		// The precise clock fires once its third arm turns from -60° to -75° while the other two
		// stay at 85° and -33°.
		precise.rotation = Quaternion.Euler(0, 0, -75);
		Host.Step(1.1f);
		Assert.True(Playing(chime));
		Assert.True(Playing(bell));
	}

	[Fact]
	public void TurnWheelTurnsItsRotatorWithItsSounds()
	{
		TurnWheel wheel = null;
		Transform hand = null;
		Open(() =>
		{
			hand = Make("Hand", 5).transform;
			wheel = Add<TurnWheel>(Body("Wheel"), "connectedRotator", hand, "clockSound", Scenes.Clip("Tick"), "wheelSound", Scenes.Clip("Creak"));
		});
		wheel.Activate();
		wheel.transform.rotation = Quaternion.Euler(0, 0, 30);
		// After one step the rotator has copied the wheel's 30° turn, the rotator's AudioSource is
		// playing, and the wheel plays its Creak clip. Restore turns the rotator back to 0°.
		Host.Step();
		Assert.Equal(30, hand.eulerAngles.z, 2);
		Assert.True(hand.GetComponent<AudioSource>().isPlaying);
		Assert.Equal("Creak", wheel.audio.clip.name);
		wheel.Restore();
		Assert.Equal(0, hand.eulerAngles.z);
	}

	[Fact]
	public void WiringEnablesTheWheelLeverWhoseAngleDrivesTheDoor()
	{
		WheelLever lever = null;
		PositionWheel fuse = null;
		InterpolatedMover door = null;
		ParticlesActivator barrier = null;
		Transform spark = null;
		Open(() =>
		{
			barrier = Sparks("Barrier");
			door = Add<InterpolatedMover>(Make("Door", 40), "toPosition", new Vector3(40, 8, 0));
			spark = Make("Spark", 30, 0).transform;
			fuse = Add<PositionWheel>(Body("Fuse", 20), "wheelSound", Scenes.Clip("Click"));
			lever = Add<WheelLever>(Body("Lever", 10), "objectToInterpolate", door, "electrics", new[] { spark },
				"deactivateElements", new Activator[] { barrier }, "wheelSound", Scenes.Clip("Creak"));
			Add<WiringCheck>(Make("Wiring"), "wheelsToCheck", new[] { fuse }, "wheelLever", lever);
		});
		barrier.Activate();
		lever.Activate();
		lever.transform.rotation = Quaternion.Euler(0, 0, 90);
		Host.Step();
		// While the fuse is out of place, the lever wheel is disabled and snaps back to 0° when
		// turned.
		Assert.Equal(0, lever.transform.eulerAngles.z);
		Assert.False(lever.WheelEnabled);

		fuse.transform.rotation = Quaternion.Euler(0, 0, 100);
		// Released at 100°, the fuse settles at 90° within 0.4 s, counts as active, and the wiring
		// check enables the lever.
		fuse.Activate();
		Host.Step(0.4f);
		Assert.Equal(90, fuse.transform.eulerAngles.z, 2);
		Assert.True(fuse.IsActive);
		Assert.True(lever.WheelEnabled);

		lever.transform.rotation = Quaternion.Euler(0, 0, 90);
		Host.Step();
		// A quarter turn moves the door a quarter of the way to its target: 90/360 × 8 = 2. The
		// barrier is deactivated at the same time, and the negative angular velocity shows the
		// lever turning back.
		Assert.Equal(2, door.transform.position.y, 2);
		Assert.False(Playing(barrier));
		Assert.Equal(-1.87f, spark.position.z, 3);
		Assert.True(lever.rigidbody.angularVelocity.z < 0);
		Host.Step(2.1f);
		Assert.Equal(29, spark.position.z);

		// Released near zero, the fuse turns to the nearest quarter and snaps there.
		fuse.transform.rotation = Quaternion.Euler(0, 0, 21);
		Host.Step(1.5f);
		Assert.Equal(0, fuse.transform.eulerAngles.z, 2);
	}

	ScaleItem Weight(string name, int weight)
	{
		// Every weight starts at (5,5), where the drop volume and both pans overlap, on the
		// pickable layer that the pans react to.
		GameObject item = Body(name, 5, 5, Scenes.PickableLayer);
		Add<Pickable>(item);
		return Add<ScaleItem>(item, "weight", weight);
	}

	[Fact]
	public void ScaleTiltsByTheSettledWeightsAndFiresAtItsTarget()
	{
		ScaleButton left = null, right = null;
		ScaleItem two = null, three = null;
		InterpolatedMover rightPan = null;
		ParticlesActivator bridge = null;
		Transform beam = null;
		Open(() =>
		{
			bridge = Sparks("Bridge");
			GameObject drop = Make("Drop", 5, 5);
			Scenes.Box(drop, true);
			DropVolume dropVolume = Add<DropVolume>(drop);
			foreach (string side in new[] { "Left", "Right" })
			{
				GameObject pan = Make(side + "Pan", 5, 5);
				Scenes.Box(pan, true);
				// Each pan's trigger shares the one drop volume and reacts only to the pickable
				// layer.
				ScaleButton button = Add<ScaleButton>(pan, "dropVolume", dropVolume, "activationLayers", Layer(Scenes.PickableLayer));
				if (side == "Left") left = button; else right = button;
			}
			two = Weight("Two", 2);
			three = Weight("Three", 3);
			// The left tray stays at its start position, while the right tray can move down toward
			// y -10. With a target weight of 3, the bridge fires only for the matching load.
			rightPan = Add<InterpolatedMover>(Make("RightTray", 8), "toPosition", new Vector3(8, -10, 0));
			beam = Make("Beam").transform;
			Add<Scale>(Make("Scale"), "objectsToInterpolate", new AInterpolatedObject[0], "leftScaleButton", left, "rightScaleButton", right,
				"leftInterpolatedObject", Add<InterpolatedMover>(Make("LeftTray", 2)), "rightInterpolatedObject", rightPan, "rotator", beam,
				"objectsToActivate", new Activator[] { bridge }, "targetWeight", 3, "scaleItems", new[] { two, three });
		});
		Touch(right, two);
		Host.Step(0.3f);
		// An item is not counted the moment it touches the pan. After 0.3 s the pan is still
		// empty, and only after 1.3 s does it list the weight.
		Assert.Empty(right.ScaleItems);
		Host.Step(1);
		Assert.Equal(new[] { two }, right.ScaleItems);
		Assert.False(Playing(bridge));
		// Weight 2 misses the target of 3, so the bridge stays off while the pan sinks to about
		// -7.
		Assert.InRange(rightPan.transform.position.y, -7.1f, -6.7f);

		Touch(right, two, false);
		// Swapping the 2 for the 3 meets the target. The bridge fires, the pan sinks to about -8,
		// and the beam turns to near 90°.
		Touch(right, three);
		Host.Step(1);
		Assert.True(Playing(bridge));
		Assert.InRange(rightPan.transform.position.y, -8.1f, -7.7f);
		Assert.InRange(beam.eulerAngles.z, 85, 92);
	}

	FullAudioActivator Organ(out ForceButton button)
	{
		FullAudioActivator organ = null;
		ForceButton key = null;
		Open(() =>
		{
			key = Button("Key");
			GameObject pipes = Make("Organ", 10);
			// The organ plays the tune through the key button and fires the bridge sparks as its
			// target.
			organ = Add<FullAudioActivator>(pipes, "fullAudio", Add<AudioSource>(pipes, "clip", Scenes.Clip("Tune", 6)), "button", key,
				"toActivate", Sparks("Bridge"));
		});
		button = key;
		return organ;
	}

	[Fact]
	public void TuneColoursThePlayerNoteByNoteAndRestoresTheButtonAtItsEnd()
	{
		ForceButton key;
		FullAudioActivator organ = Organ(out key);
		Material stella = player.Model.GetComponent<MeshRenderer>().material;
		Press(key);
		organ.Activate();
		// Each note tints the player's material. The first note has green 0.5, and by 0.9 s the
		// tint has blue 0.5 while the key's cap is pressed down 0.2.
		Host.Step(0.1f);
		Assert.Equal(new Color(0, 0.5f, 0, 0.5f).g, stella.GetColor("_Color").g);
		Host.Step(0.8f);
		Assert.Equal(0.5f, stella.GetColor("_Color").b);
		Assert.Equal(-0.2f, GameObject.Find("KeyCap").transform.localPosition.y, 3);
		// By 6.2 s the tune has ended: the player is white again and the key's cap is back at 0.
		Host.Step(5.3f);
		Assert.Equal(Color.white, stella.GetColor("_Color"));
		Assert.Equal(0, GameObject.Find("KeyCap").transform.localPosition.y, 3);
	}

	[Fact]
	public void SingleNotesInOrderFireTheTarget()
	{
		ForceButton key;
		FullAudioActivator organ = Organ(out key);
		ParticlesActivator bridge = GameObject.Find("Bridge").GetComponent<ParticlesActivator>();
		// Six notes that skip note 3 do not fire the target.
		foreach (int note in new[] { 0, 1, 2, 4, 5, 6 })
			organ.playColor(note, true);
		Assert.False(Playing(bridge));
		// This run ends with all seven notes 0 to 6 in order, and that fires the target.
		foreach (int note in new[] { 3, 0, 1, 2, 3, 4, 5, 6 })
			organ.playColor(note, true);
		Assert.True(Playing(bridge));
	}

	[Fact]
	public void BirdsCountQuarterTurnsAndFireAtTwoZeroZeroTwo()
	{
		StepRotatorActivatorEgipt[] birds = new StepRotatorActivatorEgipt[4];
		ForceButton button = null;
		ParticlesActivator door = null;
		Open(() =>
		{
			door = Sparks("Door");
			button = Button("Button");
			for (int i = 0; i < 4; i++)
				birds[i] = Add<StepRotatorActivatorEgipt>(Make("Bird" + i, 3 * i), "randomSoundsList", new AudioClip[0]);
			Add<FourBirdsActivator>(Make("Birds"), "birds", birds, "buttons", new[] { button }, "toActivate", new Activator[] { door });
		});
		button.Activate();
		// In four rounds, bird 0 is turned twice, bird 1 four times, bird 2 never and bird 3
		// twice, with 1.1 s after each round.
		foreach (int[] turns in new[] { new[] { 0, 1, 3 }, new[] { 0, 1, 3 }, new[] { 1 }, new[] { 1 } })
		{
			foreach (int bird in turns)
				birds[bird].Activate();
			Host.Step(1.1f);
		}
		// Quarter turns count round modulo 4: bird 1's four turns wrap back to 0, giving 2, 0, 0,
		// 2.
		Assert.Equal(new[] { 2, 0, 0, 2 }, Array.ConvertAll(birds, b => b.value));
		Host.Step(1.1f);
		// One more 1.1 s step lets the match fire the door and disable the button. Deactivating
		// the door stops its sparks after another step.
		Assert.True(Playing(door));
		Assert.False(button.enabled);
		door.Deactivate();
		Host.Step(1.1f);
		Assert.False(Playing(door));
	}

	[Fact]
	public void EnemyDriftsHomeFollowsTheNearPlayerKillsAndBlinks()
	{
		WindAffectedEnemy bee = null;
		Texture angry = new Texture();
		Open(() =>
		{
			GameObject body = Body("Bee", 4, 1);
			// An 8-unit trigger box around the bee is the area in which it notices the player.
			// Tests reach it as the bee's second collider.
			Host.Set(Scenes.Box(body, true), "size", new Vector3(8, 8, 8));
			bee = Add<WindAffectedEnemy>(body, "objectRenderer", Add<MeshRenderer>(body), "secondaryTexture", angry, "sound", Scenes.Clip("Buzz"),
				"blinkCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0), new Keyframe(0.5001f, 1), new Keyframe(1, 1)),
				"activationLayers", Layer(LayersDefined.PLAYER));
		});
		bee.Activate();
		// Pushed from its home at (4,1) to x 6, the bee drifts back with negative x velocity.
		bee.transform.position = new Vector3(6, 1, 0);
		Host.Step();
		Assert.True(bee.rigidbody.velocity.x < 0);

		bee.rigidbody.velocity = Vector3.zero;
		player.BaseTransform.position = new Vector3(9, 1, 0);
		// With the player at x 9 inside the trigger, the bee heads toward the player and starts
		// buzzing.
		Host.Trigger(bee.GetComponents<Collider>()[1], Stella);
		Host.Step();
		Assert.True(bee.rigidbody.velocity.x > 0);
		Assert.True(bee.audio.isPlaying);

		bool blinked = false, plain = false;
		// The blink curve jumps from 0 to 1 halfway through. Over 100 steps the bee shows both the
		// angry texture and no texture.
		for (int i = 0; i < 100; i++)
		{
			Host.Step();
			blinked |= bee.renderer.material.mainTexture == angry;
			plain |= bee.renderer.material.mainTexture == null;
		}
		Assert.True(blinked && plain);

		// Touching the player hides the player's model. RestoreObjects returns the bee to (4,1)
		// and leaves it disabled.
		Hit(bee, Stella, 1);
		Assert.False(player.Model.GetComponent<MeshRenderer>().enabled);
		RestoreManager.Instance.RestoreObjects();
		Assert.Equal(new Vector3(4, 1, 0), bee.transform.position);
		Assert.False(bee.enabled);
	}

	[Fact]
	public void TutorialArrowShowsHidesRevertsAndThePopupAnswers()
	{
		ArrowThreeTutorial arrow = null;
		Open(() =>
		{
			arrow = Add<ArrowThreeTutorial>(Make("Arrow"));
			GameObject popup = Make("Tutorial");
			Add<UIPanel>(popup, "enabled", false);
			Add<TutorialPopup>(popup, "mainTween", Make("TutorialTween", 0, 0, 0, popup));
		});
		// Deactivate and Restore hide the arrow, while Revert and Activate show it again.
		arrow.Deactivate();
		Assert.False(arrow.gameObject.activeSelf);
		arrow.Revert();
		Assert.True(arrow.gameObject.activeSelf);
		arrow.Restore();
		Assert.False(arrow.gameObject.activeSelf);
		arrow.Activate();
		Assert.True(arrow.gameObject.activeSelf);

		UIPanel panel = GameObject.Find("Tutorial").GetComponent<UIPanel>();
		bool? answer = null;
		// The static call shows the popup's panel. Accept passes true to the callback and hides
		// the panel, and Cancel passes false.
		TutorialPopup.ShowTutorialQuestion(result => answer = result);
		Assert.True(panel.enabled);
		panel.GetComponent<TutorialPopup>().Accept();
		Assert.True(answer);
		Assert.False(panel.enabled);
		TutorialPopup.ShowTutorialQuestion(result => answer = result);
		panel.GetComponent<TutorialPopup>().Cancel();
		Assert.False(answer);
	}
}
