using System;
using System.Collections.Generic;

// Transfer loops (loops.txt: x1,y1,x2,y2,terrain): a fleet that enters one end of a pair of naval
// loop hexes leaves the map and comes out at the other end when the turn ends, after terrain more
// turn ends.
[Serializable]
public class Loop
{
	[Serializable]
	private class Transit
	{
		public Fleet fleet;
		public Hex.MapXY exit;
		public int turns;
	}

	public List<Hex.MapXY> EnterXY = new List<Hex.MapXY>();
	private List<Hex.MapXY> exitXY = new List<Hex.MapXY>();
	private List<int> terrain = new List<int>();
	private List<Transit> transit = new List<Transit>();

	public void Initialize()
	{
		EnterXY.Clear();
		exitXY.Clear();
		terrain.Clear();
		transit.Clear();
	}

	// both ends are entries, each leading to the other
	public void Create(Hex.MapXY a, Hex.MapXY b, int turns)
	{
		EnterXY.Add(a);
		exitXY.Add(b);
		terrain.Add(turns);
		EnterXY.Add(b);
		exitXY.Add(a);
		terrain.Add(turns);
	}

	// takes the fleet at x, y into the loop; the caller empties the hex
	public void EnterNaval(int x, int y)
	{
		for (int i = 0; i < EnterXY.Count; i++)
		{
			if (Hex.IsXYEqual(EnterXY[i], x, y))
			{
				Transit t = new Transit();
				t.fleet = Game.M.map[x, y].naval;
				t.exit = exitXY[i];
				t.turns = terrain[i];
				transit.Add(t);
				return;
			}
		}
	}

	// at the end of a turn puts every fleet due out on its exit hex, when that hex is empty or
	// holds ships of the same owner; otherwise it waits for a later turn
	public void ExitNavalCheck()
	{
		for (int i = transit.Count - 1; i > -1; i--)
		{
			Transit t = transit[i];
			if (t.turns-- > 0)
				continue;
			Map hex = Game.M.map[t.exit.x, t.exit.y];
			if (hex.naval.IsEmpty)
			{
				hex.naval = t.fleet;
				hex.UpdateNavalOn();
				ObjectManager.InstantiateNavalUnit(t.exit.x, t.exit.y, true);
			}
			else if (hex.naval.owner() == t.fleet.owner())
			{
				foreach (Unit u in t.fleet.group)
					hex.naval.AddGroup(u);
				hex.UpdateNavalOn();
			}
			else
				continue;
			transit.RemoveAt(i);
		}
	}
}
