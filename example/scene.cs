/*
 * Assembles the scene from bare GameObjects and returns the camera script, which the start then
 * drives only with input and frames. child() sets each part on its parent's origin, and button()
 * gives such a child a GUITexture. plane() builds a whole plane: its collider, scripts, two
 * muzzles and effect objects, with most stats written both into plane_net_data and into the script
 * that uses them. Sides come from roots, because ai_sys targeting and the shotgun and sniper skip
 * any plane under their own root. Engine.reset and the peer type must come before any object is
 * made.
 */
using UnityEngine;

/// <summary>
/// Builds the scene that the scripts in src/ expect, as the game's Unity scene holds it, with the
/// values an inspector would set: the camera with its buttons and tag templates, the explosion
/// manager, the screen mask, the ground, the player's plane and an AI wingman under one root, and
/// two AI enemies. Online, one more copy of the player's plane stands as another peer sees it.
/// </summary>
public static class game_scene {
	public static cam_sys build (bool online) {
		// Clears objects, timers and input from an earlier build and reseeds Random, so the same
		// commands give the same run.
		Engine.reset();
		// This is set before any plane exists; the shotgun and sniper send their gotdamage RPC
		// only when it is not Disconnected.
		uLink.Network.peerType = online ? uLink.NetworkPeerType.Server : uLink.NetworkPeerType.Disconnected;
		// The returned string becomes update_url in every plane's plane_net_data.
		string url = plane_server.start();
		
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam_sys cam_sys = cam.AddComponent<cam_sys>();
		cam_sys.guilayer = cam.AddComponent<GUILayer>();
		mark_sys mark_sys = cam.AddComponent<mark_sys>();
		cam_sys.playertag = "Player";
		cam_sys.wind = child("wind", cam);
		cam_sys.wind.AddComponent<ParticleEmitter>();
		cam_sys.fire_button = button("fire_button", cam);
		cam_sys.sniper_button = button("sniper_button", cam);
		cam_sys.sniper_cancel_button = button("sniper_cancel_button", cam);
		cam_sys.sniper_fire_button = button("sniper_fire_button", cam);
		cam_sys.viewback_button = button("viewback_button", cam);
		cam_sys.shootgun_button = button("shootgun_button", cam);
		mark_sys.cam_sys = cam_sys;
		mark_sys.target_point = new GameObject("target_point");
		child("name", mark_sys.target_point).AddComponent<TextMesh>();
		mark_sys.player_target_point = new GameObject("player_target_point");
		child("name", mark_sys.player_target_point).AddComponent<TextMesh>();
		
		GameObject explo = new GameObject("explosion_manager");
		explo.tag = "explo";
		explosion_manager manager = explo.AddComponent<explosion_manager>();
		manager.explosion_big = child("explosion_big", explo);
		manager.explosion_mid = child("explosion_mid", explo);
		manager.explosion_small = child("explosion_small", explo);
		manager.smoke_big = child("smoke_big", explo);
		manager.spark = child("spark", explo);
		manager.smoke_trail = child("smoke_trail", explo);
		manager.smoke_trail.AddComponent<Rigidbody>();
		smork_trail trail = manager.smoke_trail.AddComponent<smork_trail>();
		trail.trailRenderer = manager.smoke_trail.AddComponent<TrailRenderer>();
		trail.force = 300;
		
		GameObject mask = new GameObject("mask");
		mask.AddComponent<Renderer>();
		mask.AddComponent<mask_effect>();
		
		GameObject ground = new GameObject("ground");
		ground.tag = "ground";
		// This is a sphere of radius 100000 centred 100000 below the origin. Its top touches y = 0
		// under the origin and drops about 5 at 1000 sideways (1000² / 200000), so a plane at y =
		// 100 flies 100 above it.
		ground.transform.position = new Vector3(0, -100000, 0);
		ground.AddComponent<SphereCollider>().radius = 100000;
		
		GameObject blue = new GameObject("blue");
		// The arguments after yaw are AI on, sniper, shotgun, view id and locally owned. The
		// player flies without AI and has both extra weapons. The wingman shares the blue root, so
		// ai_sys, the shotgun and the sniper pass over each of them for the other.
		GameObject player = plane("player", blue, new Vector3(0, 100, 0), 0, false, true, true, 1, true, url);
		plane("wingman", blue, new Vector3(30, 100, -20), 0, true, false, false, 2, true, url);
		// red1 starts 300 ahead, turned 180 to face back, with a shotgun. red2 starts 300 behind
		// and 10 higher, facing forward, with a sniper. Each has its own root, so the two reds
		// also target each other.
		plane("red1", new GameObject("red1_root"), new Vector3(0, 100, 300), 180, true, false, true, 3, true, url);
		plane("red2", new GameObject("red2_root"), new Vector3(-20, 110, -300), 0, true, true, false, 4, true, url);
		// The copy has the player's position and view id but is not owned here. plane() named it
		// player_copy, so its player_name is set back to player.
		if (online) plane("player_copy", blue, new Vector3(0, 100, 0), 0, false, true, true, 1, false, url).GetComponent<plane_info>().player_name = "player";
		
		cam_sys.player = player;
		cam_sys.plane_sys = player.GetComponent<plane_sys>();
		cam_sys.ai_sys = player.GetComponent<ai_sys>();
		cam_sys.cam_dis = 6.5f;
		cam_sys.cam_height = 1.8f;
		return cam_sys;
	}
	
