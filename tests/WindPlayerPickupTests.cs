/*
 * Covers wind drags, player motion limits, collision sounds and pickup handling, either by loading
 * Level1 or by building a small scene with Open. Blow and Take are shared helpers: Blow measures
 * the upward speed a fixed pointer drag gives, and Take makes sure the player is holding a
 * pickable before the caller goes on. Several tests chain Take calls, so each must leave the
 * controller in a state the next call can restore.
 */
using UnityEngine;
using Xunit;

// The wind, the player, the pickups.
public class WindPlayerPickupTests : LevelTest
{
	const int PickableLayer = Scenes.PickableLayer;

	// Drags the pointer below the player; returns the player's gain in upward speed.
	static float Blow(Rigidbody body)
	{
		// Zeroing the velocity first means the value returned is the gain from this drag alone.
		body.velocity = Vector3.zero;
		// Six pointer samples from x 512 to 612 in steps of 20, then a release and 30 settling
		// steps before the speed is read.
		for (int x = 512; x <= 612; x += 20)
		{
			Host.Pointer(new Vector3(x, 300, 0), true);
			Host.Step();
		}
		Host.Pointer(new Vector3(612, 300, 0), false);
		for (int i = 0; i < 30; i++)
			Host.Step();
		return body.velocity.y;
	}

	[Fact]
	public void WindPushesThePlayerLessNearAnEnemyAndACheckpointSwitchEndsIt()
	{
		Scenes.Register();
		Host.Open("Level1");
		Host.Step();
		Rigidbody body = GameObject.Find("Player").GetComponent<Rigidbody>();
		float free = Blow(body);
		GameObject.Find("SlowControl").GetComponent<SlowControlActivator>().Activate();
		float slowed = Blow(body);
		Assert.True(free > 0.5f);
		// Activating SlowControl must cut the gain by more than 0.5.
		Assert.True(slowed < free - 0.5f);

		// A long drag across the screen starts wind path processing, which NextCheckpoint must end
		// and whose wind source it must disable.
		Host.Pointer(new Vector3(0, 300, 0), true);
		Host.Step();
		Host.Pointer(new Vector3(1000, 300, 0), true);
		Host.Step();
		Host.Pointer(new Vector3(1000, 300, 0), false);
		Host.Step(0.1f);
		Assert.True(WindPathController.Instance.IsProcessing);
		HUDController.Instance.NextCheckpoint();
		Assert.False(WindPathController.Instance.IsProcessing);
		Assert.False(GameObject.Find("WindSource").GetComponent<RadialWindSource>().enabled);
	}

	[Fact]
	public void PlayerFallsIsCappedConstrainedStoppedAndFreed()
	{
		Open(() => { });
		Rigidbody body = player.BaseRigidbody;
		body.velocity = Vector3.zero;
		Host.Step();
		// One step from rest adds -0.02 to the vertical speed.
		Assert.Equal(-0.02f, body.velocity.y, 4);
		body.velocity = new Vector3(20, 0, 0);
		Host.Step();
		// A horizontal speed of 20 is brought down to about 19 in one step.
		Assert.Equal(19, body.velocity.x, 1);

		player.StopMovement();
		player.AddVelocity(new Vector3(3, 0, 0));
		Host.Step();
		Assert.Equal(Vector3.zero, body.velocity);
		player.ConstrainMovement(0);
		player.AddVelocity(new Vector3(3, 0, 0));
		Host.Step();
		// With movement constrained, the added sideways velocity is dropped and only the per-step
		// fall of -0.02 remains.
		Assert.Equal(new Vector3(0, -0.02f, 0), body.velocity);
		player.FreeMovement();
		player.AddVelocity(new Vector3(3, 0, 0));
		Host.Step();
		Assert.Equal(3, body.velocity.x, 3);
	}

