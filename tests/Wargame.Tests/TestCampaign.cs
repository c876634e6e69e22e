using UnityEngine;

/// <summary>
/// A small playable campaign, made with the calls the editor's jobs use and saved by the editor's
/// File/Quit "Save" (its checks, map update and supply pass) into ~/My Games/.../Campaigns.
/// The map is 16 x 8: rows 0-1 ocean, rows 2-7 land; France (Allies) holds columns 0-7, Germany
/// (Axis) columns 8-15, so the front runs between columns 7 and 8. The move order is a new map's
/// (Axis first).
/// </summary>
public static class TestCampaign
{
	public const int Width = 16, Height = 8, Front = 8;
	public const int Axis = 1, Allies = 5; // Germany, France (countryNames.txt)
	public const int Division = 1, Corps = 2, Armor = 5, Fighter = 11, Destroyer = 16; // kindNames.txt

	// Where each country's pieces stand (map x, y). Land units face each other across the front.
	public static readonly int[] AxisCapital = { 13, 5 }, AlliedCapital = { 2, 5 };
	public static readonly int[] AxisPort = { 12, 2 }, AlliedPort = { 3, 2 };
	public static readonly int[] AxisCorps = { 8, 4 }, AxisArmor = { 9, 5 }, AxisFighter = { 11, 4 }, AxisFleet = { 12, 1 };
	public static readonly int[] AlliedCorps = { 7, 4 }, AlliedDivision = { 6, 5 }, AlliedFighter = { 4, 4 }, AlliedFleet = { 3, 1 };

	/// <summary>
	/// When set, Make adds Italy (Axis, column 15) and neutral Belgium (column 0, rows 6-7), and gives
	/// Germany research centers, diplomats, escorts and a major port. Germany's and Italy's capitals
	/// are joined by rail to their ports (RailToItaly) and a convoy lane (North Atlantic) on row 1.
	/// </summary>
	public static bool Neighbours;
	public const int Italy = 2, Belgium = 11;
	public static readonly int[] ItalyCapital = { 15, 5 }, ItalyPort = { 15, 2 }, BelgiumCapital = { 0, 7 };
	public static readonly int[,] RailToItaly = { { 13, 5 }, { 13, 4 }, { 12, 4 }, { 12, 3 }, { 12, 2 }, { 15, 2 }, { 15, 3 }, { 15, 4 }, { 15, 5 } };

	/// <summary>Turns of 7 days from the start date to the end date.</summary>
	public static int Turns = 6;

	/// <summary>
	/// When set, Make adds the pieces the combat and special-operation jobs use: Axis HQ, a second
	/// corps on the front, tactical bomber, paratroopers, a division in the Axis port, sub, cruiser
	/// and carrier at sea next to an Allied cruiser; ships get a strike range (Unit Basics), row 2
	/// from column 5 to 10 is coast, and Germany gets oil, air transports, landing craft, rail points
	/// and a rail line along row 5 from the front to its capital.
	/// </summary>
	public static bool AllArms;
	public const int HQ = 0, Paratroopers = 7, TacBomber = 12, Sub = 15, Cruiser = 17, Carrier = 19;
	public static readonly int[] AxisHQ = { 10, 4 }, AxisCorps2 = { 8, 5 }, AxisBomber = { 10, 5 }, AxisPara = { 12, 4 }, AxisDivision = { 12, 2 };
	public static readonly int[] AxisSub = { 9, 0 }, AxisCruiser = { 8, 1 }, AxisCarrier = { 10, 0 }, AlliedCruiser = { 8, 0 };

	/// <summary>Makes and saves the campaign as Campaigns\name.scn; Game.M holds it afterwards.</summary>
	public static void Make(string name)
	{
		Play.Menu("frames 1");
		Game.CreateDataStructure(Width, Height);
		for (int x = 0; x < Width; x++)
		{
			for (int y = 2; y < Height; y++)
			{
				// A land tile as the Tile palette paints it, owned and controlled by its side.
				Map m = Game.M.map[x, y];
				m.tile = Game.M.allLand;
				m.owner = m.control = x < Front ? Allies : Axis;
				m.weather.zoneID = 3;
				m.terrain = (x == Front - 1 || x == Front) && y == 6 ? 2 : 0; // forest on the front, else clear
			}
		}
		Country(Axis, 1, AxisCapital, AxisPort);
		Country(Allies, 2, AlliedCapital, AlliedPort);
		Place(Axis, Corps, AxisCorps);
		Place(Axis, Armor, AxisArmor);
		Place(Axis, Fighter, AxisFighter);
		Place(Axis, Destroyer, AxisFleet);
		Place(Allies, Corps, AlliedCorps);
		Place(Allies, Division, AlliedDivision);
		Place(Allies, Fighter, AlliedFighter);
		Place(Allies, Destroyer, AlliedFleet);
		if (Neighbours)
		{
			AddNeighbours();
		}
		if (AllArms)
		{
			AddAllArms();
		}
		Game.M.gameStartDate = Game.M.gameNowDate = new System.DateTime(1939, 9, 1);
		Game.M.gameEndDate = Game.M.gameStartDate.AddDays(7 * Turns);
		Game.M.originalCampaignName = string.Empty;

		// The editor's own save: File/Quit, type the name, Save.
		Host.Reset();
		MapManager.CreateMapFlag = true;
		Game.SetEditorMode();
		Host.LoadScene("editor");
		Play.Commands("frames 2", "click File/Quit");
		string screen = Play.Commands("screen");
		string field = screen.Substring(screen.LastIndexOf("TextField#") + 10).Split(' ')[0];
		Play.Commands("field " + field + " " + name, "click Save", "frames 1");
		Game.LoadCampaign(name);
	}

