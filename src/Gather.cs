using System;
using System.Collections.Generic;

/// <summary>
/// A force the AI gathers for a scripted objective (Game.M.objGatherForces), made by the
/// $GatherLand and $GatherNaval scripts. Kind is the gather code the units get (2 land, 101
/// naval). A land gather counts its setup turns down and then declares war on TargetCountry; a
/// naval gather lists the carriers, battleships and support ships still to be sent.
/// </summary>
[Serializable]
public class Gather
{
	public int Kind;
	public int ActionCountry;
	public int TargetCountry;
	public bool AttackInClear;
	public int Timer;
	public int CV;
	public int BG;
	public int SupportNaval;
	List<Hex.MapXY> xy = new List<Hex.MapXY>();

	public void AddXY(Hex.MapXY m) { xy.Add(m); }
	public Hex.MapXY GetXY0() { return xy[0]; }

	/// <summary>
	/// Called once a turn; on the acting country's turn it counts Timer down. When the setup
	/// turns are over the acting country declares war on the target country, if one is set, and
	/// the gather is done (true).
	/// </summary>
	public bool CountDownToDeclaringWar()
	{
		if (!Game.M.country[ActionCountry].IsItMyTurn() || --Timer > 0)
		{
			return false;
		}
		if (TargetCountry > 0)
		{
			Politics.DeclareWarAI(ActionCountry, TargetCountry);
		}
		return true;
	}

	// Gather codes above 100 are naval missions.
	public bool IsAnyNavalGatherType { get { return Kind > 100; } }
	public bool HasZeroAssets { get { return CV + BG + SupportNaval <= 0; } }

	public void RemoveCV() { CV--; }
	public void RemoveBG() { BG--; }
	public void RemoveSupport() { SupportNaval--; }

	/// <summary>
	/// Name of a unit's gather code (Unit.gather.g, Fleet.gather.g) for the AI debug display.
	/// </summary>
	public static string GName(int gatherCode)
	{
		switch (gatherCode)
		{
			case 0: return "None";
			case 1: return "Garrison";
			case 2: return "Gather Land";
			case 3: return "Gather Air";
			case 101: return "Naval Move";
			case 102: return "Transport";
			case 103: return "Invasion";
			case 104: return "Beachhead";
			case 105: return "Raid";
			case 106: return "On The Beach";
			case 107: return "Raid Supply";
			case 108: return "Attack Enemy";
			case 150: return "Return To Base";
		}
		return gatherCode.ToString();
	}
}
