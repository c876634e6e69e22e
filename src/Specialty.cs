/*
 * Defines unit specialty kinds as 1-based codes, with 0-based name tables, so lookups subtract 1.
 * An instance builds up specialty points each turn from the square root of production, halved for
 * neutrals. Once total reaches Cost (100), HasEnoughForAddon allows a purchase and UsePoints
 * deducts it. RandomOffensiveSpeciality picks a kind at random, weighted by unit type and desert
 * terrain.
 */
using System;
using UnityEngine;

[Serializable]
public class Specialty
{
	public const int TankDestroyer = 1;

	public const int Engineer = 2;

	public const int Elite = 3;

	public const int HeavyArtillery = 4;

	public const int Infiltrator = 5;

	public const int WinterGear = 6;

	private const int ChanceDividerWhenNeutral = 2;

	public const int Cost = 100;

	public static readonly string[] name = new string[6]
	{
		"Tank Destroyer",
		"Engineer",
		"Elite",
		"Heavy Artillery",
		"Infiltrator",
		"Winter Combat"
	};

	public static readonly string[] NameWithDesciption = new string[6]
	{
		"Tank Destroyer     +2 Anti-Tank",
		"Engineer                Halves river penalty",
		"Elite                        +10% experience",
		"Heavy Artillery     -1 enemy entrenchment",
		"Infiltrator               +5% retreat",
		"Winter Combat    +100% combat snow/bliz"
	};

	public int total;

	public static int RandomOffensiveSpeciality(bool isAfv, bool isDesert)
	{
		if (isAfv)
		{
			// AFV units: rolls 0..32 give Elite, 33..65 give Infiltrator, and the rest give
			// Engineer, or Infiltrator in desert.
			int num = UnityEngine.Random.Range(0, 100);
			if (num < 33)
			{
				return Elite;
			}
			if (num < 66)
			{
				return Infiltrator;
			}
			if (!isDesert)
			{
				return Engineer;
			}
			return Infiltrator;
		}
		int num2 = UnityEngine.Random.Range(0, 100);
		// Non-AFV units in desert always get Elite. Elsewhere, the four quarters of the roll map
		// to Engineer, HeavyArtillery, Elite and TankDestroyer.
		if (isDesert)
		{
			return Elite;
		}
		if (num2 < 25)
		{
			return Engineer;
		}
		if (num2 < 50)
		{
			return HeavyArtillery;
		}
		if (num2 < 75)
		{
			return Elite;
		}
		return TankDestroyer;
	}

	public static int Count => name.Length;

	public static string Name(int kind)
	{
		// Kind 0 means no specialty and gives an empty string.
		if (kind > 0)
		{
			return name[kind - 1];
		}
		return string.Empty;
	}

	public static string NameInitials(int kind)
	{
		if (kind > 0)
		{
			return name[kind - 1].Substring(0, Math.Min(3, name.Length)) + ".";
		}
		return string.Empty;
	}

	public static int NameCount => name.Length;

	/// <summary>
	/// Shows the expected gain without the random offset that GainPoints adds.
	/// </summary>
	public string AveragePerTurn(int pp, bool isNeutral)
	{
		if (isNeutral)
		{
			return ((int)(Math.Sqrt(pp) / 2.0)).ToString();
		}
		return ((int)Math.Sqrt(pp)).ToString();
	}

	public void GainPoints(int pp, bool IsNeutral)
	{
		// Integer Random.Range excludes its maximum, so the offset is -3..2. For example, pp 100
		// gives sqrt 10 and a gain of 7..12, or 2..7 when neutral. The gain is never below 1.
		int num = UnityEngine.Random.Range(-3, 3);
		int num2 = 0;
		if (IsNeutral)
		{
			num2 = (int)(Math.Sqrt(pp) / 2.0);
		}
		else
		{
			num2 = (int)Math.Sqrt(pp);
		}
		total += Math.Max(1, num2 + num);
	}

	public bool HasEnoughForAddon()
	{
		return total >= Cost;
	}

	public void UsePoints()
	{
		total -= Cost;
	}
}
