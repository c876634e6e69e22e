using System;
using System.Collections.Generic;
using MapXY = Hex.MapXY;

/// <summary>
/// The computer's plan for one country (Game.M.strategy[country]): grand strategy, the research
/// field it builds each unit kind with, and its build priorities. The static part holds the
/// movement and target helpers the AI land units use.
/// </summary>
[Serializable]
public class Strategy
{
	/// <summary>
	/// The support (construction) kinds 0..10 of the build panel and of a ChangeBuild script.
	/// </summary>
	const int SupportKinds = 11;
	/// <summary>
	/// A support kind k is queued in buildOrder as SupportOrder + k.
	/// </summary>
	const int SupportOrder = 100;

	/// <summary>
	/// Row 0 is the research field each unit kind is built with on the offensive, row 1 on the
	/// defensive.
	/// </summary>
	public int[,] kindTech = new int[2, Kind.Kinds];
	public int[] priority = new int[Kind.Kinds];
	public int[] prioritySupport = new int[SupportKinds];
	public int prioritySupportChance;
	public int Plan;
	/// <summary>
	/// 0 offensive, 1 defensive.
	/// </summary>
	public int WinMode;
	List<int> buildOrder = new List<int>();

	static readonly int[] effectivenessBonus = { -5, 0, 3, 6, 10 };
	static readonly int[] experienceBonus = { -10, 0, 3, 6, 9, 12, 15, 18, 21, 24, 30 };

	/// <summary>
	/// Set when the last move helper chose a rail move; the land unit's AIMove reads and clears it.
	/// </summary>
	public static bool RailMove;

	public bool IsAttackWinmode { get { return WinMode == 0; } }
	public int PriorityCount { get { return priority.Length; } }
	public int PrioritySupportCount { get { return prioritySupport.Length; } }

	public void BuildPriority(int i, int value) { priority[i] = value; }
	public void BuildPrioritySupport(int i, int value) { prioritySupport[i] = value; }

	// Stored values are research field numbers; the editor lets them run past the last field.
	public int KindTechOffense(int kind) { return Math.Min(kindTech[0, kind], Research.NumOfTech - 1); }
	public int KindTechDefense(int kind) { return Math.Min(kindTech[1, kind], Research.NumOfTech - 1); }
	public void KindTechOffense(int kind, int value) { kindTech[0, kind] = value; }
	public void KindTechDefense(int kind, int value) { kindTech[1, kind] = value; }

	/// <summary>
	/// Draws this turn's purchases: with prioritySupportChance percent one support item by the
	/// support priorities, then unit kinds by the unit priorities until the production above the
	/// reinforcement reserve is spent. A draw that costs more than what is left ends the list, so
	/// the production is saved for later turns.
	/// </summary>
	public void FillBuildOrder(int player)
	{
		buildOrder.Clear();
		int budget = Game.M.country[player].PPSaved - Game.M.country[player].productionToReinforce;
		if (UnityEngine.Random.Range(0, 100) < prioritySupportChance)
		{
			int s = Draw(prioritySupport, i => true);
			if (s > -1)
			{
				buildOrder.Add(SupportOrder + s);
				budget -= Game.M.kind.ConvertConstruction(s).PP;
			}
		}
		while (budget > 0)
		{
			int k = Draw(priority, i => Game.M.kind.IsAvailable(player, i));
			int cost = k > -1 ? Frame(player, k).PP : 0;
			if (cost < 1 || cost > budget)
			{
				break;
			}
			buildOrder.Add(k);
			budget -= cost;
		}
	}

	/// <summary>
	/// Buys the drawn list into the build queue the way the production panel does, skipping what
	/// the country can no longer afford.
	/// </summary>
	public void BuildToOrder(int player)
	{
		foreach (int order in buildOrder)
		{
			if (order >= SupportOrder)
			{
				UnitFactory.Frame support = Game.M.kind.ConvertConstruction(order - SupportOrder);
				if (UnitFactory.CheckCostToBuildConstruction(player, support))
				{
					Game.M.buildQueue[player].Add(UnitFactory.ProduceConstruction(player, support, Game.M.kind.constructionName[order - SupportOrder], true, false));
				}
				continue;
			}
			UnitFactory.Frame frame = Frame(player, order);
			if (UnitFactory.CheckCostToBuild(player, frame))
			{
				string name = frame.kindName;
				if (Game.M.unitNames[player, order].Count > 0)
				{
					name = Game.M.unitNames[player, order][0];
					Game.M.unitNames[player, order].RemoveAt(0);
				}
				Game.M.buildQueue[player].Add(UnitFactory.ProduceMilitaryUnit(player, frame, name, true, false));
			}
		}
		buildOrder.Clear();
	}

