/*
 * Drives red1's AI pilot against the player's plane and checks its action numbers: 0 when it
 * attacks, 3 while it breaks away after a hit, 2 while it climbs off the ground, and 4 when it
 * neither steers nor fires. Each test starts with duel(), which rebuilds the offline scene and
 * lets half a second of game time pass first.
 */
using UnityEngine;
using Xunit;
using static the_scene;

public class ai_tests {
	// red1 alone against the player's plane, which flies straight on.
	static plane_info duel () {
		// Only red1 and the player's plane stay active, so red1 has a single target. After half a
		// second red1 is moved to (120, 100, 200).
		game_scene.build(false);
		plane("wingman").gameObject.SetActive(false);
		plane("red2").gameObject.SetActive(false);
		Engine.run(0.5f);
		plane_info red1 = plane("red1");
		red1.transform.position = new Vector3(120, 100, 200);
		return red1;
	}

	[Fact]
	public void an_ai_enemy_turns_to_the_player_and_hits_it_with_its_machine_gun () {
		plane_info red1 = duel(), player = plane("player");
		Engine.run(1);
		Assert.Same(player.gameObject, red1.ai_sys.target);
		// A dot product above 0.95 means red1's nose is within about 18 degrees of the line to the
		// player's plane.
		Assert.True(Vector3.Dot(red1.transform.forward, (player.transform.position - red1.transform.position).normalized) > 0.95f);
		Engine.run(5);
		Assert.True(player.plane_hp < 100);
		Assert.Equal("red1", player.enemy_name);
	}

	[Fact]
	public void after_a_hit_it_breaks_away_then_attacks_again () {
		plane_info red1 = duel();
		// A hit of 4 from the player with weapon 0 switches red1 to action 3 at once. It still
		// holds, with move_dir.y at 1, after 1 s and has ended by 1.6 s.
		red1.gotdamage(4, "player", 0);
		Assert.Equal(3, red1.ai_sys.action);
		Engine.run(1);
		Assert.Equal(3, red1.ai_sys.action);
		Assert.Equal(1, red1.plane_sys.move_dir.y);
		Engine.run(0.6f);
		Assert.Equal(0, red1.ai_sys.action);
		Assert.Same(plane("player").gameObject, red1.ai_sys.target);
	}

	[Fact]
	public void on_the_ground_it_climbs_clear_then_attacks_again () {
		plane_info red1 = duel();
		// At a height of 1, one frame is enough to switch to action 2. The climb ends above 30,
		// and the ground costs hp without killing the plane.
		red1.transform.position = new Vector3(120, 1, 200);
		Engine.step();
		Assert.Equal(2, red1.ai_sys.action);
		Engine.run(1);
		Assert.Equal(2, red1.ai_sys.action);
		Engine.run(4);
		Assert.Equal(0, red1.ai_sys.action);
		Assert.True(red1.transform.position.y > 30);
		Assert.InRange(red1.plane_hp, 1, 99);
	}

	[Fact]
	public void with_action_4_it_neither_steers_nor_fires () {
		duel();
		plane_info red1 = ahead("red1", 60), player = plane("player");
		red1.transform.rotation = Quaternion.Euler(0, 180, 0);
		red1.ai_sys.action = 4;
		Engine.run(0.8f);
		Assert.Equal(Vector3.zero, (Vector3)red1.plane_sys.move_dir);
		Assert.False(red1.plane_sys.machinegun_sys.fire_time > 0);
		Assert.Equal(100, player.plane_hp);
	}
}
