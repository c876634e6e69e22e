/*
 * Holds a supply state made of a source kind (None 0, Port 1, Main 2) and a level from 0 to
 * MaxSupplyLevel 9. Set only raises the level, so applying several sources keeps the best one.
 * Name indexes supplyName by source, and the predicates test source or level thresholds. For
 * example, IsPartiallySupplied needs a level above 2.
 */
using System;
using UnityEngine;

[Serializable]
public class Supply
{
	public int source;

	public int level;

	public const int PrimarySourceImage = 20;

	/// <summary>
	/// The index matches the source codes None, Port and Main.
	/// </summary>
	private static string[] supplyName = new string[3]
	{
		string.Empty,
		Utility.String(GUIInfoGame.Splitter, "Port Supply"),
		Utility.String(GUIInfoGame.Splitter, "Main Supply")
	};

	public const int PrimarySourceDamageRailImage = 21;

	public const int PortSourceImage = 22;

	public const int PortSourceDamageRailmage = 23;

	public const int PortSourceOutOfStockpileImage = 19;

	public const int MaxSupplyLevel = 9;

	public const int None = 0;

	public const int Port = 1;

	public const int Main = 2;

	public string Name
	{
		get
		{
			return supplyName[source];
		}
	}

	public void Set(int supplyLevel)
	{
		if (supplyLevel > level)
		{
			level = supplyLevel;
		}
	}

	public bool IsPortSupplySource()
	{
		return source == Port;
	}

	public bool IsMainSource()
	{
		return source == Main;
	}

	public bool IsInPrimarySupplyAndLevelAbove0()
	{
		if (source == Main && level > 0)
		{
			return true;
		}
		return false;
	}

	public bool IsInSupplySourceRange()
	{
		return source > 0;
	}

	public bool IsSupplied()
	{
		return level > 0;
	}

	public bool IsMinSupplied()
	{
		return level > 0;
	}

	public bool IsMaxSupplied()
	{
		return level == MaxSupplyLevel;
	}

	public bool IsPartiallySupplied()
	{
		return level > 2;
	}
}
