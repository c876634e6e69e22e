using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's combat jobs from the start (G3 attacks, G10 special operations, G11 invasion,
/// G12 naval interdiction) in a hotseat game of TestCampaign, mostly with its AllArms pieces, and
/// the combat rules they rest on.
/// </summary>
public class CombatTests
{
	static void StartAllArms()
	{
		TestCampaign.AllArms = true;
		try
		{
			GameRun.NewGame("Hotseat");
		}
		finally
		{
			TestCampaign.AllArms = false;
		}
	}

	static string Click(int[] at, string button)
	{
		return Play.Commands(TestCampaign.Click(at, button).Concat(new[] { "frames 30", "screen" }).ToArray());
	}

	static string Press(string tooltip)
	{
		return Play.Commands("click \"" + tooltip + "\"", "frames 3", "screen");
	}

	/// <summary>Hovers the hex and returns the text of the attack marker (the odds on land).</summary>
	static string Odds(int[] at)
	{
		Play.Commands("hover " + TestCampaign.Point(at[0], at[1]), "frames 10");
		return Combat.ValidAttack() ? Object.FindObjectOfType<Combat>().GetComponentsInChildren<TextMesh>()[0].text.Trim() : "";
	}

	/// <summary>Right-clicks the target, lets the popups play and returns the battle report (B).</summary>
	static string Attack(int[] at)
	{
		Click(at, "right");
		return Play.Commands("wait 5", "key B", "screen");
	}

	static string LastLog()
	{
		return Game.M.battleReportsCurrent.Last().LogTitle();
	}

	static Map At(int[] at)
	{
		return Game.M.map[at[0], at[1]];
	}

	[Fact]
	public void LandAttackShowsOddsThenDamagePopupsReportAndLog()
	{
		GameRun.NewGame("Hotseat");
		Click(TestCampaign.AxisCorps, "left");
		Assert.Equal("1 : 2", Odds(TestCampaign.AlliedCorps));
		Click(TestCampaign.AlliedCorps, "right");
		// The map is hidden while the damage popups play.
		Assert.NotNull(Object.FindObjectOfType<DamagePopup>());
		Assert.False(GameMenu.IsMapOn());
		string report = Play.Commands("wait 5", "key B", "screen");
		Assert.True(GameMenu.IsMapOn());
		Assert.Contains("\"Land Combat\"", report);
		Assert.Contains("Corps\\n<b>Losses:</b>", report);
		Assert.Equal("7, 4 Land Combat", LastLog());
		GameRun.NoErrors();
	}

	[Theory]
	[InlineData("ctrl")]
	[InlineData("shift")]
	public void CtrlStacksAnAttackerAndShiftTakesAllAdjacent(string how)
	{
		StartAllArms();
		Click(TestCampaign.AxisCorps, "left");
		if (how == "ctrl")
		{
			Play.Commands("down LeftControl", "hover " + TestCampaign.Point(8, 5), "frames 10", "up LeftControl");
		}
		else
		{
			Press("Lock Shift key for combat");
		}
		Odds(TestCampaign.AlliedCorps);
		Assert.Equal(2, Combat.landAttackStack.Count);
		Assert.Contains("\"2 Units\\n<b>Losses:</b>", Attack(TestCampaign.AlliedCorps));
		if (how == "shift")
		{
			// The lock is the game's, not the battle's: it stays on until clicked off.
			Press("Lock Shift key for combat");
			Assert.False(GameMenu.ShiftKey);
		}
		GameRun.NoErrors();
	}