	static GameObject child (string name, GameObject parent) {
		GameObject it = new GameObject(name);
		it.transform.parent = parent.transform;
		// The parent setter keeps the world position of the new object, which starts at the world
		// origin, so local position and rotation are reset to seat it on the parent.
		it.transform.localPosition = Vector3.zero;
		it.transform.localRotation = Quaternion.identity;
		return it;
	}
	
	static GameObject button (string name, GameObject parent) {
		GameObject it = child(name, parent);
		it.AddComponent<GUITexture>();
		return it;
	}
	
	static GameObject plane (string name, GameObject root, Vector3 position, float yaw, bool ai, bool sniper, bool shootgun, int view_id, bool mine, string url) {
		GameObject it = child(name, root);
		// This tag and the radius 2 collider below make the object what ai_sys targets and what
		// weapon rays can strike.
		it.tag = "Player";
		it.transform.position = position;
		it.transform.rotation = Quaternion.Euler(0, yaw, 0);
		it.AddComponent<SphereCollider>().radius = 2;
		plane_sys plane_sys = it.AddComponent<plane_sys>();
		plane_info plane_info = it.AddComponent<plane_info>();
		ai_sys ai_sys = it.AddComponent<ai_sys>();
		it.AddComponent<plane_manager>();
		plane_netsyc plane_netsyc = it.AddComponent<plane_netsyc>();
		plane_net_data data = it.AddComponent<plane_net_data>();
		it.AddComponent<uLink.NetworkView>().viewID = new uLink.NetworkViewID(view_id, mine);
		
		plane_sys.plane_body = child("plane_body", it);
		GameObject gun = child("machinegun", it);
		gun.AddComponent<AudioSource>();
		machinegun_sys machinegun_sys = gun.AddComponent<machinegun_sys>();
		for (int x = -1; x <= 1; x += 2) {
			GameObject muzzle = child("muzzle", gun);
			muzzle.transform.localPosition = new Vector3(x * 0.8f, 0, 1);
			muzzle.AddComponent<ParticleEmitter>();
			child("flash", muzzle).AddComponent<Renderer>();
		}
		plane_info.smork_hurt = child("smork_hurt", it);
		plane_info.smork_hurt.AddComponent<ParticleEmitter>();
		plane_info.smork_dead = child("smork_dead", it);
		plane_info.smork_dead.AddComponent<ParticleEmitter>();
		plane_info.smork_dead.AddComponent<ParticleAnimator>();
		plane_info.smork_dead.AddComponent<AudioSource>();
		plane_info.explosion_small = child("explosion_small", it);
		plane_info.explosion_small.AddComponent<ParticleEmitter>();
		
		plane_info.player_name = name;
		plane_info.max_hp = data.max_hp = 100;
		plane_info.gun_hit_audio = new AudioClip[] { new AudioClip(), new AudioClip() };
		plane_info.ai_sys = ai_sys;
		plane_info.plane_sys = plane_sys;
		// The engine sends no Update to a disabled ai_sys, and the start prints such a plane as
		// player.
		ai_sys.enabled = ai;
		ai_sys.plane_sys = plane_sys;
		plane_netsyc.plane_sys = plane_sys;
		plane_netsyc.plane_info = plane_info;
		plane_sys.machinegun_sys = machinegun_sys;
		machinegun_sys.playername = name;
		
		data.update_url = url;
		data.plane_speed = plane_sys.plane_speed = 30;
		data.plane_rot = plane_sys.plane_rot = 60;
		data.max_upangle = plane_sys.max_upangle = 60;
		data.plane_enegy_max = plane_sys.plane_enegy_max = 100;
		data.plane_enegy_speed = plane_sys.plane_enegy_speed = 25;
		data.machinegun = 1;
		data.machinegun_damage = machinegun_sys.machinegun_damage = 4;
		data.machinegun_coolspeed = machinegun_sys.machinegun_coolspeed = 1;
		data.machinegun_overheat_max = machinegun_sys.machinegun_overheat_max = 3;
		data.machinegun_dis = 130;
		data.shootgun_damage = 15;
		data.shootgun_dis = 60;
		data.shootgun_reload_max = 2;
		data.sniper_damage = 40;
		data.sniper_dis = 400;
		data.sniper_reload_max = 3;
		// Weapon scripts go on the plane object itself, since their fire methods read plane_info
		// with GetComponent on their own object and cast rays from its position.
		if (shootgun) {
			data.shootgun = 1;
			plane_sys.shootgun_sys = it.AddComponent<shootgun_sys>();
			plane_sys.shootgun_sys.shootgun_damage = data.shootgun_damage;
			plane_sys.shootgun_sys.shootgun_dis = data.shootgun_dis;
			plane_sys.shootgun_sys.shootgun_reload_max = data.shootgun_reload_max;
		}
		if (sniper) {
			data.sniper = 1;
			plane_sys.sniper_sys = it.AddComponent<sniper_sys>();
			plane_sys.sniper_sys.sniper_damage = data.sniper_damage;
			plane_sys.sniper_sys.sniper_dis = data.sniper_dis;
			plane_sys.sniper_sys.sniper_reload_max = data.sniper_reload_max;
		}
		data.plane_price = 1000;
		data.plane_type = 1;
		data.plane_unlock = 1;
		return it;
	}
}
