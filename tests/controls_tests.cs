using UnityEngine;
using Xunit;
using static the_scene;

// The buttons on the 1024 x 768 screen: fire (960, 64), sniper (960, 192), shootgun (832, 64),
// viewback (832, 192); (700, 500) is the empty right half.
public class controls_tests {
	static plane_sys start () {
		game_scene.build(false);
		quiet();
		Engine.run(0.5f);
		return plane("player").plane_sys;
	}

	[Fact]
	public void the_stick_turns_and_climbs_and_scope_mode_turns_a_fifth () {
		plane_sys player = start();
		// The first frame puts the finger down on the left half of the screen. It then moves 60
		// pixels in x and 60 in y and is held there for a second.
		Input.set_touch(1, 200, 300);
		Engine.step();
		Input.set_touch(1, 260, 360);
		Engine.run(1);
		Vector3 angle = player.transform.localEulerAngles;
		Assert.InRange(angle.y, 20, 90);
		// localEulerAngles wraps angles into 0..360, so an x of 270..350 is a pitch of -90 to -10
		// degrees.
		Assert.InRange(angle.x, 270, 350);
		Assert.True(player.move_dir.x > 0.3f && player.move_dir.y > 0.3f);

		Input.lift(1);
		Engine.step();
		Input.set_axes(-1, -1);
		Engine.step();
		// With the finger lifted, the axes drive move_dir, and scope mode scales (-1, -1) down to
		// (-0.2, -0.2).
		Assert.Equal(new Vector3(-1, -1, 0), (Vector3)player.move_dir);
		find<cam_sys>().sniper_mode = true;
		Engine.step();
		Assert.Equal(new Vector3(-0.2f, -0.2f, 0), (Vector3)player.move_dir);
	}

	[Fact]
	public void the_machine_gun_fires_hits_after_dis_over_300_and_locks_when_overheated () {
		plane_sys player = start();
		plane_info red1 = ahead("red1", 60);
		Input.press("j");
		Engine.step();
		Assert.True(player.machinegun_sys.fire_time > 0);
		// With red1 60 ahead, no hit lands in the first 0.18 s. One hit of 8 (100 to 92) has
		// landed by 0.23 s.
		Engine.run(0.18f);
		Assert.Equal(100, red1.plane_hp);
		Engine.run(0.05f);
		Assert.Equal(92, red1.plane_hp);

		Engine.run(4.5f);
		// The gun is overheated after about 4.7 s of holding j. It is still locked 2 s after
		// release and free again 3.5 s after release.
		Assert.True(player.machinegun_sys.machinegun_overheat);
		Input.release("j");
		Engine.run(2);
		Assert.True(player.machinegun_sys.machinegun_overheat);
		Engine.run(1.5f);
		Assert.False(player.machinegun_sys.machinegun_overheat);

		Input.set_touch(1, 960, 64);
		Engine.step();
		Assert.True(find<cam_sys>().fire);
		Assert.True(player.machinegun_sys.fire_time > 0);
	}

	[Fact]
	public void boost_speeds_up_and_widens_the_view_until_the_energy_runs_out () {
		plane_sys player = start();
		Camera camera = find<Camera>();
		Input.press("space");
		Engine.run(2);
		Assert.True(player.plane_addspeed > 10);
		// The stub's Camera starts at a field of view of 60, so a value above 80 means the boost
		// widened it.
		Assert.True(camera.fieldOfView > 80);
		Engine.run(2.5f);
		Assert.True(player.plane_out_enegy);
		float speed = player.plane_addspeed;
		Engine.run(1);
		Assert.True(player.plane_addspeed < speed);
		Assert.True(camera.fieldOfView < 75);

		// The second half rebuilds the scene and boosts by holding a finger on the empty right
		// half. In scope mode the same hold lowers plane_addspeed instead.
		player = start();
		Input.set_touch(1, 700, 500);
		Engine.run(1);
		Assert.True(player.plane_addspeed > 5);
		Input.lift(1);
		Engine.step();
		find<cam_sys>().sniper_mode = true;
		speed = player.plane_addspeed;
		Input.set_touch(1, 700, 500);
		Engine.run(1);
		Assert.True(player.plane_addspeed < speed);
	}

	[Fact]
	public void a_double_tap_starts_the_cobra_in_which_the_scope_opens_for_one_sniper_shot () {
		plane_sys player = start();
		cam_sys cam = find<cam_sys>();
		plane_info red1 = ahead("red1", 200);
		tap(700, 500);
		Assert.False(player.yanjingshe_time > 0);
		// Only the second tap on the empty half sets yanjingshe_time above 0.
		tap(700, 500);
		Assert.True(player.yanjingshe_time > 0);
		tap(960, 192);
		Assert.True(cam.sniper_mode);
		Assert.False(cam.sniper_button.activeInHierarchy);
		Assert.True(cam.sniper_fire_button.activeInHierarchy);

		tap(960, 64);
		// The sniper shot takes 40 (100 to 60) from red1, 200 ahead, and marks it as weapon 2. The
		// scope then closes, and a direct sniper_fire() outside it does no more damage.
		Assert.Equal(60, red1.plane_hp);
		Assert.Equal(2, red1.enemy_weapon);
		Assert.False(cam.sniper_mode);
		Assert.True(cam.sniper_button.activeInHierarchy);
		player.sniper_fire();
		Assert.Equal(60, red1.plane_hp);
	}

	[Fact]
	public void the_shotgun_hits_a_near_enemy_once_a_reload () {
		plane_sys player = start();
		plane_info red1 = ahead("red1", 30);
		// The shotgun takes 15 (100 to 85) and marks the hit as weapon 1. Pressing l in the very
		// next frame does nothing. After 2 s red1 is put back 30 ahead, and the second shot takes
		// another 15.
		tap(832, 64);
		Assert.Equal(85, red1.plane_hp);
		Assert.Equal(1, red1.enemy_weapon);
		Input.press("l");
		Engine.step();
		Assert.Equal(85, red1.plane_hp);
		Input.release("l");
		Engine.run(2);
		ahead("red1", 30);
		Input.press("l");
		Engine.step();
		Assert.Equal(70, red1.plane_hp);
	}

	[Fact]
	public void the_camera_follows_behind_looks_back_on_o_and_escape_picks_the_player_again () {
		plane_sys player = start();
		cam_sys cam = find<cam_sys>();
		Transform it = player.transform;
		Engine.step();
		// Exact equality: after one frame the camera sits cam_dis behind and cam_height above the
		// plane, along the plane's own axes.
		Assert.Equal(it.position - it.forward * cam.cam_dis + it.up * cam.cam_height, cam.transform.position);
		Assert.True(Vector3.Dot(cam.transform.forward, it.forward) > 0.99f);

		Input.press("o");
		Engine.step();
		Assert.True(Vector3.Dot(cam.transform.position - it.position, it.forward) > cam.cam_dis);
		Assert.True(Vector3.Dot(cam.transform.forward, it.forward) < -0.99f);
		Input.release("o");
		// The view-back button at (832, 192) is tapped and then held for another frame. viewback
		// is true and the camera still faces backward.
		tap(832, 192);
		Input.set_touch(1, 832, 192);
		Engine.step();
		Assert.True(cam.viewback);
		Assert.True(Vector3.Dot(cam.transform.forward, it.forward) < -0.99f);

		cam.player = plane("red1").gameObject;
		// cam.player was switched to red1, and escape points the camera back at the player's
		// plane.
		Input.press("escape");
		Engine.run(0.1f);
		Assert.Same(player.gameObject, cam.player);
	}
}
