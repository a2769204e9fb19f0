/*
 * Runs a follow camera and the touch, keyboard and joystick controls for one chosen
 * "Player"-tagged object. The findplayer coroutine picks that object, preferring one whose ai_sys
 * is disabled, and caches its plane_sys and ai_sys. It also shows or hides the weapon buttons and
 * derives the camera distance and height from the object's sphere collider. Update turns input
 * into the fire, addspeed, sniper_mode, viewback and move_dir state and pushes it into plane_sys,
 * while easing the field of view and switching the wind particles. LateUpdate then places and aims
 * the camera. Both methods rely on findplayer having set player, plane_sys and ai_sys together.
 */
using UnityEngine;
using System.Collections;

public class cam_sys : MonoBehaviour {
	public GUILayer guilayer;
	public string playertag;
	public GameObject player;
	public GameObject[] all_player;
	public Vector3 cam_pos;
	public Vector3 cam_look;
	public float cam_dis;
	public float cam_height;
	/// <summary>
	/// Screen-pixel origin of the left-half virtual stick. It is set when a touch begins and zeroed
	/// on release or when there is no input.
	/// </summary>
	public Vector2 move_org;
	public Vector2 move_dir;
	/// <summary>
	/// Boost request. It is set by a right-half tap or hold, or by space or joystick button 7, and
	/// it drives plane_sys.do_addspeed and the wide field of view.
	/// </summary>
	public bool addspeed;
	public plane_sys plane_sys;
	public GameObject wind;
	public GameObject sniper_button;
	public GameObject sniper_cancel_button;
	public GameObject sniper_fire_button;
	public GameObject viewback_button;
	public bool viewback;
	/// <summary>
	/// Scope mode. While it is set, the sniper fire and cancel buttons replace the normal buttons,
	/// steering is scaled down and the field of view narrows toward 30.
	/// </summary>
	public bool sniper_mode;
	public GameObject fire_button;
	public bool fire;
	public ai_sys ai_sys;
	/// <summary>
	/// Pixel limit that stick offsets are clamped to in each axis, and the divisor that turns them
	/// into the -1..1 steering passed to plane_sys.
	/// </summary>
	public float touch_range;
	/// <summary>
	/// Time of the last boost tap, from a touch or the space key. A second tap within 0.3 seconds
	/// counts as a double tap.
	/// </summary>
	public float first_touch_time;
	public bool same_button;
	public float follow_speed;
	public GameObject shootgun_button;
	public float look_dis;
	
