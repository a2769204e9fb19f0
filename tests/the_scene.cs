using System.Linq;
using UnityEngine;

// The scene is static engine state: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Finds the parts of the scene that the start builds, and touches it as the start does.
static class the_scene {
	public static plane_info plane (string name) => Object.FindObjectsOfType(typeof(plane_info)).Cast<plane_info>().First(p => p.gameObject.name == name);
	public static T find<T> () where T : Component => (T)Object.FindObjectsOfType(typeof(T))[0];
	// Clones stand at the root of the scene.
	public static int count (string name) => Object.FindObjectsOfType(typeof(Transform)).Count(t => ((Transform)t).gameObject.name == name && !((Transform)t).parent);

	// The AI pilots neither steer nor fire (action 4), so that a test flies alone.
	public static void quiet () {
		foreach (ai_sys it in Object.FindObjectsOfType(typeof(ai_sys))) it.action = 4;
	}

	public static void tap (float x, float y) {
		Input.set_touch(9, x, y);
		Engine.step();
		Input.lift(9);
		Engine.step();
	}

	// Puts the plane dist ahead of the player's plane, flying the same way.
	public static plane_info ahead (string name, float dist) {
		plane_info player = plane("player"), it = plane(name);
		it.transform.position = player.transform.position + player.transform.forward * dist;
		it.transform.rotation = player.transform.rotation;
		return it;
	}
}
