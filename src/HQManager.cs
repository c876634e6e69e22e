/*
 * Spawns HQ highlight markers around the selected land hex. When the selected unit is an HQ, it
 * marks every same-owner non-HQ land unit within the AI tactical range. Otherwise it marks the
 * first same-owner HQ within the unit's move range. Markers are only spawned here; each
 * HQHighlighter removes itself once the selection changes.
 */
using System.Collections.Generic;
using UnityEngine;
using static Hex;

public class HQManager : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////
	//
    //		HQ Highlighter setup.
    //
	////////////////////////////////////////////////////////////////////

	public Transform hqHighlighter;

	int oldX = -1;
	int oldY = -1;
	int oldSelector = -1;

	void Update()
	{
		//Update the HQHighlighter markers.
		if (Selector.OnLand)
		{
			// Markers are spawned only once per selection change, whether the hex or the
			// NavalLandAir mode changed; otherwise every frame would add duplicates.
			if (Selector.X != oldX || Selector.Y != oldY || oldSelector != Selector.NavalLandAir)
			{
				oldX = Selector.X;
				oldY = Selector.Y;
				if (Game.M.map[Selector.X, Selector.Y].HasLand)
				{
					if (Game.M.map[Selector.X, Selector.Y].land.IsHQ())
					{
						// Search radius for an HQ is Game.M.AI_TacticalRange; every matching hex
						// receives its own marker.
						List<MapXY> locs = BreadthAreaSimple(Selector.X, Selector.Y, Game.M.AI_TacticalRange);
						foreach (MapXY loc in locs)
						{
							if (Game.M.map[loc.x, loc.y].HasLand && Game.M.map[Selector.X, Selector.Y].land.owner == Game.M.map[loc.x, loc.y].land.owner &&
								!Game.M.map[loc.x, loc.y].land.IsHQ())
							{
								// The fixed z of -14.5 places the marker on its own depth relative
								// to the map layers.
								Vector3 vec = new Vector3(Game.M.hexMap[loc.x, loc.y].xPosition, Game.M.hexMap[loc.x, loc.y].yPosition, -14.5f);
								Instantiate(hqHighlighter, vec, Quaternion.identity);
							}
						}
					}
					else
					{
						// A non-HQ unit searches within its own move value, and break stops at the
						// first HQ found in the order BreadthAreaSimple returns.
						List<MapXY> locs = BreadthAreaSimple(Selector.X, Selector.Y, Game.M.map[Selector.X, Selector.Y].land.move);
						foreach (MapXY loc in locs)
						{
							if (Game.M.map[loc.x, loc.y].land != null)
							{
								if (Game.M.map[Selector.X, Selector.Y].land.owner == Game.M.map[loc.x, loc.y].land.owner && Game.M.map[loc.x, loc.y].land.IsHQ())
								{
									Vector3 vec = new Vector3(Game.M.hexMap[loc.x, loc.y].xPosition, Game.M.hexMap[loc.x, loc.y].yPosition, -14.5f);
									Instantiate(hqHighlighter, vec, Quaternion.identity);
									break;
								}
							}
						}
					}
				}
			}
		}
		// Forgetting the last hex when nothing is selected lets a later reselection of the same
		// hex spawn markers again.
		if (Selector.OnNone)
		{
			oldX = -1;
			oldY = -1;
		}
		// Updated every frame, even when not on land, so that a mode switch is detected against
		// the mode from the previous frame.
		oldSelector = Selector.NavalLandAir;
	}
}
