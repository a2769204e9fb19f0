using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static the_scene;

public class scene_tests {
	[Fact]
	public void the_mask_fades_at_one_and_a_half_alpha_a_second () {
		game_scene.build(false);
		Engine.step();
		mask_effect mask = find<mask_effect>();
		mask.bright();
		Engine.run(0.5f);
		// Alpha moves 1.5 a second. Starting from 1, 0.5 s of brightening leaves 0.25, and 0.3 s
		// of darkening adds 0.45 to reach 0.7. Both are compared to 2 decimals.
		Assert.Equal(0.25f, mask.GetComponent<Renderer>().material.color.a, 2);
		mask.dark();
		Engine.run(0.3f);
		Assert.Equal(0.7f, mask.GetComponent<Renderer>().material.color.a, 2);
	}

	[Fact]
	public void the_effects_spawn_active_clones_where_asked_and_trails_fly_then_go () {
		game_scene.build(false);
		Engine.step();
		explosion_manager manager = find<explosion_manager>();
		manager.transform.position = new Vector3(5, 5, 5);
		Assert.Equal(0, count("smoke_trail"));
		var at = new Vector3(10, 50, -20);
		manager.dead_effect(at, 7);
		manager.sniper_effect(at, 3);
		manager.cg_bomb_effect(at, 2);
		// The counts are checked by name, in order, and 12 trails is 7 + 3 + 2. Both sparks stand
		// at the asked point, not at the manager's (5, 5, 5).
		Assert.Equal(new[] { 12, 2, 1, 0, 1, 2 }, new[] { "smoke_trail", "explosion_big", "explosion_mid", "explosion_small", "smoke_big", "spark" }.Select(count));
		Assert.All(Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.gameObject.name == "spark"), t => Assert.Equal(at, t.position));
		manager.super_effect();
		// super_effect adds 10 more trails and puts its root explosion_small at the manager's own
		// position.
		Assert.Equal(22, count("smoke_trail"));
		Assert.Equal(manager.transform.position, Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Single(t => t.gameObject.name == "explosion_small" && !t.parent).position);

		Engine.step();
		smork_trail trail = find<smork_trail>();
		Assert.Same(trail.GetComponent<TrailRenderer>(), trail.trailRenderer);
		// The trail lives endWidth + 2 seconds: 0.1 s before that it still exists and has moved,
		// and 0.1 s after it is gone.
		float life = trail.trailRenderer.endWidth + 2;
		Engine.run(life - 0.1f);
		Assert.True(trail);
		Assert.True(Vector3.Distance(trail.transform.position, at) > 1);
		Engine.run(0.2f);
		Assert.False(trail);
	}

	[Fact]
	public void enemies_ahead_get_their_name_tag_over_them_and_others_are_parked () {
		cam_sys cam = game_scene.build(false);
		quiet();
		Engine.run(0.6f);
		mark_sys marks = find<mark_sys>();
		// FindGameObjectsWithTag gives the planes in the order the scene made them: player,
		// wingman, red1, red2. red1 is ahead, red2 behind the camera.
		Transform tag = marks.target_point_all[2].transform;
		// Seen from the camera, the tag and red1 lie in the same direction, within 0.01 between
		// the unit vectors.
		Vector3 to_tag = (tag.position - cam.transform.position).normalized, to_red1 = (plane("red1").transform.position - cam.transform.position).normalized;
		Assert.True(Vector3.Distance(to_tag, to_red1) < 0.01f);
		Assert.Equal("red1", marks.enemy_name_textmesh[2].text);
		// The wingman's tag (index 1) has its name but is parked at local zero, and so is red2's
		// tag (index 3), behind the camera.
		Assert.Equal(Vector3.zero, marks.target_point_all[1].transform.localPosition);
		Assert.Equal("wingman", marks.player_name_textmesh[1].text);
		Assert.Equal(Vector3.zero, marks.target_point_all[3].transform.localPosition);

		// With more planes than tags, the first 15 of each list are tagged.
		for (int i = 0; i < 14; i++) ((GameObject)Object.Instantiate(plane("wingman").gameObject, Vector3.zero, Quaternion.identity)).transform.parent = cam.player.transform.root;
		marks.find_enemy();
		marks.find_player();
		Assert.Equal("wingman", marks.player_name_textmesh[14].text);
	}

	[Fact]
	public void two_seconds_in_the_server_has_each_planes_data_and_the_answer_is_printed () {
		// The server thread writes planes under this same lock, so it is cleared under the lock
		// too.
		lock (plane_server.planes) plane_server.planes.Clear();
		game_scene.build(false);
		TextWriter console = System.Console.Out;
		var printed = new StringWriter();
		// Console output is caught so the printed server answer can be checked, and finally
		// restores it even when a step throws.
		System.Console.SetOut(printed);
		try {
			Engine.run(1.9f);
			Assert.Empty(plane_server.planes);
			Engine.run(0.2f);
		}
		finally {
			System.Console.SetOut(console);
		}
		// The player's 40 and 15 match the sniper and shotgun hits in the controls tests, and the
		// wingman sends 0 for both.
		Assert.Equal("40", plane_server.planes["player"]["sniper_damage"]);
		Assert.Equal("15", plane_server.planes["player"]["shootgun_damage"]);
		Assert.Equal("0", plane_server.planes["wingman"]["sniper_damage"]);
		Assert.Equal("0", plane_server.planes["wingman"]["shootgun_reload_max"]);
		Assert.Contains("saved red2", printed.ToString());
	}

	[Fact]
	public void online_the_other_peers_copy_follows_the_owner_and_gets_its_rpcs () {
		game_scene.build(true);
		quiet();
		Engine.run(1);
		plane_info player = plane("player"), copy = plane("player_copy");
		Assert.True(Vector3.Distance(player.transform.position, copy.transform.position) < 3);
		// The copy reads what the owner wrote at the end of the frame before.
		player.plane_hp = 55;
		// hp 55 reaches the copy through the BitStream that the owner's NetworkView fills in
		// LateUpdate and hands to each copy.
		Engine.run(2 / 60f);
		Assert.Equal(55, copy.plane_hp);

		machinegun_sys gun = plane("red1").plane_sys.machinegun_sys;
		gun.StartCoroutine(gun.attack_enemy(30, player.gameObject));
		Engine.run(0.2f);
		// attack_enemy(30, ...) from red1's gun takes the owner from 55 to 51, and the copy also
		// gets red1 as its enemy_name.
		Assert.Equal(51, player.plane_hp);
		Assert.Equal("red1", copy.enemy_name);

		player.dead = true;
		Engine.run(2 / 60f);
		Assert.True(copy.dead);
	}
}