	static void Country(int c, int alliance, int[] capital, int[] port)
	{
		Country country = Game.M.country[c];
		country.active = true;
		country.politics.alliance = country.politics.loyalty = alliance;
		country.politics.entryLevel = 100;
		country.politics.atWar[alliance == 1 ? Allies : Axis] = true;
		Game.M.map[capital[0], capital[1]].resource = 4; // Capital: a supply source
		Game.M.map[port[0], port[1]].resource = 6; // Port
		country.AddCapitol(capital[0], capital[1]);
		country.PPSaved = 200;
		country.manpowerProduction = 10;
		country.manpower = 100;
		country.logistics = 200;
		country.shipyard = 50;
		country.transports = 5;
		country.amphibs = 2;
		country.lorries = 2;
		country.tankers = 2;
		country.rail = 5;
	}

	static void AddNeighbours()
	{
		for (int y = 2; y < Height; y++)
		{
			Game.M.map[Width - 1, y].owner = Game.M.map[Width - 1, y].control = Italy;
		}
		Game.M.map[0, 6].owner = Game.M.map[0, 6].control = Game.M.map[0, 7].owner = Game.M.map[0, 7].control = Belgium;
		Country(Italy, 1, ItalyCapital, ItalyPort);
		Game.M.country[Allies].politics.atWar[Italy] = true;
		for (int i = 0; i < RailToItaly.GetLength(0); i++)
		{
			Game.M.map[RailToItaly[i, 0], RailToItaly[i, 1]].logistics = 1; // rail
		}
		for (int x = 13; x <= 15; x++)
		{
			Game.M.map[x, 1].logistics = 48; // convoy lane of escort area 0
		}
		Country belgium = Game.M.country[Belgium];
		belgium.active = true;
		belgium.politics.alliance = 0;
		belgium.politics.loyalty = 2;
		belgium.politics.entryLevel = 20;
		belgium.AddCapitol(BelgiumCapital[0], BelgiumCapital[1]);
		Game.M.research[Axis].centers = 2;
		Game.M.country[Axis].politics.diplomats = 2;
		Game.M.country[Axis].escorts = 3;
		Game.M.map[AxisPort[0], AxisPort[1]].portSize = 5; // a major port, where ships deploy
	}

	static void AddAllArms()
	{
		for (int k = Sub; k <= Carrier + 1; k++)
		{
			Game.M.kind.specs[Axis, k, 14] = Game.M.kind.specs[Allies, k, 14] = k < Carrier ? 1 : 8;
		}
		for (int x = Front; x <= AxisCapital[0]; x++)
		{
			Game.M.map[x, 5].logistics = 1; // rail
		}
		for (int x = 5; x <= 10; x++)
		{
			Game.M.map[x, 2].tile = 2; // coast, where troops may land from the sea
		}
		Game.M.country[Axis].airTransports = 3;
		Game.M.country[Axis].amphibs = 10;
		Game.M.country[Axis].rail = 20;
		Game.M.country[Axis].OPSaved = Game.M.country[Allies].OPSaved = 100;
		Place(Axis, HQ, AxisHQ);
		Place(Axis, Corps, AxisCorps2);
		Place(Axis, TacBomber, AxisBomber);
		Place(Axis, Paratroopers, AxisPara);
		Place(Axis, Division, AxisDivision);
		Place(Axis, Sub, AxisSub);
		Place(Axis, Cruiser, AxisCruiser);
		Place(Axis, Carrier, AxisCarrier);
		Place(Allies, Cruiser, AlliedCruiser);
	}

	/// <summary>A unit as the Country panel's Unit Build places it (full health, 50% experience).</summary>
	static void Place(int c, int kind, int[] at)
	{
		UnitFactory.Frame f = UnitFactory.Info(kind, c, Game.M.research[Game.M.country[c].Controller].field[Game.M.kind.TechCategory(kind, 0), 0], 0, 0);
		f.supplies = 3;
		f.experience = 50;
		Unit u = UnitFactory.ProduceMilitaryUnit(c, f, Game.M.kind.Name[kind]);
		Map m = Game.M.map[at[0], at[1]];
		switch (Game.M.kind.Branch[kind])
		{
			case 1:
				m.naval.group.Add(u);
				m.naval.ResetEditor();
				break;
			case 2:
				m.land = u;
				break;
			default:
				m.air = u;
				break;
		}
		m.UpdateUnits();
	}

	/// <summary>
	/// The screen point (bottom-left origin, as the `mouse` and `hover` commands take) of a map hex
	/// under the live camera. Mouse finds the hex under the pointer by walking a few hexes a frame,
	/// so hover there and run some frames before clicking.
	/// </summary>
	public static string Point(int x, int y)
	{
		Camera cam = Camera.main;
		float perPixel = cam.orthographicSize / (Screen.height * 0.5f);
		float sx = (Game.M.hexMap[x, y].xPosition - cam.transform.position.x) / perPixel + cam.pixelWidth / 2f;
		float sy = (Game.M.hexMap[x, y].yPosition - cam.transform.position.y) / perPixel + cam.pixelHeight / 2f;
		return (int)System.Math.Round(sx) + " " + (int)System.Math.Round(sy);
	}

	/// <summary>Commands that click a map hex with the given button ("left" or "right").</summary>
	public static string[] Click(int[] at, string button)
	{
		string p = Point(at[0], at[1]);
		return new[] { "hover " + p, "frames 10", "mouse " + p + " " + button };
	}
}
