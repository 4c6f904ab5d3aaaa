// The game's scenes as the host builds them: only what the scripts look up, with their inspector
// fields set. Art is a blank placeholder: a Renderer (and a BoxCollider where it is pressed).
using UnityEngine;
using UnityStandardAssets.Cameras;

public static class Scenes {
	public static void Register() {
		Engine.RegisterScene("Start", () => Obj("StartScript", null, Vector3.zero).AddComponent<StartScript>());
		Engine.RegisterScene("Menu", Menu);
		// The left side is evaluated first, so Camera.main is read only after LevelSelect has
		// built and tagged its Main Camera, and _camPlayer gets that camera; LevelRand does the
		// same with a fourth button.
		Engine.RegisterScene("LevelType1", () => LevelSelect(new[] { "pblv_left", "pblv_home", "pblv_right" }).AddComponent<LevelType1Script>()._camPlayer = Camera.main);
		Engine.RegisterScene("LevelRand", () => LevelSelect(new[] { "pblv_left", "pblv_random", "pblv_home", "pblv_right" }).AddComponent<LevelRandScript>()._camPlayer = Camera.main);
		Engine.RegisterScene("MainGame", MainGame);
	}

	static GameObject Obj(string name, GameObject parent, Vector3 position) {
		var go = new GameObject(name);
		go.transform.SetParentLocal(parent?.transform);
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// Renderer bounds and BoxCollider are both the unit cube through the transform, so scale is
	/// the box's full size; Tap clicks a box with a collider only where a ray reaches it first, and
	/// other boxes wherever they show.
	/// </summary>
	static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 scale, bool collider) {
		var go = Obj(name, parent, position);
		go.transform.localScale = scale;
		go.AddComponent<Renderer>();
		if (collider) go.AddComponent<BoxCollider>();
		return go;
	}

	static Camera NewCamera(string name, GameObject parent, Vector3 position, bool main) {
		var camera = Obj(name, parent, position).AddComponent<Camera>();
		if (main) camera.gameObject.tag = "MainCamera";
		return camera;
	}

	static void Menu() {
		var camera = NewCamera("Menu Camera", null, new Vector3(0f, 0f, -10f), true);
		var dialog = Obj("MainMenuDialog", null, Vector3.zero);
		// Each pressable button spans z -0.1 to 0.1 and its twin without collider spans 0.1 to
		// 0.3, so seen from z -10 the twin lies right behind it and rays stop on the button.
		var button = new Vector3(3f, 1f, 0.2f);
		Box("pb_play", dialog, new Vector3(0f, 0.8f, 0f), button, true);
		Box("pb_playy1", dialog, new Vector3(0f, 0.8f, 0.2f), button, false);
		Box("pb_help", dialog, new Vector3(0f, -0.8f, 0f), button, true);
		Box("pb_help1", dialog, new Vector3(0f, -0.8f, 0.2f), button, false);
		Box("logo_en", dialog, new Vector3(0f, 3f, 0f), new Vector3(4f, 1.5f, 0.1f), false);
		Box("logo_zh", dialog, new Vector3(0f, 3f, 0f), new Vector3(4f, 1.5f, 0.1f), false);
		// Behind the menu camera until MenuScript brings the one of its language forward.
		Box("HelpDialog", null, new Vector3(0f, 0f, -50f), new Vector3(5f, 8f, 0.1f), false);
		Box("HelpDialog_zh", null, new Vector3(0f, 0f, -50f), new Vector3(5f, 8f, 0.1f), false);
		Obj("MenuScript", null, Vector3.zero).AddComponent<MenuScript>()._camPlayer = camera;
		var stack = Obj("MenuStack", null, new Vector3(100f, 0f, 0f));
		NewCamera("MenuAniCamera", null, Vector3.zero, false).gameObject.AddComponent<MenuAniProc>().target = stack.transform;
	}

	// An orthographic main camera (size 5), the light, and the control panel's buttons with their
	// pressed twins below the previews, the Message label above them.
	static GameObject LevelSelect(string[] buttons) {
		var camera = NewCamera("Main Camera", null, new Vector3(0f, 0f, -10f), true);
		camera.orthographic = true;
		camera.orthographicSize = 5f;
		Obj("DynamicLight", null, new Vector3(0f, 0f, -5f));
		var panel = Obj("ControlPanel", null, Vector3.zero);
		// Buttons split the strip from x -2.8 to 2.8 evenly and fill 90% of their cell: with four,
		// width is 1.4, centres -2.1, -0.7, 0.7 and 2.1, each 1.26 wide.
		float width = 5.6f / buttons.Length;
		for (int i = 0; i < buttons.Length; i++) {
			var position = new Vector3(-2.8f + width * (i + 0.5f), -3.9f, 0f);
			var scale = new Vector3(width * 0.9f, 0.8f, 0.2f);
			Box(buttons[i], panel, position, scale, true);
			Box(buttons[i] + "1", panel, position + new Vector3(0f, 0f, 0.2f), scale, false);
		}
		// A TextMesh without Renderer is still enough for Show to print it; y 3.9 puts it near the
		// top of the size-5 view.
		Obj("Message", panel, new Vector3(0f, 3.9f, 0f)).AddComponent<TextMesh>();
		return Obj("LevelScript", null, Vector3.zero);
	}

	static void MainGame() {
		var rig = Obj("FreeLookCameraRig", null, Vector3.zero);
		rig.AddComponent<FreeLookCam>();
		rig.AddComponent<ProtectCameraFromWallClip>();
		var camera = NewCamera("Main Camera", Obj("Pivot", rig, Vector3.zero), new Vector3(0f, 0f, -6f), true);
		Obj("MjMast", null, Vector3.zero);
		// Looks at the final dialog's place, (100, 200, 200).
		var menuCamera = NewCamera("CamMenu", null, new Vector3(100f, 200f, 190f), false);
		var scripts = Obj("Scripts", null, Vector3.zero);
		scripts.AddComponent<MakeCube>()._camPlayer = camera;
		var play = scripts.AddComponent<PlayScript>();
		play._camPlayer = camera;
		play.CamMenu = menuCamera;
		// The control panel: a strip at the bottom of the screen, out of the main camera's way.
		var panelCamera = NewCamera("PanelCamera", null, new Vector3(0f, -100f, -10f), false);
		panelCamera.orthographic = true;
		panelCamera.orthographicSize = 1f;
		panelCamera.rect = new Rect(0f, 0f, 1f, 0.12f);
		panelCamera.gameObject.AddComponent<ControlPanelScript>();
		var panel = Obj("ControlPanel", panelCamera.gameObject, new Vector3(0f, 0f, 10f));
		// The backing spans local z 0.45 to 0.55, behind the buttons and their twins (up to 0.3),
		// and its collider stops rays through the gaps between buttons.
		Box("pblv_panel", panel, new Vector3(0f, 0f, 0.5f), new Vector3(10f, 2f, 0.1f), true);
		for (int n = 0; n < 5; n++) {
			// Five 1.4-wide buttons 1.8 apart from x -3.6 to 3.6; n = 1 gives pblv_f10 and its
			// twin pblv_f11.
			var position = new Vector3(-3.6f + 1.8f * n, 0f, 0f);
			Box("pblv_f" + n + "0", panel, position, new Vector3(1.4f, 1.4f, 0.2f), true);
			Box("pblv_f" + n + "1", panel, position + new Vector3(0f, 0f, 0.2f), new Vector3(1.4f, 1.4f, 0.2f), false);
		}
	}
}
