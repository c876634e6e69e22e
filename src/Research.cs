/*
 * Tracks one side's technology as a 17-by-3 table of level, progress and investment per field,
 * plus a pool of free research centers. AddInvestment moves a center from the pool into a field,
 * and RemoveInvestment and ResetInvestment hand centers back. Advance runs once per turn: it rolls
 * each invested center and adds progress, and it raises a field's level when progress passes
 * Game.M.researchTimeCost. The static lookups read stat bonuses from Game.M.TLS, indexed by field,
 * level and stat column.
 */
using System;
using UnityEngine;

[Serializable]
public class Research
{
	private const int operationPoints = 12;

	private const int range = 13;

	private const float newResearchChanceRange = 333f;

	public const int MaxTechLevel = 7;

	public const int NumOfTech = 17;

	public const int NumOfStats = 14;

	/// <summary>
	/// Level, Progress and Investment are the column indexes into the second dimension of field.
	/// </summary>
	public const int Level = 0;

	public const int Progress = 1;

	public const int Investment = 2;

	public int centers;

	/// <summary>
	/// Rows are tech fields 0..16 and columns are Level, Progress and Investment.
	/// </summary>
	public int[,] field = new int[NumOfTech, 3];

	public int[] AIMaxInvestment = new int[NumOfTech];

	public const int LRSub = 16;

	public const int ASW = 14;

	private static string[] description = new string[NumOfTech]
	{
		" - Firearms, artillery, machine guns, assault guns, and infantry tactics.",
		" - Gun accuracy, barrel size, tank destroyers, and transport.",
		" - Mobility, tactics, radio communications, tank crew efficiencies, combined arms coordination.",
		" - larger tanks, better protection, high caliber armor piercing guns.",
		" - Airfield defense, cannons, durability, coordination tactics, anti-air guns.",
		" - Drop tanks, durability, bomber escort tactics.",
		" - Munitions, combined arms, targeting.",
		" - Bomb sights, combined arms, communications, sorties.",
		" - Payload, optics, formations, anti-air guns, endurance, durability.",
		" - Navigation, optics, spotting, payload.",
		" - Navigation, spotting, detection, jamming, endurance. ",
		" - Hull size, gun size, anti-air, deck and belt armor for modern battleships.",
		" - Hull size, gunnery, tactics, radar refits for old WW1 battleships and smaller naval ships.",
		" - Damage control, radar, anti-air, carrier planes, formations.",
		" - Formations, naval sonar, hedgehog, depth charges.",
		" - Stealth, dive speed, evasion, payload.",
		" - Larger hull, endurance, payload, 50% more supply capacity."
	};

	/// <summary>
	/// Static, so every Research instance adds to this one counter.
	/// </summary>
	public static int NewResearchers = 0;

	public static string Description(int index)
	{
		return Game.M.researchNames[index] + description[index];
	}

	public static int SpecsAtLevel(int technology, int level, int spec)
	{
		return Game.M.TLS[technology, level, spec];
	}

	public int FieldLevel(int techArea)
	{
		return field[techArea, Level];
	}

	public int FieldProgress(int techArea)
	{
		return field[techArea, Progress];
	}

	public int FieldInvestment(int techArea)
	{
		return field[techArea, Investment];
	}

	public int Field(int techArea, int LevelProgressInvestment012)
	{
		return field[techArea, LevelProgressInvestment012];
	}

	/// <summary>
	/// The chance falls 4 points per level but never drops below 4%. Progress is capped at
	/// researchTimeCost, and Advance only levels up once progress is above that cost, so combat
	/// discoveries alone cannot finish a level.
	/// </summary>
	public void CombatDiscovery(int whichTech)
	{
		if (UnityEngine.Random.Range(0, 100) < Math.Max(4, Game.M.researchAdvanceChance - field[whichTech, Level] * 4))
		{
			field[whichTech, Progress] = Math.Min(Game.M.researchTimeCost, field[whichTech, Progress] + 1);
		}
	}

	public int Spec(int tech, int level, int spec)
	{
		return Game.M.TLS[tech, level, spec];
	}

	public string Advance()
	{
		string text = string.Empty;
		// Fields at level 6 or higher are skipped and gain neither progress nor levels.
		for (int i = 0; i < field.GetLength(0); i++)
		{
			if (field[i, Level] < 6)
			{
				for (int j = 0; j < field[i, Investment]; j++)
				{
					// Each invested center rolls on its own, and the chance drops 9 points per
					// level with a floor of 4%. For example, if researchAdvanceChance were 60 and
					// the level were 3, the chance would be max(4, 60-27) = 33%.
					if (UnityEngine.Random.Range(0, 100) < Math.Max(4, Game.M.researchAdvanceChance - field[i, Level] * 9))
					{
						// Integer Random.Range excludes its maximum, so with daysPerTurn 14 a
						// success adds 7..13.
						field[i, Progress] += UnityEngine.Random.Range(Game.M.daysPerTurn / 2, Game.M.daysPerTurn);
					}
				}
				if (field[i, Progress] > Game.M.researchTimeCost)
				{
					// Progress resets to 0 rather than keeping the overflow, so any excess beyond
					// the cost is lost.
					field[i, Progress] = 0;
					field[i, Level]++;
					text = text + Game.M.researchNames[i] + " Advancement -> " + field[i, Level] + "\n";
				}
			}
		}
		return text;
	}

	public void NewResearcher(int pp)
	{
		// The float roll in [0,333) is compared with sqrt(pp). For example, pp 400 gives sqrt 20,
		// about a 6% chance per call.
		if ((UnityEngine.Random.Range(0f, newResearchChanceRange) < Math.Sqrt(pp)))
		{
			centers++;
			NewResearchers++;
		}
	}

	public void AddInvestment(int whichTech)
	{
		if (centers > 0)
		{
			// The cap grows with the field's level (researchMaxInvestment + level). When no
			// centers are free, nothing happens and no message is sent.
			if (field[whichTech, Investment] < Game.M.researchMaxInvestment + field[whichTech, Level])
			{
				field[whichTech, Investment]++;
				centers--;
			}
			else
			{
				MessageManager.SendGUIMessage("Research at maximum for this field.\n");
			}
		}
	}

	public void RemoveInvestment(int whichTech)
	{
		if (field[whichTech, Investment] > 0)
		{
			field[whichTech, Investment]--;
			centers++;
		}
	}

	public void ResetInvestment()
	{
		int num = 0;
		// Collects every invested center back into the free pool, so the total number of centers
		// stays the same.
		for (int i = 0; i < field.GetLength(0); i++)
		{
			num += field[i, Investment];
			field[i, Investment] = 0;
		}
		centers += num;
	}

	public string TextLevel2Digit(int fieldSelect)
	{
		// Turns a level into a two-digit year label. For example, start year 1939 at level 2 gives
		// 39 + 2 = "41".
		return (Game.M.researchStartYear % 100 + field[fieldSelect, Level]).ToString();
	}

	public static int ModifierBonus(int field, int level, int stat)
	{
		return Game.M.TLS[field, level, stat];
	}

	public static int ModifierBonusOP(int field, int level)
	{
		// Stat column 12 of TLS holds the operation-point bonus and column 13 holds range.
		return Game.M.TLS[field, level, operationPoints];
	}

	public static int ModifierBonusRange(int field, int level)
	{
		return Game.M.TLS[field, level, range];
	}
}
