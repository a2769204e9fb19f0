/*
 * Checks what damage and death do to a plane: smoke levels that follow hp, the effect each weapon
 * number spawns, and how a crash ends offline and online. The offline test gives three planes 100
 * damage in one frame and times when each one is destroyed. The online test follows the owned
 * plane through death and respawn while its copy is destroyed.
 */
using UnityEngine;
using Xunit;
using static the_scene;

public class death_tests {
	[Fact]
	public void damage_shows_in_smoke_levels_and_each_weapon_has_its_own_effect () {
		game_scene.build(false);
		quiet();
		Engine.run(0.5f);
		plane_info player = plane("player");
		ParticleEmitter smoke = player.smork_hurt.GetComponent<ParticleEmitter>();
		// Each row is (hp, smoke on, minEmission): 80 shows no smoke, and 60, 30 and 10 give 5, 10
		// and 15. Each level is read after 0.2 s.
		foreach (var (hp, emit, emission) in new[] { (80, false, 0f), (60, true, 5f), (30, true, 10f), (10, true, 15f) }) {
			player.plane_hp = hp;
			Engine.run(0.2f);
			Assert.Equal(emit, smoke.emit);
			if (emit) Assert.Equal(emission, smoke.minEmission);
		}

		ParticleEmitter sparks = player.explosion_small.GetComponent<ParticleEmitter>();
		// Weapon 3 spawns no sparks and no explosion_mid clone. Weapon 2 spawns one explosion_mid
		// clone, and weapon 1 emits sparks. The three hits of 1 take hp from 10 to 7.
		player.gotdamage(1, "red1", 3);
		Assert.Equal(0, sparks.particleCount);
		player.gotdamage(1, "red1", 2);
		Assert.Equal(0, sparks.particleCount);
		Assert.Equal(1, count("explosion_mid"));
		player.gotdamage(1, "red1", 1);
		Assert.True(sparks.particleCount > 0);
		Assert.Equal(7, player.plane_hp);

		player.plane_hp = 0;
		// At 0 hp a further hit changes neither hp nor the last enemy's name.
		player.gotdamage(5, "red2", 0);
		Assert.Equal(0, player.plane_hp);
		Assert.Equal("red1", player.enemy_name);
	}

	[Fact]
	public void offline_a_crash_ends_on_the_ground_out_of_bounds_or_after_5_s_and_the_plane_is_gone () {
		cam_sys cam = game_scene.build(false);
		quiet();
		Engine.run(0.5f);
		int killed = ingame_ui.enemy_killed;
		ingame_ui.player_dead = false;
		// The player's plane crashes near the ground, the wingman high up and red1 at the edge;
		// red2 stays.
		plane_info player = plane("player"), high = plane("wingman"), edge = plane("red1");
		player.transform.position = new Vector3(0, 8, 0);
		high.transform.position = new Vector3(0, 400, 0);
		edge.transform.position = new Vector3(495, 100, 0);
		edge.transform.rotation = Quaternion.Euler(0, 90, 0);
		// red2 makes three kills in one frame, and enemy_killed rises by two for them.
		foreach (plane_info it in new[] { player, high, edge }) it.gotdamage(100, "red2", 0);
		Engine.run(0.1f);
		Assert.Equal("dead_plane", player.tag);
		Assert.True(player.plane_sys.crash);
		Assert.Equal(3, count("explosion_big"));
		Assert.True(ingame_ui.player_dead);
		Assert.Equal(killed + 2, ingame_ui.enemy_killed);

		Engine.run(1);
		// A destroyed object compares false. The grounded and the edge planes are gone within 1.1
		// s, while the high one still exists at 4.7 s and is gone by 5.2 s.
		Assert.False(player);
		Assert.False(edge);
		Assert.True(high);
		Engine.run(3.6f);
		Assert.True(high);
		Engine.run(0.5f);
		Assert.False(high);
		// The camera keeps the destroyed player object until escape, which then picks red2, the
		// only plane left.
		Assert.Same(player.gameObject, cam.player);

		Input.press("escape");
		Engine.run(0.1f);
		Assert.Same(plane("red2").gameObject, cam.player);
	}

	[Fact]
	public void online_an_owned_plane_comes_back_at_a_spawn_point_and_the_copy_is_destroyed () {
		game_scene.build(true);
		quiet();
		Engine.run(0.5f);
		plane_info player = plane("player"), copy = plane("player_copy");
		player.transform.position = new Vector3(0, 6, 0);
		player.gotdamage(100, "red1", 0);
		Engine.run(1);
		// Online, the plane is marked dead but kept, while its copy is destroyed. 2.5 s after the
		// hit it is back with 100 hp, tag Player and plane_sys enabled.
		Assert.True(player.dead);
		Assert.True(player);
		Assert.False(copy);
		Engine.run(1.5f);
		Assert.Equal(100, player.plane_hp);
		Assert.Equal("Player", player.tag);
		Assert.True(player.plane_sys.enabled);
		Vector3 spawn = player.transform.position;
		// Back on the ring of spawn points and flying level toward the middle.
		Assert.Equal(200, spawn.y, 0);
		// The distance from the origin with y dropped must be 390 to 400. Moving more than 20 in
		// the next second shows that it flies on.
		Assert.InRange(new Vector3(spawn.x, 0, spawn.z).magnitude, 390, 400);
		Engine.run(1);
		Assert.True(Vector3.Distance(spawn, player.transform.position) > 20);
	}

	[Fact]
	public void the_ground_stops_a_players_plane_and_kills_it_and_out_of_bounds_costs_6_a_poll () {
		game_scene.build(false);
		quiet();
		Engine.run(0.5f);
		plane_info player = plane("player");
		player.transform.position = new Vector3(0, 1, 0);
		// From a height of 1 the plane moves less than 1 in 0.3 s, and crash is set by 1 s.
		Engine.run(0.3f);
		Assert.True(Vector3.Distance(new Vector3(0, 1, 0), player.transform.position) < 1);
		Engine.run(0.7f);
		Assert.True(player.plane_sys.crash);

		game_scene.build(false);
		quiet();
		Engine.run(0.5f);
		player = plane("player");
		player.transform.position = new Vector3(510, 100, 0);
		Engine.run(0.2f);
		// At x 510, hp drops by 6 in each 0.2 s: 100, 94, 88.
		Assert.Equal(94, player.plane_hp);
		Engine.run(0.2f);
		Assert.Equal(88, player.plane_hp);
	}
}
