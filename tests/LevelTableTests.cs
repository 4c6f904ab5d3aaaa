/*
 * Checks that the level layout tables drive both the main game and the level-select previews. Each
 * test starts a scene through Play, lets it run, and compares the tile count the game reached with
 * the count of '#' and '@' characters in the matching table string.
 */
using System.Linq;
using UnityEngine;

public class LevelTableTests {
	/// <summary>
	/// Level is 1-based: levels 1-15 read TabDef00[level - 1], and from 16 on TabDef0[level - 16],
	/// so level 16 reads TabDef0[0] and level 30 reads TabDef0[14].
	/// </summary>
	static int Tiles(int level) => (level <= 15 ? LevelRandTable0.TabDef00[level - 1] : LevelRandTable1.TabDef0[level - 16]).Count(c => c == '#' || c == '@');

	[Fact]
	public void EveryLevelsRoundStartsWithItsLayoutsEvenTileCount() {
		for (int level = 1; level <= 30; level++) {
			// SelLevelC is zero-based, so level 1 is selection 0.
			MenuScript.SelLevelC = level - 1;
			// Setting -1 first means a count left over from the previous level cannot pass.
			MakeCube.CardAmount = -1;
			Play.Start("MainGame");
			Play.Run("wait 2");
			Assert.Equal((level, Tiles(level)), (level, MakeCube.CardAmount));
			// Tiles leave the board in pairs, so every layout must hold an even count.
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
			// Page 4 starts at 4 * 3 + 1 = 13 and page 5 at 16, so the two pages sit on either
			// side of the table switch.
			for (int n = 0, level = page * 3 + 1; n < 3; n++, level++)
				Assert.Equal((level, Tiles(level)), (level, GameObject.Find("SubLevelDialog" + n + "/BoxGroup0").transform.childCount));
		}
	}

	// The preview's readers of LevelTable1 and LevelTable2, which no screen calls yet, count each layout's tiles.
	[Fact]
	public void PreviewReadsLevelTable1And2Layouts() {
		MenuScript.SelPageC = 0;
		Play.Start("LevelRand");
		Play.Run("wait 0.5");
		var preview = GameObject.Find("SubLevelDialog0");
		int Read(string reader) {
			preview.SendMessage(reader, 0, SendMessageOptions.DontRequireReceiver);
			// CardDefAmount is private, so it is read by reflection after SendMessage has run the
			// named reader.
			return (int)typeof(SubLevelScript).GetField("CardDefAmount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(preview.GetComponent<SubLevelScript>());
		}
		Assert.Equal(LevelTable1.TabDef1[0].Count(c => c == '#' || c == '@'), Read("CopyLevelBuffer1"));
		Assert.Equal(LevelTable2.TabDef2[0].Count(c => c == '#' || c == '@'), Read("CopyLevelBuffer2"));
	}
}
