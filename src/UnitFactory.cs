/*
 * Turns per-country kind specs into new units, checks and charges a country's production,
 * manpower, logistics and shipyards, and splits existing units in two. Info fills a Frame, the
 * check methods test it and leave their reason in buildMessage, and the produce methods build a
 * Unit from it and charge the costs. Every produce call records its costs and player in static
 * fields. With allowUndo the new unit is also tagged with undoID, and Undo later finds that tag in
 * the player's build queue to refund and remove the unit.
 */
using UnityEngine;

public class UnitFactory
{
	/// <summary>
	/// Set by both check methods; holds "Unit built" when every check passes, otherwise the message
	/// of the last check that failed.
	/// </summary>
	public static string buildMessage = string.Empty;
	/// <summary>
	/// Sentinel written into gather.g to mark the single queued unit that Undo may cancel;
	/// ResetUndo puts it back to 0.
	/// </summary>
	private const int undoID = 999;
	/// <summary>
	/// Costs and player of the latest produce call; being static, there is one undo slot shared by
	/// all players.
	/// </summary>
	private static int PPCost, MPCost, LOCost, SYCost, PlayerUndo;
	
	
	public struct Frame
	{
		public int PP;
		public int kind;
		public int techField;
		public int techLevel;
		public int general;
		public int health;
		
		public int tanks;
		public int antiAir;
		public int navGun;
		public int artillery;
		public int infWeapons;
		public int strategicB;
		public int tacticalB;
		public int antiSub;
		public int airToAir;
		public int moves;
		public int range;
		public int defense;
		public int buildTime;
		
		public int supplies;
		public int experience;
		public int suppression;
		
		public string kindName;
		
	}
	
	/// <summary>
	/// Looks only in PlayerUndo's build queue for the tagged unit, refunds the recorded costs,
	/// returns its name to the pool for its kind, and removes it; with no tagged unit nothing is
	/// refunded. The slot is cleared either way.
	/// </summary>
	public static void Undo()
	{
		for (int i = 0; i < Game.M.buildQueue[PlayerUndo].Count; i++)
		{
			if (Game.M.buildQueue[PlayerUndo][i].gather.g == undoID)
			{
				Game.M.country[PlayerUndo].PPSaved += PPCost;
				Game.M.country[PlayerUndo].manpower += MPCost;
				Game.M.country[PlayerUndo].shipyardUsed -= SYCost;
				Game.M.country[PlayerUndo].logisticsUsed -= LOCost;
				Game.M.unitNames[PlayerUndo, Game.M.buildQueue[PlayerUndo][i].kind].Add(Game.M.buildQueue[PlayerUndo][i].name);
				Game.M.buildQueue[PlayerUndo].RemoveAt(i);
				MessageManager.SendGUIMessage("Last unit built has been canceled");
				break;
			}
		}
		ResetUndo();
	}
	
	public static void ResetUndo()
	{
		// The tag is cleared before PlayerUndo is zeroed, because the search depends on knowing
		// which player's queue to scan.
		for (int i = 0; i < Game.M.buildQueue[PlayerUndo].Count; i++)
		{
			if (Game.M.buildQueue[PlayerUndo][i].gather.g == undoID)
			{
				Game.M.buildQueue[PlayerUndo][i].gather.g = 0;
				break;
			}
		}
		PPCost = 0;
		MPCost = 0;
		LOCost = 0;
		SYCost = 0;
		PlayerUndo = 0;
	}
	
	public static bool HasUndo
	{
		get { 
			// Keyed on production cost alone, so a build whose PP was 0 reports no undo.
			return PPCost > 0;
		}
	}
	
	/// <summary>
	/// Copies the kind's spec row for countryT into a Frame, with index 0 as health and index 15 as
	/// build time. supplies and suppression are never set and stay 0. Frame is a struct, so each
	/// caller holds its own copy.
	/// </summary>
	public static Frame Info(int kindSelected, int countryT, int technology, int technologyLevel, int generalOrEntrenchment)
	{
		Frame unit = new Frame();
		unit.PP = Game.M.kind.ProductionCost(countryT, kindSelected, technologyLevel);
		unit.techField = technology;
		unit.techLevel = technologyLevel;
		unit.kind = kindSelected;
		unit.general = generalOrEntrenchment;
		unit.health = Game.M.kind.specs[countryT, kindSelected, 0];
		unit.tanks = Game.M.kind.specs[countryT, kindSelected, 4];
		unit.airToAir = Game.M.kind.specs[countryT, kindSelected, 5];
		unit.antiAir = Game.M.kind.specs[countryT, kindSelected, 11];
		unit.navGun = Game.M.kind.specs[countryT, kindSelected, 9];
		unit.artillery = Game.M.kind.specs[countryT, kindSelected, 3];
		unit.infWeapons = Game.M.kind.specs[countryT, kindSelected, 1];
		unit.strategicB = Game.M.kind.specs[countryT, kindSelected, 7];
		unit.tacticalB = Game.M.kind.specs[countryT, kindSelected, 6];
		unit.antiSub = Game.M.kind.specs[countryT, kindSelected, 10];
		unit.defense = Game.M.kind.specs[countryT, kindSelected, 12];
		unit.moves = Game.M.kind.specs[countryT, kindSelected, 13];
		unit.range = Game.M.kind.specs[countryT, kindSelected, 14];
		unit.buildTime = Game.M.kind.specs[countryT, kindSelected, 15];
		// Experience comes from the country's current training level for the kind's branch, not
		// from the spec row.
		unit.experience = Game.M.country[countryT].CurrentExperienceTraining(Game.M.kind.Branch[unit.kind]);
		
		unit.kindName = Game.M.kind.Name[kindSelected];
		
		return unit;
	}
	
