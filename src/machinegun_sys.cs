/*
 * Drives a multi-barrel machine gun in which each child of this object is a muzzle and that
 * muzzle's child is its flash. While fire_time is positive, Update calls gun_fire about every 0.1
 * s unless the gun is overheated, and each shot adds heat that cools at machinegun_coolspeed per
 * second. gun_fire casts a ray from every muzzle, sizes the muzzle particles to the hit distance
 * and starts attack_enemy on enemy planes. attack_enemy then applies damage after a travel delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class machinegun_sys : MonoBehaviour {
	public int machinegun_damage;
	public float machinegun_coolspeed;
	public float machinegun_overheat_max;
	public float machinegun_dis;
	public string playername;
	public float machinegun_overheat_count;
	public float fire_time;
	public GameObject[] weapon_fire;
	private GameObject[] weapon_effect;
	private float next_shoot;
	public bool machinegun_overheat;
	private float machinegun_p_energy;
	public bool net_ismine;

	public void Start () {
		// This replaces the inspector value, so every ray in gun_fire reaches 130 units.
		machinegun_dis = 130;
		
		machinegun_overheat_count = 0;
		machinegun_overheat = false;
		
		fire_time = 0;
		next_shoot = 0;
		weapon_fire = new GameObject[transform.childCount];
		weapon_effect = new GameObject[transform.childCount];
		int x = 0;
		foreach (Transform child in transform) {
			weapon_fire[x] = child.gameObject;
			// If a muzzle has several children, the last one visited becomes its effect, and each
			// one visited starts hidden.
			foreach (Transform child2 in weapon_fire[x].transform) {
				weapon_effect[x] = child2.gameObject;
				weapon_effect[x].GetComponent<Renderer>().enabled = false;
			}
			x++;
		}
	}
	
	public void Update () {
		if (fire_time > 0) {
			fire_time -= Time.deltaTime;
			if (next_shoot <= 0 && !machinegun_overheat) {
				gun_fire();
				// gun_fire sets next_shoot to 0.1 s, so steady fire is about ten shots and 2.0
				// heat per second. With machinegun_coolspeed 1, the net gain is about 1 per
				// second.
				machinegun_overheat_count += 0.2f;
			}
			if (machinegun_overheat == false) {
				if (GetComponent<AudioSource>().enabled == false) GetComponent<AudioSource>().enabled = true;
			} else {
				if (GetComponent<AudioSource>().enabled == true) GetComponent<AudioSource>().enabled = false;
			}
		} else {
			if (GetComponent<AudioSource>().enabled == true) GetComponent<AudioSource>().enabled = false;
		}
		
		if (machinegun_overheat_count > 0) {
			// Overheat latches. It is set once the count reaches machinegun_overheat_max and is
			// cleared only when cooling brings the count to zero or below, so firing stays blocked
			// for the whole cool-down.
			if (machinegun_overheat_count >= machinegun_overheat_max) {
				machinegun_overheat = true;
			}
			machinegun_overheat_count -= Time.deltaTime * machinegun_coolspeed;
		} else {
			if (machinegun_overheat == true) machinegun_overheat = false;
		}
		
		if (next_shoot > 0) next_shoot -= Time.deltaTime;
		
		for (int x = 0; x < weapon_fire.Length; x++) {
			if (fire_time > 0 && !machinegun_overheat) {
				if (weapon_fire[x].GetComponent<ParticleEmitter>().emit == false) weapon_fire[x].GetComponent<ParticleEmitter>().emit = true;
				
				// Toggling the renderer each frame makes the flash flicker, and a random roll of 0
				// to 359 degrees varies the particle orientation.
				if (weapon_effect[x].GetComponent<Renderer>().enabled == true) weapon_effect[x].GetComponent<Renderer>().enabled = false;
				else weapon_effect[x].GetComponent<Renderer>().enabled = true;
				
				int rand = Random.Range(0, 360);
				Vector3 local_angle = weapon_fire[x].transform.localEulerAngles;
				weapon_fire[x].transform.localEulerAngles = new Vector3(local_angle.x, local_angle.y, rand);
			} else {
				if (weapon_fire[x].GetComponent<ParticleEmitter>().emit == true) weapon_fire[x].GetComponent<ParticleEmitter>().emit = false;
				if (weapon_effect[x].GetComponent<Renderer>().enabled == true) weapon_effect[x].GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	public void gun_fire () {
		machinegun_p_energy = 1;
		for (int x = 0; x < weapon_fire.Length; x++) {
			RaycastHit hit;
			Physics.Raycast(weapon_fire[x].transform.position, transform.forward, out hit, machinegun_dis);
			if (hit.collider) {
				// Only colliders tagged Player under another root take damage, so the shooter
				// never hits itself, and wrecks retagged dead_plane are skipped.
				if (hit.collider.tag == "Player" && hit.transform.root != transform.root) StartCoroutine(attack_enemy(hit.distance, hit.collider.gameObject));
				// Particle lifetime and rate follow the hit distance. For example, a hit at 35
				// units gives an energy of 0.1 and an emission of about 68.6.
				weapon_fire[x].GetComponent<ParticleEmitter>().minEnergy = hit.distance / 350;
				weapon_fire[x].GetComponent<ParticleEmitter>().maxEnergy = hit.distance / 350;
				weapon_fire[x].GetComponent<ParticleEmitter>().minEmission = 2400 / hit.distance;
				weapon_fire[x].GetComponent<ParticleEmitter>().maxEmission = 2400 / hit.distance;
			} else {
				if (weapon_fire[x].GetComponent<ParticleEmitter>().minEnergy != machinegun_p_energy) {
					weapon_fire[x].GetComponent<ParticleEmitter>().minEnergy = machinegun_p_energy;
					weapon_fire[x].GetComponent<ParticleEmitter>().maxEnergy = machinegun_p_energy;
					weapon_fire[x].GetComponent<ParticleEmitter>().minEmission = 8;
					weapon_fire[x].GetComponent<ParticleEmitter>().maxEmission = 8;
				}
			}
		}
		next_shoot = 0.1f;
	}
	
	public IEnumerator attack_enemy (float dis, GameObject enemy) {
		// The delay stands for bullet travel, so a hit at 150 units lands after 0.5 s. Damage with
		// weapon code 0 is applied locally and is sent to other peers only while connected.
		yield return new WaitForSeconds(dis / 300);
		plane_info plane_info = (plane_info)enemy.GetComponent("plane_info");
		plane_info.gotdamage(machinegun_damage, playername, 0);
		if (uLink.Network.peerType != uLink.NetworkPeerType.Disconnected) enemy.GetComponent<uLink.NetworkView>().RPC("gotdamage", uLink.RPCMode.Others, machinegun_damage, playername, 0);
	}

	public void Main () {
	}
}
