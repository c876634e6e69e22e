/*
 * Resolves an interdiction strike by the unit at ix, iy on the naval stack at dx, dy, with one
 * method each for air, surface or submarine, and carrier attackers. Each method first checks
 * through MapFind whether the attacker spots the target. If it does, the method applies Damage
 * calls to the map's units and defFleet, reads the result texts from Damage's static fields for
 * the queued popups, shows them with InstantiateDamagePopup and records the attack in the replay.
 * A miss only shows an icon. Surface and carrier strikes can order the defender to retreat after
 * heavy losses.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class NavalInterdiction
{
    public NavalInterdiction()
    {
    }

    /// <summary>
    /// Returns true only when the spotting check passes and the attacking air unit survives any
    /// interception to strike the fleet. Its oil, one OP and suppression are spent before the
    /// check, so they are paid even when nothing is spotted.
    /// </summary>
    public bool AirInterceptsNaval(int ix, int iy, int dx, int dy, ref List<Unit> defFleet)
    {
        bool close = false;
        Damage damage = new Damage();
        damage.ClearVariables();
        Hex.MapXY airS1 = Hex.Null;
        Hex.MapXY airD2 = Hex.Null;
        ReportManager.ClearBattleShowAndAddTitle(Game.M.country[Game.M.map[ix, iy].air.owner].politics.alliance);
        string text = string.Empty;
        //Attackers injure AirInterdiction
        Game.M.map[ix, iy].air.UseOilToAttack();
        Game.M.map[ix, iy].air.Use1OP();
        Game.M.map[ix, iy].air.UseSuppressionToAttack();
        // num is the defending fleet's owner and is passed to both the interceptor and the escort
        // searches.
        int num = Game.M.map[dx, dy].naval.owner();
        if (MapFind.AttackerSpotsEnemyAirInterdiction(ix, iy, dx, dy))
        {
            //Defenders injure Airdefenders because intercepting Attackers
				airD2 = MapFind.InterceptorOverFriendlyHex(dx, dy, num);
            // An escort is searched for only after an interceptor is found. With no interceptor,
            // no air combat happens and the strike goes straight on.
            if (Hex.IsValidMapXY(airD2))
            {
					airS1 = MapFind.EscortOverEnemyHex(dx, dy, num);
            }
            if (Hex.IsValidMapXY(airS1) && Hex.IsValidMapXY(airD2))
            {
                // The escort fights the interceptor first, then the attacker fights the same
                // interceptor.
                damage.AirVsAir(ref Game.M.map[airS1.x, airS1.y].air, ref Game.M.map[airD2.x, airD2.y].air);
                Game.M.map[airS1.x, airS1.y].air.UseSuppressionToAttack();
                ObjectManager.SetDamagePopup(airS1.x, airS1.y, DamagePopup.EscortIntercept);
                damage.AirVsAir(ref Game.M.map[ix, iy].air, ref Game.M.map[airD2.x, airD2.y].air);
                Game.M.map[airD2.x, airD2.y].air.UseSuppressionToAttack();
                ObjectManager.SetDamagePopup(airD2.x, airD2.y, DamagePopup.EscortIntercept);
                Game.M.map[airS1.x, airS1.y].UpdateAirOn();
                Game.M.map[airS1.x, airS1.y].air.UseSuppressionToAttack();
                Game.M.map[airS1.x, airS1.y].air.UseOilToAttack();
                Game.M.map[airS1.x, airS1.y].air.Use1OP();
                Game.M.map[airD2.x, airD2.y].UpdateAirOn();
                Game.M.map[airD2.x, airD2.y].air.UseSuppressionToAttack();
                Game.M.map[airD2.x, airD2.y].air.UseOilToDefendOverFriendlyLand();
            }
            else if (!Hex.IsValidMapXY(airS1) && Hex.IsValidMapXY(airD2))
            {
                // With no escort, the attacker alone meets the interceptor, which still pays its
                // oil to defend.
                Game.M.map[airD2.x, airD2.y].air.UseOilToDefendOverFriendlyLand();
                //Intercepting defender only
                damage.AirVsAir(ref Game.M.map[ix, iy].air, ref Game.M.map[airD2.x, airD2.y].air);
                Game.M.map[airD2.x, airD2.y].air.UseSuppressionToAttack();
                ObjectManager.SetDamagePopup(airD2.x, airD2.y, DamagePopup.EscortIntercept);
            }
            // The strike goes ahead only if the attacker still has health after interception.
            // Otherwise the log reads Enemy Air Destroyed and false is returned.
            if (Game.M.map[ix, iy].air.health > 0)
            {
                Game.M.map[dx, dy].naval.MaxIDLevel();
                damage.AirVsNaval(ref Game.M.map[ix, iy].air, ref defFleet, 0, false);
                ReportManager.BattleShowAirCombatMaker(ix, iy, dx, dy, "Naval Air Interdiction", 1);
                // These popup values are static Damage fields set by the damage call above, so
                // they must be read after it.
                ObjectManager.SetDamagePopup(ix, iy, DamagePopup.AirDamage, Damage.DAirDamage.ToString());
                ObjectManager.SetDamagePopup(dx, dy, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                text = "Naval Air Interdiction";
                Game.M.replay.AddAttackOther(dx, dy);
                Game.M.map[ix, iy].UpdateUnits();
                Game.M.map[dx, dy].UpdateUnits();
                close = true;
            }
            else
            {
                text = "Enemy Air Destroyed";
            }
            //ICON 0
            ObjectManager.InstantiateDamagePopup();
            // The log entry is made whether or not the strike went through, using the text chosen
            // above.
            ReportManager.CombatLogCreate(dx, dy, text);
        }
        else
        {
            // When the target is not spotted, only a search-plane icon appears, and no log entry
            // or replay record is made.
            ObjectManager.InstantiateIconPopup(dx, dy, IconPopup.SearchPlane);
        }
        return close;
    }

    /// <summary>
    /// Unlike the air version, the report title uses the defender's alliance. A non-submarine
    /// attacker facing a carrier fleet uses a separate spotting check, while a submarine attacker
    /// or a non-carrier target uses the standard one.
    /// </summary>
    public void SurfaceInterceptsNaval(int ix, int iy, int dx, int dy, ref List<Unit> defFleet)
    {
        Damage damage = new Damage();
        damage.ClearVariables();
        int num = Game.M.map[dx, dy].naval.owner();
        ReportManager.ClearBattleShowAndAddTitle(Game.M.country[num].politics.alliance);
        string text = string.Empty;
        bool flag = Game.M.map[ix, iy].naval.IsSubFleet();
        bool flag2 = Game.M.map[dx, dy].naval.IsCarrierFleet();
        bool flag3 = false;
        if (!flag && flag2)
        {
            flag3 = MapFind.AttackerSpotsEnemyNavalInterdictionSurfaceVsCarrier(ix, iy, dx, dy);
        }
        else
        {
            flag3 = MapFind.AttackerSpotsEnemyNavalInterdiction(ix, iy, dx, dy);
        }
        // A spotted fleet in a port friendly to its owner is not attacked. It falls to the
        // spotted-only branch, which shows an icon and the fleet's ID text.
        if (flag3 && !Game.M.map[dx, dy].IsFriendlyPort(num))
        {
            Game.M.map[ix, iy].naval.AttackUsed();
            Game.M.map[dx, dy].naval.DefendUsed();
            Game.M.map[ix, iy].naval.IncreaseIDLevel();
            // Maximum health is taken before damage and kept at least 1. Retreat uses integer
            // half: max 10 with 4 left gives 4 < 5, so the defender retreats, while max 9 with 4
            // left gives 4 < 4, so it does not.
            int num2 = Mathf.Max(Game.M.map[dx, dy].naval.TotalMaxHealthOfNavalShipsOnly(), 1);
            if (flag) //Attacker is a submarine fleet
            {
            damage.SubAttack(ref Game.M.map[ix, iy].naval.group, ref defFleet, 0);
            text = "Submarine Interdiction";
            }
            else
            {
                damage.SeaSurfaceVsSeaSurfaceOrSub(ref Game.M.map[ix, iy].naval.group, ref defFleet, 0);
                text = "Surface Interdiction";
            }
            ReportManager.BattleShowNavalCombatMaker(ix, iy, dx, dy, "Naval Combat");
            ObjectManager.SetDamagePopup(ix, iy, DamagePopup.NavalDamage, Damage.DefenderNavalCombatText);
            ObjectManager.SetDamagePopup(dx, dy, DamagePopup.NavalDamage, Damage.AttackerNavalCombatText);
            int num3 = Game.M.map[dx, dy].naval.TotalCurrentHealthOfNavalShipsOnly();
            // Health is read before sunk ships are removed, and the num3 > 0 test keeps a fully
            // sunk fleet from being ordered to retreat.
            if (num3 < num2 / 2 && num3 > 0)
            {
                ReportManager.CombatLogAddText("Defenders <color=yellow>RETREAT</color>");
                ObjectManager.InstantiateIconPopup(dx, dy, IconPopup.RetreatNaval);
                Game.M.map[dx, dy].AIMoveNavalRetreatOn();
                Selector.NullUpdate();
            }
            Game.M.map[ix, iy].naval.RemoveSunkShips();
            Game.M.map[dx, dy].naval.RemoveSunkShips();
            Game.M.replay.AddAttackOther(dx, dy);
            ObjectManager.InstantiateDamagePopup();
        }
        else
        {
            //ICON 2
            ObjectManager.InstantiateIconPopup(dx, dy, IconPopup.Interdiction);
            text = "Enemy Fleet Spotted";
            ReportManager.CombatLogAddText(Game.M.map[dx, dy].naval.IDText());
        }
        // Both branches end with a log entry and a unit refresh on both hexes.
        ReportManager.CombatLogCreate(dx, dy, text);
        Game.M.map[ix, iy].UpdateUnits();
        Game.M.map[dx, dy].UpdateUnits();
    }

    /// <summary>
    /// Spotting always uses the standard check here, and no friendly-port test is made.
    /// </summary>
    public void CarrierInterceptsNaval(int ix, int iy, int dx, int dy, ref List<Unit> defFleet)
    {
        Damage damage = new Damage();
        damage.ClearVariables();
        int num = Game.M.map[dx, dy].naval.owner();
        ReportManager.ClearBattleShowAndAddTitle(Game.M.country[num].politics.alliance);
        string text = string.Empty;
        bool flag = Game.M.map[dx, dy].naval.IsCarrierFleet();
        bool flag2 = MapFind.AttackerSpotsEnemyNavalInterdiction(ix, iy, dx, dy);
        if (flag2)
        {
            // The ID level, unit refresh and attack and defend use are all applied before any
            // damage is done.
            Game.M.map[ix, iy].naval.IncreaseIDLevel();
            Game.M.map[ix, iy].UpdateUnits();
            Game.M.map[dx, dy].UpdateUnits();
            Game.M.map[ix, iy].naval.AttackUsed();
            Game.M.map[dx, dy].naval.DefendUsed();
            int num2 = Mathf.Max(Game.M.map[dx, dy].naval.TotalMaxHealthOfNavalShipsOnly(), 1);
            text = "Carrier Interdiction";
            // A carrier fleet draws carrier-air versus carrier-air combat, and a fleet of only
            // surface targets takes a carrier strike. Any other fleet gets no damage call, yet the
            // naval display and popups below still run.
            if (flag)
            {
                damage.SeaNavAirVsSeaNavAir(ref Game.M.map[ix, iy].naval.group, ref defFleet);
                ReportManager.BattleShowCVCombatMaker(ix, iy, dx, dy, "Carrier Interdiction", 1);
                ObjectManager.SetDamagePopup(ix, iy, DamagePopup.AirToNavalDamage, Damage.DefenderNavalCombatText);
                ObjectManager.SetDamagePopup(dx, dy, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                Game.M.map[ix, iy].naval.RemoveSunkShips();
                Game.M.map[dx, dy].naval.RemoveSunkShips();
            }
            else if (Game.M.map[dx, dy].naval.IsOnlySurfaceTargetFleet())
            {
                damage.SeaNavAirVsSeaSurface(ref Game.M.map[ix, iy].naval.group, ref defFleet, 0, false);
                ReportManager.BattleShowCVCombatMaker(ix, iy, dx, dy, "Carrier Interdiction", 1);
                ObjectManager.SetDamagePopup(ix, iy, DamagePopup.AirDamage, Damage.DMissionDamage.ToString());
                ObjectManager.SetDamagePopup(dx, dy, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                Game.M.map[ix, iy].naval.RemoveSunkShips();
                Game.M.map[dx, dy].naval.RemoveSunkShips();
            }
            // These run for every spotted case, after any branch-specific display and popups.
            ReportManager.BattleShowNavalCombatMaker(ix, iy, dx, dy, "Naval Air Interdiction");
            ObjectManager.SetDamagePopup(ix, iy, DamagePopup.NavalDamage, Damage.DefenderNavalCombatText);
            ObjectManager.SetDamagePopup(dx, dy, DamagePopup.NavalDamage, Damage.AttackerNavalCombatText);
            int num3 = Game.M.map[dx, dy].naval.TotalCurrentHealthOfNavalShipsOnly();
            // The same retreat rule as the surface attack applies, with max health floored at 1
            // and halved by integer division.
            if (num3 < num2 / 2 && num3 > 0)
            {
                ReportManager.CombatLogAddText("Defenders <color=yellow>RETREAT</color>");
                ObjectManager.InstantiateIconPopup(dx, dy, IconPopup.RetreatNaval);
                Game.M.map[dx, dy].AIMoveNavalRetreatOn();
            }
            Game.M.map[ix, iy].naval.RemoveSunkShips();
            Game.M.map[dx, dy].naval.RemoveSunkShips();
            Game.M.replay.AddAttackOther(dx, dy);
            ObjectManager.InstantiateDamagePopup();
        }
        else
        {
            //ICON 2
            ObjectManager.InstantiateIconPopup(dx, dy, IconPopup.Interdiction);
            text = "Enemy Fleet Spotted";
            ReportManager.CombatLogAddText(Game.M.map[dx, dy].naval.IDText());
        }
        ReportManager.CombatLogCreate(dx, dy, text);
        Game.M.map[ix, iy].UpdateUnits();
        Game.M.map[dx, dy].UpdateUnits();
    }

}
