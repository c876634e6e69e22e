/*
 * Drives the game scene's panels through typed commands and checks both the printed screen and the
 * game state in Game.M afterwards. Each test starts a hotseat game with GameRun.NewGame and clicks
 * through one panel with Play.Commands. It then asserts on queues, counts and flags, and most
 * tests end with GameRun.NoErrors. The constructor switches TestCampaign.Neighbours on, so Make
 * adds Italy and Belgium to the campaign. Dispose resets that flag and Options.Diplomacy, so the
 * next test starts from both set to false.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's panels from the start (G6-G9, G14, G16) and the rules they rest on, in a
/// hotseat game of TestCampaign with its neighbours: Germany (Axis, moving first) joined to Italy
/// by rail and the North Atlantic lane, neutral Belgium, France across the front.
/// </summary>
public class PanelTests : IDisposable
{
	/// <summary>
	/// Country indices as TestCampaign numbers them; Germany is the Axis side, which moves first,
	/// and France the Allied side across the front.
	/// </summary>
	const int Germany = TestCampaign.Axis, Italy = TestCampaign.Italy, Belgium = TestCampaign.Belgium, France = TestCampaign.Allies;

	/// <summary>
	/// xUnit builds a new instance for each test, so the flag is set before every test's NewGame.
	/// </summary>
	public PanelTests()
	{
		TestCampaign.Neighbours = true;
	}

	/// <summary>
	/// xUnit calls this after each test; both flags are static and would otherwise leak into the
	/// next test.
	/// </summary>
	public void Dispose()
	{
		TestCampaign.Neighbours = false;
		Options.Diplomacy = false;
	}

	/// <summary>
	/// Each helper reads Game.M at every call, so it sees the game loaded by the latest NewGame.
	/// </summary>
	static Country Of(int c)
	{
		return Game.M.country[c];
	}

	static Map At(int x, int y)
	{
		return Game.M.map[x, y];
	}

	/// <summary>
	/// Runs the hover, wait and mouse commands of TestCampaign.Click for the hex and returns
	/// whatever they wrote to the host output.
	/// </summary>
	static string Click(int x, int y, string button = "left")
	{
		return Play.Commands(TestCampaign.Click(new[] { x, y }, button));
	}

	// The panel buttons drawn as arrows or images without a text, by their place on the screen.
	const string ReinforceUp = "clickat 492 297", TradePPUp = "clickat 337 179", EscortUp = "clickat 712 310", EscortDown = "clickat 687 310";
	const string DeployButton = "clickat 337 692", InfantryUp = "clickat 299 252", InfantryDown = "clickat 274 252", ArtilleryUp = "clickat 299 277";

	[Fact]
	public void BuildBuysInEachBranchChargesTheStockpileAndUndoes()
	{
		GameRun.NewGame("Hotseat");
		// Both values are captured before buying, so the charge and the reinforcement rise are
		// checked as differences.
		int stock = Of(Germany).PPSaved, reinforce = Of(Germany).productionToReinforce;
		// One ReinforceUp click adds 10 to productionToReinforce, and Purchase buys kind 0, the
		// HQ, at the cost ProductionCost gives for kind 0 with both trailing arguments at 0.
		string shown = Play.Commands("click Build", ReinforceUp, "click Purchase", "frames 2", "screen");
		Assert.Contains("\"HQ built\"", shown);
		Assert.Equal(reinforce + 10, Of(Germany).productionToReinforce);
		Assert.Equal(stock - Game.M.kind.ProductionCost(Germany, 0, 0), Of(Germany).PPSaved);
		Assert.Equal("HQ", Game.M.buildQueue[Germany].Single().name);

		// Undo refunds the full cost and removes the unit from the queue.
		Play.Commands("click \"Undo last build unit\"");
		Assert.Equal(stock, Of(Germany).PPSaved);
		Assert.Empty(Game.M.buildQueue[Germany]);

		// Purchase right after opening a tab buys the kind that tab shows selected; the queue
		// keeps the purchase order.
		Play.Commands("click Navy", "click Purchase", "click \"Air Force\"", "click Purchase", "click Support", "click Purchase");
		Assert.Equal(new[] { "Submarine", "Fighter", "Transport" }, Game.M.buildQueue[Germany].Select(u => u.name));
		// Only a fall is checked, because the three units' costs are not read here.
		Assert.True(Of(Germany).PPSaved < stock);
		GameRun.NoErrors();
	}

	[Fact]
	public void APurchaseBeyondTheStockpileIsRefused()
	{
		GameRun.NewGame("Hotseat");
		// 50 is below the HQ's cost, so the Purchase label turns red and its tooltip gives the
		// reason.
		Of(Germany).PPSaved = 50;
		string shown = Play.Commands("click Build", "click Purchase", "frames 2", "screen");
		Assert.Contains("\"<color=#FF7D7DFF>Purchase</color>\" tooltip \"Not enough production to build unit\"", shown);
		Assert.Contains("\"Not enough production to build unit\" depth -", shown);
		// 10 also falls short for the Support tab's kind, so nothing is queued and nothing is
		// charged.
		Of(Germany).PPSaved = 10;
		Play.Commands("click Support", "click Purchase");
		Assert.Empty(Game.M.buildQueue[Germany]);
		Assert.Equal(10, Of(Germany).PPSaved);
		// Calling CheckCostToBuild directly for kind 0 at this stockpile agrees with the refusal.
		Assert.False(UnitFactory.CheckCostToBuild(Germany, UnitFactory.Info(0, Germany, 0, 0, 0)));
	}

	[Fact]
	public void DeployPlacesReadyLandAirNavalAndConstructionOnMarkedHexes()
	{
		GameRun.NewGame("Hotseat");
		// Enough to buy all four units in one turn.
		Of(Germany).PPSaved = 1000;
		Play.Commands("click Build", "click Purchase", "click \"Air Force\"", "click Purchase", "click Navy", "click \"         Destroyer\"", "click Purchase",
			"click Support", "click \"         AA Guns\"", "click Purchase");
		// Deliveries come with the turns; these have arrived.
		Game.M.buildQueue[Germany].ForEach(u => u.buildQueueTime = 0);
		// The first queued unit, the HQ, is picked, and its hexes are marked: (12,5) on Germany's
		// land qualifies, while (8,4), already holding the Axis corps, does not.
		Assert.Contains("\"Ready\"", Play.Commands("click Deploy", DeployButton, "screen"));
		Assert.True(At(12, 5).IsValidDeployLocation);
		Assert.False(At(8, 4).IsValidDeployLocation);

		// After each placement the next unit's hexes are marked at once.
		Click(12, 5);
		// The fighter goes to (12,6), and the destroyer to the Axis port (12,2), which
		// AddNeighbours made a size 5 port. The AA guns go to the capital (13,5), where they raise
		// the hex's aa count rather than standing as a unit.
		Click(12, 6);
		Click(TestCampaign.AxisPort[0], TestCampaign.AxisPort[1]);
		Click(TestCampaign.AxisCapital[0], TestCampaign.AxisCapital[1]);
		Assert.Equal("HQ", At(12, 5).land.name);
		Assert.Equal("Fighter", At(12, 6).air.name);
		Assert.Equal("Destroyer", At(12, 2).naval.group.Single().name);
		Assert.Equal(1, At(13, 5).aa);
		Assert.Empty(Game.M.buildQueue[Germany]);
		// With the queue empty, the Deploy panel shows its empty message.
		Assert.Contains("No Units to Deploy", Play.Commands("screen"));
		GameRun.NoErrors();
	}

	[Fact]
	public void BuildOpensAfterALateEntryOfTheDeployQueueIsSelected()
	{
		GameRun.NewGame("Hotseat");
		Of(Germany).PPSaved = 5000;
		// Counts the kinds 0 to 10 that Germany may build. The loop then buys kinds + 1 units, so
		// the queue holds an entry at index kinds.
		int kinds = Enumerable.Range(0, 11).Count(k => Game.M.kind.IsAvailable(Germany, k));
		for (int i = 0; i <= kinds; i++)
		{
			Play.Commands("click Build", "click Purchase");
		}
		Game.M.buildQueue[Germany].ForEach(u => u.buildQueueTime = 0);
		// Selects that last entry by index, then reopens Build; the test passes when NoErrors
		// finds nothing.
		Play.Commands("click Deploy", "set GameMenu.selectedUnit " + kinds, "frames 1", "click Build", "frames 2");
		GameRun.NoErrors();
	}

	[Fact]
	public void ATradeIsCreatedShownOnTAndCancelled()
	{
		// TradePPUp sets the offer to 1 PP before Create Trade, and Italy, Germany's only ally
		// here, becomes the destination.
		string shown = GameRun.NewGame("Hotseat", "click Convoys", TradePPUp, "click \"Create Trade\"", "frames 2", "screen");
		Assert.Contains("\"Trade created\"", shown);
		Trade trade = Game.M.trade.Single(t => t.IsAgreement);
		Assert.True(trade.originOwner == Germany && trade.destinationOwner == Italy && trade.PP == 1 && trade.success && trade.convoy);
		Assert.Contains("\"Italy\"", shown);

		Play.Commands("click \"Close Panel\"", "key T", "frames 2");
		// Key T shows the route, one line point per route hex; a second T removes the view.
		Assert.Equal(trade.route.Count, UnityEngine.Object.FindObjectOfType<ConvoyView>().GetComponent<LineRenderer>().positionCount);
		Play.Commands("key T", "frames 2");
		Assert.Null(UnityEngine.Object.FindObjectOfType<ConvoyView>());

		Play.Commands("click Convoys", "click \"Cancel trade\"");
		Assert.DoesNotContain(Game.M.trade, t => t.IsAgreement);
		GameRun.NoErrors();
	}

	[Fact]
	public void EscortsGoUpAndDownInAZoneAndResetAndARouteToggles()
	{
		// With no trade yet, Germany has no convoy in escort area 0, so EscortUp only shows a
		// message.
		string shown = GameRun.NewGame("Hotseat", "click Convoys", EscortUp, "frames 2", "screen");
		EscortArea northAtlantic = Game.M.escortArea[0];
		Assert.Contains("Germany has no convoys in the North Atlantic to escort", shown);
		Assert.Equal(0, northAtlantic.EscortCountryCount(Germany));

		// After the trade, up, up, down leaves 1 escort in the zone and 2 of Germany's 3 in
		// reserve; Reset returns the one.
		Play.Commands(TradePPUp, "click \"Create Trade\"", EscortUp, EscortUp, EscortDown);
		Assert.Equal(1, northAtlantic.EscortCountryCount(Germany));
		Assert.Equal(2, Of(Germany).escorts);
		Play.Commands("click Reset");
		Assert.Equal(0, northAtlantic.EscortCountryCount(Germany));
		Assert.Equal(3, Of(Germany).escorts);

		// The click turns route 0 off, and the button's tooltip changes to Convoy holding.
		Assert.Contains("off tooltip \"Convoy holding\"", Play.Commands("click \"Convoy active\"", "screen"));
		Assert.False(Of(Germany).IsRouteOn(0));
		GameRun.NoErrors();
	}

	[Fact]
	public void ATradeWithoutARailOrConvoyConnectionIsRefused()
	{
		GameRun.NewGame("Hotseat");
		// The rail line from Germany's capital to its port is cut.
		At(TestCampaign.RailToItaly[3, 0], TestCampaign.RailToItaly[3, 1]).logistics = 0;
		// With (12,3) cut, the rail from the capital (13,5) no longer reaches the port (12,2), so
		// Italy cannot be reached and no agreement is made.
		string shown = Play.Commands("click Convoys", TradePPUp, "click \"Create Trade\"", "frames 2", "screen");
		Assert.Contains("No rail or convoy connection to ally", shown);
		Assert.DoesNotContain(Game.M.trade, t => t.IsAgreement);
	}

	[Fact]
	public void AdvancementsInvestAndReset()
	{
		// One investment each in fields 0 and 1 spends both research centers that AddNeighbours
		// gave Germany.
		string shown = GameRun.NewGame("Hotseat", "click Advancements", InfantryUp, ArtilleryUp, "screen");
		Research research = Game.M.research[Germany];
		Assert.Equal(1, research.field[0, Research.Investment]);
		Assert.Equal(1, research.field[1, Research.Investment]);
		Assert.Equal(0, research.centers);
		// The time shown in days comes from Game.M.researchTimeCost.
		Assert.Contains("\"" + Game.M.researchTimeCost + " days\"", shown);

		// Taking the field 0 investment back returns one center; Reset returns the other and
		// clears field 1.
		Play.Commands(InfantryDown);
		Assert.Equal(1, research.centers);
		Play.Commands("click Reset");
		Assert.Equal(2, research.centers);
		Assert.Equal(0, research.field[1, Research.Investment]);
		GameRun.NoErrors();
	}

	[Fact]
	public void WarPanelInfluencesIntimidatesAndDeclaresWar()
	{
		// A save asked and left unanswered does not carry its confirmation into the War Panel.
		string shown = GameRun.NewGame("Hotseat", "click Save", "frames 2", "field 1 panel", "click Save", "click Options", "click \"Diplomacy Off\"",
			"click \"War Panel\"", "click \"Influence Belgium\"", "click \"Intimidate Belgium\"", "frames 2", "screen");
		Assert.DoesNotContain("are you sure?", shown);
		Assert.Contains("Germany's diplomat visits Belgium", shown);
		// Influence and intimidate each used a diplomat: Germany began with 2, and each action
		// adds a Belgium line to report list 1.
		Assert.Equal(0, Of(Germany).politics.diplomats);
		Assert.Equal(2, Game.M.globalReports[1].Count(r => r.Contains("Belgium")));

		// No leaves Belgium at peace; the second attempt, confirmed with Yes, declares war.
		shown = Play.Commands("click \"Declare War on Belgium\"", "screen", "click No");
		Assert.Contains("Declare war on Belgium, are you sure?", shown);
		Assert.False(Of(Germany).politics.atWar[Belgium]);
		shown = Play.Commands("click \"Declare War on Belgium\"", "click Yes", "frames 2", "screen");
		Assert.Contains("\"Germany declares war on Belgium\"", shown);
		Assert.True(Of(Belgium).politics.atWar[Germany]);
		// Belgium, neutral with alliance 0 before, joins the Allies once attacked.
		Assert.Equal(Politics.Allies, Of(Belgium).politics.alliance);
		GameRun.NoErrors();
	}

	[Fact]
	public void WarPanelNegotiatesASurrenderWhereOffered()
	{
		string shown = GameRun.NewGame("Hotseat", "click \"War Panel\"", "screen");
		// At the start France's morale is above its break point, so no offer is listed.
		Assert.DoesNotContain("Negotiate Surrender", shown);
		// France's morale has fallen to its break point, so it offers terms.
		Of(France).politics.moralBreak = 50;
		Of(France).politics.moral = 10;
		// One frame runs before the click, so the panel is redrawn with the offer. Accepting it
		// removes France's corps from (7,4).
		shown = Play.Commands("frames 1", "click \"Negotiate Surrender with France\"", "frames 2", "screen");
		Assert.Contains("\"France accepts surrender conditions.\"", shown);
		Assert.True(Of(France).politics.surrendered);
		Assert.False(At(TestCampaign.AlliedCorps[0], TestCampaign.AlliedCorps[1]).HasLand);
		GameRun.NoErrors();
	}

	[Fact]
	public void ReportsShowEachTab()
	{
		GameRun.NewGame("Hotseat");
		// No reports exist on the first turn.
		Assert.Contains("No Reports Available", Play.Commands("click Reports", "screen"));
		string shown = Play.Commands("click Forces", "screen");
		Assert.Contains("\"Italy\"", shown);
		Assert.DoesNotContain("\"Destroyer\"", shown);
		// A flag of the side moving opens its forces by kind.
		Assert.Contains("\"Destroyer\"", Play.Commands("clickat 32 188", "screen"));
		Assert.Contains("\"Merch.\"", Play.Commands("click Casualties", "screen"));
		shown = Play.Commands("click Units", "click Name", "screen");
		// Sorted by Name, Fighter is listed before Corps.
		Assert.True(shown.IndexOf("\"Fighter\"") < shown.IndexOf("\"Corps\""));
		shown = Play.Commands("click \"Order high/low\"", "screen");
		Assert.True(shown.IndexOf("\"Armor\"") < shown.IndexOf("\"Corps\""));
		Assert.Contains("\"Tenacity\"", Play.Commands("click Headquarters", "screen"));
		Assert.Contains("*\"Game Notes\"", Play.Commands("click \"Game Notes\"", "screen"));
		GameRun.NoErrors();
	}

	[Fact]
	public void CombatLogShowsCurrentLastAndLosses()
	{
		GameRun.NewGame("Hotseat");
		// Selects the Axis corps at (8,4) and right-clicks the Allied corps at (7,4) to attack it.
		Click(TestCampaign.AxisCorps[0], TestCampaign.AxisCorps[1]);
		Click(7, 4, "right");
		// The wait lets the battle resolve. The log lists it by its hex as a land combat with the
		// Axis attacking, while Last is still empty.
		string shown = Play.Commands("wait 3", "click \"Combat Log\"", "screen");
		Assert.Contains("\"7, 4 Land Combat\"", shown);
		Assert.Contains("Axis Attacking", shown);
		Assert.Contains("No combat logs available", Play.Commands("click Last", "screen"));
		Assert.Contains("Land, air, and naval losses since previous log", Play.Commands("click Losses", "screen"));

		// On the next turn the battle is the last one; a click on its hex opens it.
		Play.Commands("click \"End Turn\"", "click Yes", "wait 5", "click \"Close Panel\"", "click \"Combat Log\"", "click Current");
		// With Current chosen, clicking the battle's hex opens its entry under the Last tab, shown
		// with its * marker.
		Click(7, 4);
		shown = Play.Commands("screen");
		Assert.Contains("*\"Last\"", shown);
		Assert.Contains("Axis Attacking", shown);
		GameRun.NoErrors();
	}

	[Fact]
	public void ASideAlertJumpsToItsUnit()
	{
		GameRun.NewGame("Hotseat");
		// As the supply pass raises it for a unit without supplies.
		SideInfo.AddSupplyNone(TestCampaign.AxisCorps[0], TestCampaign.AxisCorps[1]);
		// Clicking the alert selects the Axis corps at (8,4) on the land layer and removes the
		// alert from Game.M.sideInfo.
		Play.Commands("frames 1", "click \"Unit is out of supply\"");
		Assert.True(Selector.OnLand && Selector.X == 8 && Selector.Y == 4);
		Assert.Empty(Game.M.sideInfo);
		GameRun.NoErrors();
	}

	[Fact]
	public void TheOtherSidesMovesAreReplayedWhileEnemyActionIsOn()
	{
		GameRun.NewGame("Hotseat");
		Click(TestCampaign.AxisCorps[0], TestCampaign.AxisCorps[1]);
		// Moves the Axis corps from (8,4) to (9,3); after the turn passes, the move is replayed as
		// a two-point line.
		Click(9, 3, "right");
		Play.Commands("wait 2", "click \"End Turn\"", "click Yes", "wait 5", "click \"Close Panel\"");
		ReplayMove move = UnityEngine.Object.FindObjectOfType<ReplayMove>();
		Assert.Equal(2, move.GetComponent<LineRenderer>().positionCount);
		Assert.True(move.GetComponent<Renderer>().enabled);
		// Renderers follow the toggle at the fixed step (0.1 s).
		Play.Commands("key A", "frames 10");
		Assert.False(move.GetComponent<Renderer>().enabled);
		GameRun.NoErrors();
	}
}