	public static bool CheckCostToBuild(int player, Frame unit)
	{
		// Every check runs even after a failure, and each one overwrites buildMessage; if
		// production and manpower are both short, the message reports manpower.
		bool goodToGo = true;
		buildMessage = "Unit built";
		if (Game.M.country[player].PPSaved < unit.PP)
		{
			goodToGo = false;
			buildMessage = "Not enough production to build unit";
		}
		// Logistics scale with health: a kind costing 2 per point with health 10 needs 20
		// available logistics.
		if (Game.M.country[player].AvailableLogistics - Game.M.kind.LogisticsCost[unit.kind] * unit.health < 0)
		{
			goodToGo = false;
			buildMessage = "Not enough logistics to build unit";
		}
		if (Game.M.country[player].manpower < unit.health)
		{
			goodToGo = false;
			buildMessage = "Not enough manpower to build unit";
		}
		// Only branch 1 kinds need shipyard capacity, sized like the logistics cost.
		if (Game.M.kind.Branch[unit.kind] == 1 && Game.M.country[player].AvailableShipyards < Game.M.kind.LogisticsCost[unit.kind] * unit.health)
		{
			goodToGo = false;
			buildMessage = "Not enough shipyards to build unit";
		}
		return goodToGo;
	}
	
	public static Unit ProduceMilitaryUnit(int player, Frame unitContructor, string unitName, bool purchaseOrFree = false, bool allowUndo = false)
	{
		Unit unit = new Unit();
		if (allowUndo)
		{
			ResetUndo();
			unit.gather.g = undoID;
		}
			
		unit.owner = player;
		unit.name = unitName;
		unit.generalID = unitContructor.general;
		unit.health = unitContructor.health;
		// maxHealth always comes from the spec table, while health comes from the Frame, so a
		// Frame with lowered health yields a damaged unit.
		unit.maxHealth = Game.M.kind.Specs(player, unitContructor.kind, 0);
		unit.kind = unitContructor.kind;
		unit.experience = unitContructor.experience;
		unit.techField = unitContructor.techField;
		unit.techLevel = unitContructor.techLevel;
		unit.GiveUnitSupplies();
		unit.suppression = unitContructor.suppression;
		unit.moveLeft = unitContructor.moves;
		unit.buildQueueTime = unitContructor.buildTime;
		unit.mode = false; 
		
		if (purchaseOrFree)
		{
			Game.M.country[player].PPSaved -= unitContructor.PP;
			Game.M.country[player].manpower -= unit.health;
			
			if (Game.M.kind.Branch[unit.kind] == 1)
			{
				Game.M.country[player].shipyardUsed += unit.LogisticsCost;
			}
		}
		
		Game.M.country[player].logisticsUsed += unit.LogisticsCost;
		
		// The undo costs are overwritten even when allowUndo is false; SYCost changes only for
		// branch 1 kinds.
		PPCost = unitContructor.PP;
		MPCost = unit.health;
		LOCost = unit.LogisticsCost;
		if (Game.M.kind.Branch[unit.kind] == 1)
		{
			SYCost = unit.LogisticsCost;
		}
		PlayerUndo = player;
		
		return unit;
	}
	
	/// <summary>
	/// Builds a construction item with flat costs from the kind table; unlike ProduceMilitaryUnit,
	/// logistics are charged only when purchaseOrFree is true.
	/// </summary>
	public static Unit ProduceConstruction(int player, Frame unitContructor, string unitName, bool purchaseOrFree, bool allowUndo)
	{
		Unit unit = new Unit();
		if (allowUndo)
		{
			ResetUndo();
			unit.gather.g = undoID;
		}
		
		unit.owner = player;
		unit.name = unitName;
		unit.health = -1;
		unit.kind = unitContructor.kind;
		unit.buildQueueTime = unitContructor.buildTime;
		
		if (purchaseOrFree)
		{
			Game.M.country[player].PPSaved -= unitContructor.PP;
			Game.M.country[player].manpower -= Game.M.kind.ConstructionManPowerCost(unit.kind);
			Game.M.country[player].logisticsUsed += Game.M.kind.ConstructionLogisticsCost(unit.kind);
			Game.M.country[player].shipyardUsed += Game.M.kind.ConstructionShipyardCost(unit.kind);
		}
		
		PPCost = unitContructor.PP;
		MPCost = Game.M.kind.ConstructionManPowerCost(unit.kind);
		LOCost = Game.M.kind.ConstructionLogisticsCost(unit.kind);
		SYCost = Game.M.kind.ConstructionShipyardCost(unit.kind);
		PlayerUndo = player;
		
		return unit;
	}
	
