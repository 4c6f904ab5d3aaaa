// Shared by the tests: the promotion stand-in on a free loopback port with PROMOTION_HOST pointing
// at it, the scenes started as Player starts them, and the game's console output.
using System;
using System.IO;
using UnityEngine;

public static class Play {
	public static readonly PromotionServer Server = new PromotionServer(0);
	static readonly StringWriter output = new StringWriter();

	static Play() {
		Environment.SetEnvironmentVariable("PROMOTION_HOST", Server.Host);
		Console.SetOut(output);
	}

	public static string Output => output.ToString();

	// Starts a scene as Player does, with no records and the output cleared.
	public static void Start(string scene) {
		output.GetStringBuilder().Clear();
		PlayerPrefs.DeleteAll();
		Host.Start(scene);
	}

	public static void Run(params string[] commands) {
		foreach (var command in commands) Host.Command(command);
	}
}
