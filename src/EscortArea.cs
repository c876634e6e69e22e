using System;

// A convoy lane (one line of escortZone.txt; logistics sprite 48 + index) and the escorts each
// country has assigned to it out of its pool (Country.escorts).
[Serializable]
public class EscortArea
{
	public string name;
	private int[] escort;

	// chance in 100 that one escort point hits a submarine, and the bonus per ASW research level
	private const int subHitChance = 20;
	private const int subHitChancePerLevel = 5;

	public EscortArea()
	{
		escort = new int[Game.M.maxCountries];
	}

	public int EscortCount
	{
		get
		{
			int count = 0;
			foreach (int e in escort)
				count += e;
			return count;
		}
	}

	public void AddEscort(int country)
	{
		if (Game.M.country[country].escorts > 0)
		{
			Game.M.country[country].escorts--;
			escort[country]++;
		}
	}

	public void ReturnEscortToPool(int country)
	{
		if (escort[country] > 0)
		{
			escort[country]--;
			Game.M.country[country].escorts++;
		}
	}

	public void ReturnAllPlayersEscortsToPool(int country)
	{
		Game.M.country[country].escorts += escort[country];
		escort[country] = 0;
	}

	public int EscortCountryCount(int country)
	{
		return escort[country];
	}

	// escorts of the countries whose turn it is
	public int EscortCountMoveTutn()
	{
		int count = 0;
		for (int i = 1; i < escort.Length; i++)
		{
			if (escort[i] > 0 && Game.M.country[i].IsItMyTurn())
				count += escort[i];
		}
		return count;
	}

	// escorts of the countries at war with country
	public int EscortCountAtWar(int country)
	{
		int count = 0;
		for (int i = 1; i < escort.Length; i++)
		{
			if (escort[i] > 0 && Game.M.country[i].politics.atWar[country])
				count += escort[i];
		}
		return count;
	}

	// escorts at war with country for each merchant marine point in the convoy (one escort covers
	// ten), at most 1
	public float EscortCountRatio(int country, int merchantMarine)
	{
		if (merchantMarine < 1)
			return 1f;
		return Math.Min(1f, EscortCountAtWar(country) * 10f / merchantMarine);
	}

	// the hits of all escorts at war with country against its submarines
	public int EscortDamageVsSub(int country, ref int totalEscortsInDefense)
	{
		int damage = 0;
		for (int i = 1; i < escort.Length; i++)
		{
			if (escort[i] > 0 && Game.M.country[i].politics.atWar[country])
			{
				totalEscortsInDefense += escort[i];
				for (int e = 0; e < escort[i]; e++)
					damage += DamageToSub(i);
			}
		}
		return damage;
	}

	// escorts sunk by the attacker come off the defenders' assignments in turn
	public void DestroyEscorts(int count, int attackerCountry)
	{
		for (int i = 1; i < escort.Length && count > 0; i++)
		{
			if (escort[i] > 0 && Game.M.country[i].politics.atWar[attackerCountry])
			{
				int sunk = Math.Min(count, escort[i]);
				escort[i] -= sunk;
				count -= sunk;
			}
		}
	}

	// one roll of an escort (or anti-sub point) of owner against a submarine: 1 hit or 0
	public static int DamageToSub(int owner)
	{
		int chance = subHitChance;
		int controller = Game.M.country[owner].Controller;
		if (controller > 0 && controller < Game.M.research.Length)
			chance += Game.M.research[controller].FieldLevel(Research.ASW) * subHitChancePerLevel;
		return UnityEngine.Random.Range(0, 100) < chance ? 1 : 0;
	}

	public static void ReassignEscortsToMajorPowerControl(int surrenderingNation, int newController)
	{
		foreach (EscortArea area in Game.M.escortArea)
		{
			area.escort[newController] += area.escort[surrenderingNation];
			area.escort[surrenderingNation] = 0;
		}
	}

	public static void ReturnEscortToPoolForCurrentMoveSide()
	{
		foreach (EscortArea area in Game.M.escortArea)
		{
			for (int i = 1; i < area.escort.Length; i++)
			{
				if (area.escort[i] > 0 && Game.M.country[i].IsItMyTurn())
					area.ReturnAllPlayersEscortsToPool(i);
			}
		}
	}
}
