using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's jobs from the start (G0-G2, G15-G17) and the rules moves rest on, on
/// TestCampaign: Axis corps (8,4) with 4 moves, armor (9,5), fighter (11,4), fleet (12,1); the
/// Allied corps (7,4) and division (6,5) across the front; rows 0-1 are sea.
/// </summary>
public class GameMoveTests
{
	static readonly int[] Corps = TestCampaign.AxisCorps;

	static string Click(int x, int y, string button)
	{
		return Play.Commands(TestCampaign.Click(new[] { x, y }, button).Concat(new[] { "frames 30", "screen" }).ToArray());
	}

	static Map At(int x, int y)
	{
		return Game.M.map[x, y];
	}

	[Theory]
	[InlineData("Axis")]
	[InlineData("Allies")]
	[InlineData("Hotseat")]
	[InlineData("Test")]
	public void EveryModeEntersWithMapUnitsTopBarAndReport(string side)
	{
		string shown = GameRun.Start(side);
		GameRun.NoErrors();
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Map"));
		Assert.NotNull(Object.FindObjectOfType<LandObj>());
		Assert.NotNull(Object.FindObjectOfType<NavalObj>());
		Assert.Contains("September", shown);
		if (side == "Test")
		{
			// The computer plays both sides: no report, no menu, its phases in the top bar.
			Assert.Contains("units remaining to execute orders", Play.Commands("wait 2", "screen"));
			return;
		}
		Assert.Equal(side == "Allies" ? 2 : 1, Game.M.moveOrderTurn);
		Assert.Contains("tooltip \"Close Panel\"", shown);
		Assert.DoesNotContain("End Turn", shown);
		// G1: its X (or Escape) closes the report and shows the top bar.
		shown = Play.Commands(side == "Hotseat" ? "key Escape" : "click \"Close Panel\"", "screen");
		Assert.Contains("tooltip \"End Turn\"", shown);
		Assert.Contains("\"Build\" \"Convoys\"", shown);
		GameRun.NoErrors();
	}

	[Fact]
	public void SelectALandUnitMoveItWithinReachAndUndo()
	{
		GameRun.NewGame("Hotseat");
		Click(Corps[0], Corps[1], "left");
		Assert.True(Selector.OnLand && Selector.X == 8 && Selector.Y == 4);
		Assert.Equal(4, At(8, 4).land.moveLeft);
		// The move area: three hexes on is within reach, six is not, the enemy next door is a target.
		Assert.True(At(11, 3).IsValidMovePath());
		Assert.False(At(14, 4).IsValidMovePath());
		Assert.Equal((int)Paths.Attack, At(7, 4).movePath);
		Play.Commands("hover " + TestCampaign.Point(11, 3), "frames 10");
		Assert.Equal(4, Object.FindObjectOfType<MovePathLine>().XYLoc.Count);

		Click(14, 4, "right");
		Assert.True(At(8, 4).HasLand);
		Assert.False(At(14, 4).HasLand);
		string shown = Click(11, 3, "right");
		Assert.False(At(8, 4).HasLand);
		Assert.Equal(1, At(11, 3).land.moveLeft);
		Assert.Contains("tooltip \"Undo last move\"", shown);

		// G16: the top bar's undo puts it back with its moves.
		shown = Play.Commands("click \"Undo last move\"", "frames 10", "screen");
		Assert.False(At(11, 3).HasLand);
		Assert.Equal(4, At(8, 4).land.moveLeft);
		Assert.Contains("Undo move not available", shown);
		GameRun.NoErrors();
	}

