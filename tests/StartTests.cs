using UnityEngine;

public class StartTests {
	[Fact]
	public void StartLoadsMenuAfterHalfASecond() {
		Play.Start("Start");
		Play.Run("wait 0.4");
		Assert.Equal("Start", Engine.SceneName);
		Play.Run("wait 0.2");
		Assert.Equal("Menu", Engine.SceneName);
		Assert.Contains("Lang = English", Play.Output);
	}
}
