using System;
using UnityEngine;

// A level scene as the game's levels hold their pieces: Stella (her camera, her hand and the RestoreManager)
// and what the test builds with the example's helpers; contacts are reported as Unity reports them.
public abstract class LevelTest : GameTest
{
	protected Player player;

	protected Collider Stella { get { return player.Model.GetComponent<Collider>(); } }

	protected void Open(Action build)
	{
		Scenes.Register();
		Host.AddScene("Test", () =>
		{
			player = Scenes.Stella();
			build();
		});
		Host.Open("Test");
		// Every test begins 0.6 seconds into the scene, so the timings a test checks count from
		// there.
		Host.Step(0.6f);
	}

	protected static GameObject Make(string name, float x = 0, float y = 0, int layer = 0, GameObject parent = null)
	{
		return Scenes.Make(name, parent, x, y, layer);
	}

	protected static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
	{
		return Scenes.Add<T>(go, fields);
	}

	// A body with a solid (or trigger) box collider.
	protected static GameObject Body(string name, float x = 0, float y = 0, int layer = 0, bool trigger = false)
	{
		GameObject go = Make(name, x, y, layer);
		Scenes.Box(go, trigger);
		Add<Rigidbody>(go);
		return go;
	}

	protected static void Touch(Component trigger, Component other, bool enter = true)
	{
		Host.Trigger(trigger.GetComponent<Collider>(), other.GetComponent<Collider>(), enter);
	}

	protected static void Hit(Component target, Component other, float speed)
	{
		Vector3 direction = (target.transform.position - other.transform.position).normalized;
		// Velocity and normal both point from target toward other, with the contact at the target.
		// Target at (4,0), other at (0,0), speed 3: velocity (-3,0,0), normal (-1,0,0).
		Host.Collide(target.GetComponent<Collider>(), other.GetComponent<Collider>(), -direction * speed, target.transform.position, -direction);
	}

	protected static LayerMask Layer(int layer)
	{
		// Only that layer's bit is set: layer 3 gives mask 8.
		return 1 << layer;
	}

	/// <summary>
	/// Shared empty list for activator fields a test leaves unused.
	/// </summary>
	protected static readonly Activator[] None = new Activator[0];

	protected static bool Playing(Component component) { return component.GetComponent<ParticleSystem>().isPlaying; }

	// Particles that an activator switches: the plainest activator to watch.
	protected static ParticlesActivator Sparks(string name)
	{
		GameObject sparks = Make(name);
		Add<ParticleSystem>(sparks);
		return Add<ParticlesActivator>(sparks);
	}

	// A force button the player presses.
	protected static ForceButton Button(string name, params object[] fields)
	{
		GameObject pad = Make(name, 0, 1);
		Scenes.Box(pad, true);
		ForceButton button = Add<ForceButton>(pad, "moveableTransform", Make(name + "Cap", 0, 0, 0, pad).transform,
			"toActivate", None, "toDeactivate", None, "toRestore", None, "activationLayers", Layer(LayersDefined.PLAYER));
		return Host.Set(button, fields);
	}

	// Presses the (activated) button with the player falling on it.
	protected void Press(ForceButton button)
	{
		// The button is active and the player is already falling when the contact is reported.
		button.Activate();
		player.BaseRigidbody.velocity = new Vector3(0, -3, 0);
		Touch(button, Stella);
	}
}