	[Fact]
	public void RailAirAndNavalMoves()
	{
		GameRun.NewGame("Hotseat");
		Country germany = Game.M.country[TestCampaign.Axis];
		germany.OPSaved = 100;
		germany.rail = 20;
		for (int x = 8; x < 16; x++)
		{
			At(x, 4).logistics = 12; // rail
		}
		GameCycle.SupplyCalc(1);

		// Rail: the unit's rail button, then a right click down the line.
		Click(Corps[0], Corps[1], "left");
		Play.Commands("click \"Rail Move\"", "frames 2");
		Assert.True(At(15, 4).IsValidRailPath());
		Click(15, 4, "right");
		Assert.True(At(15, 4).HasLand);
		Assert.Equal(10, germany.railUsed);

		// A neighbour in the next column is one step away, from an odd column and from an even one.
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Hex.HexDistance(1, 0, 2, 1), Hex.HexDistance(2, 1, Hex.ConvertMapXY(1, 0)), Hex.HexDistance(Hex.ConvertMapXY(1, 0), Hex.ConvertMapXY(2, 1)) });
		Click(11, 4, "left");
		Assert.True(Selector.OnAir);
		Click(13, 6, "right");
		Assert.True(At(13, 6).HasAir && !At(11, 4).HasAir);

		Click(12, 1, "left");
		Assert.True(Selector.OnNaval);
		Click(14, 0, "right");
		Assert.True(At(14, 0).HasNaval && !At(12, 1).HasNaval);
		GameRun.NoErrors();
	}

	[Fact]
	public void SwapNeighboursThenMergeWithAlt()
	{
		GameRun.NewGame("Allies");
		Unit division = At(6, 5).land, corps = At(7, 4).land;
		int health = division.health + corps.health;
		Click(6, 5, "left");
		Click(7, 4, "right");
		Assert.Same(division, At(7, 4).land);
		Assert.Same(corps, At(6, 5).land);

		Click(7, 4, "left");
		Play.Commands("down LeftAlt");
		Click(6, 5, "right");
		Play.Commands("up LeftAlt");
		Assert.False(At(7, 4).HasLand);
		Assert.Equal(3, At(6, 5).land.kind); // an army
		Assert.Equal(health, At(6, 5).land.health);
		GameRun.NoErrors();
	}

	[Fact]
	public void NextUnitCameraHoverAndHQRange()
	{
		GameRun.NewGame("Hotseat");
		// HQ range: selecting a unit marks the friendly HQ within its moves.
		At(9, 5).land.kind = 0;
		Click(Corps[0], Corps[1], "left");
		Assert.NotNull(Object.FindObjectOfType<HQHighlighter>());

		Play.Commands("key N", "frames 5");
		int x = Selector.X, y = Selector.Y;
		Play.Commands("key N", "frames 5");
		Assert.NotEqual(x * 100 + y, Selector.X * 100 + Selector.Y);
		Play.Commands("key P", "frames 5");
		Assert.Equal(x * 100 + y, Selector.X * 100 + Selector.Y);

		Camera cam = Camera.main;
		Vector3 at = cam.transform.position;
		Play.Commands("key Equals", "down LeftArrow", "frames 10", "up LeftArrow");
		Assert.Equal(4f, cam.orthographicSize);
		Assert.True(cam.transform.position.x < at.x);
		Play.Commands("key Minus");
		Assert.Equal(8f, cam.orthographicSize);

		// Hovering a friendly unit shows its name and strength.
		string shown = Play.Commands("key Escape", "hover " + TestCampaign.Point(Corps[0], Corps[1]), "frames 10", "screen");
		Assert.Contains("Corps</size>", shown);
		GameRun.NoErrors();
	}

	[Fact]
	public void OverlayKeysToggleTheMapLayers()
	{
		string before = GameRun.NewGame("Hotseat", "screen");
		string after = Play.Commands("key C", "key H", "key L", "key S", "key A", "key W", "key U", "key T", "key B", "key R", "key V", "frames 3", "screen");
		foreach (string name in new[] { "<b>C</b>ontrol", "<b>H</b>exes", "<b>L</b>ogistics", "<b>S</b>upply", "Enemy <b>A</b>ction", "<b>W</b>eather", "<b>U</b>nits", "<b>T</b>rade Convoys", "<b>B</b>attles", "victory objectives" })
		{
			string line = name + "\"";
			Assert.NotEqual(before.Split('\n').First(l => l.Contains(line)).Contains(" on "), after.Split('\n').First(l => l.Contains(line)).Contains(" on "));
		}
		Assert.True(Game.M.toggleSupplyMap[1]);
		Play.Commands("key RightBracket");
		Assert.Equal(1.25f, Options.MatrixScaler);
		Play.Commands("key LeftBracket");
		GameRun.NoErrors();
	}

	[Fact]
	public void SaveHelpQuitAndLoad()
	{
		GameRun.NewGame("Hotseat");
		Click(Corps[0], Corps[1], "left");
		Click(11, 3, "right");
		string shown = Play.Commands("click Save", "frames 2", "field 1 move1", "click Save", "click Yes", "frames 2", "screen");
		Assert.Contains("Game Saved as move1", shown);

		shown = Play.Commands("key Escape", "click Help", "click \"Hot Keys\"", "frames 2", "screen");
		Assert.Contains("ESCAPE = Close menu item", shown);

		shown = Play.Commands("key Escape", "click Quit", "click Yes", "frames 5", "screen");
		Assert.Contains("Beta has expired", shown); // back in the menu, the check in force

		// G0, a loaded game: Load Game lists it and resumes the move made.
		GameRun.Load("move1");
		Assert.True(At(11, 3).HasLand);
		Assert.Equal(1, At(11, 3).land.moveLeft);
		Assert.False(At(8, 4).HasLand);
		GameRun.NoErrors();
	}

	[Fact]
	public void MovesStopAtTheUnitsMovesEnemyZoneOfControlAndWater()
	{
		GameRun.NewGame("Hotseat");
		// The Allied corps grows to an army, whose zone of control costs one more to enter.
		Click(Corps[0], Corps[1], "left");
		Assert.Equal(4, At(8, 6).movePath); // one hex and a forest: 3 of 4 moves
		At(7, 4).land.kind = 3;
		Map.SetZoC();
		Assert.True(At(8, 5).ZoC && !At(9, 4).ZoC);
		Selector.ValidateMoveArea();
		Assert.Equal(5, At(8, 6).movePath); // now 4 of 4
		Assert.Equal(Game.M.ZoCMoveCost + 1, Hex.AStarLand(8, 4, 8, 5, 1).Last().g);

		// Beyond the moves or onto water: the area leaves them out and a right click does not move
		// the unit. The enemy's hex is a target, not a move.
		Assert.Equal((int)Paths.Attack, At(7, 4).movePath);
		foreach (int[] h in new[] { new[] { 13, 2 }, new[] { 8, 1 }, new[] { 9, 1 } })
		{
			Assert.False(At(h[0], h[1]).IsValidMovePath());
			Click(h[0], h[1], "right");
			Assert.False(At(h[0], h[1]).HasLand);
			Assert.True(At(8, 4).HasLand);
		}
		Assert.True(At(8, 1).IsWater() && !At(8, 1).IsLand());
		GameRun.NoErrors();
	}
}
