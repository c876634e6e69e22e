/*
 * Sums each ship's stats in a fleet into a Details value. There are two variants, and they differ
 * only in how ships whose supplies are at or below Game.M.supplyLevelMovePenalty count. Naval
 * combat halves those ships' values, while convoy raid or bombardment drops everything but their
 * health and oil use. Both take the square root of the anti-air and anti-sub totals after the
 * loop.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


//**************************
//Functions that give values from an input fleet
//**************************

public class FleetStats
{
    public struct Details
    {
        public int CVPlaneTotal;
        public int totalHealth;
        public float eTactical;
        public float eNavalAir;
        public float eStrategic;
        public float eAntiAir;
        public float eAirToAir;
        public float eSurface;
        public float eAntiSub;
        public int oilUse;
	}


    public static Details EffectivenessNavalCombat(List<Unit> fleet)
    {
		Details x = new Details();

        foreach (Unit ship in fleet)
        {
            x.totalHealth += ship.health;
            // The test is strictly greater, so a ship whose supplies equal the penalty level takes
            // the low-supply branch.
            if (ship.supplies > Game.M.supplyLevelMovePenalty)
            {
                x.eAntiAir += ship.eAntiAir;
                x.eSurface += ship.eSurface;
                x.eAntiSub += ship.eAntiSub;
                if (ship.IsCarrier())
                {
                    x.eAirToAir += ship.nAirToAir;
                    x.eTactical += ship.nTactical;
                    x.eStrategic += ship.nStrategic;
                    x.eNavalAir += ship.nNavalAir;
                    // CVPlaneTotal grows only from carriers above the supply threshold.
                    x.CVPlaneTotal += ship.generalID;
                }
            }
            else
            {
                //Ship supplies are low penalty
                x.eAirToAir += (ship.nAirToAir / 2.0f);
                // Here the air values are halved for every ship, carrier or not, and CVPlaneTotal
                // is left unchanged.
                x.eTactical += (ship.nTactical / 2.0f);
                x.eStrategic += (ship.nStrategic / 2.0f);
                x.eNavalAir += (ship.nNavalAir / 2.0f);
                x.eSurface += (ship.eSurface / 2.0f);
                x.eAntiAir += (ship.eAntiAir / 2.0f);
                x.eAntiSub += (ship.eAntiSub / 2.0f);
            }
            x.oilUse += ship.oilUse;
        }

        //Implement Square Root Effect of AA to fleet.
        x.eAntiAir = Mathf.Sqrt(x.eAntiAir);
        // The root is taken of the fleet total, not per ship: four ships with 9 anti-air each sum
        // to 36 and give 6.
        x.eAntiSub = Mathf.Sqrt(x.eAntiSub);

        return x;
    }


    public static Details EffectivenessConvoyRaidOrBombardment(List<Unit> fleet)
    {
        Details x = new Details();

        foreach (Unit ship in fleet)
        {
            x.totalHealth += ship.health;
            // In this variant, ships at or below the threshold add only their health and oil use.
            if (ship.supplies > Game.M.supplyLevelMovePenalty)
            {
                x.eAntiAir += ship.eAntiAir;
                x.eSurface += ship.eSurface;
                x.eAntiSub += ship.eAntiSub;
                if (ship.IsCarrier())
                {
                    x.eAirToAir += ship.nAirToAir;
                    x.eTactical += ship.nTactical;
                    x.eStrategic += ship.nStrategic;
                    x.eNavalAir += ship.nNavalAir;
                    x.CVPlaneTotal += ship.generalID;
                }
            }
            x.oilUse += ship.oilUse;
        }

        //Implement Square Root Effect of AA to fleet.
        x.eAntiAir = Mathf.Sqrt(x.eAntiAir);
        x.eAntiSub = Mathf.Sqrt(x.eAntiSub);

        return x;
    }
}
