/*
 * Tracks a plane's hit points and turns them into hit effects, a crash, death and respawn.
 * gotdamage lowers hp, whether it is called by guns, by RPC, by ground contact or by the
 * out-of-bounds check. check_state, which Main schedules, maps hp to smoke levels and starts the
 * crash at zero hp. It calls go_dead once the wreck nears ground, leaves the play area or has
 * fallen for 5 s. go_dead broadcasts the death and schedules a respawn on the owning peer, and
 * destroys the plane elsewhere.
 */
using UnityEngine;

[System.Serializable]
public class plane_info : MonoBehaviour {
	public int max_hp;
	public GameObject explosion_small;
	public GameObject smork_hurt;
	public GameObject smork_dead;
	public AudioClip[] gun_hit_audio;
	public ai_sys ai_sys;
	public plane_sys plane_sys;
	public cam_sys cam_sys;
	public int plane_hp;
	public string player_name;
	public string enemy_name;
	public int enemy_weapon;
	public float reborn_time;
	public bool dead;
	public float dead_time;
	public bool client_dead;
	public explosion_manager explosion_manager;
	public plane_manager plane_manager;
	// The part of a point of ground damage not yet taken, carried to the next frame.
	float ground_damage;

	public void Start () {
		plane_manager = (plane_manager)gameObject.GetComponent("plane_manager");
		plane_hp = max_hp;
		dead = false;
		client_dead = dead;
		GameObject explo = GameObject.FindWithTag("explo");
		if (explo) explosion_manager = (explosion_manager)explo.GetComponent("explosion_manager");
		cam_sys = (cam_sys)Camera.main.GetComponent("cam_sys");
		ParticleAnimator dead_animator = (ParticleAnimator)smork_dead.GetComponent("ParticleAnimator");
		// Death smoke has to persist while the plane lives. go_dead turns autodestruct back on
		// only when it detaches the smoke from a destroyed plane.
		dead_animator.autodestruct = false;
	}
	
	[RPC]
	public void gotdamage (int damage_in, string enemy_name_in, int enemy_weapon_in) {
		// Damage is ignored once hp is zero or below, so a crashing wreck gets no further hits or
		// effects. Codes 0 and 1 play a burst and a random clip, code 2 plays the sniper effect,
		// and code 3 plays only smoke and sound.
		if (plane_hp > 0) {
			plane_hp -= damage_in;
			enemy_name = enemy_name_in;
			enemy_weapon = enemy_weapon_in;
			if (enemy_weapon_in == 0 || enemy_weapon_in == 1) {
				smork_hurt.GetComponent<ParticleEmitter>().emit = true;
				explosion_small.GetComponent<ParticleEmitter>().Emit();
				AudioSource.PlayClipAtPoint (gun_hit_audio[Random.Range(0, gun_hit_audio.Length)], transform.position);
			}
			else if (enemy_weapon_in == 2) {
				smork_hurt.GetComponent<ParticleEmitter>().emit = true;
				explosion_manager.sniper_effect (transform.position, 3);
			}
			else if (enemy_weapon_in == 3) {
				smork_hurt.GetComponent<ParticleEmitter>().emit = true;
				AudioSource.PlayClipAtPoint (gun_hit_audio[Random.Range(0, gun_hit_audio.Length)], transform.position);
			}
			plane_sys.been_hit = 0.1f;
			if (ai_sys.enabled) ai_sys.run_away();
		}
	}
	