	/// <summary>
	/// Clears input state, hides the scope-mode buttons and sizes the on-screen buttons from the
	/// screen height.
	/// </summary>
	public virtual void Start () {
		AudioListener.volume = 0.35f;
		fire = false;
		sniper_mode = false;
		addspeed = false;
		move_org = Vector3.zero;
		move_dir = Vector3.zero;
		wind.GetComponent<ParticleEmitter>().emit = false;
		same_button = false;
		follow_speed = 6;
		sniper_fire_button.SetActive(false);
		sniper_cancel_button.SetActive(false);
		
		// Screen.height is an int, so these divisions truncate. For example, a 1080-pixel
		// non-iPhone screen gives im_size 180 and touch_range 135, and a 650-pixel iPhone screen
		// gives 162 and 130.
		float im_size;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			if (Screen.height < 700) {
				im_size = Screen.height / 4;
				touch_range = Screen.height / 5;
			}
			else {
				im_size = Screen.height / 7;
				touch_range = Screen.height / 10;
			}
		else
			if (Screen.height < 500) {
				im_size = Screen.height / 4;
				touch_range = Screen.height / 5;
			}
			else {
				im_size = Screen.height / 6;
				touch_range = Screen.height / 8;
			}
		
		// Lays the buttons out as a 2x2 grid in the bottom-right corner: fire in the corner,
		// sniper above it, shootgun to the left of fire and viewback above shootgun.
		fire_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width - im_size, 0, im_size, im_size);
		sniper_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width - im_size, im_size, im_size, im_size);
		shootgun_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width - im_size*2, 0, im_size, im_size);
		viewback_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width - im_size*2, im_size, im_size, im_size);
		
		// The scope-mode buttons reuse the fire and sniper rects so they appear in the same spots
		// while those buttons are hidden.
		sniper_fire_button.GetComponent<GUITexture>().pixelInset = fire_button.GetComponent<GUITexture>().pixelInset;
		sniper_cancel_button.GetComponent<GUITexture>().pixelInset = sniper_button.GetComponent<GUITexture>().pixelInset;
	}
	
	/// <summary>
	/// Waits time_in seconds, then rescans every "Player"-tagged object. If none exist, nothing
	/// changes.
	/// </summary>
	public virtual IEnumerator findplayer(float time_in) {
		yield return new WaitForSeconds(time_in);
		all_player = GameObject.FindGameObjectsWithTag("Player");
		if (all_player.Length > 0) {
			// The current player is kept unless its ai_sys is enabled or its uLink NetworkView is
			// not owned locally.
			if (player) {
				ai_sys = (ai_sys)player.GetComponent("ai_sys"); 
				if (ai_sys.enabled || !((uLink.NetworkView)player.GetComponent(typeof(uLink.NetworkView))).isMine) {
					// The random pick is only a fallback. The loop replaces it with the first
					// object whose ai_sys is disabled.
					player = all_player[Random.Range(0, all_player.Length)];
					foreach (GameObject it in all_player) {
						ai_sys = (ai_sys)it.GetComponent("ai_sys");
						if (ai_sys.enabled == false) {
							player = it;
							break;
						}
					}
				}
			}
			else {
				player = all_player[Random.Range(0, all_player.Length)];
				foreach (GameObject it in all_player) {
					ai_sys = (ai_sys)it.GetComponent("ai_sys");
					if (ai_sys.enabled == false) {
						player = it;
						break;
					}
				}
			}
			plane_sys = (plane_sys)player.GetComponent("plane_sys");
							
			if(plane_sys.sniper_sys)
				sniper_button.SetActive(true);
			else
				sniper_button.SetActive(false);
			if(plane_sys.shootgun_sys)
				shootgun_button.SetActive(true);
			else
				shootgun_button.SetActive(false);
			
			// Requires the player's collider to be a SphereCollider. A radius of 2 gives cam_dis
			// 2*2*1.5+0.5 = 6.5 and cam_height 2*0.8+0.2 = 1.8.
			SphereCollider sphere_col = (SphereCollider)player.GetComponent<Collider>();
			cam_dis = sphere_col.radius * sphere_col.radius * 1.5f + 0.5f;
			cam_height = sphere_col.radius * 0.8f + 0.2f;
			
			ai_sys = (ai_sys)player.GetComponent("ai_sys");
		}
	}
			
	public virtual void Update () {
		// Escape reruns player selection with no delay.
		if (Input.GetKeyDown("escape"))
			StartCoroutine(findplayer(0));	
		if (player) {
			// Player controls apply only while the plane has not crashed and its ai_sys is
			// disabled.
			if (plane_sys.crash == false && ai_sys.enabled == false) {
				
				for (var i=0;i < Input.touchCount; i++) {
					// Touches on the left half of the screen steer like a joystick. Touches on the
					// right half hit the buttons or boost.
					if (Input.touches[i].position.x < (Screen.width / 2)) {
						if (Input.touches[i].phase == TouchPhase.Began) {
							move_org = Input.touches[i].position;
						}
						// The origin drifts toward the finger at half of deltaTime per frame, so a
						// held stick slowly recenters. With touch_range 135, a finger 200 pixels
						// right of the origin is clamped to 135, which becomes 1 after the
						// division below.
						move_org = Vector2.Lerp(move_org, Input.touches[i].position, Time.deltaTime*0.5f);
						move_dir = Input.touches[i].position - move_org;
						if (move_dir.x > touch_range)
							move_dir.x = touch_range;
						else if (move_dir.x < -touch_range)
							move_dir.x = -touch_range;
						if (move_dir.y > touch_range)
							move_dir.y = touch_range;
						else if (move_dir.y < -touch_range)
							move_dir.y = -touch_range;
						
						if (Input.touches[i].phase == TouchPhase.Ended) {
							move_org = Vector2.zero;
							move_dir = Vector2.zero;	
						}
					}
					else {
						// A new touch resets every button tint, then hit-tests fire, sniper,
						// shootgun and viewback in that order. Only the first hit acts and is
						// darkened to 0.3.
						if (Input.touches[i].phase == TouchPhase.Began) {
							fire_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							sniper_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							shootgun_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							sniper_fire_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							sniper_cancel_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							viewback_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							
							if (fire_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)) {
								// In scope mode, a tap here fires the sniper shot, leaves scope
								// mode and restores only the buttons the plane has systems for.
								if (!sniper_mode) {
									fire = true;
									fire_button.GetComponent<GUITexture>().color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
								}
								else {
									plane_sys.sniper_fire();
									sniper_mode = false;
									sniper_cancel_button.SetActive(false);
									sniper_fire_button.SetActive(false);
									if(plane_sys.sniper_sys)
										sniper_button.SetActive(true);
									if(plane_sys.shootgun_sys)
										shootgun_button.SetActive(true);
									
									fire_button.SetActive(true);
									viewback_button.SetActive(true);
									sniper_fire_button.GetComponent<GUITexture>().color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
								}
							}
							else if (sniper_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)) {
								if (sniper_mode) {
									sniper_mode = false;
									sniper_cancel_button.SetActive(false);
									sniper_fire_button.SetActive(false);
									if(plane_sys.sniper_sys)
										sniper_button.SetActive(true);
									if(plane_sys.shootgun_sys)
										shootgun_button.SetActive(true);
									
									fire_button.SetActive(true);
									viewback_button.SetActive(true);
									sniper_cancel_button.GetComponent<GUITexture>().color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
								}
								else {
									// Entering scope mode needs sniper_reload not above 0 and the
									// plane_body local X angle to be at least 80 degrees.
									// Otherwise only the tint changes.
									if (!(plane_sys.sniper_sys.sniper_reload > 0))
										if (plane_sys.plane_body.transform.localEulerAngles.x >= 80) {
											sniper_mode = true;
											sniper_button.SetActive(false);
											shootgun_button.SetActive(false);
											fire_button.SetActive(false);
											viewback_button.SetActive(false);
											sniper_cancel_button.SetActive(true);
											sniper_fire_button.SetActive(true);
										}
									
									sniper_button.GetComponent<GUITexture>().color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
								}
								// Pressing the sniper button also cancels any boost.
								if (addspeed)
									addspeed = false;
							}
							else if (shootgun_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)) {
								if (!sniper_mode)
									plane_sys.shootgun_fire();
								shootgun_button.GetComponent<GUITexture>().color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
							}
							else if (viewback_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)) {
								if (!sniper_mode)
									viewback = true;
								
								viewback_button.GetComponent<GUITexture>().color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
							}
							else {
								// A tap outside all buttons within 0.3 seconds of the previous one
								// calls do_yanjingshe(1) and drops scope mode. A slower tap calls
								// do_yanjingshe(0). The same tap also starts boosting when not in
								// scope mode.
								if (Time.time - first_touch_time < 0.3f) {
									plane_sys.do_yanjingshe(1);
									if (sniper_mode) {
										sniper_mode = false;
										sniper_cancel_button.SetActive(false);
										sniper_fire_button.SetActive(false);
										if(plane_sys.sniper_sys)
											sniper_button.SetActive(true);
										if(plane_sys.shootgun_sys)
											shootgun_button.SetActive(true);
										
										fire_button.SetActive(true);
										viewback_button.SetActive(true);
									}
								}
								else
									plane_sys.do_yanjingshe(0);
								
								first_touch_time = Time.time;
								
								if (!sniper_mode) {
									addspeed = true;
									plane_sys.do_addspeed(0.2f);
								}
							}
						}
						
						// A touch on the right half that is outside every button keeps boosting on
						// every frame it is held, except in scope mode or while looking back.
						if (!(sniper_mode || viewback) && !(fire_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)||
							sniper_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)||
							shootgun_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)||
							viewback_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)
						)) {
							addspeed = true;
							plane_sys.do_addspeed(0.2f);
						}
						
						// Ending any right-half touch clears fire, addspeed, viewback and
						// plane_sys.addspeed and resets every tint, even if another finger is
						// still held.
						if (Input.touches[i].phase == TouchPhase.Ended) {
							fire = false;
							addspeed = false;
							viewback = false;
							plane_sys.addspeed = false;
							
							fire_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							sniper_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							shootgun_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							sniper_fire_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							sniper_cancel_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							viewback_button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
						}
					}
				}
				
				// With no touches and no key held, firing, boosting and the stick all reset.
				if (Input.touchCount == 0 && !Input.anyKey) {
					fire = false;
					addspeed = false;
					
					move_org = Vector2.zero;
					move_dir = Vector2.zero;
				}

				// Toggles scope mode like the sniper button, but it does not show or hide any
				// buttons.
				if (Input.GetKeyDown("k") || Input.GetKeyDown("joystick button 0")) { //雷矩切換瞄準模式
					if (sniper_mode)
						sniper_mode = false;
					else if (plane_sys.sniper_sys)
						if (!(plane_sys.sniper_sys.sniper_reload > 0))
							if (plane_sys.plane_body.transform.localEulerAngles.x >= 80) {
								sniper_mode = true;
							}
					if (addspeed)
						addspeed = false;
				}
				
				if (Input.GetKeyDown("l") || Input.GetKeyDown("joystick button 3")) { //散彈或雷矩彈火
					if (!sniper_mode)
						plane_sys.shootgun_fire();
					else {
						plane_sys.sniper_fire();
						sniper_mode = false;
					}
				}
				
				if (Input.GetKeyDown("j") || Input.GetKeyDown("joystick button 1")) { //機關槍或雷矩彈火
					if (!sniper_mode)
						fire = true;
					else {
						plane_sys.sniper_fire();
						sniper_mode = false;
					}
				}

				if (Input.GetKeyUp("j") || Input.GetKeyUp("joystick button 1")) //機關槍停火
					fire = false;
					
				// Space or joystick button 7 follows the same double-tap rule as a right-half tap
				// and shares first_touch_time with it.
				if (Input.GetKeyDown("space") || Input.GetKeyDown("joystick button 7")) {
					if (Time.time - first_touch_time < 0.3f) {
						plane_sys.do_yanjingshe(1);
						if (sniper_mode) {
							sniper_mode = false;
							sniper_cancel_button.SetActive(false);
							sniper_fire_button.SetActive(false);
							if(plane_sys.sniper_sys)
								sniper_button.SetActive(true);
							if(plane_sys.shootgun_sys)
								shootgun_button.SetActive(true);
							
							fire_button.SetActive(true);
							viewback_button.SetActive(true);
						}
					}
					else
						plane_sys.do_yanjingshe(0);
						
					first_touch_time = Time.time;
						
					if (!sniper_mode) {
						addspeed = true;
						plane_sys.do_addspeed(0.2f);
					}
				}
				
				if (Input.GetKey("space") || Input.GetKey("joystick button 7")) {
					if (!sniper_mode) {
						addspeed = true;
						plane_sys.do_addspeed(0.2f);
					}
				}

				if (Input.GetKeyUp("space") || Input.GetKeyUp("joystick button 7")) { 
					addspeed = false;
					plane_sys.addspeed = false;
				}
				// The machine-gun time is refreshed to 0.2 on every frame that fire is held.
				if (!sniper_mode) {
					if (fire)
						plane_sys.machinegun_firetime = 0.2f;
					
					// Boosting eases the field of view toward 90 unless yanjingshe_time is above 0
					// or plane_out_enegy is set. Otherwise it returns toward 60, slowly above 60.5
					// and then quickly, with factor deltaTime*15, to settle.
					if (addspeed && !(plane_sys.yanjingshe_time > 0) && !plane_sys.plane_out_enegy) {
						GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 90, Time.deltaTime * 2);
						if (wind.GetComponent<ParticleEmitter>().emit == false)
							wind.GetComponent<ParticleEmitter>().emit = true;
					}
					else {
						if (GetComponent<Camera>().fieldOfView > 60.5f)
							GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60, Time.deltaTime);
						else
							GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60, Time.deltaTime * 15);
						if (wind.GetComponent<ParticleEmitter>().emit == true)
							wind.GetComponent<ParticleEmitter>().emit = false;
					}
					
					// Touch steering is move_dir divided by touch_range, which keeps it within
					// -1..1. Without touches, the Horizontal and Vertical axes are used.
					if (Input.touchCount > 0)
						plane_sys.move_dir = move_dir / touch_range; //搖桿移動
					else
						plane_sys.move_dir = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")); //搖桿移動
				}
				else {
					if (wind.GetComponent<ParticleEmitter>().emit == true)
						wind.GetComponent<ParticleEmitter>().emit = false;

					// In scope mode, steering is scaled by 0.2, so a full deflection gives 0.2.
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 30, Time.deltaTime * 5);
					
					if (Input.touchCount > 0)
						plane_sys.move_dir = (move_dir * 0.2f) / touch_range; //雷矩模式搖桿移動
					else
						plane_sys.move_dir = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * 0.2f; //搖桿移動
				}

				if (plane_sys.been_hit > 0) {
					transform.Translate(transform.up * Random.Range(-27.1f, 27.1f) * Time.deltaTime);
					transform.Translate(transform.right * Random.Range(-27.1f, 27.1f) * Time.deltaTime);
				}
			}
			else if (ai_sys.enabled == true)
				GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 70, Time.deltaTime);
			
			// A crash clears boost and scope mode whether or not the plane is AI-controlled.
			if (plane_sys.crash) {
				addspeed = false;
				sniper_mode = false;
				if (wind.GetComponent<ParticleEmitter>().emit == true)
					wind.GetComponent<ParticleEmitter>().emit = false;
				
				GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 70, Time.deltaTime);
			}
		}
	}
	
	/// <summary>
	/// LateUpdate runs after every Update, so the camera uses the player's transform for this
	/// frame.
	/// </summary>
	public virtual void LateUpdate () {
		if (player) {
			// Looking back with the O key or viewback puts the camera ahead of the plane and aims
			// it 300 units behind. With cam_dis 6.5, the camera sits 6.5*1.1+3 = 10.15 units
			// forward.
			if ((Input.GetKey("o") || viewback) && !sniper_mode) { //觀看飛機
				cam_pos = player.transform.position + player.transform.forward * cam_dis * 1.1f + player.transform.forward * 3 + player.transform.up * cam_height;
				transform.LookAt(player.transform.position - player.transform.forward*300);
			}
			else {
				// The normal view sits cam_dis behind and cam_height above the plane, aimed 300
				// units ahead.
				cam_pos = player.transform.position - player.transform.forward * cam_dis + player.transform.up * cam_height;
				transform.LookAt(player.transform.position + player.transform.forward*300);
			}
			
			// follow_speed and look_dis ease toward 6 and 50 normally, and toward 1 and 15 while
			// yanjingshe_time is above 0.
			if (!(plane_sys.yanjingshe_time > 0)) {
				follow_speed = Mathf.Lerp(follow_speed, 6, Time.deltaTime * 3);
				look_dis = Mathf.Lerp(look_dis, 50, Time.deltaTime * 0.3f);
			}
			else {
				follow_speed = Mathf.Lerp(follow_speed, 1, Time.deltaTime * 3);
				look_dis = Mathf.Lerp(look_dis, 15, Time.deltaTime * 7);
			}
			
			// The position is set directly each frame, with no smoothing.
			transform.position = cam_pos;
		}
	}
}
