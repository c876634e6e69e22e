using System;

// A country's strength on the map and its losses, for the game statistics screens.
[Serializable]
public class GameStats
{
	public int landHealth;
	public int airHealth;
	public int navalHealth;
	public int landHealthLost;
	public int airHealthLost;
	public int navalHealthLost;
	public int escortHealthLost;
	public int merchantMarineHealthLost;
	// losses since the last turn report
	public int LandLossesCurrent;
	public int AirLossesCurrent;
	public int NavalLossesCurrent;

	public void LandLoss(int amount)
	{
		landHealthLost += amount;
		LandLossesCurrent += amount;
	}

	public void AirLoss(int amount)
	{
		airHealthLost += amount;
		AirLossesCurrent += amount;
	}

	public void NavalLoss(int amount)
	{
		navalHealthLost += amount;
		NavalLossesCurrent += amount;
	}

	public void EscortLoss(int amount)
	{
		escortHealthLost += amount;
	}

	public void MerchantMarineLoss(int amount)
	{
		merchantMarineHealthLost += amount;
	}

	// totals the strength of the country's units on the map, ships and their cargo included
	public void CalcTotals(int country)
	{
		landHealth = 0;
		airHealth = 0;
		navalHealth = 0;
		for (int x = 0; x < Game.M.mapWidth; x++)
		{
			for (int y = 0; y < Game.M.mapHeight; y++)
			{
				Map hex = Game.M.map[x, y];
				if (hex.land != null && hex.land.owner == country)
					landHealth += hex.land.health;
				if (hex.air != null && hex.air.owner == country)
					airHealth += hex.air.health;
				foreach (Unit u in hex.naval.group)
				{
					if (u.owner != country || u.health < 0)
						continue;
					if (u.IsNavalBranch())
						navalHealth += u.health;
					else if (u.IsAirBranch())
						airHealth += u.health;
					else
						landHealth += u.health;
				}
			}
		}
	}

	public void ResetLosses(int country)
	{
		LandLossesCurrent = 0;
		AirLossesCurrent = 0;
		NavalLossesCurrent = 0;
	}
}
