using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player has selected: the hex X,Y and which of its friendly units (NavalLandAir:
/// 0 none, 1 naval, 2 land, 3 air, as Kind.Branch). A left click on the map selects; clicking the
/// selected hex again rotates land, air and naval (and, in a fleet mixing subs and ships, ships
/// then subs). The selected unit's move area and attack targets are marked in Map.movePath (4 may
/// move on, 5 moves there with nothing left, 7 attack, 1 invade, 2 disembark) and drawn by the
/// move path layer; the unit objects and Combat act on a right click. All state is static, so the
/// one scene instance only feeds it the mouse.
/// </summary>
public class Selector : MonoBehaviour
{
	private const int None = 0;
	private const int Naval = 1;
	private const int Land = 2;
	private const int Air = 3;
	private const int MoveOn = 4;
	private const int MoveLast = 5;
	private const int InvadeHex = 1;
	private const int DisembarkHex = 2;

	public static int X;
	public static int Y;
	public static int NavalLandAir;

	public static bool AirResupply;
	public static bool LorryResupplyLand;
	public static bool LorryResupplyAir;
	public static bool TankerResupply;
	public static bool EmbarkCapable;
	public static bool StrategicLandMoveCapable;
	public static bool StrategicAirMoveCapable;

	public static bool OnNone => NavalLandAir == None;
	public static bool OnNaval => NavalLandAir == Naval;
	public static bool OnLand => NavalLandAir == Land;
	public static bool OnAir => NavalLandAir == Air;
	public static bool OnUnit => NavalLandAir != None;

	/// <summary>
	/// Ships picked in a fleet: 0 all, 1 all but subs, 2 subs only (a fleet mixing them cannot
	/// move as one).
	/// </summary>
	private static int navalPick;
	private static int[] rotation = { Land, Air, Naval };
	private static List<Hex.MapXY> marked = new List<Hex.MapXY>();
	private int mouseX = -1;
	private int mouseY = -1;
	private int keys;

	private void Update()
	{
		if (!GameMenu.IsMapOn() || Game.IsAITurn())
		{
			return;
		}
		// A press that began on a GUI control belongs to that control, not to the map.
		if (Input.GetMouseButtonUp(0) && !Mouse.OnMenu && GUIUtility.hotControl == 0)
		{
			Click();
		}
		// Alt (merge) and Control (no swap) change what a right click on a neighbour does.
		int held = (Mouse.AltHeld() ? 1 : 0) + (Mouse.ControlHeld() ? 2 : 0);
		if (Mouse.Moved(ref mouseX, ref mouseY) || held != keys)
		{
			keys = held;
			Hover();
		}
	}

	private static void Click()
	{
		if (!IsAtLocation(Mouse.X, Mouse.Y))
		{
			NewUpdate(Mouse.X, Mouse.Y);
		}
		else if (OnNaval && navalPick == 1)
		{
			Select(X, Y, Naval, 2);
		}
		else
		{
			Select(X, Y, Next(X, Y, NavalLandAir), -1);
		}
	}

	public static void NewUpdate()
	{
		NewUpdate(Mouse.X, Mouse.Y);
	}

	/// <summary>
	/// Selects the friendly unit at x,y. On the selected hex the selected kind is kept while it is
	/// still there; elsewhere land comes first, then air, then naval.
	/// </summary>
	public static void NewUpdate(int x, int y)
	{
		if (IsAtLocation(x, y) && Has(x, y, NavalLandAir))
		{
			Select(x, y, NavalLandAir, navalPick);
		}
		else
		{
			Select(x, y, Next(x, y, None), -1);
		}
	}

	public static void NullUpdate()
	{
		Select(X, Y, None, -1);
	}

	public static void NewUpdateSameUnit()
	{
		Select(X, Y, Has(X, Y, NavalLandAir) ? NavalLandAir : None, navalPick);
	}

	public static void NewUpdateSameUnitIfCanMove()
	{
		NewUpdateSameUnitIfCanMove(X, Y);
	}

	/// <summary>
	/// Keeps the same kind selected at x,y (where the unit now stands) while it can still move;
	/// otherwise the selection is dropped.
	/// </summary>
	public static void NewUpdateSameUnitIfCanMove(int x, int y)
	{
		Select(x, y, CanMove(x, y, NavalLandAir) ? NavalLandAir : None, navalPick);
	}

	/// <summary>
	/// For the next/previous unit scan: selects x,y only if a friendly unit there can still move.
	/// </summary>
	public static bool NewUpdateNextUnit(int x, int y)
	{
		foreach (int kind in rotation)
		{
			if (CanMove(x, y, kind))
			{
				Select(x, y, kind, -1);
				return true;
			}
		}
		return false;
	}

	public static bool IsAtLocation(int x, int y)
	{
		return OnUnit && X == x && Y == y;
	}

	private static bool Has(int x, int y, int kind)
	{
		Map m = Game.M.map[x, y];
		return kind == Land ? m.HasFriendlyLand() : kind == Air ? m.HasFriendlyAir() : kind == Naval && m.HasFriendlyNaval();
	}

	private static bool CanMove(int x, int y, int kind)
	{
		Map m = Game.M.map[x, y];
		if (!Has(x, y, kind))
		{
			return false;
		}
		return kind == Land ? m.land.moveLeft > 0 && !m.land.IsGarrisonStatus() : kind == Air ? m.air.moveLeft > 0 : m.naval.OperationPoints > 0;
	}

	/// <summary>
	/// The first kind present at x,y after the given one in the rotation land, air, naval.
	/// </summary>
	private static int Next(int x, int y, int after)
	{
		int start = System.Array.IndexOf(rotation, after);
		for (int i = 1; i <= rotation.Length; i++)
		{
			int kind = rotation[(start + i + rotation.Length) % rotation.Length];
			if (Has(x, y, kind))
			{
				return kind;
			}
		}
		return None;
	}

	/// <summary>
	/// pick: which ships of a mixed fleet (see navalPick); -1 picks the ships first.
	/// </summary>
	private static void Select(int x, int y, int kind, int pick)
	{
		if (kind != None && (x != X || y != Y || kind != NavalLandAir))
		{
			SpecialOperations.StrategicRailMove = false;
			SpecialOperations.Invade = false;
		}
		X = x;
		Y = y;
		NavalLandAir = kind;
		Combat.Reset();
		AirResupply = LorryResupplyLand = LorryResupplyAir = TankerResupply = false;
		EmbarkCapable = StrategicLandMoveCapable = StrategicAirMoveCapable = false;
		Map s = Game.M.map[x, y];
		if (OnLand)
		{
			Country c = Game.M.country[s.land.owner];
			bool fresh = !s.land.HasUsedSpecialSupply();
			AirResupply = fresh && !s.supply.IsSupplied() && c.HasAvailableAirTransports;
			LorryResupplyLand = fresh && c.lorries >= (s.land.IsHQ() ? 1 : s.land.LorryUse);
			EmbarkCapable = MayEmbark(s, s.land);
			StrategicLandMoveCapable = MayRail(s, s.land);
			Combat.AddToLandAttackStack(x, y);
		}
		if (OnAir)
		{
			LorryResupplyAir = !s.air.HasUsedSpecialSupply() && Game.M.country[s.air.owner].lorries >= s.air.LorryUse;
			EmbarkCapable = MayEmbark(s, s.air);
			StrategicAirMoveCapable = MayRail(s, s.air);
		}
		if (OnNaval)
		{
			int subs = s.naval.SubgroupCount();
			navalPick = subs == 0 || subs == s.naval.Count ? 0 : pick >= 0 ? pick : 1;
			Fleet.NullSelected();
			for (int i = 0; i < s.naval.Count && i < Fleet.MaxShips; i++)
			{
				if (navalPick == 0 || s.naval.group[i].IsSub() == (navalPick == 2))
				{
					Fleet.Select(i);
				}
			}
			TankerResupply = Game.M.country[s.naval.owner()].HasAvailableTankers && !s.naval.UsedSpecialSupply() && !s.IsPort();
		}
		ValidateMoveArea();
		Hover();
		GUIInfoGame.NewUpdate();
	}

	/// <summary>
	/// In a friendly port, with transports for the unit's strength from its controller, into an
	/// empty hex or the unit's own country's fleet.
	/// </summary>
	private static bool MayEmbark(Map s, Unit u)
	{
		return s.IsPort() && s.IsFriendlyControl(u.owner) && u.moveLeft > 0 && !u.IsGarrisonStatus() &&
			Game.M.country[u.Controller].AvailableTransports >= u.TransportCost &&
			(s.naval.Count == 0 || s.naval.owner() == u.owner) && s.naval.Count < Fleet.MaxShips;
	}

	/// <summary>
	/// A rail move needs an unmoved unit on intact, fully supplied rail out of enemy ZoC, and rail
	/// points for its strength.
	/// </summary>
	private static bool MayRail(Map s, Unit u)
	{
		return !u.HasMoved() && u.moveLeft > 0 && !u.IsGarrisonStatus() && s.IsUndamagedRail() &&
			s.supply.IsMaxSupplied() && !s.ZoC && Game.M.country[u.owner].HasAvailableRail(u.health);
	}

	/// <summary>
	/// The hex under the pointer is in the move area (the selected hex itself never is).
	/// </summary>
	public static bool ValidMovePath
	{
		get { return OnUnit && !IsAtLocation(Mouse.X, Mouse.Y) && Game.M.map[Mouse.X, Mouse.Y].IsValidMovePath(); }
	}

	private static bool NextToSelected()
	{
		return !IsAtLocation(Mouse.X, Mouse.Y) && Hex.EucDistance1(X, Y, Mouse.X, Mouse.Y) && Hex.AreTilesLandConnected(X, Y, Mouse.X, Mouse.Y);
	}

	/// <summary>
	/// With Alt held, a division over a neighbouring division or small corps of its country, or a
	/// half army over a half army, merges into it on a right click.
	/// </summary>
	public static bool CombineUnit
	{
		get
		{
			if (!OnLand || !Mouse.AltHeld() || !NextToSelected() || !Game.M.map[Mouse.X, Mouse.Y].HasLand)
			{
				return false;
			}
			Unit a = Game.M.map[X, Y].land, b = Game.M.map[Mouse.X, Mouse.Y].land;
			return a.owner == b.owner && a.moveLeft > 0 && (a.kind == 1 && (b.kind == 1 || b.kind == 2) || a.kind == 3 && b.kind == 3);
		}
	}

	/// <summary>
	/// Over a neighbouring friendly land unit, with no modifier held, both with moves left.
	/// </summary>
	public static bool SwapUnit
	{
		get
		{
			if (!OnLand || Mouse.AltHeld() || Mouse.ControlHeld() || !NextToSelected() || !Game.M.map[Mouse.X, Mouse.Y].HasFriendlyLand())
			{
				return false;
			}
			Unit a = Game.M.map[X, Y].land, b = Game.M.map[Mouse.X, Mouse.Y].land;
			return a.moveLeft > 0 && b.moveLeft > 0 && !a.IsGarrisonStatus() && !b.IsGarrisonStatus();
		}
	}

	/// <summary>
	/// The selected paratrooper may drop on the hex under the pointer (the tests of
	/// LandObj.CheckParaDrop, without its messages).
	/// </summary>
	public static bool ParaDropCapable
	{
		get
		{
			if (!OnLand || !Game.M.map[X, Y].HasParatrooper())
			{
				return false;
			}
			Map s = Game.M.map[X, Y], t = Game.M.map[Mouse.X, Mouse.Y];
			int owner = s.land.owner;
			return t.IsLand() && s.supply.IsSupplied() && (Game.M.country[owner].politics.atWar[t.control] || t.IsFriendlyControl(owner)) &&
				!t.supply.IsSupplied() && t.weather.ZoneInfo == 0 && !s.land.HasMoved() && t.HasEmptyLand && t.movePath == 0 &&
				s.IsValidAirField() && s.land.suppression <= 0 && !MapFind.NextToEnemyLand(X, Y, owner) &&
				Game.M.country[owner].HasAvailableAirTransports && Hex.AstarNodeDistance(X, Y, Mouse.X, Mouse.Y) <= Game.M.airTransportRange;
		}
	}

	/// <summary>
	/// Draws the path to the pointer and the move cursor with the points left there.
	/// </summary>
	private static void Hover()
	{
		if (ValidMovePath)
		{
			Map s = Game.M.map[X, Y];
			List<Hex.MapXY> path = SpecialOperations.StrategicRailMove ? Hex.AStarLandRail(X, Y, Mouse.X, Mouse.Y) :
				OnLand ? Hex.AStarLand(X, Y, Mouse.X, Mouse.Y, s.land.owner) :
				OnAir ? Hex.AStarAir(X, Y, Mouse.X, Mouse.Y) : Hex.AStarSeaMovement(X, Y, Mouse.X, Mouse.Y, s.naval.owner());
			int left = 0;
			if (path.Count > 0 && !SpecialOperations.StrategicRailMove)
			{
				left = OnLand ? s.land.moveLeft - path[path.Count - 1].g :
					OnAir ? s.air.moveLeft - ((path.Count - 2) / Mathf.Max(1, s.air.range) + 1) :
					s.naval.OperationPoints - (path.Count + Game.M.fleetMovement - 2) / Game.M.fleetMovement;
			}
			MovePathLine.SetPath(path);
			SelectorIndicator.UpdateHex(Mathf.Max(0, left));
			return;
		}
		MovePathLine.ClearPath();
		if (OnLand && (CombineUnit || SwapUnit || ParaDropCapable))
		{
			SelectorIndicator.UpdateHex();
		}
		else
		{
			SelectorIndicator.Clear();
		}
	}

	/// <summary>
	/// Takes every mark off the move path layer (move areas, attack, invasion and deploy hexes).
	/// </summary>
	public static void ClearMovePath()
	{
		List<Hex.MapXY> list = new List<Hex.MapXY>();
		for (int x = 0; x < Game.M.mapWidth; x++)
		{
			for (int y = 0; y < Game.M.mapHeight; y++)
			{
				if (Game.M.map[x, y].movePath != 0)
				{
					Game.M.map[x, y].movePath = 0;
					list.Add(Hex.ConvertMapXY(x, y));
				}
			}
		}
		MapManager.ChangeList(MapManager.MovePathMap, list);
		MovePathToggle.Off();
		MovePathLine.ClearPath();
		SelectorIndicator.Clear();
	}

	private static void Mark(Hex.MapXY m, int code)
	{
		Game.M.map[m.x, m.y].movePath = code;
		marked.Add(Hex.ConvertMapXY(m.x, m.y));
	}

	private static void ShowMarks()
	{
		MapManager.ChangeList(MapManager.MovePathMap, marked);
		if (marked.Count > 0)
		{
			MovePathToggle.On();
		}
		marked.Clear();
	}

	/// <summary>
	/// Marks where the selected unit may go and what it may attack: land by move cost (with the
	/// step a fresh unit may always take), or along intact rail after the rail button; air within
	/// range times moves left onto friendly airfields; a fleet within its operation points, enemy
	/// fleets there as targets.
	/// </summary>
	public static void ValidateMoveArea()
	{
		if (OnNaval && SpecialOperations.Invade)
		{
			SelectFirstLandUnitInFleetThatCanInvadeOrDisembark();
			UpdateSetInvasionHexes();
			return;
		}
		ClearMovePath();
		Map s = Game.M.map[X, Y];
		if (CanMove(X, Y, NavalLandAir))
		{
			if (SpecialOperations.StrategicRailMove && !OnNaval)
			{
				foreach (Hex.MapXY m in Hex.BreadthAreaRailMove(X, Y))
				{
					Map t = Game.M.map[m.x, m.y];
					if (!IsAtLocation(m.x, m.y) && (OnLand ? t.HasEmptyLand && t.IsLand() : t.HasEmptyAir && t.IsValidAirField()))
					{
						Mark(m, MoveOn);
					}
				}
			}
			else if (OnLand)
			{
				foreach (Hex.MapXY m in Hex.BreadthAreaLand(X, Y, s.land.owner, s.land.moveLeft))
				{
					if (Game.M.map[m.x, m.y].HasEmptyLand)
					{
						Mark(m, m.g < s.land.moveLeft ? MoveOn : MoveLast);
					}
				}
			}
			else if (OnAir)
			{
				int range = Mathf.Max(1, s.air.range);
				foreach (Hex.MapXY m in Hex.BreadthAreaAir(X, Y, s.air.owner, range * s.air.moveLeft))
				{
					if (!IsAtLocation(m.x, m.y))
					{
						Mark(m, s.air.moveLeft > (m.g - 1) / range + 1 ? MoveOn : MoveLast);
					}
				}
			}
			else
			{
				int owner = s.naval.owner(), f = Mathf.Max(1, Game.M.fleetMovement);
				foreach (Hex.MapXY m in Hex.BreadthAreaNaval(X, Y, owner, s.naval.MaxMove))
				{
					Map t = Game.M.map[m.x, m.y];
					if (IsAtLocation(m.x, m.y))
					{
						continue;
					}
					if (t.HasEnemyNaval(owner))
					{
						if (!s.naval.IsCarrierFleet() && s.naval.IsNotTransportingUnits())
						{
							Mark(m, (int)Paths.Attack);
						}
					}
					else if (!t.HasNeutralOrEnemyNavalUnit(owner))
					{
						Mark(m, s.naval.OperationPoints > (m.g + f - 1) / f ? MoveOn : MoveLast);
					}
				}
			}
		}
		if (OnLand && s.land.CanAttack() && !s.land.IsHQ())
		{
			foreach (Hex.MapXY m in Hex.Get6HexArea(X, Y))
			{
				if (Game.M.map[m.x, m.y].HasEnemyLand(s.land.owner) && Hex.AreTilesLandConnected(X, Y, m.x, m.y))
				{
					Mark(m, (int)Paths.Attack);
				}
			}
		}
		if (OnAir && s.air.CanAttack())
		{
			MarkAttackHexes(s.air.range, s.air.MissionImage, s.air.owner);
		}
		if (OnNaval && s.naval.IsCarrierFleet() && s.naval.OperationPoints > 0)
		{
			MarkAttackHexes(s.naval.RangeCVStrike(), s.naval.MissionImage, s.naval.owner());
		}
		ShowMarks();
	}

	/// <summary>
	/// Marks the move area again and the path to the pointer.
	/// </summary>
	public static void UpdateMovePath()
	{
		ValidateMoveArea();
		Hover();
	}

	/// <summary>
	/// Marks as targets, within range, the enemies the mission strikes: fleets (1), land units
	/// (2), air units on airfields (3), or production and oil (4).
	/// </summary>
	private static void MarkAttackHexes(int range, int missionImage, int owner)
	{
		foreach (Hex.MapXY m in Hex.BreadthAreaSimple(X, Y, range))
		{
			Map t = Game.M.map[m.x, m.y];
			if (missionImage == (int)ButtonMissionFlag.Attack ? t.HasEnemyNaval(owner) :
				missionImage == (int)ButtonMissionFlag.LandStrike ? t.HasEnemyLand(owner) :
				missionImage == (int)ButtonMissionFlag.AirfieldStrike ? t.HasEnemyAir(owner) : t.HasEnemyProduction(owner))
			{
				Mark(m, (int)Paths.Attack);
			}
		}
	}

	private static void UnmarkAttackHexes()
	{
		for (int x = 0; x < Game.M.mapWidth; x++)
		{
			for (int y = 0; y < Game.M.mapHeight; y++)
			{
				if (Game.M.map[x, y].movePath == (int)Paths.Attack)
				{
					Mark(Hex.ConvertMapXY(x, y), 0);
				}
			}
		}
	}

	/// <summary>
	/// After a change of mission: the selected air unit's targets for that mission.
	/// </summary>
	public static void MarkAirAttackHexes(int missionImage, int owner)
	{
		UnmarkAttackHexes();
		if (OnAir && Game.M.map[X, Y].air.CanAttack())
		{
			MarkAttackHexes(Game.M.map[X, Y].air.range, missionImage, owner);
		}
		ShowMarks();
	}

	/// <summary>
	/// After a change of mission: the selected carrier fleet's strike targets for that mission.
	/// </summary>
	public static void MarkCVAirAttackHexes(int missionImage, int owner)
	{
		UnmarkAttackHexes();
		if (OnNaval && Game.M.map[X, Y].naval.IsCarrierFleet() && Game.M.map[X, Y].naval.OperationPoints > 0)
		{
			MarkAttackHexes(Game.M.map[X, Y].naval.RangeCVStrike(), missionImage, owner);
		}
		ShowMarks();
	}

	/// <summary>
	/// For the land unit picked in the selected fleet: empty land on the fleet's hex or next to it,
	/// marked 1 where the enemy holds it and the weather permits an invasion, 2 where its side
	/// holds it. False when there is none.
	/// </summary>
	public static bool UpdateSetInvasionHexes()
	{
		ClearMovePath();
		Fleet fleet = Game.M.map[X, Y].naval;
		int lander = -1;
		for (int i = 0; i < fleet.Count && lander < 0; i++)
		{
			if (Fleet.IsSelect(i) && fleet.group[i].IsLandBranch())
			{
				lander = fleet.group[i].owner;
			}
		}
		if (!OnNaval || lander < 0 || fleet.OperationPoints < 1)
		{
			return false;
		}
		foreach (Hex.MapXY m in Hex.Get7HexArea(X, Y))
		{
			Map t = Game.M.map[m.x, m.y];
			if (!t.IsLand() || !t.HasEmptyLand || !t.IsInvasionHex())
			{
				continue;
			}
			if (Game.M.country[lander].politics.atWar[t.control])
			{
				if (t.WeatherPermitsInvasion())
				{
					Mark(m, InvadeHex);
				}
			}
			else if (t.IsFriendlyControl(lander))
			{
				Mark(m, DisembarkHex);
			}
		}
		bool any = marked.Count > 0;
		ShowMarks();
		return any;
	}

	/// <summary>
	/// Picks the first land unit carried by the selected fleet, if the fleet can still unload.
	/// </summary>
	public static bool SelectFirstLandUnitInFleetThatCanInvadeOrDisembark()
	{
		Fleet fleet = Game.M.map[X, Y].naval;
		int i = fleet.GetLandUnitIndex();
		if (!OnNaval || !fleet.CanUnload() || i >= Fleet.MaxShips)
		{
			return false;
		}
		Fleet.NullSelected();
		Fleet.Select(i);
		return true;
	}

	public static bool SelectedNaval(int shipIndex)
	{
		return Fleet.IsSelect(shipIndex);
	}

	public static void SelectAllShips()
	{
		navalPick = 0;
		Fleet.SelectAll(Game.M.map[X, Y].naval.Count);
	}

	public static int TotalNavalSelected(int x, int y)
	{
		return Fleet.SelectedCount(Game.M.map[x, y].naval.Count);
	}

	public static bool IsValidNavalSelection()
	{
		return OnNaval && TotalNavalSelected(X, Y) > 0;
	}

	private static bool AnySelected(bool sub)
	{
		Fleet fleet = Game.M.map[X, Y].naval;
		for (int i = 0; i < fleet.Count && i < Fleet.MaxShips; i++)
		{
			if (Fleet.IsSelect(i) && fleet.group[i].IsSub() == sub)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsSelectedSub()
	{
		return AnySelected(true);
	}

	public static bool IsSelectedShips()
	{
		return AnySelected(false);
	}

	public static bool IsSubAndShipStacked()
	{
		return AnySelected(true) && AnySelected(false);
	}

	/// <summary>
	/// A fleet move that ends within the night mission range is made at night.
	/// </summary>
	public static bool CheckNightMission()
	{
		return OnNaval && Game.M.nightMissionRange > 0 && ValidMovePath &&
			Hex.HexDistance(X, Y, Mouse.X, Mouse.Y) <= Game.M.nightMissionRange;
	}

	/// <summary>
	/// Closes the general-replacement list of a selected HQ. No such list is drawn by the code in
	/// this project, so there is nothing open to close.
	/// </summary>
	public static void ShowGeneralReplaceOff()
	{
	}
}