	[Fact]
	public void CollisionSoundPlaysAtMostTwiceASecond()
	{
		GameObject wall = null;
		Open(() => wall = Body("Wall", 1, 1, LayersDefined.COLLISION));
		Hit(Stella, wall.GetComponent<Collider>(), 5);
		AudioSource sound = player.GetComponent<AudioSource>();
		Assert.Equal("Bump", sound.clip.name);
		// The hit of strength 5 plays Bump at volume 0.4.
		Assert.Equal(0.4f, sound.volume);
		sound.Stop();
		// A second hit straight away must not replay the sound; after 0.6 s a new hit does.
		Hit(Stella, wall.GetComponent<Collider>(), 5);
		Assert.False(sound.isPlaying);
		Host.Step(0.6f);
		Hit(Stella, wall.GetComponent<Collider>(), 5);
		Assert.True(sound.isPlaying);
	}

	// The pickable near the player's hand (a new one if none is given), taken.
	Pickable Take(Pickable pickable = null)
	{
		if (pickable == null)
		{
			pickable = Add<Pickable>(Body("Ball", 0.3f, 1, PickableLayer));
			Host.Step();
		}
		// Restoring the controller first lets Take be called again on a ball that was dropped or
		// released.
		PickupController.instance.Restore();
		Touch(PickupController.instance, pickable);
		// Waits at most 100 steps for the pickup to complete, then asserts it did.
		for (int i = 0; i < 100 && !PickupController.instance.HavePickable; i++)
			Host.Step();
		Assert.True(PickupController.instance.HavePickable);
		return pickable;
	}

	[Fact]
	public void PickupControllerTakesANearPickableWhenUprightAndDropsIt()
	{
		GameObject drop = null;
		Open(() =>
		{
			drop = Make("Drop", 5);
			Scenes.Box(drop, true);
			Add<DropVolume>(drop).setupDropVolume();
		});
		Pickable ball = Take();
		Assert.Equal(player.BaseTransform.position, ball.transform.position);
		// While the ball is held, its mass is 0.01 and the player's is 2; releasing puts both back
		// to 1.
		Assert.Equal(0.01f, ball.rigidbody.mass);
		Assert.Equal(2, player.BaseRigidbody.mass);

		PickupController.instance.Release();
		Assert.False(PickupController.instance.HavePickable);
		Assert.Equal(1, ball.rigidbody.mass);
		Assert.Equal(1, player.BaseRigidbody.mass);

		Take(ball);
		Touch(drop.GetComponent<Collider>(), Stella);
		Assert.False(PickupController.instance.HavePickable);

		Take(ball);
		Transform released = null;
		PickupController.instance.OnPickableReleased += pickable => released = pickable;
		// Turning the player upside down makes it drop the ball and raise OnPickableReleased with
		// the ball's transform.
		player.BaseTransform.rotation = Quaternion.Euler(0, 0, 180);
		Host.Step();
		Assert.False(PickupController.instance.HavePickable);
		Assert.Equal(ball.transform, released);
	}

	[Fact]
	public void UpTurnsTheEmptyHandedPlayerUpright()
	{
		Open(() => { });
		player.BaseTransform.rotation = Quaternion.Euler(0, 0, 90);
		PickupController.instance.Up();
		Host.Step(2);
		Assert.True(Vector3.Dot(Vector3.up, player.BaseTransform.up) > 0.99f);
	}

	[Fact]
	public void WeightButtonAndTeleporterUseWhatThePlayerHolds()
	{
		WeightButton button = null;
		TeleportActivator teleporter = null;
		GameObject source = null;
		Open(() =>
		{
			GameObject pad = Make("Pad", 1, 1);
			Scenes.Box(pad, true);
			button = Add<WeightButton>(pad, "moveableTransform", Make("Cap", 0, 0, 0, pad).transform, "toActivate", new Activator[0],
				"toDeactivate", new Activator[0], "toRestore", new Activator[0], "activationLayers", Layer(PickableLayer));
			source = Make("Portal", 2, 1);
			teleporter = Add<TeleportActivator>(source, "destination", Make("Exit", 30, 4), "source", source);
		});
		Pickable ball = Take();
		button.Activate();
		Host.Step();
		// When the player touches the pad while holding a ball, the held ball is given up.
		Touch(button, Stella);
		Assert.False(PickupController.instance.HavePickable);

		Take(ball);
		teleporter.Activate();
		Host.Step(0.4f);
		// The teleporter moves the player to Exit at (30, 4, 0) and deactivates its source object.
		Assert.Equal(new Vector3(30, 4, 0), player.transform.position);
		Assert.False(source.activeSelf);
	}
}