	[Theory]
	[InlineData(10, 5, "Alpha1", 8, 0, "Airstrike", "Naval Air Strike", "Naval Air Strike")]
	[InlineData(10, 5, "Alpha2", 7, 4, "Airstrike", "Ground Strike", "Ground Strike")]
	[InlineData(10, 5, "Alpha3", 4, 4, "Airstrike", "Airfield Strike", "Airfield Strike")]
	[InlineData(10, 5, "Alpha4", 2, 5, "Airstrike", "Strategic Bombing", "Strategic Bombing")]
	[InlineData(8, 1, null, 8, 0, "Naval Attack", "Naval Combat", "Surface Combat")]
	[InlineData(9, 0, null, 8, 0, "Sub Attack", "Naval Combat", "Submarine Combat")]
	[InlineData(10, 0, "Alpha1", 8, 0, "Carrier Strike", "Carrier Strike", "Carrier Strike")]
	[InlineData(10, 0, "Alpha2", 7, 4, "Carrier Strike", "Carrier Strike", "Carrier Strike")]
	[InlineData(10, 0, "Alpha3", 4, 4, "Carrier Strike", "Carrier Strike", "Carrier Strike")]
	public void AirMissionsByKeyAndFleetsOnTheSurfaceFromBelowAndByCarrier(int ax, int ay, string key, int x, int y, string marker, string report, string log)
	{
		StartAllArms();
		Click(new[] { ax, ay }, "left");
		if (key != null)
		{
			Play.Commands("key " + key, "frames 2");
		}
		Assert.Equal(marker, Odds(new[] { x, y }));
		Assert.Contains("\"" + report + "\"", Attack(new[] { x, y }));
		Assert.Equal(x + ", " + y + " " + log, LastLog());
		GameRun.NoErrors();
	}

	[Fact]
	public void ParadropThenAirResupplyWhichFailsUnderEnemyFighters()
	{
		StartAllArms();
		Country germany = Game.M.country[TestCampaign.Axis];
		// Not onto a hex of a country Germany is not at war with.
		int control = Game.M.map[5, 4].control;
		Game.M.map[5, 4].control = TestCampaign.Belgium;
		Click(TestCampaign.AxisPara, "left");
		Click(new[] { 5, 4 }, "right");
		Assert.False(Game.M.map[5, 4].HasParatrooper());
		Game.M.map[5, 4].control = control;
		Click(TestCampaign.AxisPara, "left");
		Click(new[] { 5, 4 }, "right");
		Assert.True(Game.M.map[5, 4].HasParatrooper());
		Assert.Equal("5, 4 Paradrop", LastLog());

		// Out of supply behind the front: supplies come by air unless enemy fighters (full support,
		// as the Allies set it on their turn) cover the hex.
		Play.Commands("wait 5");
		At(TestCampaign.AlliedFighter).air.SupportModeOn();
		Click(new[] { 5, 4 }, "left");
		Press("Airlift Supplies");
		Assert.Equal(2, germany.airTransports);
		// The lost transport's popup plays (there are no own interceptors to show).
		Assert.NotNull(Object.FindObjectOfType<DamagePopup>());
		Assert.False(GameMenu.IsMapOn());
		Assert.Contains("AIR RESUPPLY - FAILURE", Play.Commands("wait 5", "key B", "screen"));
		At(TestCampaign.AlliedFighter).air.MissionModeOn();
		Click(new[] { 5, 4 }, "left");
		Press("Airlift Supplies");
		Assert.True(Game.M.map[5, 4].land.HasUsedSpecialSupply());
		// The battle report opened by B above stays open.
		Assert.Contains("AIR RESUPPLY - SUCCESS", Play.Commands("wait 5", "screen"));
		Assert.Equal("5, 4 Air Resupply", LastLog());
		GameRun.NoErrors();
	}

	[Fact]
	public void LandUnitAndHqOperations()
	{
		StartAllArms();
		Country germany = Game.M.country[TestCampaign.Axis];
		Unit corps = At(TestCampaign.AxisCorps).land;
		Click(TestCampaign.AxisCorps, "left");
		Press(" Defend");
		Assert.True(corps.mode);
		Press("Repair/Upgrade On");
		Assert.False(corps.ReplacementLevel);
		int lorries = germany.lorries;
		Press("Use Truck Supply");
		Assert.Equal(lorries - corps.LorryUse, germany.lorries);
		Assert.True(corps.HasUsedSpecialSupply());

		// The HQ calls its bombers (in full support) on the enemies in range, and sets repair around it.
		Click(TestCampaign.AxisBomber, "left");
		Press("Mission Only");
		Click(TestCampaign.AxisHQ, "left");
		Press("Call Tactical Air Offensive");
		Assert.True(At(TestCampaign.AxisBomber).air.moveLeft < 2);
		Assert.EndsWith("Ground Strike", LastLog());
		Play.Commands("wait 5");
		Press("Repair/upgrade enabled within command range");
		Assert.True(corps.ReplacementLevel);
		Press("Repair/upgrade disabled within command range");
		Assert.False(corps.ReplacementLevel);
		lorries = germany.lorries;
		Press("Use Truck Supply");
		Assert.True(germany.lorries < lorries);

		// Armor goes by rail to the capital, whose anti-air guns go back to the build queue by rail.
		Click(TestCampaign.AxisArmor, "left");
		Press("Rail Move");
		Click(TestCampaign.AxisCapital, "right");
		Play.Commands("wait 2");
		Assert.True(At(TestCampaign.AxisCapital).HasLand);
		At(TestCampaign.AxisCapital).aa = 2;
		Click(TestCampaign.AxisCapital, "left");
		Press("Redeploy anti-air guns");
		Assert.Equal(0, At(TestCampaign.AxisCapital).aa);
		Assert.Equal(2, Game.M.buildQueue[TestCampaign.Axis].Count);

		// Garrison costs the turn's moves; the unit leaves it on a later turn.
		Unit para = At(TestCampaign.AxisPara).land;
		Click(TestCampaign.AxisPara, "left");
		Press("Active Status, set to Garrison");
		Assert.True(para.IsGarrisonStatus());
		Play.Commands("click \"End Turn\"", "click Yes", "wait 5", "click \"Close Panel\"", "click \"End Turn\"", "click Yes", "wait 5", "click \"Close Panel\"");
		Click(TestCampaign.AxisPara, "left");
		Press("Garrison Status, set to Active");
		Assert.False(para.IsGarrisonStatus());
		GameRun.NoErrors();
	}

