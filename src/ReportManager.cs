/*
 * Holds static report text for both alliances and the current battle. Global report lists in
 * Game.M.globalReports are indexed by alliance 1 or 2, and newReports flags unread text for each.
 * A battle summary is built by starting with ClearBattleShowAndAddTitle, filling the title,
 * description and loss fields through one BattleShow*Maker, and drawing it with BattleShow. The
 * detailed log grows through CombatLogAddText until CombatLogCreate stores it in
 * Game.M.battleReportsCurrent.
 */
using UnityEngine;

public class ReportManager
{
    /// <summary>
    /// Indexed by Game.M.moveOrderTurn. Slot 0 is an empty prefix, and alliances 1 and 2 get the
    /// silver and gold bold headers.
    /// </summary>
    static string[] combatReportColorTitle = {string.Empty, "<b><color=#c0c0c0ff>", "<b><color=#E2BA1CFF>" };    // green color ="#85DA10FF", rgba values 192 192 192 255 = silver, rgba values 226, 186, 28, 255 = gold
    /// <summary>
    /// Slots 1 and 2 are used by alliance number. The Global* add methods set them, and GlobalShow
    /// clears the current turn's slot when it draws.
    /// </summary>
    static bool[] newReports = new bool[3];
    /// <summary>
    /// When this is empty, BattleShow draws "No battle recorded this turn" instead of the summary
    /// boxes.
    /// </summary>
    static string title = string.Empty;

    public static string Retreat = "  <color=yellow>RETREATS</color>";
    public static string Destroyed = "  <color=red>DESTROYED</color>";
    public static string Surrender = "  <color=red>SURRENDERS</color>";
    public static string Shatters = "  <color=red>SHATTERS</color>";

    public static string Holds = "  HOLDS";
    public static string RefuseSurrender = "  RALLIES AND HOLDS";

    static string attackerDesc;
    static string defenderDesc;
    static string attackerLosses;
    static string defenderLosses;
    static string detailedReport;

    /// <summary>
    /// Kept between GlobalShow calls so the scroll offset survives across frames. ResetScroll
    /// returns it to the top.
    /// </summary>
    static Vector2 scrollPosition;

    public static bool NewReports(int turn) { return newReports[turn]; }
    
    public static void ResetScroll()
    {
        scrollPosition = new Vector2();
    }

    public static void GlobalAddMoveTurn(string message, int moveTurn)
    {
        Game.M.globalReports[moveTurn].Add(message);
        newReports[moveTurn] = true;
    }

    public static void GlobalClearAll()
    {
        Game.M.globalReports[1].Clear();
        Game.M.globalReports[2].Clear();
    }

    /// <summary>
    /// Identical to GlobalAdd: the message goes to both alliances' lists and marks both unread.
    /// </summary>
    public static void GlobalAddIntro(string message)
    {
        Game.M.globalReports[1].Add(message);
        Game.M.globalReports[2].Add(message);
        newReports[1] = true;
        newReports[2] = true;
    }

    public static void GlobalAdd(string message)
    {
        Game.M.globalReports[1].Add(message);
        Game.M.globalReports[2].Add(message);
        newReports[1] = true;
        newReports[2] = true;
    }

    /// <summary>
    /// Clears only the list of the alliance whose turn it is.
    /// </summary>
    public static void GlobalClearCurrentMoveTurn()
    {
        Game.M.globalReports[Game.M.moveOrderTurn].Clear();
    }

    public static bool IsGlobalEmpty()
    {
        return (Game.M.globalReports[Game.M.moveOrderTurn].Count == 0);
    }

    public static string GlobalGetString()
    {
        return Utility.StringCR(Game.M.globalReports[Game.M.moveOrderTurn].ToArray());
    }

    /// <summary>
    /// Drawing marks the current turn's reports as read. If the text measures 400 high with
    /// VerticalScreenSize 300, the content rect grows to 400 and a vertical bar is forced. At 200
    /// the content stays 300 and no bar is forced. The visible view is always VerticalScreenSize −
    /// 30 tall.
    /// </summary>
    public static void GlobalShow(float x, float y, float width, float VerticalScreenSize, float textHeight, GUIStyle style)
    {
        newReports[Game.M.moveOrderTurn] = false;
        bool flagVerticalScroll = true;
        float rScrollHeight = VerticalScreenSize;
        string strText = Utility.StringCR(Game.M.globalReports[Game.M.moveOrderTurn].ToArray());
        float verticalTextSizeClac = style.CalcHeight(new GUIContent(strText, string.Empty), width);
        if (verticalTextSizeClac < VerticalScreenSize)
            flagVerticalScroll = false;
        else
            rScrollHeight = verticalTextSizeClac;
        scrollPosition = GUIX.BeginScrollView(new Rect(x, y, width, VerticalScreenSize - 30), scrollPosition, new Rect(0, 0, width - 20, rScrollHeight), false, flagVerticalScroll);
        GUI.Box(new Rect(0, 0, width - 30, verticalTextSizeClac), strText, style);
        GUIX.EndScrollView();
    }

