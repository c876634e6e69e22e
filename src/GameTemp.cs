using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lists worked out from the map when supply is calculated and not saved: per country, its supply
/// source hexes (where the AI deploys) and the ports that are port supply sources.
/// </summary>
public static class GameTemp
{
	public static List<Hex.MapXY>[] SupplySources = new List<Hex.MapXY>[0];
	public static List<Hex.MapXY>[] PortSupplySources = new List<Hex.MapXY>[0];

	/// <summary>
	/// A supply source counts for the country that owns and controls it, unless it has
	/// surrendered; a port counts for its controller while it is a port supply source and not
	/// suppressed.
	/// </summary>
	public static void CalcSupplySources()
	{
		SupplySources = Utility.Create1DArray<List<Hex.MapXY>>(Game.M.maxCountries);
		PortSupplySources = Utility.Create1DArray<List<Hex.MapXY>>(Game.M.maxCountries);
		for (int x = 0; x < Game.M.mapWidth; x++)
		{
			for (int y = 0; y < Game.M.mapHeight; y++)
			{
				Map m = Game.M.map[x, y];
				if (m.IsSupplySource() && m.OwnAndControl() && !Game.M.country[m.owner].politics.surrendered)
				{
					SupplySources[m.owner].Add(Hex.ConvertMapXY(x, y));
				}
				if (m.IsPort() && m.supply.IsPortSupplySource() && !m.IsPortSuppressed())
				{
					PortSupplySources[m.control].Add(Hex.ConvertMapXY(x, y));
				}
			}
		}
	}

	/// <summary>
	/// Counts a unit deployed at source sourceIndex in its g and sorts the sources by that count,
	/// so the next units go to the sources used least.
	/// </summary>
	public static void AddDeployedUnitCounterAndSort(int player, int sourceIndex)
	{
		Hex.MapXY source = SupplySources[player][sourceIndex];
		source.g++;
		SupplySources[player][sourceIndex] = source;
		SupplySources[player] = SupplySources[player].OrderBy(s => s.g).ToList();
	}
}