	public void check_state () {
		// A positive hp, as after a respawn, undoes the death state and restores the Player tag,
		// so guns can target the plane again.
		if (plane_hp > 0) {
			client_dead = false;
		
			if (smork_dead.GetComponent<ParticleEmitter>().emit) {
				smork_dead.GetComponent<AudioSource>().enabled = false;
				smork_dead.GetComponent<ParticleEmitter>().emit = false;
			}
			
			if (plane_sys.crash) plane_sys.crash = false;
			if (gameObject.tag != "Player") gameObject.tag = "Player";
		}
		
		if (dead) {
			if (plane_sys.enabled) {
				plane_sys.enabled = false;
				gameObject.GetComponent<Collider>().enabled = false;
				plane_sys.plane_body.SetActive(false);
			}
			
			if (smork_dead.GetComponent<ParticleEmitter>().emit) {
				smork_dead.GetComponent<AudioSource>().enabled = false;
				smork_dead.GetComponent<ParticleEmitter>().emit = false;
			}
		}
		
		else if (!plane_sys.enabled) {
			plane_sys.enabled = true;
			gameObject.GetComponent<Collider>().enabled = true;
			plane_sys.plane_body.SetActive(true);
		}
		
		// The smoke tiers go by share of max_hp. With max_hp 100, an hp of 80 shows none, 60 gives
		// rate 5 to 6, 30 gives 10 to 16 and 10 gives 15 to 25.
		if (plane_hp > max_hp*0.7f) {
			if (smork_hurt.GetComponent<ParticleEmitter>().emit) smork_hurt.GetComponent<ParticleEmitter>().emit = false;
		}
		else if (plane_hp > max_hp*0.5f) {
			if (smork_hurt.GetComponent<ParticleEmitter>().emit == false) smork_hurt.GetComponent<ParticleEmitter>().emit = true;
			if (smork_hurt.GetComponent<ParticleEmitter>().minEmission != 5) {
				smork_hurt.GetComponent<ParticleEmitter>().minEmission = 5;
				smork_hurt.GetComponent<ParticleEmitter>().maxEmission = 6;
			}
		}
		else if (plane_hp > max_hp*0.2f) {
			if (smork_hurt.GetComponent<ParticleEmitter>().emit == false) smork_hurt.GetComponent<ParticleEmitter>().emit = true;
			if (smork_hurt.GetComponent<ParticleEmitter>().minEmission != 10) {
				smork_hurt.GetComponent<ParticleEmitter>().minEmission = 10;
				smork_hurt.GetComponent<ParticleEmitter>().maxEmission = 16;
			}
		}
		else if (plane_hp > 0) {
			if (smork_hurt.GetComponent<ParticleEmitter>().emit == false) smork_hurt.GetComponent<ParticleEmitter>().emit = true;
			if (smork_hurt.GetComponent<ParticleEmitter>().minEmission != 15) {
				smork_hurt.GetComponent<ParticleEmitter>().minEmission = 15;
				smork_hurt.GetComponent<ParticleEmitter>().maxEmission = 25;
			}
		}
		else if (plane_hp <= 0) {
				if (ai_sys) ai_sys.action = 4;
				// The first pass at zero hp starts the crash once. The dead_plane tag hides the
				// wreck from guns, and dead_time starts the 5-second fall limit.
				if (!plane_sys.crash) {
					gameObject.tag = "dead_plane";
					plane_sys.been_hit = 0.07f;
					explosion_manager.dead_effect(transform.position, 7);
					
					if (smork_dead.GetComponent<ParticleEmitter>().emit == false) { 
						smork_dead.GetComponent<ParticleEmitter>().emit = true;
						smork_dead.GetComponent<AudioSource>().enabled = true;
					}
					
					if (smork_hurt.GetComponent<ParticleEmitter>().emit) smork_hurt.GetComponent<ParticleEmitter>().emit = false;
					
					dead_time = Time.time;
					plane_sys.crash = true;
					if (ai_sys.enabled) ingame_ui.enemy_killed++;
					else ingame_ui.player_dead = true;
				}
				else {
					// Later passes end the crash when ground lies less than 3 units ahead, when
					// the plane leaves the box where x and z lie within 500 and y lies from -50 to
					// 500, or after 5 s.
					RaycastHit hit;
					Physics.Raycast(transform.position, transform.forward, out hit, 500.0f);
					if (hit.collider) {
						if (hit.collider.tag == "ground" && hit.distance < 3 && !dead) go_dead();
					}
					
					if (transform.position.y < -50 || transform.position.y > 500 || transform.position.x > 500 || transform.position.x < -500 || transform.position.z > 500 || transform.position.z < -500) {
						if (!dead) go_dead();
					}
					
					if (Time.time - dead_time >= 5 && !dead) go_dead();
				}
		}
		
		if (transform.position.y < -50 || transform.position.y > 500 || transform.position.x > 500 || transform.position.x < -500 || transform.position.z > 500 || transform.position.z < -500) {
			// Outside that box, a player plane loses 6% of max_hp per check, which is 30% per
			// second. Because of the int cast, a max_hp below 17 takes nothing.
			if (!ai_sys.enabled) gotdamage((int)(max_hp*0.06f), "your father", 3);
		}
	}
	
	[RPC]
	public void go_dead () {
		if (!ai_sys.enabled) StartCoroutine(cam_sys.findplayer(0.5f));
		smork_dead.GetComponent<AudioSource>().enabled = false;
		smork_dead.GetComponent<ParticleEmitter>().emit = false;
		
		// client_dead lets the large explosion play only once, however often go_dead runs on this
		// peer.
		if (!client_dead) {
			explosion_manager.dead_effect(transform.position, 12);
			client_dead = true;
		}
		dead = true;
		// Only the owning, connected peer tells the others and respawns after 1.5 s at index 0 to
		// 7. Moving dead_time 1000 s ahead keeps the 5-second limit from firing again. Any other
		// peer, or an offline game, detaches the smoke and destroys the plane.
		if (gameObject.GetComponent<uLink.NetworkView>().isMine && uLink.Network.peerType != uLink.NetworkPeerType.Disconnected) {
			gameObject.GetComponent<uLink.NetworkView>().RPC("go_dead", uLink.RPCMode.Others);
			StartCoroutine(plane_manager.reborn(1.5f, Random.Range(0, 8)));
			if (ai_sys.enabled) ai_sys.action = 0;
			dead_time = Time.time + 1000;
		} else {
			ai_sys.action = 0;
			ParticleAnimator dead_animator = (ParticleAnimator)smork_dead.GetComponent("ParticleAnimator");
			dead_animator.autodestruct = true;
			smork_dead.GetComponent<ParticleEmitter>().emit = false;
			smork_dead.transform.parent = null;
			Destroy(gameObject);
		}
	}
	
	public void OnCollisionStay (Collision collisionInfo) {
		if (collisionInfo.gameObject.tag == "ground") {
			plane_sys.plane_addspeed = 0;
			plane_sys.down_speed = plane_sys.plane_speed;
			// On the ground, an AI plane loses 10% of max_hp per second, a player plane 400%, so a
			// player dies within about a quarter of a second. Fractions carry over between frames.
			if (ai_sys.enabled) ground_damage += max_hp*Time.deltaTime*0.1f;
			else ground_damage += max_hp*Time.deltaTime*4;
			// For an AI plane with max_hp 100 and 0.02 s frames, 0.2 builds up per frame, so about
			// every fifth frame deals 1 point.
			int dmg = (int)ground_damage;
			ground_damage -= dmg;
			gotdamage(dmg, "ground", 3);
			if (ai_sys.enabled) {
				ai_sys.go_higher();
				ai_sys.action = 2;
			}
		}
	}
	
	public void Main () {
		// check_state runs every 0.2 s after a 0.5 s delay, starting from the call to Main.
		InvokeRepeating ("check_state", 0.5f, 0.2f);
	}
}