    /// <summary>
    /// Clears every summary field and the detailed log, then makes the alliance header the first
    /// log line. Call this before the makers and any CombatLogAddText.
    /// </summary>
    public static void ClearBattleShowAndAddTitle()
    {
        title = string.Empty;
        attackerDesc = string.Empty;
        defenderDesc = string.Empty;
        attackerLosses = string.Empty;
        defenderLosses = string.Empty;
        detailedReport = string.Empty;
        CombatLogAddText(GUIX.GoldColor(combatReportColorTitle[Game.M.moveOrderTurn] + Game.M.allianceNames[Game.M.moveOrderTurn] + " Attacking</color></b>"));
     }

    /// <summary>
    /// Takes the alliance name from the argument but the header color still from
    /// Game.M.moveOrderTurn.
    /// </summary>
    public static void ClearBattleShowAndAddTitle(int alliance)
    {
        title = string.Empty;
        attackerDesc = string.Empty;
        defenderDesc = string.Empty;
        attackerLosses = string.Empty;
        defenderLosses = string.Empty;
        detailedReport = string.Empty;
        CombatLogAddText(GUIX.GoldColor(combatReportColorTitle[Game.M.moveOrderTurn] + Game.M.allianceNames[alliance] + " Attacking</color></b>"));
    }

    /// <summary>
    /// Draws the background at the same place in both cases. Only a non-empty title shows the
    /// attacker and defender boxes, each as description plus losses.
    /// </summary>
    public static void BattleShow(Texture2D background)
    {
        if (title.Length > 0)
        {
            GUI.DrawTexture(new Rect((Screen.width * .5f) - 250, 55, background.width, background.height), background);

            GUI.Box(new Rect((Screen.width * .5f) - 260, 55, 490, 20), title, GUIX.StyleAlignBoxCenter(0));

            GUI.Box(new Rect((Screen.width * .5f) - 240, 80, 250, 120), Utility.String(attackerDesc, "\n", attackerLosses));

            GUI.Box(new Rect((Screen.width * .5f) + 10, 80, 250, 120), Utility.String(defenderDesc, "\n", defenderLosses));
        }
        else
        {
            GUI.DrawTexture(new Rect((Screen.width * .5f) - 250, 55, background.width, background.height), background);

            GUI.Box(new Rect((Screen.width * .5f) - 260, 105, 490, 20), "No battle recorded this turn", GUIX.StyleAlignBoxCenter(0));
        }
    }

    /// <summary>
    /// With one attacking stack, the unit's name is shown. With more, a count is shown: 3 stacks
    /// with air support give "3 Units with air support". Attacker losses read Damage.D* and
    /// defender losses read Damage.A*.
    /// </summary>
    public static void BattleShowLandCombatMaker(int dx, int dy, string attacktitle, bool AttGroundSupport, bool DefGroundSupport, bool defenderRetreat, bool defenderSurrender, bool defenderDestroyed, bool defenderShattered)
    {
        title = attacktitle;
        attackerLosses = "<b>Losses:</b>";
        defenderLosses = "<b>Losses:</b>";

        string unit = " Units";
        if (Combat.landAttackStack.Count == 1)
        {
            unit = Game.M.map[Combat.landAttackStack[0].x, Combat.landAttackStack[0].y].land.name;
            if (AttGroundSupport)
                attackerDesc = unit + " with air support";
            else
                attackerDesc = unit;
        }
        else
        {
            if (AttGroundSupport)
                attackerDesc = Combat.landAttackStack.Count + unit + " with air support";
            else
                attackerDesc = Combat.landAttackStack.Count + unit;
        }
        attackerLosses += "\nAir: " + Damage.DAirDamage + "\nLand: " + Damage.DLandDamage;

        if (DefGroundSupport)
            defenderDesc = Game.M.map[dx, dy].land.name + " with air support";
        else
            defenderDesc = Game.M.map[dx, dy].land.name;
        defenderLosses += "\nAir: " + Damage.AAirDamage + "\nLand: " + Damage.ALandDamage;

        // HOLDS is added only when no outcome flag is set. Any set flags are each added in this
        // order.
        if (!defenderRetreat && !defenderSurrender && !defenderDestroyed && !defenderShattered)
            defenderLosses += Holds;
        if (defenderRetreat)
            defenderLosses += Retreat;
        if (defenderSurrender)
            defenderLosses += Surrender;
        if (defenderDestroyed)
            defenderLosses += Destroyed;
        if (defenderShattered)
            defenderLosses += Shatters;
    }

