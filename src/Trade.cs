/*
 * Describes one trade link that carries PP and OP from an origin country to a destination along a
 * route of map hexes. VerifyCountries checks whether the pair may trade and writes the reason for
 * a rejection into errorMsg. VerifyPath then builds the route between capitals, or adopts a given
 * path, and sets success and convoy from it. BreakTradeTest decides whether an existing trade
 * ends, using the loyalty that SetLoyalty recorded. kind sorts the link as Agreement, Ally,
 * Conquest or Own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Trade
{
	public int originOwner;

	public int destinationOwner;

	public int PP;

	public int OP;

	public int breakEntry;

	public int breakLoyalty;

	public List<Hex.MapXY> route = new List<Hex.MapXY>();

	public List<int> escort = new List<int>();

	public bool success;

	public int kind;

	public bool convoy;

	public bool mayCancel = true;

	public static int Agreement => 0;

	public static int Ally => 1;

	public static int Conquest => 2;

	public static int Own => 3;

	public bool IsAgreement => kind == Agreement;

	public bool IsAlly => kind == Ally;

	public bool IsConquest => kind == Conquest;

	public bool IsOwnAndControl => kind == Own;

	/// <summary>
	/// An empty route gives Hex.Null rather than throwing. The same applies to end.
	/// </summary>
	public Hex.MapXY start
	{
		get
		{
			if (route.Count <= 0)
			{
				return Hex.Null;
			}
			return route[0];
		}
	}

	public Hex.MapXY end
	{
		get
		{
			if (route.Count <= 0)
			{
				return Hex.Null;
			}
			return route[route.Count - 1];
		}
	}

	public bool OriginIsHome => Game.M.map[start.x, start.y].owner == destinationOwner;

	/// <summary>
	/// True when the starting hex is controlled, but not owned, by the destination country.
	/// </summary>
	public bool OriginIsConquest
	{
		get
		{
			if (Game.M.map[start.x, start.y].owner != destinationOwner)
			{
				return Game.M.map[start.x, start.y].control == destinationOwner;
			}
			return false;
		}
	}

	public string TextNameFrom()
	{
		if (success)
		{
			return Game.M.country[originOwner].name;
		}
		// Appends a red rich-text BLOCKED tag when the last path check failed.
		return Game.M.country[originOwner].name + " <color=red>BLOCKED</color>";
	}

	public string TextNameTo()
	{
		if (success)
		{
			return Game.M.country[destinationOwner].name;
		}
		return Game.M.country[destinationOwner].name + " <color=red>BLOCKED</color>";
	}

	public bool CheckPartner(int country)
	{
		if (originOwner != country)
		{
			return destinationOwner == country;
		}
		return true;
	}

	public string TextEditor()
	{
		// breakLoyalty indexes allianceNames, so loyalty values are alliance indexes.
		return Game.M.country[originOwner].name + " -> " + Game.M.country[destinationOwner].name + ": " + GUIX.ProdColor(PP) + " | " + GUIX.OilColor(OP) + "  Loyalty: " + Game.M.allianceNames[breakLoyalty];
	}

	public void SetLoyalty()
	{
		breakLoyalty = Game.M.country[destinationOwner].politics.loyalty;
	}

	public bool BreakTradeTest()
	{
		// A surrender on either side ends the trade. A major-power origin keeps the trade when it
		// is neutral, and otherwise keeps it only if allied with the destination.
		if (Game.M.country[originOwner].politics.surrendered || Game.M.country[destinationOwner].politics.surrendered)
		{
			return true;
		}
		if (Game.M.country[originOwner].IsMajorPower())
		{
			if (!Game.M.country[originOwner].IsNeutral())
			{
				return !Game.M.country[originOwner].IsAllied(destinationOwner);
			}
			return false;
		}
		// A neutral minor origin breaks the trade once its loyalty differs from the value
		// SetLoyalty stored. A non-neutral minor origin gets true.
		if (Game.M.country[originOwner].IsNeutral())
		{
			return !(Game.M.country[originOwner].politics.loyalty == breakLoyalty);
		}
		return true;
	}

	public bool VerifyCountries(ref string errorMsg)
	{
		// A map of invalid size returns false without setting errorMsg.
		if (!Game.IsMapValidSize())
		{
			return false;
		}
		int x = Game.M.country[originOwner].Capitol.x;
		int y = Game.M.country[originOwner].Capitol.y;
		int x2 = Game.M.country[destinationOwner].Capitol.x;
		int y2 = Game.M.country[destinationOwner].Capitol.y;
		// A capital coordinate of -1 means no capital has been set.
		if ((x == -1 || y == -1 || x2 == -1 || y2 == -1))
		{
			errorMsg = "Error: Capitals not set";
			return false;
		}
		if (destinationOwner == originOwner)
		{
			errorMsg = "Error: Destination Owner = Origin";
			return false;
		}
		if (destinationOwner == Game.M.none)
		{
			errorMsg = "Error: No destination country";
			return false;
		}
		if (originOwner == Game.M.none)
		{
			errorMsg = "Error: No origin country";
			return false;
		}
		if (!Hex.IsValidMapXY(Game.M.country[originOwner].Capitol) || !Hex.IsValidMapXY(Game.M.country[destinationOwner].Capitol))
		{
			errorMsg = "Error: Origin or destination doesnt have a capital";
			return false;
		}
		if (Game.M.country[originOwner].politics.surrendered || Game.M.country[destinationOwner].politics.surrendered)
		{
			errorMsg = "Error: A country has surrendered";
			return false;
		}
		if (!Game.M.country[destinationOwner].active)
		{
			errorMsg = "Error: destination is not active";
			return false;
		}
		if (!Game.M.country[originOwner].IsNeutral() && Game.M.country[originOwner].politics.alliance != Game.M.country[destinationOwner].politics.alliance)
		{
			errorMsg = "Error: Non-neutral countries of different alliances";
			return false;
		}
		if (Game.M.country[originOwner].politics.atWar[destinationOwner])
		{
			errorMsg = "Error: Both countries at war with each other";
			return false;
		}
		// A pair that reaches this point passes if the origin is a major power or a neutral minor.
		// Otherwise it needs the same alliance.
		if (Game.M.country[originOwner].IsMajorPower())
		{
			return true;
		}
		if (Game.M.country[originOwner].IsNeutral() && !Game.M.country[originOwner].IsMajorPower())
		{
			return true;
		}
		if (Game.M.country[originOwner].politics.alliance == Game.M.country[destinationOwner].politics.alliance)
		{
			return true;
		}
		return false;
	}

	public bool VerifyPath()
	{
		if (Game.M.country[originOwner].politics.surrendered && Game.M.country[destinationOwner].politics.surrendered)
		{
			route.Clear();
			return false;
		}
		// The route runs capital to capital over land and sea. A route of a single hex does not
		// count as success.
		route = Hex.AStarProductionLandSea(Game.M.country[originOwner].Capitol.x, Game.M.country[originOwner].Capitol.y, Game.M.country[destinationOwner].Capitol.x, Game.M.country[destinationOwner].Capitol.y);
		success = (route.Count > 1);
		convoy = false;
		foreach (Hex.MapXY item in route)
		{
			// One convoy hex is enough to mark the whole trade as a convoy.
			if (Game.M.map[item.x, item.y].IsConvoy())
			{
				convoy = true;
				break;
			}
		}
		return success;
	}

	public bool VerifyPath(List<Hex.MapXY> path)
	{
		convoy = false;
		// Stores the caller's list object itself, so later changes to that list also change route.
		route = path;
		success = (route.Count > 1);
		foreach (Hex.MapXY item in path)
		{
			if (Game.M.map[item.x, item.y].IsConvoy())
			{
				convoy = true;
				break;
			}
		}
		return success;
	}

	/// <summary>
	/// Scans every trade in the game that involves the player and has a real route. It returns true
	/// as soon as any hex on such a route lies in the given escort area.
	/// </summary>
	public static bool VerifyInEscortZone(int player, int zone)
	{
		foreach (Trade item in Game.M.trade)
		{
			if (item.route.Count <= 1)
			{
				continue;
			}
			if ((item.originOwner != player && item.destinationOwner != player))
			{
				continue;
			}
			foreach (Hex.MapXY item2 in item.route)
			{
				if (Game.M.map[item2.x, item2.y].EscortAreaID() == zone || Game.M.map[item2.x, item2.y].EscortAreaID() == zone)
				{
					return true;
				}
			}
		}
		return false;
	}
}