	[Fact]
	public void AirAndNavalOperations()
	{
		StartAllArms();
		Country germany = Game.M.country[TestCampaign.Axis];
		Unit bomber = At(TestCampaign.AxisBomber).air;
		Click(TestCampaign.AxisBomber, "left");
		Press("Mission Only");
		Assert.True(bomber.mode);
		Press("Bomb Naval <b>1</b>");
		Assert.Equal(0, bomber.mission);
		Assert.Equal((int)Paths.Attack, At(TestCampaign.AlliedCruiser).movePath);
		Press("Repair/Upgrade On");
		Assert.False(bomber.ReplacementLevel);
		int lorries = germany.lorries;
		Press("Use Truck Supply");
		Assert.Equal(lorries - bomber.LorryUse, germany.lorries);
		Press("Rail Move");
		Click(TestCampaign.AxisCapital, "right");
		Assert.Same(bomber, At(TestCampaign.AxisCapital).air);

		Fleet fleet = At(TestCampaign.AxisFleet).naval;
		Click(TestCampaign.AxisFleet, "left");
		Press("Fleet");
		Assert.True(fleet.IsRaiderMode);
		Press("Raider");
		Assert.False(fleet.IsRaiderMode);
		Press("Use Oiler Resupply");
		Assert.Equal(1, germany.tankers);
		Assert.True(fleet.UsedSpecialSupply());
		Press("Supply Beachhead");
		Assert.True(At(TestCampaign.AxisDivision).land.HasUsedSpecialSupply());
		Assert.Equal(0, fleet.OperationPoints);

		Click(TestCampaign.AxisCarrier, "left");
		Press("Bomb Airfield <b>3</b>");
		Assert.Equal(2, At(TestCampaign.AxisCarrier).naval.mission);
		Assert.Equal((int)Paths.Attack, At(TestCampaign.AlliedFighter).movePath);

		// Surface Fleet research raises a ship's surface fire, Naval Bomber research its naval air.
		Unit cruiser = At(TestCampaign.AxisCruiser).naval.group[0];
		cruiser.techField = 12;
		cruiser.techLevel = 0;
		float surface = cruiser.eSurface;
		cruiser.techLevel = 3;
		Assert.True(cruiser.eSurface > surface);
		cruiser.techField = 9;
		cruiser.techLevel = 0;
		float navalAir = cruiser.eNavalAir;
		cruiser.techLevel = 3;
		Assert.True(cruiser.eNavalAir > navalAir);
		GameRun.NoErrors();
	}

