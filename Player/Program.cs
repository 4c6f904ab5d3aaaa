// The host's part that Unity plays for the game: builds a scene (Scenes.cs), runs frames and reads
// one command a line from standard input until its end (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		if (args.Length > 0 && args[0] == "promotion") {
			using var server = new PromotionServer(args.Length > 1 ? int.Parse(args[1]) : 0);
			Console.WriteLine("Promotion stand-in at " + server.Host);
			Thread.Sleep(Timeout.Infinite);
		}
		Host.Start(args.Length > 0 ? args[0] : "Start");
		string line;
		while ((line = Console.ReadLine()) != null) Host.Command(line);
	}
}

public static class Host {
	public static void Start(string scene) {
		Scenes.Register();
		Engine.Reset();
		Engine.LoadScene(scene);
	}

	public static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	public static void Command(string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words[0]) {
		case "wait": Frames((int)Math.Round(F(1) * 30)); break;
		case "click": Click(new Vector3(F(1), F(2), 0f)); break;
		case "tap": Tap(line.Substring(4).Trim()); break;
		case "drag": Drag(F(1), F(2)); break;
		case "scroll": Input.scroll = F(1); Frames(1); break;
		case "key": Input.keys.Add(Enum.Parse<KeyCode>(words[1])); Frames(1); break;
		case "pinch": Pinch(F(1)); break;
		case "show": Show(); break;
		default: Console.WriteLine("Unknown command: " + line); break;
		}
	}

	static void Click(Vector3 position) {
		Input.mouse = position;
		Input.down = true;
		Frames(1);
		Input.up = true;
		Frames(1);
	}

	// Clicks where the object shows through the first camera that sees it, the main camera first:
	// on a point of it that no other collider hides, where it has a collider.
	static void Tap(string name) {
		var go = GameObject.Find(name);
		var cameras = Engine.Active<Camera>().Where(c => c.enabled).OrderBy(c => c != Camera.main);
		foreach (var camera in go == null ? Enumerable.Empty<Camera>() : cameras) {
			var seen = Enumerable.Range(0, 27).Select(i => camera.WorldToScreenPoint(go.transform.TransformPoint(new Vector3(i % 3, i / 3 % 3, i / 9) * 0.4f - new Vector3(0.4f, 0.4f, 0.4f))))
				.Where(p => p.z > camera.nearClipPlane && camera.pixelRect.Contains(new Vector2(p.x, p.y)))
				.Where(p => go.GetComponent<BoxCollider>() == null || Physics.Raycast(camera.ScreenPointToRay(p), out var hit, 1000f) && hit.collider.gameObject == go).ToList();
			if (seen.Count == 0) continue;
			Click(seen[seen.Count / 2]);
			return;
		}
		Console.WriteLine("tap: " + name + " does not show");
	}

	static void Drag(float dx, float dy) {
		Input.down = true;
		Frames(1);
		for (int i = 0; i < 5; i++) {
			Input.mouseDelta = new Vector2(dx / 5f, dy / 5f);
			Input.mouse += new Vector3(dx / 5f, dy / 5f, 0f);
			Frames(1);
		}
		Input.up = true;
		Frames(1);
	}

	// Two touches held still for a third of a second, then spread apart by d pixels over another.
	static void Pinch(float d) {
		for (int i = 0; i < 20; i++) {
			float half = 100f + d * Math.Max(0, i - 9) / 20f;
			Input.touches = new[] { new Touch { position = new Vector2(360f - half, 640f) }, new Touch { position = new Vector2(360f + half, 640f) } };
			Frames(1);
		}
		Frames(1);
	}

	// Each active object with a Renderer, Text or TextMesh: its name, its art (prefab) and its text;
	// then the text of each GUI label of the last frame, its lines joined.
	static void Show() {
		foreach (var go in Engine.objects.Where(o => o.activeInHierarchy)) {
			string text = go.GetComponent<TextMesh>()?.text ?? go.GetComponent<UnityEngine.UI.Text>()?.text;
			if (text == null && go.GetComponent<Renderer>() == null) continue;
			Console.WriteLine("show " + go.name + " | " + (go.art ?? "-") + (text == null ? "" : " | " + text));
		}
		foreach (var text in GUI.labels) Console.WriteLine("show GUI | - | " + text.Trim().Replace("\n", "  "));
	}
}