	/// <summary>
	/// A unit of the kind with the research field of the current win mode (the kind's first field
	/// when it has not that one), at the level the controller has researched.
	/// </summary>
	UnitFactory.Frame Frame(int player, int kind)
	{
		int tech = IsAttackWinmode ? KindTechOffense(kind) : KindTechDefense(kind);
		if (!Game.M.kind.HasTech(kind, tech))
		{
			tech = Game.M.kind.TechCategory(kind, 0);
		}
		return UnitFactory.Info(kind, player, tech, Game.M.research[Game.M.country[player].Controller].Field(tech, 0), 0);
	}

	/// <summary>
	/// Index drawn with chance proportional to its weight among the allowed ones, -1 when all
	/// weights are 0.
	/// </summary>
	static int Draw(int[] weight, Func<int, bool> allowed)
	{
		int total = 0;
		for (int i = 0; i < weight.Length; i++)
		{
			total += allowed(i) ? Math.Max(0, weight[i]) : 0;
		}
		int r = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < weight.Length && total > 0; i++)
		{
			r -= allowed(i) ? Math.Max(0, weight[i]) : 0;
			if (r < 0)
			{
				return i;
			}
		}
		return -1;
	}

	// Computer bonuses chosen for a game against the computer (New Game and in-game options).

	static bool IsComputer(int owner)
	{
		return Game.IsVsAI() && Game.IsOpponentAI(Game.M.country[owner].politics.loyalty);
	}

	public static int EffectivenessBonus(int owner)
	{
		return IsComputer(owner) ? effectivenessBonus[Game.M.ProductionBonus] : 0;
	}

	public static int ExperienceBonus(int owner)
	{
		return IsComputer(owner) ? experienceBonus[Game.M.ExperienceBonus] : 0;
	}

	// The hex's AI order (for the side moving) that the land unit there fills: G orders take G
	// units, D orders D units, both also take the both-type (GD) units; A orders take A units.

	static Unit Land(int x, int y) { return Game.M.map[x, y].land; }
	static bool IsG(int x, int y) { return Land(x, y) != null && (Land(x, y).IsG_Garrison || Land(x, y).IsGD_Garrison); }
	static bool IsD(int x, int y) { return Land(x, y) != null && (Land(x, y).IsD_Garrison || Land(x, y).IsGD_Garrison); }
	static bool IsA(int x, int y) { return Land(x, y) != null && Land(x, y).IsA_Garrison; }

	public static bool IsG_GarrisonInPlace(int x, int y) { return IsG(x, y) && Game.M.map[x, y].IsAI_G_OrderGarrison(); }
	public static bool IsD_GarrisonInPlace(int x, int y) { return IsD(x, y) && Game.M.map[x, y].IsAI_D_OrderGarrison(); }
	public static bool IsA_GarrisonInPlace(int x, int y) { return IsA(x, y) && Game.M.map[x, y].IsAI_A_OrderGarrison(); }
	public static bool IsHQ_GarrisonInPlace(int x, int y) { return Land(x, y) != null && Land(x, y).IsHQ_Garrison && Game.M.map[x, y].IsAI_HQ_OrderGarrison(); }
	public static bool IsG_HoldInPlace(int x, int y) { return IsG(x, y) && Game.M.map[x, y].IsAI_G_OrderHold(); }
	public static bool IsD_HoldInPlace(int x, int y) { return IsD(x, y) && Game.M.map[x, y].IsAI_D_OrderHold(); }
	public static bool IsA_HoldInPlace(int x, int y) { return IsA(x, y) && Game.M.map[x, y].IsAI_A_OrderHold(); }
	// An offensive hold keeps its units until the front there turns to the offensive.
	public static bool IsA_GarrisonOffenseInPlace(int x, int y) { return IsA(x, y) && Game.M.map[x, y].IsAI_A_OrderOffensiveHold() && !AI.IsOrderOffensive(x, y); }
	public static bool IsD_GarrisonOffenseInPlace(int x, int y) { return IsD(x, y) && Game.M.map[x, y].IsAI_D_OrderOffensiveHold() && !AI.IsOrderOffensive(x, y); }

	/// <summary>
	/// The HQ at (x, y) is not threatened and touches no enemy land unit.
	/// </summary>
	public static bool IsSafeHQ(int x, int y) { return SafeForHQ(x, y, Land(x, y).owner); }

	static bool SafeForHQ(int x, int y, int owner)
	{
		return AI.IsSafe30x(x, y) && !MapFind.NextToEnemyLand(x, y, owner);
	}

	public static void RailMoveOff() { RailMove = false; }

	/// <summary>
	/// The land unit at (x, y) may rail toward m: it has not moved, stands on intact rail out of
	/// enemy ZoC, its country has rail for its strength, and the rail net reaches an empty hex that
	/// is nearer to m than a short walk would bring it. n gets the nearest such hex.
	/// </summary>
	public static bool MayRailMove(int x, int y, MapXY m, ref MapXY n)
	{
		Unit u = Land(x, y);
		if (u.HasMoved() || !Game.M.map[x, y].IsUndamagedRail() || Game.M.map[x, y].ZoC || !Game.M.country[u.owner].HasAvailableRail(u.health))
		{
			return false;
		}
		MapXY best = Hex.Null;
		float closest = Hex.HexDistance(x, y, m) - AI.MaxShortRangeLandMoveWithoutRail;
		foreach (MapXY l in Hex.BreadthAreaRailMove(x, y))
		{
			if (Game.M.map[l.x, l.y].HasEmptyLand && Hex.HexDistance(l, m) < closest)
			{
				closest = Hex.HexDistance(l, m);
				best = l;
			}
		}
		if (!Hex.IsValidMapXY(best))
		{
			return false;
		}
		n = best;
		return true;
	}

	public static MapXY MoveOrRailToObjective(int x, int y, MapXY target)
	{
		bool isSafe = false;
		return MoveOrRailToObjective(x, y, target, ref isSafe);
	}

	/// <summary>
	/// The hex that brings the land unit at (x, y) nearest to target this turn: by rail when the
	/// target is beyond a short walk and a rail move is possible (RailMove is then set), else the
	/// farthest empty hex of its land route that its moves reach. isSafe: the unit ends at the
	/// target or next to it.
	/// </summary>
	public static MapXY MoveOrRailToObjective(int x, int y, MapXY target, ref bool isSafe)
	{
		return MoveOrRail(x, y, target, 1, l => true, ref isSafe);
	}

	/// <summary>
	/// As MoveOrRailToObjective for an HQ, which only stops on hexes safe for it; isSafe: the
	/// target is within its command range at the end.
	/// </summary>
	public static MapXY MoveOrRailToObjectiveHQ(int x, int y, MapXY target, ref bool isSafe)
	{
		int owner = Land(x, y).owner;
		return MoveOrRail(x, y, target, Game.M.CommandRange, l => SafeForHQ(l.x, l.y, owner), ref isSafe);
	}

	static MapXY MoveOrRail(int x, int y, MapXY target, int reach, Func<MapXY, bool> stopAllowed, ref bool isSafe)
	{
		MapXY m = Hex.Null;
		RailMove = Hex.HexDistance(x, y, target) > AI.MaxShortRangeLandMoveWithoutRail && MayRailMove(x, y, target, ref m) && stopAllowed(m);
		if (!RailMove)
		{
			m = Walk(x, y, target, stopAllowed);
		}
		isSafe = Hex.HexDistance(Hex.IsValidMapXY(m) ? m : Hex.ConvertMapXY(x, y), target) <= reach;
		return m;
	}

	/// <summary>
	/// The farthest hex of the land route from (x, y) toward t that the unit's moves reach, is
	/// empty and where stopAllowed lets it stop; the route ends on t when t can be entered, else
	/// next to it. Hex.Null when there is no route or no such hex.
	/// </summary>
	static MapXY Walk(int x, int y, MapXY t, Func<MapXY, bool> stopAllowed)
	{
		Unit u = Land(x, y);
		List<MapXY> path = Game.M.map[t.x, t.y].HasEmptyLand && !Game.M.map[t.x, t.y].IsNeutralControlOrHasEnemyLand(u.owner)
			? Hex.AStarLand(x, y, t.x, t.y, u.owner)
			: Hex.AStarLandToEnemy(x, y, t.x, t.y, u.owner);
		for (int i = path.Count - 1; i > 0; i--)
		{
			if (path[i].g <= u.moveLeft && Game.M.map[path[i].x, path[i].y].HasEmptyLand && stopAllowed(path[i]))
			{
				return path[i];
			}
		}
		return Hex.Null;
	}

	/// <summary>
	/// Offensive move toward target: by rail when it is beyond a short walk, else on foot to the
	/// farthest hex of the route not more threatened than the offensive ratio allows. missedRail is
	/// set when the unit waits on the rail because its country has no rail left for it this turn.
	/// </summary>
	public static MapXY FrontLineAttack(int x, int y, MapXY target, ref bool missedRail)
	{
		Unit u = Land(x, y);
		MapXY m = Hex.Null;
		bool far = Hex.HexDistance(x, y, target) > AI.MaxShortRangeLandMoveWithoutRail;
		RailMove = far && MayRailMove(x, y, target, ref m);
		missedRail = far && !RailMove && !u.HasMoved() && Game.M.map[x, y].IsUndamagedRail() && !Game.M.country[u.owner].HasAvailableRail(u.health);
		if (RailMove || missedRail)
		{
			return m;
		}
		return Walk(x, y, target, l => AI.IsSafe25x(l.x, l.y));
	}

	/// <summary>
	/// A defending unit moves to the reachable empty friendly hex of its front (enemy influence
	/// present) that it can hold and where enemy pressure times defence value is highest, when
	/// that beats its own hex.
	/// </summary>
	public static MapXY FrontLineDefend(int x, int y)
	{
		return BestReachable(x, y, (a, b) => AI.EnemyIM(a, b) > 0f && AI.DefendClear(a, b), AI.OddsDefend);
	}

	/// <summary>
	/// An HQ without a task moves to the reachable safe friendly hex from which its command range
	/// covers the most friendly combat units, when that beats its own hex.
	/// </summary>
	public static MapXY HQMoveWithinFront(int x, int y)
	{
		int owner = Land(x, y).owner;
		return BestReachable(x, y, (a, b) => SafeForHQ(a, b, owner), (a, b) => MapFind.FriendlyNonHQLandWithinRangeCount(a, b, Game.M.CommandRange));
	}

	/// <summary>
	/// The empty friendly hex within the moves of the land unit at (x, y), allowed for it, with the
	/// highest score above that of (x, y); Hex.Null when none.
	/// </summary>
	static MapXY BestReachable(int x, int y, Func<int, int, bool> allowed, Func<int, int, float> score)
	{
		RailMove = false;
		int owner = Land(x, y).owner;
		MapXY best = Hex.Null;
		float top = score(x, y);
		foreach (MapXY l in Hex.BreadthAreaLandMoveLimit(x, y, Land(x, y).moveLeft))
		{
			if (Game.M.map[l.x, l.y].HasEmptyLand && Game.M.map[l.x, l.y].IsFriendlyControl(owner) && allowed(l.x, l.y) && score(l.x, l.y) > top)
			{
				top = score(l.x, l.y);
				best = l;
			}
		}
		return best;
	}

	/// <summary>
	/// A unit landed by invasion that is out of supply source range heads for the nearest enemy
	/// port of its land mass within strategic range, to open a supply line.
	/// </summary>
	public static MapXY InvasionToAttackPort(int x, int y)
	{
		RailMove = false;
		int owner = Land(x, y).owner;
		MapXY port = Hex.Null;
		float closest = float.MaxValue;
		foreach (MapXY l in Hex.BreadthAreaLandMoveLimit(x, y, Game.M.AI_StrategicRange))
		{
			if (Game.M.map[l.x, l.y].IsEnemyPort(owner) && Hex.EucDistance(x, y, l) < closest)
			{
				closest = Hex.EucDistance(x, y, l);
				port = l;
			}
		}
		return Hex.IsValidMapXY(port) ? Walk(x, y, port, l => true) : Hex.Null;
	}
}
