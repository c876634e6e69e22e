using System;

// A leader in Game.M.general[country]. Index 0 of each list is the fallback used when an HQ has no
// general (generalID 0), so it is never assigned, released or killed.
[Serializable]
public class General
{
	public string name;
	public int combat;
	public int mobility;
	public int tenacity;
	// false while leading an HQ on the map, or after being killed
	public bool available = true;

	private const int deathChance = 2;
	private const int experienceChance = 5;
	private const int maxRating = 9;

	public static General New(string name, int combat, int mobility, int tenacity)
	{
		General general = new General();
		general.name = name;
		general.combat = combat;
		general.mobility = mobility;
		general.tenacity = tenacity;
		return general;
	}

	public static General Default()
	{
		return New("Staff", 5, 5, 5);
	}

	public static int Assign(int owner, int generalIndex)
	{
		if (generalIndex < 1 || generalIndex >= Game.M.general[owner].Count || !Game.M.general[owner][generalIndex].available)
			return 0;
		Game.M.general[owner][generalIndex].available = false;
		return generalIndex;
	}

	public static void Release(int owner, int generalID)
	{
		if (generalID > 0 && generalID < Game.M.general[owner].Count)
			Game.M.general[owner][generalID].available = true;
	}

	// a random free general of the player's list, 0 when none is left
	public static int RandomLeader(int player)
	{
		int count = 0;
		for (int i = 1; i < Game.M.general[player].Count; i++)
		{
			if (Game.M.general[player][i].available)
				count++;
		}
		if (count == 0)
			return 0;
		int pick = UnityEngine.Random.Range(0, count);
		for (int i = 1; i < Game.M.general[player].Count; i++)
		{
			if (Game.M.general[player][i].available && pick-- == 0)
				return Assign(player, i);
		}
		return 0;
	}

	// multiplier for the side whose rating is a against b: 1 when equal, 5% a point of difference
	public static float CombatAdjuster(int a, int b)
	{
		return 1f + CombatAdjuster(a - b);
	}

	public static float CombatAdjuster(int difference)
	{
		return difference * 0.05f;
	}

	// after a battle the general of the HQ at x, y may gain combat experience or be killed; returns
	// the id of his replacement when killed, otherwise -1
	public int CombatExperienceAndDeath(int x, int y)
	{
		if (UnityEngine.Random.Range(0, 100) < deathChance)
		{
			available = false;
			return RandomLeader(Game.M.map[x, y].land.owner);
		}
		if (combat < maxRating && UnityEngine.Random.Range(0, 100) < experienceChance)
			combat++;
		return -1;
	}

	// true when the general's tenacity keeps a surrounded force fighting
	public bool HoldsIfSurrounded()
	{
		return UnityEngine.Random.Range(0, 10) < tenacity;
	}

	public string Text2Line()
	{
		return Utility.String(name, "\n", combat.ToString(), "-", mobility.ToString(), "-", tenacity.ToString());
	}
}