	public static Unit DetachFromCorp(ref Unit unitToSplit)
	{
		int owner = unitToSplit.owner;
		Unit split = new Unit();
		split.entrechLevel = 0;
		split.owner = owner;
		split.health = Mathf.Min(unitToSplit.health/2, Game.M.kind.Specs(owner, 1, 0));
		unitToSplit.health -= split.health;
		unitToSplit.kind -= 1;
		unitToSplit.maxHealth = Game.M.kind.Specs(owner, unitToSplit.kind, 0);
		split.kind = 1;
		
		if (Game.M.unitNames[owner, 1].Count > 0)
		{
			split.name = Game.M.unitNames[owner, 1][0];
			Game.M.unitNames[owner, 1].RemoveAt(0);
		} else
		{
			split.name = split.SizeName;
		}
		
		// A parent that has become kind 1 puts its old name into the kind 2 pool and takes a fresh
		// kind 1 name, or the size name when none is left.
		if (unitToSplit.kind == 1)
		{
			Game.M.unitNames[owner, 2].Add(unitToSplit.name);
			
			if (Game.M.unitNames[owner, 1].Count > 0)
			{
				unitToSplit.name = Game.M.unitNames[owner, 1][0];
				Game.M.unitNames[owner, 1].RemoveAt(0);
			} else
			{
				unitToSplit.name = split.SizeName;
			}
		}
		
		split.experience = unitToSplit.experience;
		split.techField = unitToSplit.techField;
		split.techLevel = unitToSplit.techLevel;
		split.supplies = unitToSplit.supplies;
		split.suppression = unitToSplit.suppression;
		// The detached unit gets one move fewer than its parent, never below 0.
		split.moveLeft = Mathf.Max(unitToSplit.moveLeft - 1, 0);
		split.mode = unitToSplit.mode;
		split.flags = unitToSplit.flags;
		
		if (unitToSplit.IsGarrisonStatus())
		{
			split.GarrisonOnJustFlag();
		}
		
		split.maxHealth = Game.M.kind.specs[owner, split.kind, 0];
		// Splitting changes the units on the map, so the move undo history is cleared.
		UndoMove.Clear();
		return split;
	}
	
	public static Unit SplitArmy(ref Unit unitToSplit)
	{
		int owner = unitToSplit.owner;
		Unit split = new Unit();
		split.entrechLevel = 0;
		split.owner = owner;
		split.health = unitToSplit.health/2;
		unitToSplit.health -= split.health;
		split.kind = unitToSplit.kind;
		
		if (unitToSplit.IsGarrisonStatus())
		{
			split.GarrisonOnJustFlag();
		}
		
		if (Game.M.unitNames[owner, 4].Count > 0)
		{
			split.name = Game.M.unitNames[owner, 4][0];
			Game.M.unitNames[owner, 4].RemoveAt(0);
		} else
		{
			split.name = split.SizeName;
		}

		split.experience = unitToSplit.experience;
		split.techField = unitToSplit.techField;
		split.techLevel = unitToSplit.techLevel;
		split.supplies = unitToSplit.supplies;
		split.suppression = unitToSplit.suppression;
		split.moveLeft = Mathf.Max(unitToSplit.moveLeft - 1, 0);
		split.mode = unitToSplit.mode;
		split.flags = unitToSplit.flags;
		// Both halves get half of the kind's full health as their maximum; a spec of 20 gives each
		// a maximum of 10.
		split.maxHealth = Game.M.kind.specs[owner, split.kind, 0]/2;
		unitToSplit.maxHealth = Game.M.kind.specs[owner, split.kind, 0]/2;
		UndoMove.Clear();
		return split;
	}
	
	
	
	
	//==========================
	//
	// 		CONSTRUCTION 
	//
	//==========================
	
	public static bool CheckCostToBuildConstruction(int player, Frame unit)
	{
		// Messages work as in CheckCostToBuild, with the last failure winning; costs here are flat
		// construction costs not scaled by health, and the shipyard check applies to every kind.
		bool goodToGo = true;
		buildMessage = "Unit built";
		if (Game.M.country[player].PPSaved < unit.PP)
		{
			goodToGo = false;
			buildMessage = "Not enough production";
		}
		if (Game.M.country[player].AvailableLogistics < Game.M.kind.ConstructionLogisticsCost(unit.kind))
		{
			goodToGo = false;
			buildMessage = "Not enough logistics";
		}
		if (Game.M.country[player].manpower < Game.M.kind.ConstructionManPowerCost(unit.kind))
		{
			goodToGo = false;
			buildMessage = "Not enough manpower";
		}
		if (Game.M.country[player].AvailableShipyards < Game.M.kind.ConstructionShipyardCost(unit.kind))
		{
			goodToGo = false;
			buildMessage = "Not enough shipyards";
		}
		return goodToGo;
	}
}
