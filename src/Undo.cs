/*
 * Keeps a separate undo history of hex locations for each of 9 maps, holding at most 50 entries
 * per map. Init must be called before Push, Pop or Count, because it creates the lists.
 */
using static Hex;
using System.Collections.Generic;
using UnityEngine;

public class Undo
{
    private List<MapXY>[] last;
    private int maxKeep = 50;

    public Undo() { }

    public void Init()
    {
        last = Utility.Create1DArray<List<MapXY>>(9);
    }

    public void Push(int map, MapXY loc)
    {
        // When a map's history is full, the oldest entry is dropped to make room.
        if (last[map].Count == maxKeep)
        {
            last[map].RemoveAt(0);
        }
        last[map].Add(loc);
    }

    public MapXY Pop(int map)
    {
        if (last[map].Count == 0)
        {
            // An empty history returns Null instead of throwing.
            return Null;
        }
        MapXY loc = last[map][last[map].Count - 1];
        last[map].RemoveAt(last[map].Count - 1);
        return loc;
    }

    public int Count(int map)
    {
        return last[map].Count;
    }

}
