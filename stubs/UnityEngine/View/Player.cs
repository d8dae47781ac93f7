// Stand-in for the Unity engine (UnityEngine): the console player, the phone's screen and touch.
// It reads one command a line, runs frames, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Player {
		const float FrameTime = 1f / 30f;
		static StringBuilder printed = new StringBuilder();
		static Action duringFrame;

		// Reads commands until quit or the end of the input (which quits too).
		public static void Run(TextReader input, TextWriter output) {
			while (!Engine.QuitRequested) {
				string line = input.ReadLine();
				try {
					output.Write(line == null ? Capture(Engine.Quit) : Execute(line));
				} catch (Exception e) {
					output.WriteLine("error: " + e.Message);
					Console.Error.WriteLine(e);
				}
				output.Flush();
				if (line == null) break;
			}
		}

		// Runs one command, then one frame; returns what was printed meanwhile.
		public static string Execute(string commandLine) {
			return Capture(() => {
				if (Command(commandLine.Trim()) && !Engine.QuitRequested) Frame();
			});
		}

		static string Capture(Action action) {
			StringBuilder outer = printed;
			printed = new StringBuilder();
			Engine.Output += Say;
			Engine.BeforeUpdate += RunDuringFrame;
			try {
				action();
				return printed.ToString();
			} finally {
				Engine.Output -= Say;
				Engine.BeforeUpdate -= RunDuringFrame;
				printed = outer;
			}
		}

		static void Say(string line) { printed.Append(line).Append('\n'); }

		static void RunDuringFrame() {
			Action a = duringFrame;
			duringFrame = null;
			if (a != null) a();
		}

		static void Frame() {
			try {
				Engine.Frame();
			} finally {
				duringFrame = null;
				Input.EndFrame();
			}
		}

		// Returns whether the usual frame follows.
		static bool Command(string line) {
			if (line.Length == 0) return false;
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			string[] args = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x, y;
			switch (verb) {
				case "look": Look(); return true;
				case "click": Click(rest); return true;
				case "type":
					if (args.Length == 0) break;
					TypeText(args[0], rest.Substring(args[0].Length).Trim());
					return true;
				case "slide":
					if (args.Length != 2 || !Number(args[1], out x)) break;
					Slide(args[0], x);
					return true;
				case "swipe":
					if (!Swipe(rest)) break;
					return true;
				case "tap":
					if (args.Length != 2 || !Number(args[0], out x) || !Number(args[1], out y)) break;
					Tap(x, y);
					return true;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(rest, true, out key) || key == KeyCode.None) break;
					Input.keysUp.Add(key);
					Say("key " + key);
					return true;
				case "wait":
					if (args.Length != 1 || !Number(args[0], out x)) break;
					int frames = Mathf.RoundToInt(x / FrameTime);
					for (int i = 1; i < frames && !Engine.QuitRequested; i++) Frame();
					Say("waited " + rest + " s");
					return true;
				case "pause": Engine.Pause(true); Say("paused"); return true;
				case "resume": Engine.Pause(false); Say("resumed"); return true;
				case "quit": Engine.Quit(); return false;
				default:
					Say("unknown command: " + verb + " (look, click NAME, type NAME TEXT, slide NAME VALUE, swipe up|down|left|right, tap X Y, key escape, wait SECONDS, pause, resume, quit)");
					return false;
			}
			Say("usage: look | click NAME | type NAME TEXT | slide NAME VALUE | swipe up|down|left|right | tap X Y | key escape | wait SECONDS | pause | resume | quit");
			return false;
		}

		static bool Number(string s, out float value) {
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		static string Num(float v) {
			string s = v.ToString("0.0", CultureInfo.InvariantCulture);
			return s == "-0.0" ? "0.0" : s;
		}

		// ---- look ----

		static void Look() {
			Say("scene " + Engine.CurrentScene);
			List<GameObject> order = View.DrawOrder();
			foreach (GameObject go in order) {
				Camera cam = go.GetComponent<Camera>();
				if (cam != null && cam.Live) Grid(cam, order);
			}
			HashSet<Text> labels = new HashSet<Text>();
			foreach (GameObject go in order) {
				Button b = go.GetComponent<Button>();
				Text l = b != null && go.activeInHierarchy ? Label(b) : null;
				if (l != null) labels.Add(l);
			}
			foreach (GameObject go in order) {
				if (!go.activeInHierarchy) continue;
				Text t = go.GetComponent<Text>();
				if (t != null && t.enabled && !string.IsNullOrEmpty(t.text) && !labels.Contains(t) && Visible(t)) Say(go.name + ": " + OneLine(t.text));
				Button b = go.GetComponent<Button>();
				if (b != null) {
					Text l = Label(b);
					Say("[button] " + go.name + (l != null ? " \"" + OneLine(l.text) + "\"" : "") + Off(b));
				}
				InputField f = go.GetComponent<InputField>();
				if (f != null) Say("[input] " + go.name + " \"" + OneLine(f.text) + "\"" + Off(f));
				Slider s = go.GetComponent<Slider>();
				if (s != null) Say("[slider] " + go.name + " " + s.value.ToString(CultureInfo.InvariantCulture) + " (" + s.minValue.ToString(CultureInfo.InvariantCulture) + ".." + s.maxValue.ToString(CultureInfo.InvariantCulture) + ")" + Off(s));
			}
		}

		// The world through one camera: one character per world unit, rows and columns labelled with their centres.
		static void Grid(Camera cam, List<GameObject> order) {
			List<SpriteRenderer> seen = new List<SpriteRenderer>();
			foreach (GameObject go in order) {
				if (!go.activeInHierarchy || (cam.cullingMask & (1 << go.layer)) == 0) continue;
				foreach (SpriteRenderer sr in go.GetComponents<SpriteRenderer>()) {
					if (sr.enabled && sr.sprite != null && sr.color.a > 0f && cam.Sees(sr.transform.position)) seen.Add(sr);
				}
			}
			if (seen.Count == 0) return;
			float px = Phase(seen, 0), py = Phase(seen, 1);
			Dictionary<(int, int), int> cells = new Dictionary<(int, int), int>();
			int minC = int.MaxValue, maxC = int.MinValue, minR = int.MaxValue, maxR = int.MinValue;
			for (int i = 0; i < seen.Count; i++) {
				Vector3 p = seen[i].transform.position;
				int c = Mathf.FloorToInt(p.x - px + 0.5f), r = Mathf.FloorToInt(p.y - py + 0.5f);
				int j;
				if (!cells.TryGetValue((c, r), out j) || InFront(seen[i], seen[j])) cells[(c, r)] = i;
				minC = Math.Min(minC, c); maxC = Math.Max(maxC, c);
				minR = Math.Min(minR, r); maxR = Math.Max(maxR, r);
			}
			Vector3 at = cam.transform.position;
			float w = cam.orthographicSize * cam.aspect, h = cam.orthographicSize;
			Say("view " + cam.gameObject.name + ": x " + Num(at.x - w) + ".." + Num(at.x + w) + ", y " + Num(at.y - h) + ".." + Num(at.y + h));
			int colW = 0, rowW = 3;
			for (int c = minC; c <= maxC; c++) colW = Math.Max(colW, Num(c + px).Length + 1);
			for (int r = minR; r <= maxR; r++) rowW = Math.Max(rowW, Num(r + py).Length);
			StringBuilder line = new StringBuilder("y\\x".PadLeft(rowW));
			for (int c = minC; c <= maxC; c++) line.Append(Num(c + px).PadLeft(colW));
			Say(line.ToString());
			for (int r = maxR; r >= minR; r--) {
				line = new StringBuilder(Num(r + py).PadLeft(rowW));
				for (int c = minC; c <= maxC; c++) {
					int i;
					string name = cells.TryGetValue((c, r), out i) ? seen[i].sprite.name : " ";
					line.Append(' ', colW - 1).Append(string.IsNullOrEmpty(name) ? '?' : name[0]);
				}
				Say(line.ToString().TrimEnd());
			}
		}

		// The grid's offset on one axis: the circular mean of the sprites' fractional positions, so they sit mid-cell.
		static float Phase(List<SpriteRenderer> seen, int axis) {
			double s = 0, c = 0;
			foreach (SpriteRenderer sr in seen) {
				Vector3 p = sr.transform.position;
				double a = 2 * Math.PI * (axis == 0 ? p.x : p.y);
				s += Math.Sin(a);
				c += Math.Cos(a);
			}
			return (float)(Math.Atan2(s, c) / (2 * Math.PI));
		}

		// Whether a (drawn later) covers b: higher sorting order, then nearer (smaller z).
		static bool InFront(SpriteRenderer a, SpriteRenderer b) {
			if (a.sortingOrder != b.sortingOrder) return a.sortingOrder > b.sortingOrder;
			return a.transform.position.z <= b.transform.position.z;
		}

		static Text Label(Button b) {
			foreach (Text t in View.InChildren<Text>(b.transform)) {
				if (t.enabled && t.gameObject.activeInHierarchy) return t;
			}
			return null;
		}

		static string OneLine(string text) { return text.Replace("\r", "").Replace("\n", " / "); }

		static string Off(Selectable s) { return Usable(s) ? "" : " [off]"; }

		static bool Visible(Graphic g) {
			if (g.color.a <= 0f) return false;
			for (Transform t = g.transform; t != null; t = t.parent) {
				CanvasGroup cg = t.GetComponent<CanvasGroup>();
				if (cg != null && cg.enabled && cg.alpha <= 0f) return false;
			}
			return true;
		}

		// Active, enabled, interactable, and no enclosing CanvasGroup lets touches through.
		static bool Usable(Selectable s) {
			if (!s.enabled || !s.gameObject.activeInHierarchy || !s.IsInteractable()) return false;
			for (Transform t = s.transform; t != null; t = t.parent) {
				CanvasGroup cg = t.GetComponent<CanvasGroup>();
				if (cg != null && cg.enabled && !cg.blocksRaycasts) return false;
			}
			return true;
		}

		// The last drawn live T named so; `off` tells whether one exists that can't be used.
		static T Find<T>(string name, out bool off) where T : Selectable {
			T found = null;
			off = false;
			foreach (GameObject go in View.DrawOrder()) {
				if (go.name != name || !go.activeInHierarchy) continue;
				T s = go.GetComponent<T>();
				if (s == null) continue;
				if (Usable(s)) found = s;
				else off = true;
			}
			return found;
		}

		// ---- touch ----

		static void Click(string name) {
			bool off;
			Button b = Find<Button>(name, out off);
			if (b == null) {
				Say(off ? "button " + name + " is off" : "no button " + name);
				return;
			}
			Say("click " + name);
			FrameOnUI(b.onClick.Invoke);
		}

		// one frame with the pointer on UI, running the action inside it
		static void FrameOnUI(Action action) {
			EventSystem.pointerOverUI = true;
			duringFrame = action;
			try {
				Frame();
			} finally {
				EventSystem.pointerOverUI = false;
			}
		}

		static void TypeText(string name, string text) {
			bool off;
			InputField f = Find<InputField>(name, out off);
			if (f == null) {
				Say(off ? "input " + name + " is off" : "no input " + name);
				return;
			}
			f.text = text;
			Say("type " + name + " \"" + text + "\"");
		}

		static void Slide(string name, float value) {
			bool off;
			Slider s = Find<Slider>(name, out off);
			if (s == null) {
				Say(off ? "slider " + name + " is off" : "no slider " + name);
				return;
			}
			FrameOnUI(() => s.value = value);
			Say("slide " + name + " " + s.value.ToString(CultureInfo.InvariantCulture));
		}

		static bool Swipe(string dir) {
			Vector2 d;
			switch (dir) {
				case "up": d = Vector2.up; break;
				case "down": d = Vector2.down; break;
				case "left": d = Vector2.left; break;
				case "right": d = Vector2.right; break;
				default: return false;
			}
			Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
			AddTouch(start, TouchPhase.Began);
			Frame();
			for (int i = 1; i <= 4 && !Engine.QuitRequested; i++) {
				AddTouch(start + d * (25f * i), TouchPhase.Moved);
				Frame();
			}
			AddTouch(start + d * 100f, TouchPhase.Ended);
			Say("swipe " + dir);
			return true;
		}

		static void AddTouch(Vector2 position, TouchPhase phase) {
			Touch t = new Touch();
			t.fingerId = 0;
			t.position = position;
			t.phase = phase;
			Input.touchList.Add(t);
		}

		// A mouse press on a world point, through the camera that shows it (Camera.main first).
		static void Tap(float x, float y) {
			Vector3 world = new Vector3(x, y, 0f);
			Camera main = Camera.main, cam = null;
			foreach (GameObject go in View.DrawOrder()) {
				Camera c = go.GetComponent<Camera>();
				if (c != null && c.Live && c.Sees(world)) cam = c;
			}
			if (main != null && (cam == null || main.Sees(world))) cam = main;
			if (cam == null) {
				Say("no camera");
				return;
			}
			Vector3 screen = cam.WorldToScreenPoint(world);
			Input.mousePosition = new Vector3(screen.x, screen.y, 0f);
			Input.mouseDown[0] = true;
			Say("tap " + Num(x) + " " + Num(y) + " (screen " + Mathf.RoundToInt(screen.x) + "," + Mathf.RoundToInt(screen.y) + ")");
		}
	}
}