	[Theory]
	[InlineData(7, 2, TestCampaign.Allies)]
	[InlineData(8, 2, TestCampaign.Axis)]
	public void EmbarkSailAndInvadeOrDisembark(int x, int y, int holder)
	{
		StartAllArms();
		Unit division = At(TestCampaign.AxisDivision).land;
		Click(TestCampaign.AxisDivision, "left");
		Press("Embark Full Operation Points");
		Assert.Same(division, At(TestCampaign.AxisDivision).naval.group[0]);
		Click(TestCampaign.AxisDivision, "left");
		Assert.True(Selector.OnNaval);
		Click(new[] { 7, 1 }, "right");
		Play.Commands("wait 3");
		Assert.Equal(1, Game.M.map[7, 1].naval.Count);

		Click(new[] { 7, 1 }, "left");
		Press("Show Invasion/Disembark Hexes");
		Assert.Equal(holder == TestCampaign.Allies ? 1 : 2, Game.M.map[x, y].movePath);
		Click(new[] { x, y }, "right");
		Assert.Same(division, Game.M.map[x, y].land);
		Assert.Equal(TestCampaign.Axis, Game.M.map[x, y].control);
		Assert.Equal(0, Game.M.map[7, 1].naval.Count);
		if (holder == TestCampaign.Allies)
		{
			Assert.Equal(x + ", " + y + " Invasion", LastLog());
		}
		GameRun.NoErrors();
	}

	[Fact]
	public void AFleetMovingNearAnEnemyFleetIsInterceptedWithLineAndLog()
	{
		GameRun.NewGame("Hotseat");
		Click(TestCampaign.AxisFleet, "left");
		Click(new[] { 10, 1 }, "right");
		LineRenderer line = Object.FindObjectOfType<InterdictionLine>().GetComponent<LineRenderer>();
		Assert.Equal(2, line.positionCount);
		Assert.StartsWith("10, 1 ", LastLog());
		Assert.Contains(Game.M.battleReportsCurrent.Last().title, new[] { "Surface Interdiction", "Enemy Fleet Spotted" });

		// Two icons queued in one pass show one after the other (2 s for the search plane, then the
		// retreat), the map hidden while each shows.
		Play.Commands("wait 5");
		ObjectManager.InstantiateIconPopup(10, 1, IconPopup.SearchPlane);
		ObjectManager.InstantiateIconPopup(10, 1, IconPopup.Retreat);
		Play.Commands("wait 2.5");
		Assert.False(GameMenu.IsMapOn());
		Play.Commands("wait 2");
		Assert.True(GameMenu.IsMapOn());
		GameRun.NoErrors();
	}

	[Fact]
	public void TerrainEntrenchmentAndSupplyModifyTheAttack()
	{
		GameRun.NewGame("Hotseat");
		List<Hex.MapXY> attacker = new List<Hex.MapXY> { Hex.ConvertMapXY(8, 4) };
		Map target = At(TestCampaign.AlliedCorps);
		float clear = Damage.LandOddsFloat(attacker, 7, 4);
		target.land.entrechLevel = 2;
		Assert.Equal(clear * (1f - 2 * Game.M.entrechBonus / 100f), Damage.LandOddsFloat(attacker, 7, 4), 3);
		target.land.entrechLevel = 0;
		target.terrain = 2; // forest
		Assert.True(Damage.LandOddsFloat(attacker, 7, 4) < clear);
		target.terrain = 0;

		// Without supplies a unit may not attack.
		At(TestCampaign.AxisCorps).land.supplies = 0;
		Click(TestCampaign.AxisCorps, "left");
		Assert.Equal("", Odds(TestCampaign.AlliedCorps));
		GameRun.NoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ADefenderForcedBackRetreatsOrSurrendersWhenCutOff(bool cutOff)
	{
		StartAllArms();
		Game.M.retreatModifierOdds = 1000; // any defender that survives must give ground
		int[] at = TestCampaign.AlliedCorps, attacker = TestCampaign.AxisCorps;
		if (cutOff)
		{
			// As if the Allied division had pushed deep into Germany: every way out is Axis land.
			at = new[] { 10, 6 };
			attacker = TestCampaign.AxisArmor;
			At(at).land = At(TestCampaign.AlliedDivision).land;
			At(TestCampaign.AlliedDivision).land = null;
			At(at).control = TestCampaign.Allies;
			ObjectManager.InstantiateLandUnit(at[0], at[1]);
			Play.Commands("frames 3");
		}
		Click(attacker, "left");
		string report = Attack(at);
		Assert.Contains(cutOff ? "SURRENDERS" : "RETREATS", report);
		Assert.False(At(at).HasLand);
		// The corps stands on another Allied hex; the division went to the force pool.
		Assert.Equal(cutOff ? 1 : 2, Game.M.map.Cast<Map>().Count(m => m.HasLand && m.land.owner == TestCampaign.Allies));
		GameRun.NoErrors();
	}
}
