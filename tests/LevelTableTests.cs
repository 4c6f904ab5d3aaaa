using System.Linq;
using UnityEngine;

public class LevelTableTests {
	static int Tiles(int level) => (level <= 15 ? LevelRandTable0.TabDef00[level - 1] : LevelRandTable1.TabDef0[level - 16]).Count(c => c == '#' || c == '@');

	[Fact]
	public void EveryLevelsRoundStartsWithItsLayoutsEvenTileCount() {
		for (int level = 1; level <= 30; level++) {
			MenuScript.SelLevelC = level - 1;
			MakeCube.CardAmount = -1;
			Play.Start("MainGame");
			Play.Run("wait 2");
			Assert.Equal((level, Tiles(level)), (level, MakeCube.CardAmount));
			Assert.Equal((level, 0), (level, Tiles(level) % 2));
			Assert.DoesNotContain("Error", Play.Output);
		}
	}

	// Three previews a page: page 4 shows levels 13-15 (LevelRandTable0), page 5 levels 16-18 (LevelRandTable1).
	[Fact]
	public void PreviewsBuildTheRoundsTilesOnBothSidesOfLevel15() {
		foreach (int page in new[] { 4, 5 }) {
			MenuScript.SelPageC = page;
			Play.Start("LevelRand");
			Play.Run("wait 0.5");
			for (int n = 0, level = page * 3 + 1; n < 3; n++, level++)
				Assert.Equal((level, Tiles(level)), (level, GameObject.Find("SubLevelDialog" + n + "/BoxGroup0").transform.childCount));
		}
	}
}
