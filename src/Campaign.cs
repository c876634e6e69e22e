/*
 * Loads the AI campaign script files into a list of scripted events and runs each event's action
 * against the shared game state held in Game.M. GetScripts joins the script files into one array
 * of lines in a fixed order. PullEvents reads those lines and fills one Campaign per block, from a
 * front command line to "$End". Each turn, Process sends an event to its command handler. The
 * handler runs CheckControlFlag, acts on the map, strategy or gather list, sets the success flag
 * and calls CompleteAIActionCheck, which moves eventStage toward the end state reported by
 * Resolved. ListScriptAI draws an immediate-mode GUI editor for one event's fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

[System.Serializable]
public class Campaign {

    static int if_PlanChange;
    /// <summary>
    /// Selection indexes for the editor in ListScriptAI. They are static, so every Campaign shares
    /// them, and each is clamped before use because the next event drawn may have a shorter list.
    /// </summary>
    static int xyAreaIndex;
    static int xyControlIndex;

    /// <summary>
    /// Front command tokens. PullEvents compares them against the text before '=' with whitespace
    /// removed, while it is waiting for a new event (state 0). EndText is only matched inside an
    /// event body, where it closes the event.
    /// </summary>
    public const string GatherLandText   = "$GatherLand";
    public const string GrandStrategyText   = "$GrandStrategy";
    public const string TransportText   = "$Transport";
    public const string InvasionText   = "$Invasion";
    public const string GatherNavalText   = "$GatherNaval";
    public const string ChangeOrderText = "$ChangeOrder";
    public const string GiveUnitText    = "$GiveUnit";
    public const string ChangeBuildText = "$ChangeBuild";
    public const string GatherAirText   = "$GatherAir";
    public const string EndText   = "$End";

    // command - front command

    public const int CGatherLand = 1;
    public const int CGrandStrategy = 2;
    public const int CTransport = 3;
    public const int CInvasion = 4;
    public const int CGatherNaval = 5;
    public const int CChangeOrder = 6;
    public const int CGiveUnit = 7;
    public const int CChangeBuild = 8;
    public const int CGatherAir = 9;

    // lifeSpan - once the conditions have been met then this event will end

    public const int COnce = 1;
    public const int CTillTrigger = 2;
    public const int CContinuous = 3;

    // alliance - xy area can have a specified alliance

    public const int CControl = 1;
    public const int COwnAndControl = 2;

    // names of script elements

    public const string ActionCountry = "actionCountry";
    /// <summary>
    /// Script keys, matched exactly and case-sensitively against the key part of a body line after
    /// whitespace has been stripped.
    /// </summary>
    public const string TargetCountry = "targetCountry";
    public const string If_Date = "if_Date";
    public const string If_Country = "if_Country";
    public const string If_Alliance = "if_Alliance";
    public const string If_Flag = "if_Flag";
    public const string Flag = "flag";
    public const string If_Entry = "if_Entry";
    public const string If_Surrender = "if_Surrender";       // if_Country is surrendered or not
    public const string XYControl = "xyControl";
    public const string LandUnitInRadius = "landUnitInRadius";   // There must be these many enemy land units in the location band radius {x,y,units,range}
    public const string If_Plan = "if_Plan";
    public const string LifeSpan = "lifespan";    // event life span command - lifespan=1
    public const string Once = "once";        // lifespan resolves as a value
    public const string TillTrigger = "tillTrigger";
    public const string Continuous = "continuous";
    public const string XYArea = "xyArea";            // x,y,alliance status - xyArea=1,1,2
    public const string AllAreaOf = "allAreaOf";

    public const string UnitID = "unitID";
    public const string AttackOnlyInClear = "attackOnlyInClear";
    /// <summary>
    /// Any line that contains this substring anywhere skips whitespace removal on its value, so a
    /// unit name keeps its inner spaces and any spaces written after '='.
    /// </summary>
    public const string Name = "name";  // exception in that the front command is name

    public const string StrategyOffense = "strategyOffense";
    public const string Setup = "setup";
    public const string SetupSmall = "setupSmall";
    public const string LandAssets = "landAssets";
    public const string HQAsset = "hqAsset";
    public const string CarrierAssets = "carrierAssets";
    public const string BattleAssets = "battleAssets";
    public const string NavalSupportAssets = "navalSupportAssets";
    public const string AirAssets = "airAssets";
    public const string BuildPriority = "buildPriority";
    public const string Range = "range";
    public const string Advancement = "advancement";
    public const string Plan = "plan";      // used with gather AI planning
    public const string RandomizePlanMax = "randomizePlanMax";

    /// <summary>
    /// Alliance words map to numbers here and in AllianceStringToNumber: Axis is 1, Allies is 2 and
    /// Neutral is 0. The same numbers are compared with politics.alliance in CheckControlFlag.
    /// </summary>
    public const string Axis = "Axis";
    public const string Allies = "Allies";
    public const string Neutral = "Neutral";
    public const string True = "true";
    public const string False = "false";

    /// <summary>
    /// Values for if_Surrender. 1 requires if_Country to have surrendered, 2 requires it not to
    /// have, and the default -1 skips the check.
    /// </summary>
    public const int CheckTrueSurrender = 1;
    public const int CheckFalseSurrender = 2;
    /// <summary>
    /// eventStage values. PullEvents also uses CalculateStage as its "inside an event body" parser
    /// state, with 0 meaning it is waiting for a front command.
    /// </summary>
    const int CalculateStage = 1;
    const int EndStage = 2;

    // hexmap objective or what objective not to ignore in AI order

    public const string TrueAxis = "trueAxis";
    public const string FalseAxis = "falseAxis";
    public const string TrueAllied = "trueAllies";
    public const string FalseAllied = "falseAllies";
    /// <summary>
    /// Negative markers stored in the g of an xyArea entry when its third value is one of the
    /// objective words. They are below zero, so ChangeOrder never writes them as an AI order value.
    /// Instead they set or clear AIObjective slot 0 (Axis) or slot 1 (Allies).
    /// </summary>
    const int axisTrue = -3;
    const int axisFalse = -1;
    const int alliedTrue = -4;
    const int alliedFalse = -2;

    /// <summary>
    /// setupTime value produced by "setupSmall", and also by "strategyOffense=false". When
    /// setupTime equals this, Transport and Invasion take units only from the restricted garrison
    /// lists.
    /// </summary>
    const int SmallTransportOrInvasion = 1;

    // front command variables

    public int command;

    // member variables

    int lifeSpan = -1;
    /// <summary>
    /// Defaults to the game start date. CheckControlFlag only passes once the current game date is
    /// strictly later than this value.
    /// </summary>
    DateTime if_date = Game.M.gameStartDate;
    /// <summary>
    /// Index into Game.M.country of the country that performs the event. Process lets country 0 act
    /// on every call, whatever its turn or surrender state.
    /// </summary>
    int actionCountry;
    int targetCountry;
    /// <summary>
    /// -1 disables all if_Country checks in CheckControlFlag, including if_Alliance, if_Entry and
    /// if_Surrender, since those are only tested when a country is set.
    /// </summary>
    int if_Country = -1;
    int if_flag = -1;    // if this flag test as true 
    int flag = -1;           // flag if it was success and need to set this flag as true
    int if_entryCheck = -1; // if if_Country then this country has entry - false if country surrendered
    /// <summary>
    /// Each entry's g is an alliance number that must match the alliance of the country controlling
    /// that hex. A g of -1 comes from an unknown alliance word.
    /// </summary>
    List<Hex.MapXY> if_XYControl = new List<Hex.MapXY>();
    int if_Alliance = -1;    // if_Alliance if_Country
    int if_Surrender = -1;    // if_Country is surrendered
    /// <summary>
    /// The g field holds the unit count, not a map value, and its sign selects the test in
    /// CheckControlFlag. Left as Hex.Null, the radius test is skipped because IsValidMapXY fails.
    /// </summary>
    Hex.MapXY if_LandUnitInRadius = Hex.Null;  // There must be these many enemy land units in the location band radius {x,y,units,range}
    bool surrender;
    /// <summary>
    /// 0 counts only the centre hex; a positive value searches an area of this radius around the
    /// centre.
    /// </summary>
    int if_radius;
    int if_radius_alliance = -1;
    /// <summary>
    /// An empty list accepts any strategy plan; otherwise the action country's current Plan must
    /// equal one of the entries.
    /// </summary>
    List<int> if_Plan = new List<int>();
    /// <summary>
    /// Shared by several commands: GatherLand uses it as the Gather timer, GrandStrategy writes it
    /// to WinMode, and Transport and Invasion compare it with SmallTransportOrInvasion.
    /// </summary>
    int setupTime;
    int airAssets;    // max number of fighter to gather this turn
    int landAssets;   // max number of land units to gather this turn
    int armorAssets;  // max number of armor units to gather this turn
    int BGAssets;
    bool hqAsset;     // if there is a HQ in the area can gather it
    int CVAssets;
    int CADDDEAssets;
    /// <summary>
    /// Set from the front command: 2 for land, 3 for air, 101 for naval, 102 for transport and 103
    /// for invasion. It goes into Gather.Kind or into the g of the unit gather targets that the
    /// handlers write.
    /// </summary>
    int gatherType;
    bool attackOnlyInClear;
    bool flagTest;              // if true this event is a success - set the flag
    /// <summary>
    /// Also written by the advancement, randomizePlanMax and plan keys, so the last of these in the
    /// script wins. -1 means unset, and Transport and Invasion then replace it with
    /// AI_StrategicRange.
    /// </summary>
    int range = -1;   // set distance between home and action - gathering air of different plans - plan value if 100 + plan
    /// <summary>
    /// Map positions for most commands. For changeBuild it instead holds priority numbers in g at
    /// position 0,0, and ChangeBuild reads those by index.
    /// </summary>
    List<Hex.MapXY> xyArea = new List<Hex.MapXY>();
    string text = string.Empty;
    string unitName = string.Empty;
    int unitID = -1;
    /// <summary>
    /// Starts at CalculateStage so the first successful check performs the action.
    /// CompleteAIActionCheck is the only method that changes it.
    /// </summary>
    int eventStage = CalculateStage;
    // end of member variables

    public Campaign() { }

    // Returns true when this event is complete
    public bool Resolved {
        get { return eventStage == EndStage; }
    }

    /// <summary>
    /// Builds one line array from the per-command script files in a fixed order: giveUnit,
    /// gatherLand, invasion, transport, gatherAir, gatherNaval, changeOrder, changeBuild,
    /// grandStrategy. That order is the order of the events returned by PullEvents. A "#" marker
    /// line is added before each file's lines even when the file is absent, so the debug log shows
    /// where each file begins.
    /// </summary>
    static string[] GetScripts() {
        bool isGatherLand  = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_gatherLand.txt");
        bool isInvasion  = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_invasion.txt");
        bool isGatherNaval = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_gatherNaval.txt");
        bool isChangeBuild  = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_changeBuild.txt");
        bool isGiveUnit  = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_giveUnit.txt");
        bool isGrandStrategy = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_grandStrategy.txt");
        bool isTransport = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_transport.txt");
        bool isGatherAir = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_gatherAir.txt");
        bool isChangeOrder = File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_changeOrder.txt");

        List<string> s = new List<string>();
        string[] changeBuild, gatherLand, gatherNaval, changeOrder, giveUnit, grandStrategy, transport, invasion, gatherAir;
        // Marker lines start with '#', so PullEvents treats them as comments and copies them into
        // the debug log.
        s.Add("#_giveUnit.txt");
        if(isGiveUnit) {
            giveUnit = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_giveUnit.txt");
            s.AddRange(giveUnit);
        }
        s.Add("#_gatherLand.txt");
        if(isGatherLand) {
            gatherLand = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_gatherLand.txt");
            s.AddRange(gatherLand);
        }
        s.Add("#_invasion.txt");
        if(isInvasion) {
            invasion = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_invasion.txt");
            s.AddRange(invasion);
        }
        s.Add("#_transport.txt");
        if(isTransport) {
            transport = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_transport.txt");
            s.AddRange(transport);
        }
        s.Add("#_gatherAir.txt");
        if(isGatherAir) {
            gatherAir = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_gatherAir.txt");
            s.AddRange(gatherAir);
        }
        s.Add("#_gatherNaval.txt");
        if(isGatherNaval) {
            gatherNaval = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_gatherNaval.txt");
            s.AddRange(gatherNaval);
        }
        s.Add("#_changeOrder");
        if (isChangeOrder) {
            changeOrder = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_changeOrder.txt");
            s.AddRange(changeOrder);
        }
        s.Add("#_changeBuild.txt");
        if(isChangeBuild) {
            changeBuild = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_changeBuild.txt");
            s.AddRange(changeBuild);
        }
        s.Add("#_grandStrategy.txt");
        if(isGrandStrategy) {
            grandStrategy = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_grandStrategy.txt");
            s.AddRange(grandStrategy);
        }
        return s.ToArray();
    }

    /// <summary>
    /// Parses the joined script lines into events with a two-state machine. In state 0 a front
    /// command starts a new event; in CalculateStage each key=value line fills the current Campaign
    /// until "$End" adds it to the result. Every problem is appended to a debug text that goes to
    /// the Unity console and to "_aiScriptErrors.txt". errorText is only overwritten when an error
    /// was flagged.
    /// </summary>
    public static List<Campaign> PullEvents(ref string errorText) {
        Campaign campaign = new Campaign();
        List<Campaign> eventCampaign = new List<Campaign>();
        bool error = false;
        int state = 0;
        string debug = "##Start Debug Scripts";

        string[] line = GetScripts();
        if(line.Length == 0) {
            MessageManager.SendGUIMessage("no script files found");
            return eventCampaign;
        }


        // temp indexes the joined array, marker lines included, so the number in "Error No Command
        // Line" is a position in that array, not in a single file.
        for(int temp = 0; temp < line.Length; temp++) {
            if(line[temp].Length > 0) {
                if(line[temp].Substring(0, 1) == "#") {  // comment
                    debug = Utility.String(debug, "\n" + line[temp]);
                }
                // Lines starting with '/' or '#' are skipped. Empty lines never reach here because
                // of the length test above.
                if(line[temp].Substring(0, 1) != "/" && line[temp].Substring(0, 1) != "#") {
                    string[] parse;
                    if(line[temp].Contains(Name)) {   // name exception lowercase
                        parse = (line[temp].Split('='));
                        parse[0] = Utility.RemoveWhitespace(parse[0]);
                    } else {   // uppercase OK
                        // All whitespace is removed before splitting, so "xyArea = 10, 12,
                        // trueAxis" becomes key "xyArea" and value "10,12,trueAxis".
                        string tempText = Utility.RemoveWhitespace(line[temp]);
                        parse = tempText.Split('=');
                    }
                    // The parser state carries across file boundaries. A block without "$End"
                    // leaves it in CalculateStage, so the next file's front command is reported as
                    // an unrecognized command.
                    if(state == CalculateStage) {
                        try {
                            bool isCommand = false;
                            if(parse[0] == If_Flag) { isCommand = true; campaign.if_flag = Convert.ToInt32(parse[1]); }
                            if(parse[0] == Flag) { isCommand = true; campaign.flag = Convert.ToInt32(parse[1]); }
                            if(parse[0] == ActionCountry) { isCommand = true; campaign.actionCountry = Convert.ToInt32(parse[1]); }
                            if(parse[0] == TargetCountry) { isCommand = true; campaign.targetCountry = Convert.ToInt32(parse[1]); }
                            // The date value is read in month/day/year order, with the parts
                            // separated by '/'.
                            if(parse[0] == If_Date) { isCommand = true; string[] d = parse[1].Split('/'); campaign.if_date = new DateTime(Convert.ToInt32(d[2]), Convert.ToInt32(d[0]), Convert.ToInt32(d[1])); }
                            if(parse[0] == If_Country) { isCommand = true; campaign.if_Country = Convert.ToInt32(parse[1]); }
                            if(parse[0] == If_Alliance) { isCommand = true; campaign.if_Alliance = AllianceStringToNumber(parse[1]); }
                            if(parse[0] == If_Entry) { isCommand = true; campaign.if_entryCheck = Convert.ToInt32(parse[1]); }
                            // Expects x,y,alliance word. An unknown word is only logged, not
                            // flagged as an error, and the entry is still added with g = -1.
                            if(parse[0] == XYControl) {
                                isCommand = true;
                                string[] xy = parse[1].Split(',');
                                Hex.MapXY tempxy;
                                tempxy = new Hex.MapXY();
                                tempxy.x = Convert.ToInt32(xy[0]);
                                tempxy.y = Convert.ToInt32(xy[1]);
                                tempxy.g = -1;
                                if(xy[2] == Axis) { tempxy.g = 1; }
                                if(xy[2] == Allies) { tempxy.g = 2; }
                                if(xy[2] == Neutral) { tempxy.g = 0; }
                                if(tempxy.g == -1) { debug = Utility.String(debug, "\nXYControl wrong alliance name - " + line[temp]); }
                                campaign.if_XYControl.Add(tempxy);
                            }
                            // Any value other than the exact word "true" sets the not-surrendered
                            // check.
                            if(parse[0] == If_Surrender) { isCommand = true; if(parse[1] == True) { campaign.if_Surrender = CheckTrueSurrender; } else { campaign.if_Surrender = CheckFalseSurrender; } }
                            if(parse[0] == If_Plan) {
                                isCommand = true;
                                string[] s = parse[1].Split(',');
                                for(int i = 0; i < s.Length; i++) {
                                    campaign.if_Plan.Add(Convert.ToInt32(s[i]));
                                }
                            }
                            // Values other than "true" or "false" leave setupTime unchanged while
                            // still counting as a recognized command.
                            if(parse[0] == StrategyOffense) { isCommand = true;
                                if(parse[1] == True) { campaign.setupTime = 0; }
                                if(parse[1] == False) { campaign.setupTime = 1; }
                            }
                            if(parse[0] == Range) { isCommand = true; campaign.range = Convert.ToInt32(parse[1]); }
                            // Requires all five parts. A shorter value throws on the missing index
                            // and is reported by the catch below as a formatting error. The unit
                            // count is stored in the centre position's g.
                            if(parse[0] == LandUnitInRadius) {  // x,y,units,range,alliance
                                isCommand = true;
                                string[] xy = parse[1].Split(',');
                                campaign.if_LandUnitInRadius.x = Convert.ToInt32(xy[0]);
                                campaign.if_LandUnitInRadius.y = Convert.ToInt32(xy[1]);
                                campaign.if_LandUnitInRadius.g = Convert.ToInt32(xy[2]);
                                campaign.if_radius_alliance = -1;
                                campaign.if_radius = Convert.ToInt32(xy[3]);
                                if(xy[4] == Axis) { campaign.if_radius_alliance = 1; }
                                if(xy[4] == Allies) { campaign.if_radius_alliance = 2; }
                                if(xy[4] == Neutral) { campaign.if_radius_alliance = 0; }
                                if(campaign.if_radius_alliance == -1) { debug = Utility.String(debug, "\nRadius wrong alliance name - " + line[temp]); }
                            }
                            // An unrecognized word leaves lifeSpan at -1. That is only reported
                            // when "$End" is reached, as Missing Lifespan.
                            if(parse[0] == LifeSpan) {  // lifespan=once tillTrigger continuous (1, 2, 3)
                                isCommand = true;
                                if(parse[1] == Once) { campaign.lifeSpan = COnce; }
                                if(parse[1] == TillTrigger) { campaign.lifeSpan = CTillTrigger; }
                                if(parse[1] == Continuous) { campaign.lifeSpan = CContinuous; }
                            }
                            // Two parts give g = 0. A third part is first matched against the
                            // objective words, and otherwise parsed as an integer AI order. For
                            // example, "5,7,falseAllies" stores g = -2, and "5,7,3" stores g = 3.
                            if(parse[0] == XYArea) {  // x,y,alliance
                                isCommand = true;
                                string[] xy = parse[1].Split(',');
                                int passMarker = 0;
                                if(xy.Length == 3) {
                                    if(xy[2] == TrueAxis)       { passMarker = axisTrue; }
                                    if(xy[2] == FalseAxis)      { passMarker = axisFalse; }
                                    if(xy[2] == TrueAllied)     { passMarker = alliedTrue; }
                                    if(xy[2] == FalseAllied)    { passMarker = alliedFalse; }
                                    if(passMarker == 0)         { passMarker = Convert.ToInt32(xy[2]); }
                                }
                                campaign.xyArea.Add(Hex.ConvertMapXY(Convert.ToInt32(xy[0]), Convert.ToInt32(xy[1]), passMarker));
                            }
                            if(parse[0] == Setup) { isCommand = true; campaign.setupTime = Convert.ToInt32(parse[1]); }
                            if(parse[0] == SetupSmall) { isCommand = true; campaign.setupTime = SmallTransportOrInvasion; }
                            if(parse[0] == LandAssets) { isCommand = true; campaign.landAssets = Convert.ToInt32(parse[1]); }
                            if(parse[0] == AirAssets) { isCommand = true; campaign.airAssets = Convert.ToInt32(parse[1]); }
                            if(parse[0] == HQAsset) { isCommand = true; campaign.hqAsset = true; }
                            if(parse[0] == BattleAssets) { isCommand = true; campaign.BGAssets = Convert.ToInt32(parse[1]); }
                            if(parse[0] == CarrierAssets) { isCommand = true; campaign.CVAssets = Convert.ToInt32(parse[1]); }
                            if(parse[0] == NavalSupportAssets) { isCommand = true; campaign.CADDDEAssets = Convert.ToInt32(parse[1]); }
                            // Each comma-separated value becomes an entry at 0,0 with the value in
                            // g, appended after any xyArea entries already read. ChangeBuild then
                            // reads them by position.
                            if(parse[0] == BuildPriority) {
                                isCommand = true;
                                string[] priority = parse[1].Split(',');
                                foreach(string s in priority) {
                                    campaign.xyArea.Add(Hex.ConvertMapXY(0, 0, Convert.ToInt32(s)));
                                }
                            }
                            if(parse[0] == Name) { isCommand = true; campaign.unitName = parse[1]; }
                            if(parse[0] == UnitID) { isCommand = true; campaign.unitID = Convert.ToInt32(parse[1]); }
                            // advancement, randomizePlanMax and plan all write range. plan adds
                            // 100 so GrandStrategy can tell a fixed plan from a random maximum:
                            // plan=3 stores 103, and randomizePlanMax=4 stores 4.
                            if (parse[0] == Advancement) { isCommand = true; campaign.range = Convert.ToInt32(parse[1]); }
                            if (parse[0] == AttackOnlyInClear) { isCommand = true; campaign.attackOnlyInClear = true; }
                            if (parse[0] == RandomizePlanMax) { isCommand = true; campaign.range = Convert.ToInt32(parse[1]); }
                            if (parse[0] == Plan) { isCommand = true; campaign.range = Convert.ToInt32(parse[1]); campaign.range += 100; }

                            // Closing an event resets the parser to wait for a front command and
                            // starts a fresh Campaign. Lines after this point never modify the
                            // stored event.
                            if(parse[0] == EndText) {
                                isCommand = true;
                                state = 0;
                                // A missing lifespan is logged but does not set error, and the
                                // event is still added.
                                if(campaign.lifeSpan < 1) {
                                    debug = Utility.String(debug, "\nMissing Lifespan - " + line[temp]);
                                }
                                eventCampaign.Add(campaign);
                                campaign = new Campaign();
                            }

                            // Keys that match nothing mark the whole run as failed; parsing still
                            // continues with the next line.
                            if(!isCommand) {
                                error = true;
                                debug = Utility.String(debug, "\nError Unrecognized Command - " + line[temp]);
                            }
                        }
                        catch {
                            // Any exception, such as a non-numeric value, a line without '=' whose
                            // key reads parse[1], or too few comma parts, lands here. The keys
                            // already applied to the current event stay in place.
                            error = true;
                            debug = Utility.String(debug, "\nError Formatting - " + line[temp]);
                        }
                    } else if(state == 0) { // front commands
                        if(parse[0] == GatherLandText) {
                            state = CalculateStage;
                            campaign.command = CGatherLand;
                            campaign.gatherType = 2;
                        }
                        if(parse[0] == GrandStrategyText) {
                            state = CalculateStage;
                            campaign.command = CGrandStrategy;
                        }
                        if(parse[0] == TransportText) {
                            state = CalculateStage;
                            campaign.command = CTransport;
                            campaign.gatherType = 102;
                        }
                        if(parse[0] == InvasionText) {
                            state = CalculateStage;
                            campaign.command = CInvasion;
                            campaign.gatherType = 103;
                        }
                        if(parse[0] == ChangeOrderText) {
                            state = CalculateStage;
                            campaign.command = CChangeOrder;
                        }

                        if(parse[0] == GatherNavalText) {
                            state = CalculateStage;
                            campaign.command = CGatherNaval;
                            campaign.gatherType = 101;
                        }
                        if(parse[0] == GiveUnitText) {
                            state = CalculateStage;
                            campaign.command = CGiveUnit;
                        }
                        if(parse[0] == ChangeBuildText) {
                            state = CalculateStage;
                            campaign.command = CChangeBuild;
                        }
                        if(parse[0] == GatherAirText) {
                            state = CalculateStage;
                            campaign.command = CGatherAir;
                            campaign.gatherType = 3;
                        }
                        // state is still 0 only when no front command token matched this line.
                        if(state == 0) { debug = Utility.String(debug, "\nError No Command Line " + temp); error = true; }
                    }
                }
            }
        }
        debug = Utility.String(debug, "\n##End Debug Scripts");
        Debug.Log(debug);
        // errorText is left as the caller passed it when no error was flagged.
        if(error) {
            errorText = "<color=red>Error in A.I. scripts</color>";
        }
        // Written after the console log, so the file holds the same text, start and end markers
        // included.
        File.WriteAllText(Game.MyGames + "_aiScriptErrors.txt", debug);
        return eventCampaign;
    }

    /// <summary>
    /// Draws an immediate-mode editor for this event, starting at x,y with rows 20 pixels apart,
    /// and index appears only in the title. Each ButtonIncDec result is assigned straight back to
    /// the field, so it must run inside Unity's OnGUI on every frame. Rows for optional values
    /// appear only when the field is not -1 or the list is not empty.
    /// </summary>
    public void ListScriptAI(float x, float y, int index) {
        string commandEvent = "None";
        switch (command) {
            case CGatherLand:
                commandEvent = GatherLandText;
                break;

            case CGrandStrategy:
                commandEvent = GrandStrategyText;
                break;

            case CTransport:
                commandEvent = TransportText;
                break;

            case CInvasion:
                commandEvent = InvasionText;
                break;

            case CGatherNaval:
                commandEvent = GatherNavalText;
                break;

            case CChangeOrder:
                commandEvent = ChangeOrderText;
                break;

            case CGiveUnit:
                commandEvent = GiveUnitText;
                break;

            case CChangeBuild:
                commandEvent = ChangeBuildText;
                break;

            case CGatherAir:
                commandEvent = GatherAirText;
                break;
        }

        float ys = 20f;
        // The title shows the front command token, or "None" for an unknown command code, followed
        // by if_date formatted as a long date.
        GUI.Box(new Rect(x, y, 500f, 20f), Utility.String("ID: ", index.ToString(), " -> ", commandEvent + "   " + if_date.ToString("MMMM d, yyyy")));


        // Each optional row is drawn only when its field is set (above -1), so the -1 "unset"
        // value cannot be reached through these buttons once a row is visible.
        if (if_Country > -1) {
            GUI.Box(new Rect(x + 50f, y + ys * 2f, 350f, 20f), "if_Country - " + Game.M.country[if_Country].name);
            if_Country = GUIX.ButtonIncDec(if_Country, x, y + ys * 2f, true, 1, Game.M.maxCountries - 1);
        }
        if (if_flag > -1) {
            GUI.Box(new Rect(x + 50f, y + ys * 3f, 150f, 20f), "if_Flag - " + if_flag);
            if_flag = GUIX.ButtonIncDec(if_flag, x, y + ys * 3f, true, 0, 31);
        }
        if (flag > -1) {
            GUI.Box(new Rect(x + 50f, y + ys * 4f, 150f, 20f), "flag - " + flag);
            flag = GUIX.ButtonIncDec(flag, x, y + ys * 4f, true, 0, 31);
        }
        if (if_entryCheck > -1) {
            GUI.Box(new Rect(x + 50f, y + ys * 5f, 150f, 20f), "if_Entry - " + if_entryCheck);
            if_entryCheck = GUIX.ButtonIncDec(if_entryCheck, x, y + ys * 5f, true, 0, 31);
        }
        if (if_Alliance > -1) {
            GUI.Box(new Rect(x + 50f, y + ys * 6f, 150f, 20f), "if_Alliance - " + Game.M.allianceNames[if_Alliance]);
            if_Alliance = GUIX.ButtonIncDec(if_Alliance, x, y + ys * 6f, true, 0, 2);
        }
        if (if_Surrender > -1) {
            string temp = "True";
            if (if_Surrender == CheckFalseSurrender) { temp = "False"; }
            GUI.Box(new Rect(x + 50f, y + ys * 7f, 150f, 20f), "if_Surrender - " + temp);
            if_Surrender = GUIX.ButtonIncDec(if_Surrender, x, y + ys * 7f, true, 1, 2);
        }
        // The land-unit-in-radius row is always drawn, even when the position is Hex.Null; the
        // alliance name is only appended for a known alliance.
        string value = "if_LandUnitInRadius - " + if_LandUnitInRadius.x + ", " + if_LandUnitInRadius.y + "       # of Units " + if_LandUnitInRadius.g + "        Radius " + if_radius;
        if (if_radius_alliance > -1) {
            value += "        Alliance " + Game.M.allianceNames[if_radius_alliance];
        }
        GUI.Box(new Rect(x + 0, y + ys * 10f, 700f, 20f), value);
        if_LandUnitInRadius.x = GUIX.ButtonIncDec(if_LandUnitInRadius.x, x, y + ys * 11f, true, 0, Game.M.mapWidth);
        if_LandUnitInRadius.y = GUIX.ButtonIncDec(if_LandUnitInRadius.y, x + 100f, y + ys * 11f, true, 0, Game.M.mapHeight);
        if_LandUnitInRadius.g = GUIX.ButtonIncDec(if_LandUnitInRadius.g, x + 200f, y + ys * 11f, true, -20, 20);
        if_radius = GUIX.ButtonIncDec(if_radius, x + 300f, y + ys * 11f, true, 0, 30);
        if_radius_alliance = GUIX.ButtonIncDec(if_radius_alliance, x + 400f, y + ys * 11f, true, 0, 2);

        if (if_XYControl.Count > 0) {
            // The shared index may come from another event with a longer list, so it is clamped
            // before it is used to index this one.
            if (xyControlIndex >= if_XYControl.Count) { xyControlIndex = if_XYControl.Count - 1; }
            GUI.Box(new Rect(x + 50f, y + ys * 12f, 400f, 20f), "if_XYControl (" + xyControlIndex + ") - " + if_XYControl[xyControlIndex].x + ", " + if_XYControl[xyControlIndex].y + "  " + Game.M.allianceNames[if_XYControl[xyControlIndex].g]);
            // The entry is copied out, edited, then written back by inserting the copy at the
            // index and removing the old entry, which the insert shifted to index + 1.
            Hex.MapXY mapxy = if_XYControl[xyControlIndex];
            xyControlIndex = GUIX.ButtonIncDec(xyControlIndex, x, y + ys * 12f, true, 0, if_XYControl.Count - 1);
            mapxy.x = GUIX.ButtonIncDec(mapxy.x, x + 200f, y + ys * 13f, true, 0, Game.M.mapWidth);
            mapxy.y = GUIX.ButtonIncDec(mapxy.y, x + 300f, y + ys * 13f, true, 0, Game.M.mapHeight);
            mapxy.g = GUIX.ButtonIncDec(mapxy.g, x + 400f, y + ys * 13f, true, 0, 2);
            if_XYControl.Insert(xyControlIndex, mapxy);
            if_XYControl.RemoveAt(xyControlIndex + 1);
        }

        GUI.Box(new Rect(x + 50f, y + ys * 15f, 500f, 20f), "Action Country - " + Game.M.country[actionCountry].name);
        actionCountry = GUIX.ButtonIncDec(actionCountry, x + 360f, y + ys * 15f, true, 1, Game.M.maxCountries - 1);
        GUI.Box(new Rect(x + 50f, y + ys * 16f, 500f, 20f), "Target Country - " + Game.M.country[targetCountry].name);
        targetCountry = GUIX.ButtonIncDec(targetCountry, x + 360f, y + ys * 16f, true, 1, Game.M.maxCountries - 1);
        // lifeSpan values outside 2 and 3, including the unset -1, are shown as "Once".
        string life = "Once";
        if (lifeSpan == CTillTrigger) { life = "Till Trigger"; }
        if (lifeSpan == CContinuous) { life = "Continuous"; }
        GUI.Box(new Rect(x + 50f, y + ys * 17f, 150f, 20f), "LifeSpan - " + life);
        lifeSpan = GUIX.ButtonIncDec(lifeSpan, x + 360f, y + ys * 17f, true, 1, 3);
        if (unitID > -1) {
            GUI.Box(new Rect(x + 0, y + ys * 18f, 400f, 20f), "UnitID - " + Game.M.kind.Name[unitID]);
            unitID = GUIX.ButtonIncDec(unitID, x + 360f, y + ys * 18f, true, 0, 20);
        }
        if (range > -1) {
            GUI.Box(new Rect(x + 50f, y + ys * 19f, 150f, 20f), "range - " + range);
            range = GUIX.ButtonIncDec(range, x + 360f, y + ys * 19f, true, 0, 50);
        }
        if (xyArea.Count > 0) {
            string temp = "   AI Order = N/A";
            // The same clamping applies to the shared xyArea index; the label shows it as 1-based.
            if (xyAreaIndex >= xyArea.Count) { xyAreaIndex = xyArea.Count - 1; }
            // Only the negative objective markers have a label; any other g shows "AI Order =
            // N/A".
            if (xyArea[xyAreaIndex].g == axisTrue) { temp = "   Obj = trueAxis"; }
            if (xyArea[xyAreaIndex].g == axisFalse) { temp = "   Obj = falseAxis"; }
            if (xyArea[xyAreaIndex].g == alliedTrue) { temp = "   Obj = trueAllies"; }
            if (xyArea[xyAreaIndex].g == alliedFalse) { temp = "   Obj = falseAllies"; }
            GUI.Box(new Rect(x + 50f, y + ys * 21f, 500f, 20f), "xyArea (" + (xyAreaIndex + 1) + ") - " + xyArea[xyAreaIndex].x + ", " + xyArea[xyAreaIndex].y + temp +"    Total locations " + xyArea.Count);
            xyAreaIndex = GUIX.ButtonIncDec(xyAreaIndex, x, y + ys * 21f, true, 0, xyArea.Count - 1);
            Hex.MapXY mapxy = xyArea[xyAreaIndex];
            mapxy.x = GUIX.ButtonIncDec(mapxy.x, x + 200f, y + ys * 22f, true, 0, Game.M.mapWidth);
            mapxy.y = GUIX.ButtonIncDec(mapxy.y, x + 250f, y + ys * 22f, true, 0, Game.M.mapHeight);
            mapxy.g = GUIX.ButtonIncDec(mapxy.g, x + 300f, y + ys * 22f, true, 0, Game.M.mapHeight);
            xyArea.Insert(xyAreaIndex, mapxy);
            xyArea.RemoveAt(xyAreaIndex + 1);
        }
    }

    static int if_PlanIndex = 0;

    /// <summary>
    /// Returns -1 for an unknown word, which disables the if_Alliance test because CheckControlFlag
    /// only applies it when the value is above -1.
    /// </summary>
    static int AllianceStringToNumber(string a) {
        if(a == Axis) { return 1; }
        if(a == Allies) { return 2; }
        if(a == Neutral) { return 0; }
        return -1;
    }

    /// <summary>
    /// Sets the event's stage after a handler call. COnce ends once the game date has reached
    /// if_date, whether or not the action ran on this call. CTillTrigger ends after any call in
    /// which CheckControlFlag fully passed, since that sets flagTest. CContinuous, an unset
    /// lifespan and every other case return to CalculateStage, so the action can run again. Once
    /// ended, a later call keeps EndStage because both end conditions stay true.
    /// </summary>
    private void CompleteAIActionCheck() {
        if(lifeSpan == COnce && if_date <= Game.M.gameNowDate) {
            eventStage = EndStage;
        } else if(lifeSpan == CTillTrigger && flagTest) {
            eventStage = EndStage;
        } else {
            eventStage = CalculateStage;
        }
    }

    /// <summary>
    /// Tests every condition of the event and returns false at the first one that fails. In order:
    /// date, invasion weather, required flag, plan, if_Country state, land units in radius, hex
    /// control and, for transport, supply. Only a full pass sets flagTest, which
    /// CompleteAIActionCheck uses for tillTrigger events.
    /// </summary>
    bool CheckControlFlag() {
        // The date must be strictly past: on the if_date day itself the event does not fire.
        if (if_date >= Game.M.gameNowDate) { return false; }
        // Invasions need xyArea[0]. Every hex within AI_TacticalRange of it must permit an
        // invasion in the current weather.
        if (command == CInvasion) {
            List<Hex.MapXY> l = Hex.BreadthAreaSimple(xyArea[0].x, xyArea[0].y, Game.M.AI_TacticalRange);
            foreach(Hex.MapXY xy in l) {
                if(!Game.M.map[xy.x, xy.y].WeatherPermitsInvasion()) {
                    return false;
                }
            }
        }
        if(if_flag > -1 && !Game.M.eventFlag[if_flag]) { return false; }
        // Starts true only for an empty plan list, so any match in the loop is enough to pass.
        bool test = if_Plan.Count == 0;
        foreach(int i in if_Plan) {
            if(Game.M.strategy[actionCountry].Plan == i) {
                test = true;
            }
        }
        if(!test) {
            return false;
        }
        // if_Country must be active. The alliance must match, the entry level must be at least
        // if_entryCheck, and the surrender state must match the requested check.
        if(if_Country > -1) {
            if(!Game.M.country[if_Country].active) { return false; }
            if(if_Alliance > -1 && Game.M.country[if_Country].politics.alliance != if_Alliance) { return false; }
            if(if_entryCheck > -1 && Game.M.country[if_Country].politics.entryLevel < if_entryCheck) { return false; }
            if(if_Surrender == CheckTrueSurrender && !Game.M.country[if_Country].politics.surrendered) { return false; }
            if(if_Surrender == CheckFalseSurrender && Game.M.country[if_Country].politics.surrendered) { return false; }
        }
        // Counts hexes holding a land unit whose owner's alliance equals if_radius_alliance. A g
        // of 0 needs none, a positive g needs at least g, and a negative g needs fewer than -g.
        // For example, g = -3 passes with 0, 1 or 2 units.
        if(Hex.IsValidMapXY(if_LandUnitInRadius)) {
            List<Hex.MapXY> l = new List<Hex.MapXY>();
            if(if_radius > 0) {
                l = Hex.BreadthAreaSameLandMass(if_LandUnitInRadius.x, if_LandUnitInRadius.y, if_radius);
            } else {
                l.Add(if_LandUnitInRadius);
            }

            int units = 0;
            foreach(Hex.MapXY xy in l) {
                if(Game.M.map[xy.x, xy.y].HasLandUnit() && Game.M.country[Game.M.map[xy.x, xy.y].land.owner].politics.alliance == if_radius_alliance) {
                    units++;
                }
            }

            if(if_LandUnitInRadius.g == 0) {
                if(units != 0) {
                    return false;
                }
            } else if(if_LandUnitInRadius.g > 0) {
                if(units < if_LandUnitInRadius.g) {
                    return false;  // there must be at least if_LandUnitInRadius.g units in radius
                }

            } else {
                if(units >= -if_LandUnitInRadius.g) {
                    return false;  // there must be less than -if_LandUnitInRadius.g units in radius
                }
            }
        }

        // Every listed hex must be controlled by a country of the alliance stored in its g; an
        // empty list passes.
        foreach(Hex.MapXY xy in if_XYControl) {
            if(Game.M.country[Game.M.map[xy.x, xy.y].control].politics.alliance != xy.g) {
                return false;
            }
        }

        // Transports also require every if_XYControl hex to be supplied; an empty list passes.
        if(command == CTransport) { // if logistic segments at new locations are not supplied then toss that event
            foreach(Hex.MapXY xy in if_XYControl) {
                if(!Game.M.map[xy.x, xy.y].supply.IsSupplied()) {
                     return false;
                }
            }
        }
        // flagTest is never cleared, so a tillTrigger event stays satisfied after its first pass.
        flagTest = true;   // true if we get here
        return true;
    }

    void FlagSetAsSuccess() {
        // An unset flag (-1) leaves the event flags untouched.
        if(flag > -1) {
            Game.M.eventFlag[flag] = true;
        }
    }

    /// <summary>
    /// Sends the event to its command handler. &amp;&amp; binds tighter than ||, so country 0 runs
    /// on every call; any other country runs only on its own turn and only while not surrendered.
    /// </summary>
    public void Process() {
        if(Game.M.country[actionCountry].IsItMyTurn() && !Game.M.country[actionCountry].politics.surrendered || actionCountry == 0) {
            switch(command) {
                case CGatherLand:
                    GatherLand();
                    break;

                case CGrandStrategy:
                    GrandStrategy();
                    break;

                case CTransport:
                    Transport();
                    break;

                case CInvasion:
                    Invasion();
                    break;

                case CGatherNaval:
                    GatherNaval();
                    break;

                case CChangeOrder:
                    ChangeOrder();
                    break;

                case CGiveUnit:
                    GiveUnit();
                    break;

                case CChangeBuild:
                    ChangeBuild();
                    break;

                case CGatherAir:
                    GatherAir();
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a Gather order for xyArea[0], so the script needs at least one xyArea. It then marks
    /// the action country's idle land units on the same land mass to move there, with gather.g = 2.
    /// Unlike the other handlers, a failed condition check here skips CompleteAIActionCheck and
    /// leaves eventStage unchanged.
    /// </summary>
    void GatherLand() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                // gatherType = 2 - gatherLand
                Gather gather = new Gather();
                gather.Kind = gatherType;
                gather.ActionCountry = actionCountry;
                gather.TargetCountry = targetCountry;
                gather.AttackInClear = attackOnlyInClear;
                gather.Timer = setupTime;
                gather.AddXY(xyArea[0]);
                Game.M.objGatherForces.Add(gather);

                Hex.MapXY xy = xyArea[0];
                List<Hex.MapXY> listHQ = new List<Hex.MapXY>();
                List<Hex.MapXY> listA = new List<Hex.MapXY>();
                List<Hex.MapXY> listD = new List<Hex.MapXY>();
                List<Hex.MapXY> pathList = new List<Hex.MapXY>();

                for(int x = 0; x < Game.M.mapWidth; x++) {
                    for(int y = 0; y < Game.M.mapHeight; y++) {
                        // Candidates must belong to the action country, be on the target's land
                        // mass, have no valid gather target yet and not sit on a garrison order.
                        if(Game.M.map[x, y].HasLand && Game.M.map[x, y].land.owner == actionCountry
                            && Game.M.map[x, y].IsSameLandMass(xy) && !Hex.IsValidMapXY(Game.M.map[x, y].land.gather) && !Game.M.map[x, y].land.AtGarrisonOrder(x, y)) {
                            // The score puts hexes where AI.IsOrderIgnore is true first by adding
                            // 1000 to the rest: an ignore hex at distance 12 scores 12, while
                            // another hex at distance 5 scores 1005. HQs are only listed when
                            // hqAsset is set.
                            if(Game.M.map[x, y].land.IsHQ()) {
                                int m = 0;
                                if(!AI.IsOrderIgnore(x, y)) {
                                    m = 1000;
                                }
                                if(hqAsset)
                                    listHQ.Add(Hex.ConvertMapXY(x, y, m + (int)Hex.EucDistance(xy.x, xy.y, x, y)));
                            } else {
                                int m = 0;
                                if(!AI.IsOrderIgnore(x, y)) {
                                    m = 1000;
                                }
                                if(Game.M.map[x, y].land.IsA_Garrison) {
                                    listA.Add(Hex.ConvertMapXY(x, y, m + (int)Hex.EucDistance(xy.x, xy.y, x, y)));
                                }
                                if(Game.M.map[x, y].land.IsD_Garrison) {
                                    listD.Add(Hex.ConvertMapXY(x, y, m + (int)Hex.EucDistance(xy.x, xy.y, x, y)));
                                }
                            }
                        }
                    }
                }
                // Each list is sorted by its score, the lowest first.
                listHQ = listHQ.OrderBy(i => i.g).ToList();  // assuming moved distance is stored in g
                listA = listA.OrderBy(i => i.g).ToList();
                listD = listD.OrderBy(i => i.g).ToList();

                // Only the first HQ with a non-empty friendly land path is gathered. hqAsset is
                // then cleared on the event itself, so later runs of a continuous event gather no
                // HQ.
                for(int i = 0; i < listHQ.Count; i++) {
                    if(!hqAsset) { break; }
                    pathList = Hex.AStarLandFriendly(listHQ[i].x, listHQ[i].y, xy.x, xy.y);
                    if(pathList.Count > 0) {
                        Game.M.map[listHQ[i].x, listHQ[i].y].land.gather = xy;
                        Game.M.map[listHQ[i].x, listHQ[i].y].land.gather.g = 2;
                        hqAsset = false;
                        break;
                    }
                }

                // Up to a third of the budget, rounded down, goes to A garrisons: landAssets = 7
                // allows 2 A units, with the remainder for D units. Below 3 no A unit is taken.
                // landAssets is decremented on the field, so repeated runs draw from what is left.
                int max = landAssets / 3;
                for (int i = 0; i < listA.Count; i++) {
                    if(max == 0) { break; }
                    pathList = Hex.AStarLandFriendly(listA[i].x, listA[i].y, xy.x, xy.y);
                    if(pathList.Count > 0) {
                        Game.M.map[listA[i].x, listA[i].y].land.gather = xy;
                        Game.M.map[listA[i].x, listA[i].y].land.gather.g = 2;
                        landAssets--;
                        max--;
                    }
                }

                // D garrisons take the rest of the budget in score order, counting only units that
                // have a friendly land path.
                for(int i = 0; i < listD.Count; i++) {
                    if(landAssets == 0) { break; }
                    pathList = Hex.AStarLandFriendly(listD[i].x, listD[i].y, xy.x, xy.y);
                    if(pathList.Count > 0) {
                        Game.M.map[listD[i].x, listD[i].y].land.gather = xy;
                        Game.M.map[listD[i].x, listD[i].y].land.gather.g = 2;
                        landAssets--;
                    }
                }

                // The action counts as done even when no unit could be assigned.
                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        }
    }

    void GrandStrategy() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                // WinMode takes setupTime: 0 from strategyOffense=true, 1 from false, or the setup
                // value.
                Game.M.strategy[actionCountry].WinMode = setupTime;
                // With randomizePlanMax=4, Plan becomes a random value from 1 to 4, because
                // Random.Range's int upper bound is exclusive. A plan value of 100 or more passes
                // this test too, but the branch below then sets the fixed plan, so plan=3 (stored
                // as 103) ends with Plan = 3.
                if(range > 1) {
                    Game.M.strategy[actionCountry].Plan = UnityEngine.Random.Range(1, range + 1);
                }
                if(range > 100) {
                    Game.M.strategy[actionCountry].Plan = (range - 100);
                }
                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Marks land and air units on the objective's land mass to gather at the home position, with
    /// gather.g = 102. xyArea[0] is home and xyArea[1] is the objective, so the script needs both.
    /// Candidates are ranked by distance to the objective and taken only when within range.
    /// </summary>
    void Transport() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                // The default is written into the field, so it stays for later runs.
                if(range == -1) { range = Game.M.AI_StrategicRange; }
                Hex.MapXY xyHome = xyArea[0];
                Hex.MapXY xyObjective = xyArea[1];

                List<Hex.MapXY> listHQ = new List<Hex.MapXY>();
                List<Hex.MapXY> listA = new List<Hex.MapXY>();
                List<Hex.MapXY> listD = new List<Hex.MapXY>();
                List<Hex.MapXY> listG = new List<Hex.MapXY>();
                List<Hex.MapXY> listAir = new List<Hex.MapXY>();

                for(int x = 0; x < Game.M.mapWidth; x++) {
                    for(int y = 0; y < Game.M.mapHeight; y++) {
                        // Land units are only scanned while some land budget or the HQ flag
                        // remains. Units already marked for an invasion (g 103) are excluded.
                        if(landAssets > 0 || hqAsset) {
                            if(Game.M.map[x, y].HasLand && Game.M.map[x, y].land.owner == actionCountry
                                && Game.M.map[x, y].IsSameLandMass(xyObjective) && Game.M.map[x, y].land.gather.g != 103) {
                                if(hqAsset && Game.M.map[x, y].land.IsHQ()) {
                                    listHQ.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                                if(Game.M.map[x, y].land.IsA_Garrison && !Game.M.map[x, y].IsAI_A_OrderGarrison()) {
                                    listA.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                                if(Game.M.map[x, y].land.IsD_Garrison && !Game.M.map[x, y].IsAI_D_OrderGarrison()) {
                                    listD.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                                if(Game.M.map[x, y].land.IsG_Garrison && !Game.M.map[x, y].IsAI_G_OrderGarrison()) {
                                    listG.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                                // GD garrisons join the G list here, whereas Invasion puts them in
                                // its D list.
                                if(Game.M.map[x, y].land.IsGD_Garrison && !Game.M.map[x, y].IsAIMapOrderAnyDefendGarrisonOrHold()) {
                                    listG.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                            }
                        }
                        // Air units must be on a hex where AI.IsOrderIgnore is true, have no
                        // gather target and not be a fighter garrison.
                        if(airAssets > 0 && Game.M.map[x, y].HasAir && Game.M.map[x, y].air.owner == actionCountry
                            && Game.M.map[x, y].IsSameLandMass(xyObjective)
                        && AI.IsOrderIgnore(x, y) && !Hex.IsValidMapXY(Game.M.map[x, y].air.gather) && !Game.M.map[x, y].IsAIOrderFighterGarrison()) {
                            listAir.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                        }
                    }
                }
                listHQ = listHQ.OrderBy(i => i.g).ToList();
                listA = listA.OrderBy(i => i.g).ToList();
                listD = listD.OrderBy(i => i.g).ToList();
                listG = listG.OrderBy(i => i.g).ToList();
                listAir = listAir.OrderBy(i => i.g).ToList();

                // Only the nearest HQ within range is taken, and hqAsset is cleared on the field
                // afterwards.
                for(int i = 0; i < listHQ.Count; i++) {
                    if(!hqAsset) { break; }
                    if(listHQ[i].g <= range) {
                        Game.M.map[listHQ[i].x, listHQ[i].y].land.gather = xyHome;
                        Game.M.map[listHQ[i].x, listHQ[i].y].land.gather.g = 102;
                        hqAsset = false;
                        break;
                    }
                }

                // The budget is copied into a local, so landAssets itself is not consumed and each
                // run starts from the full value. airAssets is decremented on the field.
                int landHolder = landAssets;

                if(setupTime != SmallTransportOrInvasion) {
                    // Math.Max takes at least one A unit: a budget of 2 still allows 1, and a
                    // budget of 9 allows 3.
                    int max = Math.Max(1, landHolder / 3);
                    for(int i = 0; i < listA.Count; i++) {
                        if(max == 0) { break; }
                        if(listA[i].g <= range) {
                            Game.M.map[listA[i].x, listA[i].y].land.gather = xyHome;
                            Game.M.map[listA[i].x, listA[i].y].land.gather.g = 102;
                            landHolder--;
                            max--;
                        }
                    }

                    for(int i = 0; i < listD.Count; i++) {
                        if(landHolder == 0) { break; }
                        if(listD[i].g <= range) {
                            Game.M.map[listD[i].x, listD[i].y].land.gather = xyHome;
                            Game.M.map[listD[i].x, listD[i].y].land.gather.g = 102;
                            landHolder--;
                        }
                    }

                    for(int i = 0; i < listG.Count; i++) {
                        if(landHolder == 0) { break; }
                        if(listG[i].g <= range) {
                            Game.M.map[listG[i].x, listG[i].y].land.gather = xyHome;
                            Game.M.map[listG[i].x, listG[i].y].land.gather.g = 102;
                            landHolder--;
                        }
                    }

                    for(int i = 0; i < listAir.Count; i++) {
                        if(airAssets == 0) { break; }
                        if(listAir[i].g <= range) {
                            Game.M.map[listAir[i].x, listAir[i].y].air.gather = xyHome;
                            Game.M.map[listAir[i].x, listAir[i].y].air.gather.g = 102;
                            airAssets--;
                        }
                    }
                } else { // only gather garrisons - not all of them
                    // A small transport takes only G garrisons, up to the land budget.
                    for(int i = 0; i < listG.Count; i++) {
                        if(landHolder == 0) { break; }
                        if(listG[i].g <= range) {
                            Game.M.map[listG[i].x, listG[i].y].land.gather = xyHome;
                            Game.M.map[listG[i].x, listG[i].y].land.gather.g = 102;
                            landHolder--;
                        }
                    }
                }
                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Marks land units on the objective's land mass to gather at the home position, with gather.g
    /// = 103, which Transport then skips. xyArea[0] is home and xyArea[1] is the objective. The
    /// distance to the objective is recomputed here for the range test instead of reading the
    /// stored g.
    /// </summary>
    void Invasion() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                // The default is written into the field, so it stays for later runs.
                if(range == -1) { range = Game.M.AI_StrategicRange; }
                Hex.MapXY xyHome = xyArea[0];
                Hex.MapXY xyObjective = xyArea[1];

                List<Hex.MapXY> listHQ = new List<Hex.MapXY>();
                List<Hex.MapXY> listA = new List<Hex.MapXY>();
                List<Hex.MapXY> listD = new List<Hex.MapXY>();
                List<Hex.MapXY> listG = new List<Hex.MapXY>();

                for(int x = 0; x < Game.M.mapWidth; x++) {
                    for(int y = 0; y < Game.M.mapHeight; y++) {
                        if(Game.M.map[x, y].HasLand && Game.M.map[x, y].land.owner == actionCountry
                            && Game.M.map[x, y].IsSameLandMass(xyObjective)) {
                            if(hqAsset && Game.M.map[x, y].land.IsHQ()) {
                                listHQ.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                            }
                            // HQs are kept out of the garrison lists; GD garrisons join the D
                            // list.
                            if(!Game.M.map[x, y].land.IsHQ()) {
                                if(Game.M.map[x, y].land.IsD_Garrison && !Game.M.map[x, y].IsAI_D_OrderGarrison()) {
                                    listD.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                                if(Game.M.map[x, y].land.IsA_Garrison && !Game.M.map[x, y].IsAI_A_OrderGarrison()) {
                                    listA.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                                if(Game.M.map[x, y].land.IsG_Garrison && !Game.M.map[x, y].IsAI_G_OrderGarrison()) {
                                    listG.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                                if(Game.M.map[x, y].land.IsGD_Garrison && !Game.M.map[x, y].IsAIMapOrderAnyDefendGarrisonOrHold()) {
                                    listD.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xyObjective.x, xyObjective.y, x, y)));
                                }
                            }
                        }
                    }
                }
                listHQ = listHQ.OrderBy(i => i.g).ToList();
                listA = listA.OrderBy(i => i.g).ToList();
                listD = listD.OrderBy(i => i.g).ToList();
                listG = listG.OrderBy(i => i.g).ToList();

                for(int i = 0; i < listHQ.Count; i++) {
                    if(!hqAsset) { break; }
                    if(listHQ[i].g <= range) {
                        Game.M.map[listHQ[i].x, listHQ[i].y].land.gather = xyHome;
                        Game.M.map[listHQ[i].x, listHQ[i].y].land.gather.g = 103;
                        hqAsset = false;
                        break;
                    }
                }

                // The local budget leaves landAssets unchanged between runs.
                int landHolder = landAssets;
                if(setupTime != SmallTransportOrInvasion) {
                    // A full invasion takes D units first, then G units, then at most the single
                    // nearest A unit if budget remains.
                    for(int i = 0; i < listD.Count; i++) {
                        if(landHolder == 0) { break; }
                        if(Hex.EucDistance(listD[i].x, listD[i].y, xyObjective.x, xyObjective.y) <= range) {
                            Game.M.map[listD[i].x, listD[i].y].land.gather = xyHome;
                            Game.M.map[listD[i].x, listD[i].y].land.gather.g = 103;
                            landHolder--;
                        }
                    }

                    for(int i = 0; i < listG.Count; i++) {
                        if(landHolder == 0) { break; }
                        if(Hex.EucDistance(listG[i].x, listG[i].y, xyObjective.x, xyObjective.y) <= range) {
                            Game.M.map[listG[i].x, listG[i].y].land.gather = xyHome;
                            Game.M.map[listG[i].x, listG[i].y].land.gather.g = 103;
                            landHolder--;
                        }
                    }

                    if(listA.Count > 0 && landHolder > 0) {
                        if(Hex.EucDistance(listA[0].x, listA[0].y, xyObjective.x, xyObjective.y) <= range) {
                            Game.M.map[listA[0].x, listA[0].y].land.gather = xyHome;
                            Game.M.map[listA[0].x, listA[0].y].land.gather.g = 103;
                            landHolder--;
                        }
                    }
                } else {
                    // A small invasion takes G units before D units and no A unit.
                    for(int i = 0; i < listG.Count; i++) {
                        if(landHolder == 0) { break; }
                        if(Hex.EucDistance(listG[i].x, listG[i].y, xyObjective.x, xyObjective.y) <= range) {
                            Game.M.map[listG[i].x, listG[i].y].land.gather = xyHome;
                            Game.M.map[listG[i].x, listG[i].y].land.gather.g = 103;
                            landHolder--;
                        }
                    }
                    for(int i = 0; i < listD.Count; i++) {
                        if(landHolder == 0) { break; }
                        if(Hex.EucDistance(listD[i].x, listD[i].y, xyObjective.x, xyObjective.y) <= range) {
                            Game.M.map[listD[i].x, listD[i].y].land.gather = xyHome;
                            Game.M.map[listD[i].x, listD[i].y].land.gather.g = 103;
                            landHolder--;
                        }
                    }
                }
                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Queues a naval Gather at xyArea[0]. Carriers are capped by maxCVPerFleet, and battle and
    /// support counts fill what remains of a total of nine. With CV 2, BG 5, support 4 and a cap of
    /// 3, the result is CV 2, BG 5 and support 2.
    /// </summary>
    void GatherNaval() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                Gather gather = new Gather();
                gather.Kind = gatherType;
                gather.AddXY(xyArea[0]);
                gather.CV = Math.Min(CVAssets, Game.M.maxCVPerFleet);
                gather.BG = Math.Min(BGAssets, 9 - gather.CV);
                gather.SupportNaval = Math.Min(CADDDEAssets, 9 - gather.CV - gather.BG);
                gather.ActionCountry = actionCountry;
                Game.M.objGatherForces.Add(gather);
                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Performs no map action of its own: when the conditions pass it only sets the success flag,
    /// and it always updates the stage.
    /// </summary>
    void CarrierPatrol() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {

                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Applies every xyArea entry to its hex. Entries with g of 0 or more are written as the action
    /// country's AI order, in slot loyalty - 1. The negative objective markers set or clear the
    /// Axis or Allies objective flag.
    /// </summary>
    void ChangeOrder() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                foreach(Hex.MapXY xy in xyArea) {
                    // Country 0 never writes AI orders, because of the actionCountry > 0 test. A
                    // two-part xyArea entry has g = 0, which writes order 0.
                    if(actionCountry > 0 && xy.g > -1) {
                        Game.M.map[xy.x, xy.y].AIOrder[Game.M.country[actionCountry].politics.loyalty - 1] = xy.g;
                    }
                    if(xy.g == axisTrue) { Game.M.map[xy.x, xy.y].AIObjective[0] = true; }
                    if(xy.g == axisFalse) { Game.M.map[xy.x, xy.y].AIObjective[0] = false; }
                    if(xy.g == alliedTrue) { Game.M.map[xy.x, xy.y].AIObjective[1] = true; }
                    if(xy.g == alliedFalse) { Game.M.map[xy.x, xy.y].AIObjective[1] = false; }
                }
                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Creates one unit of type unitID at each xyArea hex the action country controls. If the unit
    /// cannot be placed on the map, it is queued for immediate build instead.
    /// </summary>
    void GiveUnit() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                bool isUnitName = unitName.Length > 0;

                foreach(Hex.MapXY xy in xyArea) {
                    if(Game.M.map[xy.x, xy.y].IsFriendlyControl(actionCountry)) {
                        int num = 0;
                        // For garrison type 2, the starting tech category index is 1 instead of 0.
                        if(Game.M.kind.GarrisonType[unitID] == 2) {
                            num = 1;
                        }

                        int bestTechCategory = 0;
                        int techLevel = 0;

                        // A range of 0 to 16, set by advancement, forces that tech category and
                        // uses its research level.
                        if (range > -1 && range < 17) {
                            bestTechCategory = range; // this allows us to use a tech category and not the best researched
                            techLevel = Game.M.research[Game.M.country[actionCountry].Controller].Field(bestTechCategory, 0);
                        } else {

                            // Otherwise the search starts from the default category and switches
                            // only to a valid category with a strictly higher research level, so
                            // the earlier category wins a tie.
                            bestTechCategory = Game.M.kind.TechCategory(unitID, num);
                            techLevel = Game.M.research[Game.M.country[actionCountry].Controller].Field(Game.M.kind.TechCategory(unitID, num), 0);
                            for (int i = 0; i < Game.M.kind.TechCategoryCount; i++) {
                                if (Game.M.kind.TechCategory(unitID, i) > -1) {
                                    if (Game.M.research[Game.M.country[actionCountry].Controller].Field(Game.M.kind.TechCategory(unitID, i), 0) > techLevel) {
                                        bestTechCategory = Game.M.kind.TechCategory(unitID, i);
                                        techLevel = Game.M.research[Game.M.country[actionCountry].Controller].Field(Game.M.kind.TechCategory(unitID, i), 0);
                                    }
                                }
                            }
                        }
                        UnitFactory.Frame frame = UnitFactory.Info(unitID, actionCountry, bestTechCategory, techLevel, 0);
                        // Without a script name, the first name in the country's pool for this
                        // unit type is used and removed from the pool.
                        if(unitName.Length == 0 && Game.M.unitNames[actionCountry, unitID].Count > 0) {
                            unitName = Game.M.unitNames[actionCountry, unitID][0];
                            Game.M.unitNames[actionCountry, unitID].RemoveAt(0);
                        }
                        Unit unitCreate = UnitFactory.ProduceMilitaryUnit(actionCountry, frame, unitName, false, false);

                        // logisticsUsed is capped at the logistics value after the unit is
                        // produced.
                        if(Game.M.country[actionCountry].logisticsUsed > Game.M.country[actionCountry].logistics) {
                            Game.M.country[actionCountry].logisticsUsed = Game.M.country[actionCountry].logistics;
                        }
                        // Branch 2 units take the land slot, branch 3 the air slot, and branch 1
                        // units join the naval group.
                        Hex.MapXY xyPlaced = Hex.CanPlaceUnitEventsAndAI(xy.x, xy.y, unitCreate);
                        if(Hex.IsValidMapXY(xyPlaced)) {
                            if(unitCreate.branch == 2) {
                                Game.M.map[xyPlaced.x, xyPlaced.y].land = unitCreate;
                                ObjectManager.InstantiateLandUnit(xyPlaced.x, xyPlaced.y);
                            }
                            if(unitCreate.branch == 3) {
                                Game.M.map[xyPlaced.x, xyPlaced.y].air = unitCreate;
                                ObjectManager.InstantiateAirUnit(xyPlaced.x, xyPlaced.y);
                            }
                            if(unitCreate.branch == 1) {
                                // The naval object is only instantiated when the group was empty
                                // before this unit was added; otherwise the new ship joins the
                                // existing object.
                                bool newInstance = false;
                                if(Game.M.map[xyPlaced.x, xyPlaced.y].naval.IsEmpty) {
                                    newInstance = true;
                                }
                                Game.M.map[xyPlaced.x, xyPlaced.y].naval.group.Add(unitCreate);
                                if(newInstance) {
                                    ObjectManager.InstantiateNavalUnit(xyPlaced.x, xyPlaced.y, false);
                                }
                            }
                        } else {
                            // place in a build que
                            unitCreate.buildQueueTime = 1; // due now - no delay
                            Game.M.buildQueue[actionCountry].Add(unitCreate);
                        }
                    }
                    // The name is cleared after the first xyArea entry, whether or not a unit was
                    // created there. The script name therefore only applies to that first entry,
                    // and later entries and runs use pool names.
                    unitName = string.Empty;
                }
                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Performs no map action of its own: when the conditions pass it only sets the success flag,
    /// and it always updates the stage.
    /// </summary>
    void GarrisonLand() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {

                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Performs no map action of its own: when the conditions pass it only sets the success flag,
    /// and it always updates the stage.
    /// </summary>
    void GarrisonAir() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {

                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Copies the buildPriority values from xyArea into the action country's strategy. The layout
    /// is priority.Length build priorities, then one support chance, then 11 support priorities, so
    /// the script must give priority.Length + 12 values in that order. With 8 priorities, indices
    /// 0–7 are priorities, 8 is the chance and 9–19 are the support values.
    /// </summary>
    void ChangeBuild() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {

                for (int i = 0; i < Game.M.strategy[actionCountry].priority.Length; i++) {
                    Game.M.strategy[actionCountry].BuildPriority(i, xyArea[i].g);
                }
                Game.M.strategy[actionCountry].prioritySupportChance = xyArea[Game.M.strategy[actionCountry].priority.Length].g;
                for(int i = 0; i < 11; i++) {
                    Game.M.strategy[actionCountry].BuildPrioritySupport(i, xyArea[Game.M.strategy[actionCountry].priority.Length + 1 + i].g);
                }

                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }

    /// <summary>
    /// Marks the action country's air units to gather at xyArea[0], with gather.g = gatherType (3).
    /// Air-superiority units are taken first, the nearest first, then other air units fill the rest
    /// of airAssets.
    /// </summary>
    void GatherAir() {
        if(CheckControlFlag()) {
            if(eventStage == CalculateStage) {
                Hex.MapXY xy = xyArea[0];
                List<Hex.MapXY> list = new List<Hex.MapXY>();
                List<Hex.MapXY> listSup = new List<Hex.MapXY>();
                // An early return here skips both the success flag and the stage update.
                if(!Game.M.map[xy.x, xy.y].IsFriendlyControl(actionCountry)) { return; }  // active country does not own that land - probably a loss of the invasion

                for(int x = 0; x < Game.M.mapWidth; x++) {
                    for(int y = 0; y < Game.M.mapHeight; y++) {
                        if(Game.M.map[x, y].HasAir && Game.M.map[x, y].air.owner == actionCountry
                        && !Game.M.map[x, y].HasAirSupOnFighterGarrison() && !Game.M.map[x, y].IsAIOrderBomberGarrison()) {
                            if(Game.M.map[x, y].air.IsAirSuperiority()) {
                                list.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xy.x, xy.y, x, y)));
                            } else {
                                listSup.Add(Hex.ConvertMapXY(x, y, (int)Hex.EucDistance(xy.x, xy.y, x, y)));
                            }
                        }
                    }
                }
                // airAssets itself is not decremented, so every run starts from the full budget.
                int max = airAssets;
                list = list.OrderBy(i => i.g).ToList();  // assuming moved distance is stored in g
                listSup = listSup.OrderBy(i => i.g).ToList();

                // Air-superiority units stop once at least half the budget is used: with airAssets
                // 5 they stop at 3 (max 2, 4 <= 5), and with 6 they stop at 3 (6 <= 6).
                for(int i = 0; i < list.Count; i++) {
                    Game.M.map[list[i].x, list[i].y].air.gather = xy;
                    Game.M.map[list[i].x, list[i].y].air.gather.g = gatherType;
                    max--;
                    if(max * 2 <= airAssets) {
                        break;
                    }
                }
                // Other air units take the remaining budget; if there were fewer air-superiority
                // units, the unused part passes to this list.
                for(int i = 0; i < listSup.Count; i++) {
                    Game.M.map[listSup[i].x, listSup[i].y].air.gather = xy;
                    Game.M.map[listSup[i].x, listSup[i].y].air.gather.g = gatherType;
                    max--;
                    if(max == 0) {
                        break;
                    }
                }

                FlagSetAsSuccess();
                CompleteAIActionCheck();
            } else {
                CompleteAIActionCheck();
            }
        } else { CompleteAIActionCheck(); }
    }
}
