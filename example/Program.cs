using System;
using System.Globalization;
using UnityEngine;

// The start: does the engine's part. It builds the scene (with `online`, as a connected server) and
// runs frames on commands read from standard input, one a line:
//   key NAME | up NAME | touch ID X Y | lift ID | axis H V | run SECONDS
// `run` runs that many seconds of frames and then prints the state.
cam_sys cam = game_scene.build(args.Length > 0 && args[0] == "online");
string line;
while ((line = Console.ReadLine()) != null) {
	string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	float number (int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
	string rest = word.Length > 1 ? line.Trim().Substring(word[0].Length).Trim() : "";
	switch (word.Length > 0 ? word[0] : "") {
		case "": break;
		case "key": Input.press(rest); break;
		case "up": Input.release(rest); break;
		case "touch": Input.set_touch(int.Parse(word[1]), number(2), number(3)); break;
		case "lift": Input.lift(int.Parse(word[1])); break;
		case "axis": Input.set_axes(number(1), number(2)); break;
		case "run":
			Engine.run(number(1));
			print_state();
			break;
		default: Console.WriteLine("unknown command: " + line); break;
	}
}

void print_state () {
	Console.WriteLine("time " + Time.time.ToString("F2") + " camera: follows " + (cam.player ? cam.player.name : "nothing") + " at " + cam.transform.position
		+ " fieldOfView " + cam.GetComponent<Camera>().fieldOfView.ToString("F1") + " sniper_mode " + cam.sniper_mode + " fire " + cam.fire + " addspeed " + cam.addspeed);
	foreach (plane_info it in UnityEngine.Object.FindObjectsOfType(typeof(plane_info)))
		Console.WriteLine("  plane " + it.gameObject.name + " at " + it.transform.position + " plane_hp " + it.plane_hp + " tag " + it.tag
			+ " crash " + it.plane_sys.crash + " dead " + it.dead + (it.ai_sys.enabled ? " AI" : " player"));
	Console.WriteLine("  ingame_ui: enemy_killed " + ingame_ui.enemy_killed + " player_dead " + ingame_ui.player_dead);
}
