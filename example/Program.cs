/*
 * Drives a headless run of the game from typed text. Main hands standard input to Run, which calls
 * Start to register one vehicle type's scenes, load scene 0 and step 60 frames. Run then passes
 * each remaining non-blank line not starting with # to Command. Command wraps Execute so that any
 * exception prints an "error:" line and the loop goes on; only "quit", end of input or Engine.quit
 * stop it. Execute maps each verb to UICamera, Input or MobileNativeDialog calls followed by
 * Engine.Step frames. Objects are named by the parent path that PathOf builds, which is the same
 * form Look prints.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The engine's part: builds the scenes, runs the frames and reads typed commands, one a line.
/// </summary>
public static class Program
{
	public static int Main(string[] args) {
		Run(args, Console.In);
		return 0;
	}

	public static void Run(string[] args, TextReader input) {
		if (!Start(args)) return;
		string line;
		// Engine.quit is checked before the next read, so a command that quits the game ends the
		// run without consuming further lines.
		while (!Engine.quit && (line = input.ReadLine()) != null) {
			line = line.Trim();
			// Blank lines and #-lines are dropped before the echo, so a command script can carry
			// its own comments.
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Command(line)) break;
		}
		if (Engine.quit) Console.WriteLine("[application] quit");
	}

	/// <summary>Builds the scenes of the vehicle type in args[0] and runs the splash until the menu shows.</summary>
	public static bool Start(string[] args) {
		VehicleManager.VehicleTypes type;
		// With no argument the type defaults to "cars". Enum.TryParse here is case-sensitive, so
		// "Cars" prints the usage line and Run returns at once.
		if (!Enum.TryParse(args.Length > 0 ? args[0] : "cars", out type)) {
			Console.WriteLine("usage: cars | choppers | planes");
			return false;
		}
		Scenes.Register(type);
		Engine.LoadScene(0);
		Console.WriteLine("[splash] loading");
		Frames(60);
		Console.WriteLine("ready: type a command (tap, press, release, touch, lift, tilt, back, yes, no, wait, look, quit)");
		return true;
	}

	/// <summary>Carries out one typed command; false for quit.</summary>
	public static bool Command(string line) {
		try {
			return Execute(line);
		} catch (Exception e) {
			// The inner exception's message is preferred, so an error wrapped inside another still
			// reports its own text.
			Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			return true;
		}
	}

	static void Frames(int count) {
		// Stops early once a frame sets Engine.quit, so a long wait on a quitting game steps no
		// further.
		for (int i = 0; i < count && !Engine.quit; i++) Engine.Step();
	}

	static bool Execute(string line) {
		// Run never passes an empty line, so words[0] exists. rest keeps everything after the
		// verb, so names containing spaces stay whole.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0]) {
		case "tap":
			// A tap is press, one frame, release and click, then 12 more frames for whatever the
			// click starts.
			GameObject target = Pressable(rest);
			UICamera.Press(target, true);
			Frames(1);
			UICamera.Press(target, false);
			UICamera.Click(target);
			Frames(12);
			break;
		case "press":
			UICamera.Press(Pressable(rest), true);
			Frames(1);
			break;
		case "release":
			UICamera.Press(Pressable(rest), false);
			Frames(1);
			break;
		case "touch":
			int finger = int.Parse(words[1]);
			Vector2 point;
			// With two numbers the point is in screen fractions, e.g. "touch 0 0.5 0.25" on an
			// 800x600 screen gives (400, 150); otherwise the rest of the line names an object and
			// its screen position is used.
			if (words.Length == 4) point = new Vector2(Number(words[2]) * Screen.width, Number(words[3]) * Screen.height);
			else point = ScreenPoint(Named(line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim()));
			Input.SetTouch(finger, point);
			Frames(1);
			break;
		case "lift":
			Input.LiftTouch(int.Parse(words[1]));
			Frames(1);
			break;
		case "tilt":
			Input.acceleration = new Vector3(Number(words[1]), 0, 0);
			Frames(1);
			break;
		case "back":
			Input.PressKey(KeyCode.Escape);
			Frames(1);
			break;
		case "yes":
		case "no":
			// The answer is still passed when no dialog is open; the message is only a warning.
			if (MobileNativeDialog.open == null) Console.WriteLine("no dialog is open");
			MobileNativeDialog.Answer(words[0] == "yes");
			Frames(1);
			break;
		case "wait":
			// Converts seconds to frames; if Engine.frameTime were 0.02, "wait 1.5" would step 75
			// frames.
			Frames(Mathf.RoundToInt(Number(words[1]) / Engine.frameTime));
			break;
		case "look":
			Look();
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
		return true;
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on any machine locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The object's name with its parents' below the panel's content.</summary>
	static string PathOf(GameObject g) {
		string path = g.name;
		// Prefixes parent names until it meets a parent named "Content" or the top object, which
		// is never included. A level grid's "Number" label becomes "Grid/Level03/Number", and
		// "GUI" under GUICamera stays "GUI".
		for (Transform p = g.transform.parent; p != null && p.name != "Content" && p.parent != null; p = p.parent) path = p.name + "/" + path;
		return path;
	}

	/// <summary>An active object by name, or by parent/name.</summary>
	static GameObject Named(string name) {
		// Matches either the bare name or the path. Among several matches, pressable objects sort
		// first, and the first in SceneObjects order wins.
		GameObject found = Engine.SceneObjects().Where(g => g.activeInHierarchy && (g.name == name || PathOf(g) == name))
			.OrderByDescending(g => IsPressable(g)).FirstOrDefault();
		if (found == null) throw new Exception("no active object named " + name);
		return found;
	}
	static GameObject Pressable(string name) {
		GameObject g = Named(name);
		if (!IsPressable(g)) throw new Exception(name + " does not take a press");
		return g;
	}
	static bool IsPressable(GameObject g) {
		// An object counts as pressable when any of its MonoBehaviours has an OnPress or OnClick
		// method, as Engine.HasMethod reports.
		return g.GetComponents<MonoBehaviour>().Any(b => Engine.HasMethod(b, "OnPress") || Engine.HasMethod(b, "OnClick"));
	}

	static Camera CameraOf(GameObject g) {
		// Uses the nearest Camera on the object or an ancestor, else Camera.main.
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.GetComponent<Camera>() != null) return t.GetComponent<Camera>();
		return Camera.main;
	}
	static Vector2 ScreenPoint(GameObject g) { return CameraOf(g).WorldToScreenPoint(g.transform.position); }

	static void Look() {
		// The active set is taken once, so every section reports the same objects.
		var active = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
		Console.WriteLine("panels: " + string.Join(", ", Scenes.panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
		foreach (UILabel label in active.SelectMany(g => g.GetComponents<UILabel>()).Where(l => l.enabled))
			Console.WriteLine("  label " + PathOf(label.gameObject) + ": " + label.text);
		// Partly filled sprites show a truncated percentage, e.g. fillAmount 0.456 prints "45%".
		foreach (UISprite sprite in active.SelectMany(g => g.GetComponents<UISprite>()).Where(s => s.enabled))
			Console.WriteLine("  sprite " + PathOf(sprite.gameObject) + ": " + sprite.spriteName + (sprite.fillAmount < 1 ? " " + (int)(sprite.fillAmount * 100) + "%" : ""));
		// HUD elements are left out here because the loop below lists them with screen fractions
		// instead.
		Console.WriteLine("  tap: " + string.Join(", ", active.Where(g => IsPressable(g) && g.GetComponent<HudElementController>() == null).Select(g => g.name)));
		foreach (HudElementController hud in active.SelectMany(g => g.GetComponents<HudElementController>())) {
			Vector2 p = ScreenPoint(hud.gameObject);
			// Positions are printed as screen fractions, the form "touch" accepts, so "hud X at
			// 0.42 0.30" can be replayed as "touch 0 0.42 0.30".
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  hud {0} at {1:0.00} {2:0.00}", hud.name, p.x / Screen.width, p.y / Screen.height));
		}
		Camera main = Camera.main;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  camera at {0} facing {1:0}", main.transform.position, main.transform.eulerAngles.y));
		VehicleManager vehicles = VehicleManager.instance;
		// The vehicle line needs both an active game and a current vehicle.
		if (GameManager.instance.inGame && vehicles.currentVehicle != null) {
			BaseVehicle v = vehicles.currentVehicle;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  vehicle {0} at {1} heading {2:0} speed {3:0.0} m/s", v.name, v.transform.position, v.transform.eulerAngles.y, v.rigidbody.velocity.magnitude));
		}
	}
}
