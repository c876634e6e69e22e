/*
 * Static hex-map queries for unit decisions: each method reads the global Game.M map and country
 * arrays, gathers candidate hexes with a Hex area or path helper, filters them with unit, control
 * and war-state tests, and returns a best hex, a list index, a count or a flag. Most searches keep
 * a running best distance or strength, seeded with a large or zero sentinel, and return Hex.Null
 * or -1 when nothing qualifies, so callers must check the result with Hex.IsValidMapXY or against
 * -1. Several methods run a chain of looser passes and return from the first pass that finds a
 * hex. A few change shared state: the air pickers call UpdateAirOn on the chosen hex, the escort
 * methods move ships between fleets, and AINearestBeachead2Move removes the objective it picks
 * from AI.objSupplyShore. The spotting checks roll UnityEngine.Random, so their results can differ
 * between calls with the same input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds only static methods; the public constructor does nothing, and no member keeps state on an
/// instance.
/// </summary>
public class MapFind {

	public MapFind () {  }

	/// <summary>
	/// True as soon as any of the six neighbours of l holds a convoy; the hex l itself is not
	/// tested.
	/// </summary>
	public static bool NextToConvoy (Hex.MapXY l) {
		List<Hex.MapXY> area = Hex.Get6HexArea (l.x, l.y);
		foreach (Hex.MapXY e1 in area) {
			if (Game.M.map [e1.x, e1.y].IsConvoy ()) {				
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks the hex in area that is nearest to obj by straight-line distance and also has no land
	/// unit. Returns Hex.Null when area is empty or every hex is occupied. Ties keep the earlier
	/// entry because the comparison is strict.
	/// </summary>
	public static Hex.MapXY ClosestHexInAreaToLocation (List<Hex.MapXY> area, Hex.MapXY obj) {
		float closestTarget = 1000000;
		float d;
		Hex.MapXY closestHexXY = Hex.Null;
		foreach (Hex.MapXY h in area) {
			d = Hex.EucDistance (obj.x, obj.y, h.x, h.y);
			if (d < closestTarget && Game.M.map [h.x, h.y].HasEmptyLand) {
				closestTarget = d;
				closestHexXY = h;
			}
		}
		return closestHexXY;
	}



	/// <summary>
	/// Finds the nearest other active, non-neutral, non-surrendered major with a capital in the
	/// same alliance as player, measured as path distance between the two capitals. Majors are
	/// numbered 1 to maxMajors inclusive, so slot 0 is never a candidate and 0 doubles as the "none
	/// found" result. A player in neither Axis nor Allies skips both loops and also gets 0.
	/// </summary>
	public static int ClosestAllianceMajor (int player) {
		float closestTarget = 1000000f;
		float d = 0f;
		int closestPlayer = 0;
		if (Game.M.country [player].politics.alliance == Politics.Axis) {
			for (int i = 1; i <= Game.M.maxMajors; i++) { //start at 1
				if (i != player && Game.M.country [i].active && !Game.M.country [i].IsNeutral () && Game.M.country [i].politics.alliance == Politics.Axis && !Game.M.country [i].politics.surrendered && Game.M.country [i].CapitalExists ()) {
					// Path distance from each candidate capital to the player's capital; only a
					// strictly smaller value replaces the current best, so on a tie the lower
					// country number stays.
					d = Hex.PathDistance (Game.M.country [i].Capitol.x, Game.M.country [i].Capitol.y, Game.M.country [player].Capitol.x, Game.M.country [player].Capitol.y);
					if (d < closestTarget) {
						closestPlayer = i;
						closestTarget = d;
					}
				}
			}
			return closestPlayer;
		} else if (Game.M.country [player].politics.alliance == Politics.Allies) {
			for (int i = 1; i <= Game.M.maxMajors; i++) { //start at 1
				if (i != player && Game.M.country [i].active && !Game.M.country [i].IsNeutral () && Game.M.country [i].politics.alliance == Politics.Allies && !Game.M.country [i].politics.surrendered && Game.M.country [i].CapitalExists ()) {
					d = Hex.PathDistance (Game.M.country [i].Capitol.x, Game.M.country [i].Capitol.y, Game.M.country [player].Capitol.x, Game.M.country [player].Capitol.y);
					if (d < closestTarget) {
						closestPlayer = i;
						closestTarget = d;
					}
				}
			}
		}
		return closestPlayer;
	}


	/// <summary>
	/// Looks for the nearest friendly main supply source, but only when the starting hex is itself
	/// a main source. If that search finds a hex it returns at once; otherwise it scans the whole
	/// map again for the nearest friendly port supply source. Both scans use straight-line distance
	/// and visit every hex, so the cost grows with map width times height.
	/// </summary>
	public static Hex.MapXY ClosestSupplySource (int xPos, int yPos, int player) {
		float closestTarget = 1000000;
		float d = 0;
		Hex.MapXY closestHexXY = Hex.Null; 
		// When the start hex is not a main source this block is skipped entirely and closestHexXY
		// still holds Hex.Null, so the port scan below decides the result.
		if (Game.M.map [xPos, yPos].supply.IsMainSource ()) {
			for (int i = 0; i < Game.M.mapWidth; i++) {
				for (int j = 0; j < Game.M.mapHeight; j++) {
					if (Game.M.map [i, j].IsFriendlyMainSupplySource (player)) {
						d = Hex.EucDistance (xPos, yPos, i, j);
						if (d < closestTarget) {
							closestHexXY.x = i;
							closestHexXY.y = j;
							closestTarget = d;
						}
					}
				}
			}
		}
		if (Hex.IsValidMapXY (closestHexXY)) {
			return closestHexXY;
		} // if already having supply source passover the rest of function for speed purposes.
		// The port scan resets the running best, so a main-source hit is never compared against
		// ports; it only runs when no main source was returned above.
		closestTarget = 1000000;
		d = 0;
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {
				if (Game.M.map [i, j].IsFriendlyPortSupplySource (player)) {
					d = Hex.EucDistance (xPos, yPos, i, j);
					if (d < closestTarget) {
						closestHexXY.x = i;
						closestHexXY.y = j;
						closestTarget = d;
					}
				}
			}
		}
		// Returns the nearest port source, or whatever closestHexXY held if no port qualified.
		return closestHexXY;
	}



	/// <summary>
	/// Returns the major whose capital is nearest, by straight-line distance, to the target hex,
	/// among majors that have not surrendered, are not neutral, and whose politics.loyalty differs
	/// from allianceThatDoW. The 50000 seed caps the search, so a capital that far away is never
	/// picked. Returns 0 when no major qualifies.
	/// </summary>
	public static int FindClosestMajorPowerCapitol (int targetX, int targetY, int allianceThatDoW) {
		int closestCountryID = 0;
		float closest = 50000f;
		float dist = 0f;
		for (int i = 1; i <= Game.M.maxMajors; i++) {
			if (!Game.M.country [i].politics.surrendered && Game.M.country [i].IsNotNeutral () && Game.M.country [i].politics.loyalty != allianceThatDoW) {
				dist = Hex.EucDistance (targetX, targetY, Game.M.country [i].Capitol.x, Game.M.country [i].Capitol.y);
				if (dist < closest) {
					closestCountryID = i;
					closest = dist;
				}
			}
		}
		return closestCountryID;
	}




	/// <summary>
	/// Picks the major with an existing capital, not surrendered and in the same alliance as
	/// targetCountry, whose capital is nearest to targetCountry's capital. If targetCountry is
	/// itself a major in that range and meets the tests, its own capital is at distance 0 and it is
	/// returned. Returns 0 when none qualifies.
	/// </summary>
	public static int FindClosestMajorPowerController (int targetCountry) {
		int targetX = Game.M.country [targetCountry].Capitol.x;
		int targetY = Game.M.country [targetCountry].Capitol.y;
		int closestCountryID = 0;
		float closest = 50000f;
		float dist = 0f;
		for (int i = 1; i <= Game.M.maxMajors; i++) {
			if (Game.M.country [i].CapitalExists () && !Game.M.country [i].politics.surrendered && Game.M.country [i].politics.alliance == Game.M.country [targetCountry].politics.alliance) {
				dist = Hex.EucDistance (targetX, targetY, Game.M.country [i].Capitol.x, Game.M.country [i].Capitol.y);
				if (dist < closest) {
					closestCountryID = i;
					closest = dist;
				}
			}
		}
		return closestCountryID;
	}



	//ClosestHQ





	public static Hex.MapXY ClosestHQ (int x, int y, int player) {
		Hex.MapXY closestHexXY = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaSimple (x, y, Game.M.AI_TacticalRange);
		float closest = 1000000;
		float d = 0;
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasHQ () && Game.M.map [l.x, l.y].land.owner == player) {
				d = Hex.EucDistance (x, y, l.x, l.y);
				if (d < closest && d < Game.M.map[l.x, l.y].land.move) {
					closest = d;
					closestHexXY = l;
				}
			}
		}
		return closestHexXY;
	}



	//ClosestFriendlyLand



	public static Hex.MapXY ClosestFriendlyLandHex (int x, int y, int player) {
		Hex.MapXY closestHexXY = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaSameLandMass (x, y, Game.M.AI_StrategicRange);
		float closest = 1000000;
		float d = 0;
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasEmptyLand && Game.M.map [l.x, l.y].IsFriendlyControl (player)) {
				d = Hex.EucDistance (x, y, l.x, l.y);
				if (d < closest) {
					closest = d;
					closestHexXY = l;
				}
			}
		}
		return closestHexXY;
	}




	//ClosestRailHex
	public static Hex.MapXY ClosestRailHex (int x, int y) {
        if (!Game.M.map[x, y].IsRail())
        {
            // The search radius is the unit's remaining move, and the owner argument is the land
            // unit's owner, so the area follows that unit's passable land.
            List<Hex.MapXY> area = Hex.BreadthAreaLand(x, y, Game.M.map[x, y].land.owner, Game.M.map[x, y].land.moveLeft);
            foreach (Hex.MapXY l in area)
            {
                if(Game.M.map[l.x, l.y].IsUndamagedRail())
                {
                    if (l.g <= Game.M.map[x, y].land.moveLeft && Game.M.map[l.x, l.y].HasEmptyLand && AI.IsSafe30x(l.x, l.y) && !AI.EnemyThreatLand(l.x, l.y))
                    {
                        return l;
                    }
                }
            }
        }
		return Hex.Null;
	}





	//StrongholdCheck




	// reset to 6 hexes
	public static bool StrongholdCheck (int xEnemy, int yEnemy) {
		if (!Game.M.map [xEnemy, yEnemy].IsPort ()) {
			return false;
		}
		int count = 0;
		int landCount = 0;
		List<Hex.MapXY> area = Hex.Get6HexArea (xEnemy, yEnemy);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].IsLand () && Game.M.country [Game.M.map [l.x, l.y].control].politics.atWar [Game.M.map [xEnemy, yEnemy].control]) {
				landCount++;
				if (Game.M.map [l.x, l.y].HasFriendlyLand ()) {
					count++;
				}
			}
		}
		return landCount > 0 && count == landCount;
	}




	//IsNavalSafeAirSpace


	public static bool IsNavalSafeAirSpace (int x, int y, int CVair) {
		Game.M.map [x, y].naval.CombatValue ();
		return (AI.FriendlyIntCover (x, y) + (CVair)) * 2 + Game.M.map [x, y].aa + Fleet.AntiAir * 0.5f >= AI.EnemyAirThreat (x, y) * Game.M.map [x, y].NavalDetectionChance () * 0.01f;
	}




	//CanFlyGroundSupportSafelyAttacker




	public static bool CanFlyGroundSupportSafelyAttacker (int targetX, int targetY) {
		bool enemyCover = false;
		bool friendlyCover = false;
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return false;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && !Selector.IsAtLocation(i, j) && Game.M.map [i, j].air.IsAirSuperiority () && Game.M.map [i, j].weather.CanFlyAir ()) {				
					if (Game.M.country [Game.M.map [i, j].air.owner].politics.atWar [Game.M.map [targetX, targetY].control] && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI ()) {
						enemyCover = true;
					}					
					if (Game.M.country [Game.M.map [i, j].air.owner].IsAllied (Game.M.map [targetX, targetY].control) && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI ()) {
						friendlyCover = true;
					}
					// The first operand repeats enemyCover, so this test succeeds exactly when
					// enemyCover is set, whatever friendlyCover holds.
					if (friendlyCover && enemyCover || enemyCover) {
						return true;
					}
				}
			}
		}
		return friendlyCover;		
	}



	/// <summary>
	/// Runs the same scan and the same decision as CanFlyGroundSupportSafelyAttacker: an early true
	/// on any enemy interceptor in range, otherwise the friendly-cover flag.
	/// </summary>
	public static bool CanFlyGroundSupportSafelyAttackerAI (int targetX, int targetY) {
		bool enemyCover = false;
		bool friendlyCover = false;
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return false;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && !Selector.IsAtLocation(i, j) && Game.M.map [i, j].air.IsAirSuperiority () && Game.M.map [i, j].weather.CanFlyAir ()) {				
					if (Game.M.country [Game.M.map [i, j].air.owner].politics.atWar [Game.M.map [targetX, targetY].control] && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI ()) {
						enemyCover = true;
					}					
					if (Game.M.country [Game.M.map [i, j].air.owner].IsAllied (Game.M.map [targetX, targetY].control) && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI ()) {
						friendlyCover = true;
					}
					if (friendlyCover && enemyCover || enemyCover) {
						return true;
					}
				}
			}
		}
		return friendlyCover;		
	}







	//DontNeedIntAirCover


	public static bool DontNeedIntAirCover (int x, int y) {
		return AI.EnemyBmBThreat (x, y) == 0 && AI.EnemyIntCover (x, y) == 0 && AI.FriendlyIntCover (x, y) > 0;
	}


	//NeedIntAirCover


	public static bool NeedIntAirCover (int x, int y) {
		return AI.EnemyBmBThreat (x, y) + AI.EnemyIntCover (x, y) > 0 && AI.EnemyBmBThreat (x, y) + AI.EnemyIntCover (x, y) < 3 && AI.FriendlyIntCover (x, y) == 0;
	}



	//Need2IntAirCover


	public static bool Need2IntAirCover (int x, int y) {
		return AI.EnemyBmBThreat (x, y) + AI.EnemyIntCover (x, y) > 3 && AI.FriendlyIntCover (x, y) < 2;
	}



	//BomberExcess


	public static bool BomberExcess (int x, int y) {
		return AI.FriendlyBmBThreat (x, y) > 6;
	}



	//HaveBomberSupport


	public static bool HaveBomberSupport (int x, int y) {
		return AI.FriendlyBmBThreat (x, y) <= 6 && AI.FriendlyBmBThreat (x, y) > 0;
	}





	//CanFlyGroundSupportSafelyDefender




	public static bool CanFlyGroundSupportSafelyDefender (int targetX, int targetY) {
		bool enemyCover = false;
		bool friendlyCover = false;
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return false;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && !Selector.IsAtLocation(i, j) && Game.M.map [i, j].air.IsAirSuperiority () && Game.M.map [i, j].weather.CanFlyAir ()) {				
					if (Game.M.country [Game.M.map [i, j].air.owner].politics.atWar [Game.M.map [targetX, targetY].control] && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI ()) {
						enemyCover = true;
					}					
					if (Game.M.country [Game.M.map [i, j].air.owner].IsAllied (Game.M.map [targetX, targetY].control) && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI ()) {
						friendlyCover = true;
					}
					// Reduces to friendlyCover alone, so an enemy unit found earlier in the scan
					// never ends the loop early here.
					if (friendlyCover && enemyCover || friendlyCover) {
						return true;
					}
				}
			}
		}
		return enemyCover;		
	}



	//EscortOverEnemyHex



	public static Hex.MapXY EscortOverEnemyHex (int targetX, int targetY, int enemyPlayer) {
		float bestStrength = 0;
		Hex.MapXY hex = Hex.Null;
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return hex;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && !Selector.IsAtLocation(i, j) && Game.M.map [i, j].air.IsAirSuperiority () && Game.M.country [Game.M.map [i, j].air.owner].politics.atWar [enemyPlayer] && Game.M.map [i, j].air.CanAttackAI () && Game.M.map [i, j].weather.CanFlyAir () && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range && Game.M.map [i, j].air.SuppressionFraction * Game.M.map [i, j].air.health > bestStrength && Game.M.map [i, j].air.IsSupportMode) {
					hex.x = i;
					hex.y = j;
					bestStrength = Game.M.map [i, j].air.SuppressionFraction * Game.M.map [i, j].air.health;		
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			Game.M.map [hex.x, hex.y].UpdateAirOn ();
		}
		return hex;		
	}




	//BomberOverEnemyHex



	public static Hex.MapXY BomberOverEnemyHex (int targetX, int targetY, int enemyPlayer) {
		float bestStrength = 0;
		Hex.MapXY hex = Hex.Null;
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return hex;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && Game.M.map [i, j].air.IsLandAttackBomber() && Game.M.map[i, j].air.IsSupportMode && Game.M.country [Game.M.map [i, j].air.owner].politics.atWar [enemyPlayer] && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range && Game.M.map [i, j].air.CanAttackAI () && Game.M.map [i, j].weather.CanFlyAir () && Game.M.map [i, j].air.SuppressionFraction * Game.M.map [i, j].air.health > bestStrength) {
					hex.x = i;
					hex.y = j;
					bestStrength = Game.M.map [i, j].air.SuppressionFraction * Game.M.map [i, j].air.health;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			Game.M.map [hex.x, hex.y].UpdateAirOn ();
		}
		return hex;		
	}




	//InterceptorOverFriendlyHex




	public static Hex.MapXY InterceptorOverFriendlyHex (int targetX, int targetY, int ally) {
		float bestStrength = 0;
		Hex.MapXY hex = Hex.Null;
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return hex;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && !Selector.IsAtLocation(i, j) && Game.M.country [Game.M.map [i, j].air.owner].IsAllied (ally) && Game.M.map [i, j].air.IsAirSuperiority () && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI () && Game.M.map [i, j].weather.CanFlyAir () && Game.M.map [i, j].air.IsSupportMode && Game.M.map [i, j].air.SuppressionFraction * Game.M.map [i, j].air.health > bestStrength) {
					hex.x = i;
					hex.y = j;
					bestStrength = Game.M.map [i, j].air.SuppressionFraction * Game.M.map [i, j].air.health;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			Game.M.map [hex.x, hex.y].UpdateAirOn ();
		}
		return hex;
	}




	/// <summary>
	/// Returns true at the first qualifying interceptor in map-scan order rather than looking for
	/// the best one, and false when weather at the target blocks flying.
	/// </summary>
	public static bool EnemyInterceptorOverTargetAI (int targetX, int targetY) {
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return false;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				// An interceptor counts only when allied to the target's controller and to its own
				// hex's controller, has moves left, suppression under 50, and more than a third of
				// its max health.
				if (Game.M.map [i, j].HasAirUnit () && !Selector.IsAtLocation(i, j) && Game.M.country [Game.M.map [i, j].air.owner].IsAllied (Game.M.map [targetX, targetY].control) && Game.M.country [Game.M.map [i, j].air.owner].IsAllied (Game.M.map[i, j].control) && Game.M.map [i, j].air.IsAirSuperiority () && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI () && Game.M.map [i, j].weather.CanFlyAir () && Game.M.map [i, j].air.IsSupportMode && Game.M.map[i, j].air.moveLeft > 0 && Game.M.map[i, j].air.suppression < 50 && Game.M.map[i, j].air.health > Game.M.map[i,j].air.maxHealth / 3) {
					return true;		
				}				
			}
		}
		return false;
	}




	//BomberOverFriendlyHex




	public static Hex.MapXY BomberOverFriendlyHex (int targetX, int targetY, int ally) {
		int bestStrength = 0;
		Hex.MapXY hex = Hex.Null;
		if (!Game.M.map [targetX, targetY].weather.CanFlyAir ()) {
			return hex;
		}
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && Game.M.country [Game.M.map [i, j].air.owner].IsAllied (ally) && Game.M.map [i, j].air.IsLandAttackBomber () && Game.M.map[i, j].air.IsSupportMode && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.map [i, j].air.range  && Game.M.map [i, j].air.CanAttackAI () && Game.M.map [i, j].weather.CanFlyAir () && Game.M.map [i, j].air.suppression < 50 && Game.M.map [i, j].air.health > Game.M.map [i, j].air.maxHealth / 3 && Game.M.map [i, j].air.moveLeft > 0 && Game.M.map [i, j].air.health >= bestStrength) {
					hex.x = i;
					hex.y = j;
					bestStrength = Game.M.map [i, j].air.health;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			Game.M.map [hex.x, hex.y].UpdateAirOn ();
		}
		return hex;
	}




	//AirInterdiction



	public static Hex.MapXY AirInterdiction (int x, int y, bool startMoveOrEndMove) {
		float bestStrength = 0;
		Hex.MapXY hex = Hex.Null;
		if (!Game.M.map [x, y].weather.CanFlyAir ()) {
			return hex;
		}
		List<Hex.MapXY> area;
		if (startMoveOrEndMove) {
			area = Hex.BreadthAreaSimple (x, y, Game.M.AI_TacticalRange);
		} else {
			area = Hex.BreadthAreaSimple (x, y, Game.M.AI_StrategicRange);
		}
		foreach (Hex.MapXY g in area) {
			if (Game.M.map [g.x, g.y].HasEnemyAir (Game.M.map [x, y].naval.owner()) && Game.M.map [g.x, g.y].air.IsAnyBomber() && Game.M.map [g.x, g.y].weather.CanFlyAir (x, y) && Game.M.map [g.x, g.y].air.IsSupportMode && Game.M.map [g.x, g.y].air.CanAttack () && Hex.HexDistance (x, y, g.x, g.y) <= Mathf.Min (Game.M.AI_StrategicRange, Game.M.map [g.x, g.y].air.range) && Game.M.map [g.x, g.y].air.eNavalAir >= bestStrength) {
				hex.x = g.x;
				hex.y = g.y;
				bestStrength = Game.M.map [g.x, g.y].air.eNavalAir;
			}
		}
		return hex;		
	}




	//NavalInterdiction	



	public static Hex.MapXY NavalInterdiction (int x, int y, bool startMoveOrEndMove) {
		float bestStrength = 0;
		float bestStrengthCV = 0;
		Hex.MapXY hex = Hex.Null;
		Hex.MapXY hexCV = Hex.Null;
		List<Hex.MapXY> area;
		if (startMoveOrEndMove) {
			area = Hex.Get6HexArea (x, y);
		} else {
			area = Hex.BreadthAreaSimple (x, y, Game.M.AI_TacticalRange);
		}
		foreach (Hex.MapXY g in area) {
			if (Game.M.map [g.x, g.y].HasEnemyNaval (Game.M.map [x, y].naval.owner()) && !Game.M.map [g.x, g.y].IsPort () && !Game.M.map [g.x, g.y].naval.IsRaiderMode && Game.M.map [g.x, g.y].naval.operationPoints > 0 && !Game.M.map [g.x, g.y].naval.IsWeak () && Game.M.map [x, y].IsSameWaterArea (g)) {
				if (Game.M.map [g.x, g.y].naval.IsSubFleet () || Game.M.map [g.x, g.y].naval.IsSurfaceAttackFleet ()) {
					FleetStats.Details details = FleetStats.EffectivenessNavalCombat (Game.M.map [g.x, g.y].naval.group);
					if (details.eSurface >= bestStrength) {
						hex.x = g.x;
						hex.y = g.y;
						bestStrength = details.eSurface;
					}
				} else if (Game.M.map [g.x, g.y].naval.IsCarrierFleet () && !Game.M.map [x, y].naval.IsNightMove ()) {
					FleetStats.Details details = FleetStats.EffectivenessNavalCombat (Game.M.map [g.x, g.y].naval.group);
					if (details.eNavalAir >= bestStrengthCV) {
						hexCV.x = g.x;
						hexCV.y = g.y;
						bestStrengthCV = details.eNavalAir;
					}
				}
			}
		}
		if (Hex.IsValidMapXY (hexCV)) {
			return hexCV;
		} else {
			return hex;
		}
	}




	//AirTransportInRange



	public static bool AirTransportInRange (int targetX, int targetY) {
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {   
				if (Game.M.map [i, j].HasAirUnit () && Game.M.country [Game.M.map [i, j].air.owner].IsAllied (Game.M.map [targetX, targetY].control) && Hex.HexDistance (targetX, targetY, i, j) <= Game.M.airTransportRange){
					return true;
				}
			}
		}
		return false;
	}




	//ClosestSafeAirFieldToResupply



	public static Hex.MapXY ClosestSafeAirFieldToResupply (int x, int y) {
		Hex.MapXY hex = Hex.Null;
		int range = Game.M.map [x, y].air.range * 2;
		List<Hex.MapXY> area = Hex.BreadthAreaAir (x, y, Game.M.map [x, y].air.owner, range);
		float closest = 100000;
		float d;
		foreach (Hex.MapXY l in area) {
			d = Hex.EucDistance (x, y, l.x, l.y);
			if (d < closest) {
				// Because && binds tighter than ||, a main source always passes, while a port
				// passes only when its portSupply10 is at least the unit's health; for health 8, a
				// port with 6 fails.
				if (Game.M.map [l.x, l.y].supply.IsMainSource () || Game.M.map [l.x, l.y].IsPort () && Game.M.map [l.x, l.y].portSupply10 >= Game.M.map [x, y].air.health) {
					// The enemy-land check uses a radius one less than tactical range, so with
					// tactical range 6 any enemy land within 5 hexes rules the airfield out.
					if (AI.IsSafe30x (l.x, l.y) && !AI.EnemyThreatLand (l.x, l.y) && !NextToEnemyLandWithinRange (l.x, l.y, Game.M.map [x, y].air.owner, Game.M.AI_TacticalRange - 1)) {
						hex = l;
						closest = d;
					}
				}
			}
		}
		return hex;
	}




	//SafeAirFieldClosestToObjective




	public static Hex.MapXY SafeAirFieldClosestToObjective (int x, int y, Hex.MapXY obj) {
		Hex.MapXY hex = Hex.Null;
		if (!Game.M.map [obj.x, obj.y].IsValidAirMoveHex (Game.M.map [x, y].air.Controller)) {
			return hex;
		}
		List<Hex.MapXY> area = Hex.BreadthAreaAir (obj.x, obj.y, Game.M.map [x, y].air.owner, Game.M.AI_TacticalRange - 1);
		float closest = 1000000;
		float d = 0;
		// PortSupplyCount sums port supply around the objective; a unit with health 10 against a
		// total of 10 is rejected because the test is >=.
		if (!Game.M.map [obj.x, obj.y].supply.IsMainSource () && Game.M.map [x, y].air.health >= PortSupplyCount (obj, Game.M.map [x, y].air.Controller)) {
			return hex;
		}
		if (Game.M.country [Game.M.map [obj.x, obj.y].control].Cooperate (Game.M.map [x, y].air.owner)) {
			foreach (Hex.MapXY h in area) {
				if (Game.M.map [h.x, h.y].IsPartialSupply () && AI.IsSafe30x (h.x, h.y) && !AI.EnemyThreatLand (h.x, h.y) && !NextToEnemyLandWithinRange (h.x, h.y, Game.M.map [x, y].air.owner, Game.M.AI_TacticalRange - 1)) {
					// Precedence groups this as (air-superiority unit and interceptor order) or
					// fighter-garrison order, so a fighter-garrison hex is returned at once for
					// any air type, while interceptor-order hexes only short-circuit for
					// air-superiority units. Other safe, partly supplied hexes fall back to
					// nearest-to-objective.
					if (Game.M.map [x, y].air.IsAirSuperiority () && Game.M.map [h.x, h.y].IsAIOrderAirInterceptors () || (Game.M.map [h.x, h.y].IsAIOrderFighterGarrison ())) {
						return h;
					} else {
						d = Hex.EucDistance (obj.x, obj.y, h.x, h.y);
						if (d < closest) {
							hex = h;
							closest = d;
						}
					}
				}
			}
		}
		return hex;
	}




	//MoveFrontAirWithinEnemyRange

	public static Hex.MapXY MoveFrontAirWithinEnemyRange (int x, int y, Unit u) {
		// Stand-off distance from enemy land: with tactical range 10 it is 7 normally and 5 under
		// an offensive order, since integer division drops the remainder.
		int range = Game.M.AI_TacticalRange / 2 + 2;
		if(AI.IsOrderOffensive (x, y)) {
			range = Game.M.AI_TacticalRange / 2;
		}
		float closest = 0;
		Hex.MapXY hex = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaAir (x, y, u.owner, u.range);
		foreach (Hex.MapXY h in area) {
			// closest is passed into IsSafeAirfield4x and then set to the accepted hex's EnemyIM,
			// so each later hex is tested against the value of the previous accepted one rather
			// than a fixed limit.
			if (AI.NormalCombatOperations (h.x, h.y) && AI.IsSafeAirfield4x (h.x, h.y, closest) && !NextToEnemyLandWithinRange (h.x, h.y, Game.M.map [x, y].air.owner, range)) {
				closest = AI.EnemyIM (h.x, h.y);
				hex = h;
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}
		List<Hex.MapXY> area2 = Hex.BreadthAreaAir (x, y, u.owner, u.range * 2);
		// Reset so the double-range pass starts from the same 0 threshold as the first pass.
		closest = 0;
		foreach (Hex.MapXY h in area2) {
			if (AI.NormalCombatOperations (h.x, h.y) && AI.IsSafeAirfield4x (h.x, h.y, closest) && !NextToEnemyLandWithinRange (h.x, h.y, Game.M.map [x, y].air.owner, range)) {
				closest = AI.EnemyIM (h.x, h.y);
				hex = h;
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}

		// Fallback passes reuse the range-limited area and then the double-range one, dropping the
		// enemy-distance test and keeping the last partly supplied hex that passes
		// IsSafeAirfield0x.
		foreach (Hex.MapXY h in area) {
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map [h.x, h.y].supply.IsPartiallySupplied () && AI.IsSafeAirfield0x(h.x, h.y)) {
				hex = h;
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}
		foreach (Hex.MapXY h in area2) {
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map [h.x, h.y].supply.IsPartiallySupplied () && AI.IsSafeAirfield0x(h.x, h.y)) {
				hex = h;
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}
		return hex;
	}






	//EnemyLandUnitToGroundStrike


	public static Hex.MapXY EnemyLandUnitToGroundStrike (int x, int y) {
		float closest = 1000000f;
		float d = 0;
		Hex.MapXY hex = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaEnemyOrSea(x, y, Game.M.map[x, y].air.owner, Game.M.map[x, y].air.range);
		foreach (Hex.MapXY h in area) {
			// First pass: an oil-using attacker that is next to other enemy land and has safe
			// escort cover.
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map[h.x, h.y].HasEnemyLand(Game.M.map[x, y].air.owner) && Game.M.map[h.x, h.y].land.IsOilUsingUnitAttacker && NextToEnemyLand (h.x, h.y, Game.M.map [x, y].air.owner) && AI.SafeEscortCover(h.x, h.y)){
				d = Hex.EucDistance (x, y, h.x, h.y);
				if (d < closest && Game.M.map[h.x, h.y].land.suppression < Game.M.suppressionAirMax / 2) {
					hex = h;
					closest = d;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}
		foreach (Hex.MapXY h in area) {
			// Second pass drops the oil-using requirement; closest is still at its seed value
			// because a first-pass hit would already have returned.
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map[h.x, h.y].HasEnemyLand(Game.M.map[x, y].air.owner) && NextToEnemyLand (h.x, h.y, Game.M.map [x, y].air.owner) && AI.SafeEscortCover(h.x, h.y)){
				d = Hex.EucDistance (x, y, h.x, h.y);
				if (d < closest && Game.M.map[h.x, h.y].land.suppression < Game.M.suppressionAirMax / 2) {
					hex = h;
					closest = d;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}




		// The third pass starts from a fresh distance, and so does each later one.
		closest = 1000000;
		foreach (Hex.MapXY h in area) {
			// Third pass no longer needs the target to be next to enemy land, but still wants an
			// oil-using attacker with escort cover.
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map[h.x, h.y].HasEnemyLand(Game.M.map[x, y].air.owner) && AI.SafeEscortCover(h.x, h.y) && Game.M.map[h.x, h.y].land.IsOilUsingUnitAttacker) {
				d = Hex.EucDistance (x, y, h.x, h.y);
				if (d < closest && Game.M.map[h.x, h.y].land.suppression < Game.M.suppressionAirMax) {
					hex = h;
					closest = d;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}
		closest = 1000000;
		foreach (Hex.MapXY h in area) {
			// Fourth pass drops the escort-cover requirement and keeps only oil-using attackers.
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map[h.x, h.y].HasEnemyLand(Game.M.map[x, y].air.owner) && Game.M.map[h.x, h.y].land.IsOilUsingUnitAttacker) {
				d = Hex.EucDistance (x, y, h.x, h.y);
				if (d < closest && Game.M.map[h.x, h.y].land.suppression < Game.M.suppressionAirMax) {
					hex = h;
					closest = d;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}



        closest = 1000000;
		foreach (Hex.MapXY h in area) {
			// Last pass takes any enemy land unit with escort cover; if even this finds nothing,
			// hex is still Hex.Null.
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map[h.x, h.y].HasEnemyLand(Game.M.map[x, y].air.owner) && AI.SafeEscortCover(h.x, h.y)) {
				d = Hex.EucDistance (x, y, h.x, h.y);
				if (d < closest && Game.M.map[h.x, h.y].land.suppression < Game.M.suppressionAirMax) {
					hex = h;
					closest = d;
				}
			}
		}



		return hex;
	}









	//EnemyLandUnitToGroundStrikeBeachHead



	public static Hex.MapXY EnemyLandUnitToGroundStrikeBeachHead (int x, int y) {
		float closest = 1000000f;
		float d = 0;
		Hex.MapXY hex = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaEnemyOrSea(x, y, Game.M.map[x, y].air.owner, Game.M.map[x, y].air.range);
		bool ok = false;
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasFriendlyLand () && Game.M.map [l.x, l.y].land.gather.g == 106) {
				ok = true;
				break;
			}
		}
		if (!ok) {
			return Hex.Null;
		}
		foreach (Hex.MapXY h in area) {
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map[h.x, h.y].HasEnemyLand(Game.M.map[x, y].air.owner) && Game.M.map [h.x,h.y].IsPort()){
				d = Hex.EucDistance (x, y, h.x, h.y);
				if (d < closest && Game.M.map[h.x, h.y].land.suppression < Game.M.suppressionAirMax / 2) {
					hex = h;
					closest = d;
				}
			}
		}
		if (Hex.IsValidMapXY (hex)) {
			return hex;
		}
		closest = 1000000;
		foreach (Hex.MapXY h in area) {
			if (AI.NormalCombatOperations (h.x, h.y) && Game.M.map[h.x, h.y].HasEnemyLand(Game.M.map[x, y].air.owner)) {
				d = Hex.EucDistance (x, y, h.x, h.y);
				if (d < closest && Game.M.map[h.x, h.y].land.suppression < Game.M.suppressionAirMax) {
					hex = h;
					closest = d;
				}
			}
		}
		return hex;
	}







	//ClosestObjective




	public static int ClosestObjective (int x, int y, List<Hex.MapXY> obj) {
		float closest = 100000;
		float d;
		int xx = 0;
		int hex = -1;
		foreach (Hex.MapXY l in obj) {
			if (Game.M.map [x, y].IsSameLandMass (l.x, l.y) && Game.M.country [Game.M.map [l.x, l.y].control].Cooperate (Game.M.map [x, y].land.owner) && AI.NormalCombatOperations (l.x, l.y) && l.g > 0) {
				d = Hex.EucDistance (x, y, l.x, l.y);
				if (d < closest) {
					hex = xx;
					closest = d;
				}
			}
			xx++;
		}
		return hex;
	}




	//ClosestEnemyObjective


	public static int ClosestEnemyObjective (int x, int y, List<Hex.MapXY> obj) {
		float closest = 100000;
		float d;
		int xx = 0;
		int hex = -1;
		foreach (Hex.MapXY l in obj) {
			if (Game.M.map [x, y].IsSameLandMass (l.x, l.y) && AI.NormalCombatOperations (l.x, l.y)) {
				d = Hex.EucDistance (x, y, l.x, l.y);
				if (d < closest) {
					hex = xx;
					closest = d;
				}
			}
			xx++;
		}
		return hex;
	}







	//ClosestObjectiveHQ

	public static int ClosestObjectiveHQ (int x, int y, List<Hex.MapXY> obj) {
		float closest = 100000;
		float d;
		int xx = 0;
		int hex = -1;
		foreach (Hex.MapXY l in obj) {
			if (AI.NormalCombatOperations (l.x, l.y) && Game.M.map [x, y].IsSameLandMass (l.x, l.y) && Game.M.country [Game.M.map [l.x, l.y].control].Cooperate (Game.M.map [x, y].land.owner) && AI.HQArea (l.x, l.y) < 3) {
				d = Hex.EucDistance (x, y, l.x, l.y);
				List<Hex.MapXY> area = Hex.BreadthAreaSameLandMass (l.x, l.y, Game.M.AI_TacticalRange);
				bool ok = false;
					foreach (Hex.MapXY near in area) {
						if (Game.M.map [near.x, near.y].HasLandUnit () && Game.M.map [near.x, near.y].land.owner == Game.M.map [x, y].land.owner) {
							ok = true;
							break;
						}
					}
				// The d > moveLeft test skips objectives the HQ could already reach this turn;
				// with moveLeft 3, an objective at distance 2.5 is passed over.
				if(ok && d < closest && AI.HQArea(l.x, l.y) < 3 && !Game.M.map[l.x, l.y].IsAIMapOrderAnyDefendGarrisonOrHold() && d > Game.M.map[x, y].land.moveLeft) {
					hex = xx;
					closest = d;
				}
			}
			xx++;
		}
		return hex;
	}




	/// <summary>
	/// Scans AI.objGarrisonLand for the objective that the garrison unit at (x, y) should go to,
	/// limited to the same land mass and to hexes whose controller is allied with, or equal to, the
	/// unit's owner and cooperates with it. Distance is the length of a friendly land A* path, and
	/// a length of 0, as an empty path gives, is never chosen. Returns the list index or -1.
	/// </summary>
	public static int ClosestGarrison_GDAHQ_Objective (int x, int y) {
		int closest = 10000;
		int dist = 0;
		int j = -1;
		for (int i = 0; i < AI.objGarrisonLand.Count; i++) {
			Hex.MapXY m = AI.objGarrisonLand[i];
			if (Game.M.map [x, y].IsSameLandMass (m.x, m.y)) {
				if (Game.M.country [Game.M.map [m.x, m.y].control].IsAllied (Game.M.map [x, y].land.owner) || Game.M.map[m.x, m.y].control == Game.M.map[x, y].land.owner) {
					if (Game.M.country [Game.M.map [m.x, m.y].control].Cooperate (Game.M.map [x, y].land.owner)) {
						bool ok = false;
						if (Game.M.map [x, y].land.IsG_Garrison || Game.M.map [x, y].land.IsGD_Garrison) {
							if (Game.M.map [m.x, m.y].IsAI_G_OrderGarrisonOrHold()){
								ok = true; 
								// A matching G order settles the match; goto skips the remaining
								// order checks and goes straight to the path measurement.
								goto NotAI;
							}
						}
						if (Game.M.map [x, y].land.IsD_Garrison || Game.M.map [x, y].land.IsGD_Garrison) {
							if (Game.M.map [m.x, m.y].IsAI_D_OrderGarrisonOrHold ()) {
								ok = true; 
								goto NotAI;
							}
						}
						// When the A test fails, the else branch tries offensive-hold orders
						// (which also need the unit's order to be ignore), an HQ garrison order
						// for a safe HQ, and finally a naval-port order with enemy presence within
						// tactical range.
						if (Game.M.map [x, y].land.IsA_Garrison && Game.M.map [m.x, m.y].IsAI_A_OrderGarrisonOrHold()){
							ok = true;
						} else {
							if (Game.M.map [x, y].land.IsD_Garrison || Game.M.map [x, y].land.IsGD_Garrison) {
								if (Game.M.map [m.x, m.y].IsAI_D_OrderOffensiveHold () && AI.IsOrderIgnore (x, y)) {
									ok = true; 
									goto NotAI;
								}
							}
							if (Game.M.map [x, y].land.IsA_Garrison && Game.M.map [m.x, m.y].IsAI_A_OrderOffensiveHold() && AI.IsOrderIgnore(x, y)){
								ok = true;
							} else if (Game.M.map [x, y].land.IsHQ_Garrison && Game.M.map[m.x, m.y].IsAI_HQ_OrderGarrison () && Strategy.IsSafeHQ (x, y)) {
								ok = true;
							} else if (Game.M.map [m.x, m.y].IsAIOrderNavalPort () && AI.EnemyIM (m.x, m.y) > 0 && Hex.HexDistance (x, y, m.x, m.y) <= Game.M.AI_TacticalRange) {
								ok = true;
							}
						}
						NotAI:
						if (ok) {
							// Path length here counts A* nodes, not movement cost, so a 5-node
							// path beats a 6-node one whatever the terrain.
							dist = Hex.AStarLandFriendly (x, y, m.x, m.y).Count;
							if (dist < closest && dist > 0) {
								j = i;
								closest = dist;
							}
						}
					}
				}
			}
		}
		return j;
	}




	//ClosestGarrison_GDAHQ_ObjectiveNeutral




	public static int ClosestGarrison_GDAHQ_ObjectiveNeutral (int x, int y) {
		int closest = 100000;
		int dist = 0;
		int j = -1;
		bool rail = Game.M.map [x, y].IsUndamagedRail ();
		// Local passed by ref to Strategy.MayRailMove, starting as Hex.Null; its value after the
		// call is not read.
		Hex.MapXY Null = Hex.Null; 

		for (int i = 0; i < AI.objGarrisonLand.Count; i++) {
			Hex.MapXY m = AI.objGarrisonLand [i];
			if (Game.M.map [x, y].IsSameLandMass (m.x, m.y) && Game.M.map [m.x, m.y].control == Game.M.map [x, y].control) {
				bool ok = false;
				if (Game.M.map [x, y].land.IsG_Garrison || Game.M.map [x, y].land.IsGD_Garrison) {
					if (Game.M.map [m.x, m.y].IsAI_G_OrderGarrisonOrHold()){
						ok = true; 
						goto NotAI;
					}
				}
				if (Game.M.map [x, y].land.IsD_Garrison || Game.M.map [x, y].land.IsGD_Garrison) {
					if (Game.M.map [m.x, m.y].IsAI_D_OrderGarrisonOrHold ()) {
						ok = true; 
						goto NotAI;
					}
				}
				if (Game.M.map [x, y].land.IsA_Garrison && Game.M.map [m.x, m.y].IsAI_A_OrderGarrisonOrHold()){
					ok = true;
				} else {
					if (Game.M.map [x, y].land.IsD_Garrison || Game.M.map [x, y].land.IsGD_Garrison) {
						if (Game.M.map [m.x, m.y].IsAI_D_OrderOffensiveHold () && AI.IsOrderIgnore (x, y)) {
							ok = true; 
							goto NotAI;
						}
					}
					if (Game.M.map [x, y].land.IsA_Garrison && Game.M.map [m.x, m.y].IsAI_A_OrderOffensiveHold() && AI.IsOrderIgnore(x, y)){
						ok = true;
					} else if (Game.M.map [x, y].land.IsHQ_Garrison && Game.M.map[m.x, m.y].IsAI_HQ_OrderGarrison () && Strategy.IsSafeHQ (x, y)) {
						ok = true;
					}
				}
				NotAI:
				if (ok) {
					dist = Hex.AStarLandFriendly (x, y, m.x, m.y).Count;
					if (dist < closest && dist > 0) {
						j = i;
						closest = dist;
					} else if (rail && Strategy.MayRailMove(x, y, m, ref Null)) {
						return i;
					}
				}
			}
		}
		return j;
	}





	//	ClosestReinforceObjective




	public static int ClosestReinforceObjective (int x, int y, List<Hex.MapXY> obj) {
		float closest = 100000;
		float d;
		int xx = 0;
		int hex = -1;
		if (Game.M.country [Game.M.map [x, y].land.owner].IsNeutral ()) {
			foreach (Hex.MapXY l in obj) {
				if (Game.M.map [x, y].IsSameLandMass (l.x, l.y) && l.g > 0 && Game.M.map [x, y].land.owner == Game.M.map [l.x, l.y].control) {
					d = Hex.EucDistance (x, y, l.x, l.y);
					if (d < closest) {
						hex = xx;
						closest = d;
					}
				}
				xx++;
			}
		} else {
			foreach (Hex.MapXY l in obj) {
				if (Game.M.map [x, y].IsSameLandMass (l.x, l.y) && l.g > 0 && !Game.M.country[Game.M.map [l.x, l.y].control].IsNeutral()) {
					d = Hex.EucDistance (x, y, l.x, l.y);
					if (d < closest) {
						hex = xx;
						closest = d;
					}
				}
				xx++;
			}
		}
		return hex;
	}




	//ClosestEnemyLandStrategicRange



	public static Hex.MapXY ClosestEnemyLandStrategicRange (int x, int y) {
		Hex.MapXY closestHexXY = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaLandMoveLimit (x, y, Game.M.AI_StrategicRange);
		float closest = 1000000;
		float d = 0;
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasEnemyLand (Game.M.map [x, y].land.owner) && AI.IsSafe30x (l.x, l.y) && AI.FriendlyLandCount(l.x, l.y) < AI.EnemyLandCount(l.x, l.y)) {
				d = Hex.EucDistance (x, y, l.x, l.y);
				if (d < closest) {
					closestHexXY = l;
					closest = d;
				}
			}
		}
		return closestHexXY;
	}



	//NextToEnemyLandTotal



	public static int NextToEnemyLandTotal (int x, int y) {
		int count = 0;
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [Game.M.map [l.x, l.y].control].politics.atWar [Game.M.map [x, y].control]) {	
				count++;
			}
		}
		return count;
	}



	//NextToFriendlyLandTotal



	public static int NextToFriendlyLandTotal (int x, int y) {
		int count = 0;
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		foreach (Hex.MapXY l in area) {
			if (Game.M.country[Game.M.map [l.x, l.y].control].politics.alliance == Game.M.country[Game.M.map [x, y].control].politics.alliance) {	
				count++;
			}
		}
		return count;
	}





	//NextToFriendlyToEnemyRatioLand


	public static float NextToFriendlyToEnemyRatioLand (Hex.MapXY obj, int player) {
		float countF = 0;
		float countE = 0;
		List<Hex.MapXY> area = Hex.BreadthAreaSameLandMass(obj.x, obj.y, Game.M.AI_TacticalRange);
		foreach (Hex.MapXY h in area) {
			if (Game.M.map [h.x, h.y].HasLand) {
				if (Game.M.map [h.x, h.y].LandAlliance == Game.M.country [player].politics.alliance) {
					countF++;
				} else if (!Game.M.map [h.x, h.y].LandIsNeutral) {
					countE++;
				}
			}
		}
		return countF / countE;
	}





	//NextToEnemyLandWithinRange



	public static bool NextToEnemyLandWithinRange (int x, int y, int player, int range) {
		List<Hex.MapXY> area = Hex.BreadthAreaSimple (x, y, range);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [player].politics.atWar [Game.M.map [l.x, l.y].land.owner]) {	
				return true;
			}
		}
		return false;
	}



	//FriendlyNonHQLandWithinRangeCount



	public static int FriendlyNonHQLandWithinRangeCount (int x, int y, int range) {
		List<Hex.MapXY> area = Hex.BreadthAreaSimple (x, y, range);	
		int count = 0;
		foreach(Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasFriendlyLandNonNeutral () && !Game.M.map [l.x, l.y].land.IsHQ ()) {
				count++;
			}
		}
		return count;
	}




	//NextToEnemyLand




	public static bool NextToEnemyLand (int x, int y, int player) {
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasEnemyLand(player) && Hex.AreTilesLandConnected(x, y, l.x, l.y)) {				
				return true;
			}
		}
		return false;
	}

	//NextToFriendlyLand




	public static bool NextToFriendlyLand (int x, int y, int player) {
		List<Hex.MapXY> area = Hex.Get7HexArea (x, y);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [player].IsAllied (Game.M.map [l.x, l.y].land.owner)) {	
				return true;
			}
		}
		return false;
	}




	//MoveToEmbarkG1_OrMoveCloserG0




	public static Hex.MapXY MoveToEmbarkG1_OrMoveCloserG0 (int x, int y) {
		// The search radius is the larger map side, so the area covers all land the unit can path
		// over, not only this turn's reach.
		List<Hex.MapXY> area = Hex.BreadthAreaLand (x, y, Game.M.map [x, y].land.owner, Mathf.Max (Game.M.mapWidth, Game.M.mapHeight));
		float d = 0;
		float closest = 1000000;
		Hex.MapXY closestXY = Hex.Null;
		Unit L = Game.M.map [x, y].land;
		List<Hex.MapXY> areaPort = new List<Hex.MapXY> ();
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].IsFriendlyPort (Game.M.map [x, y].land.owner) && Game.M.map [l.x, l.y].IsSameWaterArea (Game.M.map [x, y].land.gather) && Game.M.map [l.x, l.y].IsSameLandMass (x, y)) {
				areaPort.Add (l);
			}
		}
		if (Game.M.map [x, y].IsPort ()) {
			areaPort.Add (Hex.ConvertMapXY (x, y));
		}
		areaPort = areaPort.OrderBy (i => i.g).ToList ();
		foreach (Hex.MapXY l in areaPort) {
			if (l.g <= L.moveLeft) {
				List<Hex.MapXY> area2 = Hex.Get6HexArea (l.x, l.y); 
				foreach (Hex.MapXY l2 in area2) {
					if (!Game.M.map [l2.x, l2.y].IsPort ()) {
						if (Game.M.map [l2.x, l2.y].IsCoast () || Game.M.map [l2.x, l2.y].IsOpenSea ()) {
							// A sea hex is usable when it has no fleet or when its fleet shares
							// this hex's naval gather target.
							if (Game.M.map [l2.x, l2.y].naval.IsEmpty || Hex.IsXYGEqual (Game.M.map [x, y].naval.gather, Game.M.map [l2.x, l2.y].naval.gather)) {
								closestXY = l2;
								// g is overwritten as a flag in the result: 1 means an embark hex
								// was found, while 0 below means the unit only moves closer.
								closestXY.g = 1;
								return closestXY;
							}
						}
					}
				}
			}
		}
		// With no reachable port, the fallback aims at areaPort[0], the port with the lowest g
		// after sorting.
		if (areaPort.Count > 0) {
			foreach (Hex.MapXY l3 in area) {
				if (Game.M.map [l3.x, l3.y].HasEmptyLand && l3.g <= Game.M.map [x, y].land.moveLeft) {
					d = Hex.EucDistance (areaPort [0].x, areaPort[0].y, l3.x, l3.y);
					if (d < closest) {
						closest = d;
						closestXY = l3;
						closestXY.g = 0;
					}
				}
			}
		}
		return closestXY;
	}





//MoveToEmbarkAirUnitOffPort



	public static Hex.MapXY MoveToEmbarkAirUnitOffPort (int x, int y) {
		int range = Mathf.Max (Game.M.map [x, y].air.moveAirFull, Game.M.map [x, y].air.range);
		List<Hex.MapXY> area = Hex.BreadthAreaSimple (x, y, range);
		Hex.MapXY closestXY = Hex.Null;
		List<Hex.MapXY> areaPort = new List<Hex.MapXY> ();
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].IsFriendlyPort (Game.M.map [x, y].air.owner)) {
				areaPort.Add (l);
			}
		}
		areaPort = areaPort.OrderBy (i => i.g).ToList ();
		foreach (Hex.MapXY l in areaPort) {
			List<Hex.MapXY> area2 = Hex.Get6HexArea (l.x, l.y); 
			foreach (Hex.MapXY l2 in area2) {
				if (Game.M.map [l2.x, l2.y].IsCoast () || Game.M.map [l2.x, l2.y].IsOpenSea ()) {
					if (Game.M.map [l2.x, l2.y].naval.IsEmpty) {
						closestXY = l2;
						return closestXY;
					}
				}
			}
		}
		return Hex.Null;
	}






	//EnemyLandInRangeOfAirCount



	public static int EnemyLandInRangeOfAirCount (int x, int y, int player) {
		int count = 0;
		List<Hex.MapXY> area = Hex.BreadthAreaSimple (x, y, Game.M.map[x, y].air.range);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [player].politics.atWar [Game.M.map [l.x, l.y].land.owner]) {	
				count++;
			}
		}
		return count;
	}



	/// <summary>
	/// Lists the neighbours holding a land unit whose owner the centre hex's controller is at war
	/// with; the list is empty when there are none.
	/// </summary>
	public static List<Hex.MapXY> EnemiesNextTo (int x, int y) {
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		List<Hex.MapXY> hexes = new List<Hex.MapXY> ();
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [Game.M.map [x, y].control].politics.atWar [Game.M.map [l.x, l.y].land.owner]) {	
				hexes.Add (l);
			}
		}
		return hexes;
	}

	/// <summary>
	/// Like EnemiesNextTo but stops at the first such enemy standing on clear, non-rugged terrain.
	/// </summary>
	public static bool EnemiesNextToInClear (int x, int y) {
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [Game.M.map [x, y].control].politics.atWar [Game.M.map [l.x, l.y].land.owner] && Game.M.map [l.x, l.y].IsClear () && !Game.M.map [l.x, l.y].IsRugged ()) {	
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Count form of EnemiesNextTo, from 0 to 6.
	/// </summary>
	public static int EnemiesNextToCount (int x, int y) {
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		int count = 0 ;
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [Game.M.map [x, y].control].politics.atWar [Game.M.map [l.x, l.y].land.owner]) {	
				count ++ ;
			}
		}
		return count;
	}

	/// <summary>
	/// Lists land hexes within 2 land steps that are not the centre, since straight-line distance
	/// must exceed 0.95, that cost less than the unit's full move and that are next to enemy land.
	/// </summary>
	public static List<Hex.MapXY> EnemiesNextTo2Hexes (int x, int y) {
		List<Hex.MapXY> area = Hex.BreadthAreaLand(x, y, Game.M.map [x, y].land.owner, 2);
		List<Hex.MapXY> hexes = new List<Hex.MapXY> ();
		foreach(Hex.MapXY h in area) {
			if (Game.M.map [h.x, h.y].HasLand && Hex.EucDistance (x, y, h.x, h.y) > 0.95f && h.g < Game.M.map [x, y].land.move && MapFind.NextToEnemyLand (h.x, h.y, Game.M.map [x, y].land.owner)) {
				hexes.Add (h);
			}
		}
		return hexes;
	}
	//EnemiesForAirOffensive
	public static List<Hex.MapXY> EnemiesForAirOffensive (int x, int y) {
		// Uses the land unit's move value as a plain radius and lists every hex holding land that
		// the unit's owner is at war with.
		List<Hex.MapXY> area = Hex.BreadthAreaSimple (x, y, Game.M.map [x, y].land.move);
		List<Hex.MapXY> hexes = new List<Hex.MapXY> ();
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasLand && Game.M.country [Game.M.map [x, y].land.owner].politics.atWar [Game.M.map [l.x, l.y].land.owner]) {	
				hexes.Add (l);
			}
		}
		return hexes;
	}
	//BombersForStrategicBombing
	public static List<Hex.MapXY> GetBombersForStrategicBombing (int x, int y) {
		// Lists allied strategic bombers that can attack within the land unit's move radius.
		List<Hex.MapXY> area = Hex.BreadthAreaSimple (x, y, Game.M.map [x, y].land.move);
		List<Hex.MapXY> hexes = new List<Hex.MapXY> ();
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasAir && Game.M.map[l.x, l.y].air.IsStrategicBomber() && Game.M.map [l.x, l.y].air.CanAttack () && Game.M.country [Game.M.map [x, y].land.owner].IsAllied (Game.M.map [l.x, l.y].air.owner)) {	
				hexes.Add (l);
			}
		}
		return hexes;
	}
	//FrontDefendUnit
	public static bool FrontDefendUnit (int x, int y, int owner, int range) {
		List<Hex.MapXY> area = Hex.BreadthAreaLand (x, y, owner, range);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasFriendlyLandNonNeutral () && Game.M.map[l.x, l.y].land.CanDefendAI() && AI.DefenseScore [l.x, l.y] == 0 && Game.M.map [l.x, l.y].land.moveLeft <= l.g && Game.M.map[x, y].land.IsD_Garrison) {
				return true;
			}
		}		
		return false;
	}

	/// <summary>
	/// Counts empty, minimally supplied hexes on the same land mass within range that either score
	/// above 0 for defence or carry a defend, garrison or hold map order.
	/// </summary>
	public static int VacantDefendableHexes (int x, int y, int range) {
		List<Hex.MapXY> area = Hex.BreadthAreaSameLandMass (x, y, range);
		int count = 0;
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasEmptyLand && Game.M.map [l.x, l.y].supply.IsMinSupplied ()) {
				if (AI.DefenseScore [l.x, l.y] > 0 || Game.M.map[l.x, l.y].IsAIMapOrderAnyDefendGarrisonOrHold()) {
					count++;
				}
			} 
		}		
		return count;
	}



	//ClosestSeaWithLowDL



	public static int ClosestSeaWithLowDL (List<Hex.MapXY> move) {
		int closest = 100000;
		int i = 0;
		int j = -1;
		foreach (Hex.MapXY m in move) {
			if (Game.M.map [m.x, m.y].detectionLevel < closest && Game.M.map [m.x, m.y].naval.IsEmpty) {
				j = i;
				closest = Game.M.map [m.x, m.y].detectionLevel;
			}
			i++;
		}
		return j;
	}

	/// <summary>
	/// Ports always allow attack, and so does any fleet that is not a sub fleet. A sub fleet can
	/// only be attacked if some hex in its 7-hex area is not open sea; in mid-ocean it gives false.
	/// </summary>
	public static bool SurfaceMayAttackFleet (int x, int y) {
		if (Game.M.map [x, y].IsPort ()) {
			return true;
		}
		if (Game.M.map [x, y].naval.IsSubFleet ()) {
			List<Hex.MapXY> area1 = Hex.Get7HexArea (x, y);
			foreach (Hex.MapXY h in area1) {
				if (!Game.M.map [h.x, h.y].IsOpenSea ()) {
					return true;
				}
			}
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Random.Range with integer bounds excludes the upper one, so the roll is 0 to 99 and a
	/// detection chance of 40 succeeds 40 times in 100.
	/// </summary>
	public static bool AttackerSpotsEnemyNaval (int dx, int dy) {
		return UnityEngine.Random.Range(0, 100) < Game.M.map [dx, dy].NavalDetectionChance();
	}

	public static bool AttackerSpotsEnemyNavalSurfaceVsCV (int dx, int dy) {
		// Night action can cut the chance at most in half: detection 60 with nightFleetAction 20
		// gives max(30, 40) = 40, while detection 30 gives max(15, 10) = 15.
		int chance = Mathf.Max (Game.M.map [dx, dy].NavalDetectionChance () / 2, Game.M.map [dx, dy].NavalDetectionChance () - Game.M.nightFleetAction);
		return UnityEngine.Random.Range(0, 100) < chance;
	}



	//AttackerSpotsEnemyAir



	public static bool AttackerSpotsEnemyAir (int ax, int ay, int dx, int dy) {
        // A defending fleet on a night move cannot be spotted by air at all.
        if(Game.M.map[dx, dy].naval.IsNightMove())
        {
            return false;
        }
		// A port is always spotted; otherwise the roll is 0 to 98 against detection plus a third
		// of the attacking air unit's health.
		return Game.M.map [dx, dy].IsPort() || UnityEngine.Random.Range (0, 99)  < Game.M.map [dx, dy].NavalDetectionChance () + Game.M.map[ax, ay].air.health / 3 ;
	}





	//AttackerSpotsEnemyAirInterdiction




	public static bool AttackerSpotsEnemyAirInterdiction (int ax, int ay, int dx, int dy) {
		List<Hex.MapXY> area = Hex.Get7HexArea (dx, dy);
		int dist = Hex.AstarNodeDistance (ax, ay, dx, dy);
		foreach (Hex.MapXY h in area) {
			if (Game.M.country [Game.M.map [ax, ay].air.owner].IsAllied (Game.M.map [h.x, h.y].control)) {
				dist = dist / 2;
				break;
			}
		
		}
		return UnityEngine.Random.Range(0, 99)  < Game.M.map [dx, dy].NavalDetectionChanceInterdiction (dist) + Game.M.map[ax, ay].air.health / 3 ;
	}





	//AttackerSpotsEnemyNavalInterdiction



	public static bool AttackerSpotsEnemyNavalInterdiction (int ax, int ay, int dx, int dy) {
		List<Hex.MapXY> area = Hex.Get7HexArea (dx, dy);
		int dist = Hex.AstarNodeDistance (ax, ay, dx, dy);
		foreach (Hex.MapXY h in area) {
			if (Game.M.country [Game.M.map [ax, ay].naval.owner()].IsAllied (Game.M.map [h.x, h.y].control)) {
				dist = dist / 2;
				break;
			}
		}
		return UnityEngine.Random.Range(0, 99) < Game.M.map [dx, dy].NavalDetectionChanceInterdiction (dist);
	}





	//AttackerSpotsEnemyNavalInterdictionSurfaceVsCarrier



	public static bool AttackerSpotsEnemyNavalInterdictionSurfaceVsCarrier (int ax, int ay, int dx, int dy) {
		List<Hex.MapXY> area = Hex.Get7HexArea (dx, dy);
		int dist = Hex.AstarNodeDistance (ax, ay, dx, dy);
		foreach (Hex.MapXY h in area) {
			if (Game.M.country [Game.M.map [ax, ay].naval.owner()].IsAllied (Game.M.map [h.x, h.y].control)) {
				dist = dist / 2;
				break;
			}
		} 
		return UnityEngine.Random.Range(0, 99) < Mathf.Max(Game.M.map [dx, dy].NavalDetectionChanceInterdiction (dist) / 2, Game.M.map [dx, dy].NavalDetectionChance () - Game.M.nightFleetAction);
	}







	//AIClosestPortToDisembarkLand




	public static Hex.MapXY AIClosestPortToDisembarkLand (int x, int y) {
		List<Hex.MapXY> areaS = new List<Hex.MapXY> ();
		List<Hex.MapXY> areaP = Hex.BreadthAreaNaval (x, y, Game.M.map [x, y].naval.owner (), Game.M.map [x, y].naval.MaxMove);
		for (int i = 0; i < areaP.Count; i++) {
			if (Game.M.map [areaP [i].x, areaP [i].y].HasEmptyLand) {
				if (Game.M.map [areaP [i].x, areaP [i].y].IsLand ()) {
					if (Game.M.map [areaP [i].x, areaP [i].y].IsFriendlyPort (Game.M.map [x, y].naval.owner ())) {
						if (Game.M.map [areaP [i].x, areaP [i].y].naval.IsEmpty) {
							areaS.Add (areaP [i]);
						}
					}
				} 
			}
		}
		areaS = areaS.OrderBy (i => i.g).ToList();
		if (areaS.Count == 0) {
			return Hex.Null;
		} 
		return areaS [0];
	}





	//AIClosestPortDisembarkAir




	public static Hex.MapXY AIClosestPortDisembarkAir (int x, int y) {
		List<Hex.MapXY> areaS = new List<Hex.MapXY> ();
		List<Hex.MapXY> areaP = Hex.BreadthAreaNaval (x, y, Game.M.map [x, y].naval.owner (), Game.M.map [x, y].naval.MaxMove);
		for (int i = 0; i < areaP.Count; i++) {
			if (Game.M.map [areaP [i].x, areaP [i].y].IsLand ()) {
				if (Game.M.map [areaP [i].x, areaP [i].y].IsFriendlyPort (Game.M.map [x, y].naval.owner ())) {
					if (Game.M.map [areaP [i].x, areaP [i].y].naval.IsEmpty) {
						areaS.Add (areaP [i]);
					}
				}
			} 
		}
		areaS = areaS.OrderBy (i => i.g).ToList();
		if (areaS.Count == 0) {
			return Hex.Null;
		} 
		return areaS [0];
	}




	/// <summary>
	/// Only tries targets within fleetMovement hexes. It aims at the first empty valid sea hex next
	/// to the enemy and returns the end of the A* path when that end costs no more than
	/// fleetMovement. A path with fewer than 2 nodes, or one that is too costly, gives Hex.Null;
	/// the path is never cut short.
	/// </summary>
	public static Hex.MapXY AISurfaceIntercept1Move (int x, int y, Hex.MapXY targetEnemy) {
		if (Hex.HexDistance (x, y, targetEnemy.x, targetEnemy.y) > Game.M.fleetMovement) {
			return Hex.Null;
		}
		Hex.MapXY xy = AINavalAdjacentHexToEnemy (targetEnemy, Game.M.map [x, y].naval.owner ());
		if (Hex.IsValidMapXY (xy)) {
			List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, xy.x, xy.y, Game.M.map [x, y].naval.owner ());

			if (listXY.Count < 2 || listXY[listXY.Count - 1].g > Game.M.fleetMovement) { 
				return Hex.Null;
			}
			return listXY[listXY.Count - 1];
		}
		return Hex.Null;
	}


	/// <summary>
	/// Two-move version of the surface intercept: the same steps as AISurfaceIntercept1Move,
	/// limited by the fleet's MaxMove instead of fleetMovement.
	/// </summary>
	public static Hex.MapXY AISurfaceIntercept2Move (int x, int y, Hex.MapXY targetEnemy) {
		if (Hex.HexDistance (x, y, targetEnemy.x, targetEnemy.y) > Game.M.map [x, y].naval.MaxMove) {
			return Hex.Null;
		}
		Hex.MapXY xy = AINavalAdjacentHexToEnemy (targetEnemy, Game.M.map [x, y].naval.owner ());
		if (Hex.IsValidMapXY (xy)) {
			List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, xy.x, xy.y, Game.M.map [x, y].naval.owner ());

			if (listXY.Count < 2 || listXY [listXY.Count - 1].g > Game.M.map [x, y].naval.MaxMove) {
				return Hex.Null;
			}
			return listXY [listXY.Count - 1];
		}
		return Hex.Null;
	}


	/// <summary>
	/// Has no distance pre-check; it walks the path back from its end and returns the farthest node
	/// whose g is within MaxMove, so a long chase stops at the fleet's reach.
	/// </summary>
	public static Hex.MapXY AISurfaceInterceptLongRangeRaiders (int x, int y, Hex.MapXY targetEnemy) {
		Hex.MapXY xy = AINavalAdjacentHexToEnemy (targetEnemy, Game.M.map [x, y].naval.owner ());
		if (Hex.IsValidMapXY (xy)) {
			List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, xy.x, xy.y, Game.M.map [x, y].naval.owner ());
			if (listXY.Count < 2) {
				return Hex.Null;
			}
			for (int i = listXY.Count - 1; i > -1; i--) {
				if (listXY [i].g > Game.M.map [x, y].naval.MaxMove) {
					listXY.RemoveAt (i);
				} else {
					return listXY [i];
				}
			}
		}
		return Hex.Null;
	}




	/// <summary>
	/// Pre-check allows fleetMovement plus half the carrier strike range; with fleetMovement 6 and
	/// strike range 8 a target up to 10 hexes away is considered. The goal hex comes from
	/// AINavalCVOrSubStrikeRangeToEnemy and must be reachable within fleetMovement.
	/// </summary>
	public static Hex.MapXY AICVPortStrikeOrIntercept1Move (int x, int y, Hex.MapXY targetEnemy) {
		if (Hex.HexDistance (x, y, targetEnemy.x, targetEnemy.y) > Game.M.fleetMovement + Game.M.map [x, y].naval.RangeCVStrike () / 2) {
			return Hex.Null;
		}
		Hex.MapXY xy = AINavalCVOrSubStrikeRangeToEnemy (targetEnemy, Game.M.map [x, y].naval.owner (), Game.M.map [x, y].naval.RangeCVStrike ());
		if (Hex.IsValidMapXY (xy)) {
			List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, xy.x, xy.y, Game.M.map [x, y].naval.owner ());
			if (listXY.Count < 2 || listXY [listXY.Count - 1].g > Game.M.fleetMovement) {
				return Hex.Null;
			}
			return listXY [listXY.Count - 1];
		}
		return Hex.Null;
	}


	/// <summary>
	/// Two-move carrier version, bounded by MaxMove plus half the strike range, with the path end
	/// also within MaxMove.
	/// </summary>
	public static Hex.MapXY AICVIntercept2Move (int x, int y, Hex.MapXY targetEnemy) {
		if (Hex.HexDistance (x, y, targetEnemy.x, targetEnemy.y) > Game.M.map [x, y].naval.MaxMove + Game.M.map [x, y].naval.RangeCVStrike () / 2) {
			return Hex.Null;
		}
		Hex.MapXY xy = AINavalCVOrSubStrikeRangeToEnemy (targetEnemy, Game.M.map [x, y].naval.owner (), Game.M.map [x, y].naval.RangeCVStrike ());
		if (Hex.IsValidMapXY (xy)) {
			List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, xy.x, xy.y, Game.M.map [x, y].naval.owner ());
			if (listXY.Count < 2 || listXY [listXY.Count - 1].g > Game.M.map [x, y].naval.MaxMove) {
				return Hex.Null;
			}
			return listXY [listXY.Count - 1];
		}
		return Hex.Null;
	}


	/// <summary>
	/// Uses the first ship's range as the stand-off distance, and unlike the surface versions
	/// accepts a path of any non-zero length whose end is within fleetMovement.
	/// </summary>
	public static Hex.MapXY AISubIntercept1Move (int x, int y, Hex.MapXY targetEnemy) {
		if (Hex.HexDistance (x, y, targetEnemy.x, targetEnemy.y) > Game.M.fleetMovement) {
			return Hex.Null;
		}
		Hex.MapXY xy = AINavalCVOrSubStrikeRangeToEnemy (targetEnemy, Game.M.map [x, y].naval.owner (), Game.M.map [x, y].naval.group[0].range);
		if (Hex.IsValidMapXY (xy)) {
			List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, xy.x, xy.y, Game.M.map [x, y].naval.owner ());
			if (listXY.Count > 0) {
				if (listXY [listXY.Count - 1].g <= Game.M.fleetMovement) {
					return listXY [listXY.Count - 1];
				}
			}
		}
		return Hex.Null;
	}


	/// <summary>
	/// If the whole A* path fits within MaxMove the objective itself is returned. Otherwise the
	/// path is cut by TruncateNavalPathToLongOrNavyHasGOrEnemy, and for sub fleets also by
	/// TruncateNavalPathCoastalForSubs, and the last remaining node is returned; fewer than 2 nodes
	/// at either stage gives Hex.Null.
	/// </summary>
	public static Hex.MapXY AINavalMoveHexToLocationMaxMove (int x, int y, Hex.MapXY obj) {
		List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, obj.x, obj.y, Game.M.map [x, y].naval.owner ());
		if (listXY.Count < 2) {
			return Hex.Null;
		}
		if (listXY [listXY.Count - 1].g <= Game.M.map [x, y].naval.MaxMove) {
			return obj;
		}
		listXY = Hex.TruncateNavalPathToLongOrNavyHasGOrEnemy (listXY, x, y);
		if (Game.M.map [x, y].naval.IsSubFleet ()) {
			listXY = Hex.TruncateNavalPathCoastalForSubs (listXY, x, y);
		}
		if (listXY.Count < 2) {
			return Hex.Null;
		}
		return listXY [listXY.Count - 1];
	}


	/// <summary>
	/// Same as AINavalMoveHexToLocationMaxMove but always applies the coastal truncation, whatever
	/// the fleet type.
	/// </summary>
	public static Hex.MapXY AINavalMoveHexToLocationMaxMoveSubMove (int x, int y, Hex.MapXY obj) {
		List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, obj.x, obj.y, Game.M.map [x, y].naval.owner ());
		if (listXY.Count < 2) {
			return Hex.Null;
		}
		if (listXY [listXY.Count - 1].g <= Game.M.map [x, y].naval.MaxMove) {
			return obj;
		}
		listXY = Hex.TruncateNavalPathToLongOrNavyHasGOrEnemy (listXY, x, y);
		listXY = Hex.TruncateNavalPathCoastalForSubs (listXY, x, y);
		if (listXY.Count < 2) {
			return Hex.Null;
		}
		return listXY [listXY.Count - 1];
	}




	//AIInvasionNavalMove





	public static Hex.MapXY AIInvasionNavalMoveWithInGather (int x, int y, Hex.MapXY obj) {
		List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, obj.x, obj.y, Game.M.map [x, y].naval.owner ());
		listXY = Hex.TruncateNavalPathToLongOrNavyHasGOrEnemy (listXY, x, y);
		if (listXY.Count < 2) {
			return Hex.Null;
		}
		return listXY [listXY.Count - 1];
	}




	//AIInvasionZone




	public static Hex.MapXY AIInvasionZone (int x, int y) {
		List<Hex.MapXY> area = Hex.BreadthAreaEmptyInvasionOrderHexesAI (x, y, Game.M.map [x, y].naval.owner ());
		List<Hex.MapXY> s = new List<Hex.MapXY> ();
		List<Hex.MapXY> a = new List<Hex.MapXY> ();
		foreach (Hex.MapXY h in area) {
			int eDef = 100000;
			a = Hex.Get6HexArea (h);
			foreach (Hex.MapXY l in a) {
				if (Game.M.map [l.x, l.y].IsPort ()) {
					if (Game.M.map [l.x, l.y].HasEnemyLand (Game.M.map [x, y].naval.owner ())) {
						eDef = (int)Game.M.map [l.x, l.y].land.eDefense;
					} else {
						eDef = 0;
					}
				}
			}
			// The score travels in the g field of the stored hex, so OrderBy sorts by port
			// defence, not by distance.
			s.Add (Hex.ConvertMapXY (h.x, h.y, eDef));
		}
		s = s.OrderBy (i => i.g).ToList ();
		for (int i = 0; i < s.Count; i++) {
			if (Game.M.map [s [i].x, s [i].y].IsCoast ()) {
				if (Game.M.map [s [i].x, s [i].y].HasEmptyLand) {
					return s [i];
				}
			}
		}
		for (int i = 0; i < s.Count; i++) {
			List<Hex.MapXY> a2 = Hex.Get6HexArea (s [i].x, s [i].y);
			foreach (Hex.MapXY l in a2) {
				if (Game.M.map [l.x, l.y].IsInvasionHex ()) {
					if (Game.M.map [s [i].x, s [i].y].IsOpenSea ()) {
						return s [i];
					}
				}
			}
		}
		return Hex.Null;
	}










	//AISubRaidConvoyArea


	public static Hex.MapXY AISubRaidConvoyArea (int x, int y) {


		List<Hex.MapXY> s = new List<Hex.MapXY> ();


		// get the max range the sub can go 
		int range = Game.M.map[x, y].naval.MaxMove * (1 + Game.M.map[x, y].naval.group[0].supplies / 2);




		foreach(Trade t in Game.M.trade) {
			// Only trade routes whose destination owner is at war with the sub's owner are
			// searched; a hex on several routes can be added more than once.
			if (Game.M.country[Game.M.map[x, y].naval.owner()].politics.atWar[t.destinationOwner]) {
				foreach (Hex.MapXY l in t.route) {
					bool go = Game.M.map [x, y].IsSameWaterArea (l.x, l.y) 
						&& Game.M.map [l.x, l.y].IsAIOrderSubRaidStrategicWarfare ()
						&& !Game.M.map [l.x, l.y].HasEnemyNaval (Game.M.map [x, y].naval.owner ()) 
						&& (Game.M.map[l.x, l.y].naval.IsSubFleet() || Game.M.map[l.x, l.y].naval.IsEmpty);
					if (Hex.HexDistance (x, y, l.x, l.y) < range && go && !Hex.IsXYEqual(l, x, y)) {
						// The score is scaled by the sub count and the route's PP plus OP, divided
						// by the escort count capped at 10 minus the air threat, then cast to int
						// and stored in g. The list is sorted ascending, so lower scores sit at
						// the front.
						float bp = Game.M.kind.Specs(Game.M.map[x, y].naval.owner(), 15, 0) * 0.5f * Game.M.map[x, y].naval.Count / (Mathf.Min(10, Game.M.escortArea[Game.M.map[l.x, l.y].EscortAreaID()].EscortCountAtWar(Game.M.map[x, y].naval.owner())) - AI.EnemyAirThreat(l.x, l.y)) * (t.PP + t.OP);
						s.Add (Hex.ConvertMapXY (l.x, l.y, (int) bp));
					}
				}
			}
		}


		s = s.OrderBy(i => i.g).ToList();
		Hex.MapXY obj = Hex.Null;

		// With 2 candidates each is picked half the time; with 3 the first is taken 33 percent of
		// the time and a second roll splits the rest roughly evenly.
		switch(s.Count) {                                                      // random selection
		case 0:
			return Hex.Null;
		case 1: 
			obj = s[0];
			break;
		case 2:
		    if (UnityEngine.Random.Range(0, 100) < 50)
			{
				obj = s [0];
			}
			else
			{
				obj = s[1];
			}
			break;
		case 3:
			if (UnityEngine.Random.Range(0, 100) < 33)
			{
				obj = s [0];
			} 
			else if (UnityEngine.Random.Range(0, 100) < 50)
			{
				obj = s [1];
			} 
			else
			{
				obj = s[2];
			}
			break;
		}




		// With more than 3 candidates, a third of the time the pick comes from the lower-scored
		// half (8 candidates gives index 0 to 3), otherwise from the whole list.
		if (s.Count > 3) {
			int randomNo = 0;
			if (UnityEngine.Random.Range(0, 100) < 33)
			{
				randomNo = UnityEngine.Random.Range (0, s.Count / 2);
			} 
			else
			{
				randomNo = UnityEngine.Random.Range (0, s.Count);
			} 
			obj = s[randomNo];
		}







		// Moves toward the chosen hex along a path cut by both truncation rules and returns its
		// last node, or Hex.Null if nothing remains.
		List<Hex.MapXY> listXY = Hex.AStarSeaMovement (x, y, obj.x, obj.y, Game.M.map [x, y].naval.owner ());
		listXY = Hex.TruncateNavalPathToLongOrNavyHasGOrEnemy (listXY, x, y);
		listXY = Hex.TruncateNavalPathCoastalForSubs (listXY, x, y);
		if (listXY.Count > 0) {
			return listXY [listXY.Count - 1];
		}
		return Hex.Null;
	}














	//AIRaidSupply




	public static Hex.MapXY AIRaidSupply (int xx, int yy) {
		float d = 0;
		float bestD = 10000000;
		List<Hex.MapXY> area = new List<Hex.MapXY> ();
		for (int i = 0; i < Game.M.mapWidth; i++) {
			for (int j = 0; j < Game.M.mapHeight; j++) {
				if (Game.M.map [i, j].IsAIOrderRaidSupply () && Game.M.map[i, j].IsSameWaterArea(xx, yy) && Game.M.map[i, j].naval.IsEmpty && AI.FriendlyIM (i, j) > 0 && AI.EnemyIM (i, j) > 0) {   
					d = Hex.HexDistance (xx, yy, i, j);
					if (d < bestD && d < Game.M.map [xx, yy].naval.MaxMove) {
						List<Hex.MapXY> priorityArea = Hex.BreadthAreaSimple (i, j, Game.M.raiderSupplyDamageRange);
						foreach (Hex.MapXY l in priorityArea) {
							if (Game.M.map [l.x, l.y].IsEnemyPort (Game.M.map [xx, yy].naval.owner ())) {
								area.Add (Hex.ConvertMapXY (i, j, (int)d));
								break;
							}
						}
					}
				}
			}
		}
		area = area.OrderBy (w => w.g).ToList ();
		if (area.Count > 0) {
			return area [0];
		}
		return Hex.Null;
	}




	//EnemyPortInRaidRange




	public static bool EnemyPortInRaidRange (int x, int y) {
		List<Hex.MapXY> area = Hex.BreadthAreaWater (x, y, Game.M.raiderSupplyDamageRange);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].IsPort () && Game.M.map [l.x, l.y].IsNonPhasingEnemyControl()) {
				return true;
			}
		}
		return false;
	}




	//GetEscortsTransport



	public static void GetEscortsTransport (int xx, int yy) {
		int troops = Mathf.Min (Game.M.map [xx, yy].naval.Count, 2);          // default = 2
		if (Game.M.map [xx, yy].naval.Count > Game.M.map[xx, yy].naval.LandAndAirGroupCount() + troops) {
			return;
		}
		List<Hex.MapXY> area;
		area = Hex.BreadthAreaNaval (xx, yy, Game.M.map [xx, yy].naval.owner (), Game.M.fleetMovement * 2);
		foreach (Hex.MapXY l in area) {
			// The coordinate test skips any hex whose x or whose y equals the transport's own, not
			// only the transport's hex.
			if (Game.M.map [l.x, l.y].HasFriendlyNavalAtWar (Game.M.map [xx, yy].naval.owner ()) && Game.M.map [l.x, l.y].naval.IsNullG && xx != l.x && yy != l.y && !Game.M.map[l.x, l.y].naval.IsCarrierFleet()) {
				// Selection must come first: MoveSelectedNavalFromOtherFleet takes whatever
				// Select1Escort marked in the source fleet.
				Game.M.map [l.x, l.y].naval.Select1Escort ();
				Game.M.map [xx, yy].naval.MoveSelectedNavalFromOtherFleet (l.x, l.y);
				Game.M.map [l.x, l.y].UpdateUnitsNull ();
				return;
			}
		}
	}


	/// <summary>
	/// Invasion version: only runs while the fleet has 2 ships or fewer and takes two escorts at
	/// once from the first fleet that qualifies, with the same candidate tests.
	/// </summary>
	public static void GetEscortsInvasion (int xx, int yy) {
		if (Game.M.map [xx, yy].naval.Count > 2) {
			return;
		}
		List<Hex.MapXY> area = Hex.BreadthAreaNaval (xx, yy, Game.M.map [xx, yy].naval.owner (), Game.M.fleetMovement * 2);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].HasFriendlyNavalAtWar (Game.M.map [xx, yy].naval.owner ()) && Game.M.map [l.x, l.y].naval.IsNullG && xx != l.x && yy != l.y && !Game.M.map[l.x, l.y].naval.IsCarrierFleet()) {
				Game.M.map [l.x, l.y].naval.Select2Escorts ();
				Game.M.map [xx, yy].naval.MoveSelectedNavalFromOtherFleet (l.x, l.y);
				Game.M.map [l.x, l.y].UpdateUnitsNull ();
				return;
			}
		}
	}






	//AINearestBeachead2Move





	public static Hex.MapXY AINearestBeachead2Move (int xx, int yy) {


		// Walks AI.objSupplyShore from the end so RemoveAt(i) does not shift entries still to be
		// visited. The first shore objective within MaxMove that has a fleet-free hex in the same
		// water area around it is removed from the shared list, and the end of the path to that
		// hex is returned.
		for (int i = AI.objSupplyShore.Count - 1; i > -1; i--) {
			if (Hex.HexDistance (xx, yy, AI.objSupplyShore [i].x, AI.objSupplyShore [i].y) <= Game.M.map [xx, yy].naval.MaxMove) {
				List<Hex.MapXY> area = Hex.Get7HexArea (AI.objSupplyShore [i]);
				foreach (Hex.MapXY l in area) {
					if (Game.M.map [l.x, l.y].naval.IsEmpty && Game.M.map [l.x, l.y].IsSameWaterArea (xx, yy)) {
						List<Hex.MapXY> listXY = Hex.AStarSeaMovement (xx, yy, l.x, l.y, Game.M.map [xx, yy].naval.owner ());
						if (listXY.Count > 0) {
							AI.objSupplyShore.RemoveAt (i);
							return listXY [listXY.Count - 1];
						}
					}
				}
			}
		}
		return Hex.Null;
	}
		








	//AINavalAdjacentHexToEnemy



	private static Hex.MapXY AINavalAdjacentHexToEnemy (Hex.MapXY l, int player) {
		List<Hex.MapXY> area = Hex.Get6HexArea (l.x, l.y);
		foreach (Hex.MapXY h in area) {
			if (Game.M.map [h.x, h.y].IsValidNavalMoveHex (player) && Game.M.map[h.x, h.y].naval.IsEmpty) {
				return h;
			}
		}
		return Hex.Null;
	}

	//AINavalCVStrikeRangeToEnemy



	private static Hex.MapXY AINavalCVOrSubStrikeRangeToEnemy (Hex.MapXY l, int player, int CVrange) {
		float closest = 100000;
		Hex.MapXY closestHex = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaWater (l.x, l.y, CVrange);
		int range = Mathf.Max (CVrange / 2, 2);
		foreach (Hex.MapXY h in area) {
			if (Game.M.map [h.x, h.y].IsValidNavalMoveHex (player) && Game.M.map [h.x, h.y].naval.IsEmpty && h.g > range && h.g < closest) {
				closest = h.g;
				closestHex = h;
			}
		}
		return closestHex;
	}





	//AIDisembark3Range





	public static Hex.MapXY AIDisembark3Range (int x, int y) {
		if (!Game.M.map [x, y].IsLand ()) {
			return Hex.Null;
		}
		float closest = 100000;
		Hex.MapXY closestHex = Hex.Null;
		List<Hex.MapXY> area = Hex.BreadthAreaLandFriendly (x, y, Game.M.map [x, y].naval.owner (), 3);
		foreach (Hex.MapXY h in area) {
			if (Game.M.map [h.x, h.y].HasEmptyLand && Game.M.map [h.x, h.y].IsFriendlyControl (Game.M.map [x, y].control) && h.g < closest) {
				closest = h.g;
				closestHex = h;
			}
		}
		return closestHex;
	}




	//PortSupplyCount




	public static int PortSupplyCount (Hex.MapXY loc, int player) {
		// Sums portSupply10 over friendly land within portSupplyRange, halving hexes beyond half
		// the range: with range 6, a hex 4 away adds half its value and one 3 away adds it in
		// full. The float total is truncated by the int cast.
		List<Hex.MapXY> area = Hex.BreadthAreaLandFriendly (loc.x, loc.y, player, Game.M.portSupplyRange);
		float rangeHalf = Game.M.portSupplyRange * 0.5f;
		float P = 0;
		for (int i = 0; i < area.Count - 1; i++) { // minus 1 to ignore center
			float PS = Game.M.map [area [i].x, area [i].y].portSupply10;
			if (Hex.HexDistance (loc.x, loc.y, area[i].x, area[i].y) > rangeHalf) {
				PS *= 0.5f;
			}
			P += PS;
		}
		return (int) P;
	}






	//DisembarkLandAtPortHex 	






	public static Hex.MapXY DisembarkLandAtPortHex (int x, int y) {
		if (Game.M.map [x, y].IsLand () && Game.M.map [x, y].HasEmptyLand) {
			return Hex.ConvertMapXY (x, y);
		}
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].IsLand () && Game.M.map [l.x, l.y].HasEmptyLand && Game.M.country [Game.M.map [x, y].control].IsAllied (Game.M.map [l.x, l.y].control) && Game.M.map [x, y].IsSameLandMass(l.x, l.y)) {
				return l;
			}
		}
		return Hex.Null;
	}








	//DisembarkAirAtPortHex 	


	public static Hex.MapXY DisembarkAirAtPortHex (int x, int y) {
		if (Game.M.map [x, y].IsLand ()&& Game.M.map[x, y].IsValidAirField() && Game.M.map [x, y].HasEmptyAir) {
			return Hex.ConvertMapXY (x, y);
		}
		List<Hex.MapXY> area = Hex.Get6HexArea (x, y);
		foreach (Hex.MapXY l in area) {
			if (Game.M.map [l.x, l.y].IsLand () && Game.M.map[l.x, l.y].IsValidAirField() && Game.M.map [l.x, l.y].HasEmptyAir && Game.M.country [Game.M.map [x, y].control].IsAllied (Game.M.map [l.x, l.y].control) && Game.M.map[x, y].IsSameLandMass(l.x, l.y)) {
				return l;
			}
		}
		return Hex.Null;
	} 






}
