// The parts that other scripts call by message, static instance or extension (issue 8), in scenes
// built here with only what each part looks up.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class ComponentTests {
	GameObject cam, mast;

	static void Scene(Action build) {
		Engine.RegisterScene("Test", build);
		Play.Start("Test");
		Host.Frames(1);
	}

	static void Send(GameObject go, string message, object value, int frames = 4) {
		go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		Host.Frames(frames);
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(expected.ToString(), actual.ToString());

	void CameraScene() => Scene(() => {
		mast = new GameObject("MjMast");
		cam = new GameObject("Camera");
		cam.AddComponent<CameraProc>().target = mast.transform;
	});

	// Sends the message step after step until it no longer changes the value; returns where it stopped.
	float Until(string message, float value, Func<float> read) {
		float last;
		int n = 0;
		do { last = read(); Send(cam, message, value); } while (read() != last && ++n < 200);
		return read();
	}

	[Fact]
	public void CameraProcTurnsZoomsAndPansOnMessages() {
		CameraScene();
		Near(new Vector3(0f, -0.15f, -8f), cam.transform.position);
		Send(cam, "CamRotY", 5f); // 8 degrees a second for 0.1 s, about the target
		Send(cam, "CamRotX", 5f);
		Near(new Vector3(0.8f, 0.8f, 0f), cam.transform.eulerAngles);
		Assert.Equal(new Vector3(0f, -0.15f, -8f).magnitude, cam.transform.position.magnitude, 4);
		var p = cam.transform.position;
		Send(cam, "CamZoom", 10f); // capped at 5: 8 units a second for one frame
		Send(cam, "CamZoom1", 3f); // 3 units a second for 0.12 s
		Near(p + cam.transform.forward * (8f / 30f + 0.4f), cam.transform.position);
		Send(cam, "CamMoveX", 1f);
		Send(cam, "CamMoveY", 1f);
		Near(new Vector3(0.4f / 30f, 0.6f / 30f, 0f), mast.transform.position);
		Send(cam, "CamZPos", -5f, 0);
		Assert.Equal(-5f, cam.transform.position.z);
	}

	[Fact]
	public void CameraProcIgnoresInputWhileAStepRuns() {
		CameraScene();
		cam.SendMessage("CamRotX", 5f, SendMessageOptions.DontRequireReceiver);
		Send(cam, "CamRotX", 5f);
		Assert.Equal(0.8f, cam.transform.eulerAngles.y, 3);
		var p = cam.transform.position;
		cam.SendMessage("CamZoom", 5f, SendMessageOptions.DontRequireReceiver);
		Send(cam, "CamZoom", 5f);
		Assert.Equal(8f / 30f, Vector3.Distance(p, cam.transform.position), 4);
	}

	[Fact]
	public void CameraProcStopsAtItsLimits() {
		CameraScene();
		// Each limit is checked before the step, so the value stops within one step past it.
		Assert.InRange(Until("CamMoveX", 5f, () => mast.transform.position.x), 1.5f, 1.5f + 2f / 30f);
		Assert.InRange(Until("CamMoveY", -5f, () => mast.transform.position.y), -1f - 0.1f, -1f);
		// Zoom sums step speeds: 15 steps in (8 each) reach 120, then 27 out (7.5 each) pass -80.
		Assert.Equal(-8f + 15 * 8f / 30f, Until("CamZoom", 5f, () => cam.transform.position.z), 3);
		Assert.Equal(-4f - 27 * 7.5f / 30f, Until("CamZoom", -5f, () => cam.transform.position.z), 3);
		Assert.InRange(Until("CamRotY", 40f, () => cam.transform.eulerAngles.x), 45f, 45f + 64f / 30f);
		Assert.InRange(Until("CamRotY", -40f, () => cam.transform.eulerAngles.x), 315f - 64f / 30f, 315f);
		Assert.InRange(Until("CamRotX", 40f, () => cam.transform.eulerAngles.y), 40f, 40f + 64f / 30f);
		Assert.InRange(Until("CamRotX", -40f, () => cam.transform.eulerAngles.y), 320f - 64f / 30f, 320f);
	}

	// A fire effect with a one-second lifetime and the SpecialEffectsScript that holds it.
	static SpecialEffectsScript Effects() {
		var fire = new GameObject("fire");
		fire.AddComponent<Renderer>();
		fire.AddComponent<ParticleSystem>().startLifetime = 1f;
		var effects = new GameObject("SpecialEffects").AddComponent<SpecialEffectsScript>();
		effects.fireEffect = fire.GetComponent<ParticleSystem>();
		return effects;
	}

	[Fact]
	public void FinalProcDropsTheGameOverBannerAndExplodesAtTheOrigin() {
		GameObject final = null;
		Scene(() => {
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
			Effects();
			final = new GameObject("Final");
			final.AddComponent<FinalProc>();
		});
		// CreateFinalTime first, as CreateGameOver's comment has it: the banner takes its rotation and still falls.
		Send(final, "CreateFinalTime", "", 0);
		Near(Vector3.zero, GameObject.Find("fire(Clone)").transform.position);
		Send(final, "CreateGameOver", "", 0);
		var banner = GameObject.Find("text_gameover(Clone)");
		Assert.Equal(7f, banner.transform.position.y);
		Assert.Equal(new Color(1f, 1f, 1f, 0.5f), banner.GetComponent<Renderer>().material.color);
		Play.Run("wait 0.3");
		Assert.Equal(4f, banner.transform.position.y, 3);
		Play.Run("wait 0.6");
		Assert.NotNull(GameObject.Find("fire(Clone)"));
		Play.Run("wait 0.2");
		Assert.Null(GameObject.Find("fire(Clone)"));
		Assert.Equal(0f, banner.transform.position.y);
	}

	[Fact]
	public void SpecialEffectsKeepsOneInstanceAndDrawsFireOnGalaxy() {
		SpecialEffectsScript first = null, second = null;
		Scene(() => first = Effects());
		Assert.Same(first, SpecialEffectsScript.Instance);
		Assert.Equal("Galaxy", first.fireEffect.GetComponent<Renderer>().sortingLayerName);
		Assert.Equal(-50, first.fireEffect.GetComponent<Renderer>().sortingOrder);
		Assert.DoesNotContain("Multiple", Play.Output);
		Engine.Build(() => second = Effects());
		Assert.Contains("Error: Multiple instances of SpecialEffectsHelper!", Play.Output);
		Assert.Same(second, SpecialEffectsScript.Instance);
	}

	Camera camera;

	Renderer Box(float x, float z) {
		var box = new GameObject("Box");
		box.transform.position = new Vector3(x, 0f, z);
		return box.AddComponent<Renderer>();
	}

	void CameraAt10() => Scene(() => (camera = new GameObject("Camera").AddComponent<Camera>()).transform.position = new Vector3(0f, 0f, -10f));

	[Fact]
	public void IsVisibleFromSeesWhatIsInFrontOfTheCamera() {
		CameraAt10();
		Assert.True(Box(0f, 0f).IsVisibleFrom(camera));
		Assert.False(Box(0f, -20f).IsVisibleFrom(camera));
	}

	[Fact]
	public void IsVisibleFromHoldsOnBothSidesOfTheView() {
		CameraAt10();
		// 10 ahead the view reaches 3.25 to each side: a unit box 3.6 off reaches in, one 4 off doesn't.
		foreach (var side in new[] { -1f, 1f }) {
			Assert.True(Box(3.6f * side, 0f).IsVisibleFrom(camera));
			Assert.False(Box(4f * side, 0f).IsVisibleFrom(camera));
		}
	}

	// The slots of the tiles dealt under MjMast, after the message that starts the deal.
	static string[] Deal(string message) {
		Scene(() => {
			new GameObject("MjMast");
			new GameObject("Scripts").AddComponent<MakeCube>();
		});
		Send(GameObject.Find("Scripts"), message, 0, 30);
		var mast = GameObject.Find("MjMast").transform;
		return Enumerable.Range(0, mast.childCount).Select(mast.GetChild).Where(t => t.name.StartsWith("MJ:"))
			.Select(t => t.position.ToString()).OrderBy(s => s).ToArray();
	}

	[Fact]
	public void StartFileDealsTheFileLayoutAsStartRandom0Does() {
		// The first random level, a row and its end mark a line, as LoadData trims them: ".....##.....-"+
		var layout = LevelRandTable0.TabDef00[0];
		File.WriteAllLines("mjdef.txt", Regex.Matches(layout, "[^-/z]*[-/]")
			.Select(m => "\"" + m.Value + "\"+").Append("\"z\""));
		try {
			var fromTable = Deal("StartRandom0");
			var fromFile = Deal("StartFile");
			Assert.Equal(layout.Count(c => c == '#' || c == '@'), fromFile.Length);
			Assert.Equal(fromFile.Length, MakeCube.CardAmount);
			Assert.Equal(fromTable, fromFile);
		} finally { File.Delete("mjdef.txt"); }
	}
}