    /// <summary>
    /// attackKindType selects the target branch: 3 reads the hex's air unit, 2 its land unit, 1 its
    /// naval group, and 4 its map label. Any other value leaves defenderDesc as
    /// ClearBattleShowAndAddTitle left it.
    /// </summary>
    public static void BattleShowAirCombatMaker(int ax, int ay, int dx, int dy, string attacktitle, int attackKindType)
    {
        title = attacktitle;
        if (Game.M.map[ax, ay].HasAir)
            attackerDesc = Game.M.map[ax, ay].air.name;
        else
            attackerDesc = "Unescorted";
        attackerLosses = "<b>Losses:</b>\nAir: " + Damage.DAirDamage;

        defenderLosses = "<b>Losses:</b>";
        if (attackKindType == 3)
        {
            if (Game.M.map[dx, dy].HasAir)
            {
                // The air unit's name is shown only when an enemy of its owner is next to the hex.
                // Otherwise the generic "Enemy Airfield" is used.
                if (Hex.HasEnemyUnitsNextToHex(dx, dy, Game.M.map[dx, dy].air.owner))
                    defenderDesc = Game.M.map[dx, dy].air.name + " airfield";
                else
                    defenderDesc = "Enemy Airfield";
                defenderLosses += "\nAir: " + Damage.AAirDamage;
            }
            else
            {
                defenderDesc = "No interceptors";
                defenderLosses += "\nAir: 0";
            }
        }
        if (attackKindType == 2)
        {
            if (Hex.HasEnemyUnitsNextToHex(dx, dy, Game.M.map[dx, dy].land.owner))
                defenderDesc = Game.M.map[dx, dy].land.name;
            else
                defenderDesc = "Enemy Forces";
            defenderLosses += "\nAir: " + Damage.AAirDamage + "\nLand: " + Damage.ALandDamage;
        }
        if (attackKindType == 1)
        {
            defenderDesc = Game.M.map[dx, dy].naval.CombatText();
            defenderLosses += "\nAir: " + Damage.AAirDamage + "\nDamage: " + Damage.ANavalDamage + "\nSunk: " + Damage.ANavalSinks;
        }
        if (attackKindType == 4)
        {
            // An empty label falls back to "Resources"; the CV version has no such fallback.
            if (Game.M.map[dx, dy].mapLabel.text.Length == 0)
                defenderDesc = "Resources";
            else
                defenderDesc = Game.M.map[dx, dy].mapLabel.text;
            defenderLosses += "\nAir: " + Damage.AAirDamage + "\nDamage: " + Damage.AMissionDamage;
        }
    }

    /// <summary>
    /// Without interception, defenderLosses is not assigned here and keeps its earlier value. On a
    /// failed drop that was intercepted, the loss of one transport and half the land unit is added.
    /// </summary>
    public static void BattleShowParadropCombatMaker(int ax, int ay, string attacktitle, bool successOrFailure, bool escorted, bool intercepted)
    {
        title = attacktitle;
        attackerDesc = Game.M.map[ax, ay].land.name;
        if (escorted)
            attackerDesc += " with escort";
        if (intercepted)
        {
            defenderDesc = "Interceptors";
            attackerLosses = "<b>Losses:</b>\nAir: " + Damage.DAirDamage;
            if (!successOrFailure)
                attackerLosses += ", 1 Air Transport\nLand: 50% Casualties";
            defenderLosses = "<b>Losses:</b>\nAir: " + Damage.AAirDamage;
        }
        else
        {
            defenderDesc = "None";
            attackerLosses = "<b>Losses:</b>\nAir: " + Damage.DAirDamage;
        }
    }

    /// <summary>
    /// The attacker is described by the carrier-group count at ax, ay. Unlike the air version,
    /// branches 2 and 3 name the defending unit without an adjacency check.
    /// </summary>
    public static void BattleShowCVCombatMaker(int ax, int ay, int dx, int dy, string attacktitle, int attackKindType)
    {
        title = attacktitle;
        attackerDesc = Game.M.map[ax, ay].naval.CarrierGroupCount() + " CV air strike";

        attackerLosses = "<b>Losses:</b>";
        attackerLosses += "\nAir: " + Damage.DAirDamage + "\nDamage: " + Damage.DNavalDamage + "\nSunk: " + Damage.DNavalSinks;

        defenderLosses = "<b>Losses:</b>";
        if (attackKindType == 3)
        {
            defenderDesc = Game.M.map[dx, dy].air.name + " airfield";
            defenderLosses += "\nAir: " + Damage.AAirDamage;
        }
        if (attackKindType == 2)
        {
            defenderDesc = Game.M.map[dx, dy].land.name;
            defenderLosses += "\nAir: " + Damage.AAirDamage + "\nLand: " + Damage.ALandDamage;
        }
        if (attackKindType == 1)
        {
            defenderDesc = Game.M.map[dx, dy].naval.CombatText();
            defenderLosses += "\nAir: " + Damage.AAirDamage + "\nDamage: " + Damage.ANavalDamage + "\nSunk: " + Damage.ANavalSinks;
        }
        if (attackKindType == 4)
        {
            defenderDesc = Game.M.map[dx, dy].mapLabel.text;
            defenderLosses += "\nAir: " + Damage.AAirDamage + "\nDamage: " + Damage.AMissionDamage;
        }
    }

    public static void BattleShowNavalCombatMaker(int ax, int ay, int dx, int dy, string attacktitle)
    {
        title = attacktitle;
        attackerDesc = Game.M.map[ax, ay].naval.CombatText();

        attackerLosses = "<b>Losses:</b>";
        defenderLosses = "<b>Losses:</b>";

        attackerLosses += "\nDamage: " + Damage.DNavalDamage + "\nSunk: " + Damage.DNavalSinks;

        defenderDesc = Game.M.map[dx, dy].naval.CombatText();

        defenderLosses += "\nDamage: " + Damage.ANavalDamage + "\nSunk: " + Damage.ANavalSinks;
    }

    /// <summary>
    /// Same layout as BattleShowNavalCombatMaker, but the defender's description comes from the
    /// caller instead of the target hex.
    /// </summary>
    public static void BattleNavalResult(int ax, int ay, string defenderTitle, string attacktitle)
    {
        title = attacktitle;
        attackerDesc = Game.M.map[ax, ay].naval.CombatText();

        attackerLosses = "<b>Losses:</b>";
        defenderLosses = "<b>Losses:</b>";

        attackerLosses += "\nDamage: " + Damage.DNavalDamage + "\nSunk: " + Damage.DNavalSinks;

        defenderDesc = defenderTitle;

        defenderLosses += "\nDamage: " + Damage.ANavalDamage + "\nSunk: " + Damage.ANavalSinks;
    }

    public static void CombatLogAddText(string text)
    {
        // Each piece of text is followed by a newline, so successive calls produce one line each.
        detailedReport = Utility.String(detailedReport, text, "\n");
    }

    /// <summary>
    /// The title parameter hides the static title field, so the stored report uses the caller's
    /// title. The current detailedReport string goes into the new report, and later appends build a
    /// new string without changing it.
    /// </summary>
    public static void CombatLogCreate(int x, int y, string title)
    {
        var i = new BattleReport
            {
                x = x,
                y = y,
                title = title,
                text = detailedReport
            };
        Game.M.battleReportsCurrent.Add(i);
    }

    /// <summary>
    /// Builds its text from the two names alone and neither reads nor clears detailedReport.
    /// </summary>
    public static void CombatLogCreateAirOverrun(int x, int y, string landUnitName, string airUnitName)
    {
        BattleReport i = new BattleReport();
        i.x = x;
        i.y = y;
        i.title = "Air Unit Overrun";
        i.text = Utility.String(landUnitName, " attacks airfield.\n", airUnitName, " overrun.");
        Game.M.battleReportsCurrent.Add(i);
    }

    public static void CombatLogClearCurrent()
    {
        // Clears only the detailed log; the summary fields drawn by BattleShow are kept.
        detailedReport = string.Empty;
    }

} // End of Class ReportManager
