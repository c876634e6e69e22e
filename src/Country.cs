/*
 * Holds one country's economic and military pools (production and oil points, manpower, merchant
 * marine, logistics, shipyards, transports, rail, tankers) and derives availability, ratios, trade
 * mode and colored display text from them. Most pools pair a capacity with a Used or Needed
 * counter: Available* properties clamp the difference at zero, while HasAvailable* checks compare
 * it directly. Many members read global state through Game.M (country array, map, turn order,
 * tuning values), so they need that instance and a valid country index. An alliance value of zero
 * means neutral and positive values name a side, which drives the turn, alliance and cooperation
 * checks.
 */
using System;
using UnityEngine;

[Serializable]
public class Country {
  public string name;
  public int unitImage;
  public bool winterized;
  public int production;
  public int PPSaved;
  public int productionToReinforce;
  // productionDamanged only occurs when a HQ is captured, not when just damage occurs.
  // If an resource from another country in in that region,  it will be used to repair.
  public int productionDamaged;
  public int shippedProd;
  public int maintPP;
  public int strategicResource;
  public int oil;
  public int oilDamaged;
  public int OPSaved;
  public int oilUsed;
  // Counts as Strategic Resource for Oil Countries. Strategic Resources are OP's not PP.
  public int shippedOil;
  // Value 0 to 100. 100 is available.
  public int manpowerProduction;
  public int manpower;
  public int maintMP;
  public int merchantMarine;
  public int merchantMarineNeeded;
  public int logistics;
  public int logisticsUsed;
  public int shipyard;
  public int shipyardUsed;
  public int airTransports;
  public int airTransportsUsed;
  public int airTransportsTotal;
  public int tankers;
  public int tankersUsed;
  public int rail;
  public int railUsed;
  public int lorries;
  public int transports;
  public int transportsUsed;
  public int amphibs;
  public int escorts;
  public Hex.MapXY Capitol;
  public int industrialModifier;
  public bool scortchedEarth;
  public bool active;
  // Training boosts how fast a unit trains. Unit can have a specific training gain.
  // Higher level the slower the gain. 
  public int landTraining;
  public int airTraining;
  public int navalTraining;
  // Trade Routes
  public uint routes = 0xFFFFFFFF;
  // Cooperate on Combat Rolls.
  public bool cooperate = true;
  public Politics politics; 
  public GameStats gameStats; 
  public Specialty specialty; 
  public int hqSize = 7;
  public int partisanChance;
  public int partisanTries;

  public Country() {
    unitImage = 0;
    winterized = false;
    // PP Stats
    production = 0; // PP's
    PPSaved = 0;
    productionToReinforce = 0;
    productionDamaged = 0;
    shippedProd = 0;
    maintPP = 0;
    strategicResource = 0;
    // OP Stats
    oil = 0; // OP's
    oilDamaged = 0;
    OPSaved = 0;
    oilUsed = 0;
    shippedOil = 0;
    // MP Stats
    manpowerProduction = 0;
    manpower = 0;
    maintMP = 0;
    // Merchant Marine
    merchantMarine = 0;
    merchantMarineNeeded = 0;
    // Rail Production Stats
    logistics = 0;
    logisticsUsed = 0;
    // Shipyard Production Stats
    shipyard = 0;
    shipyardUsed = 0;
    // Airtransport Production Stats
    airTransports = 0;
    airTransportsUsed = 0;
    // Tanker Production Stats
    tankers = 0;
    tankersUsed = 0;
    // HQ Stats
    rail = 0; // Starting RR's points. Don't change unless you know what you are doing.
    railUsed = 0;
    lorries = 0;
    transports = 0;
    transportsUsed = 0;
    amphibs = 0;
    escorts = 0;
    scortchedEarth = false;
    // Active Countries
    active = false;
    landTraining = 0;
    airTraining = 0;
    navalTraining = 0;
    // Class Stats
    politics = new Politics();
    gameStats = new GameStats();
    specialty = new Specialty();  
  }

  public string nameInitials {
    get {
      // Takes up to three leading characters plus a period, so "Germany" gives "Ger." and "UK"
      // gives "UK."; a null name throws.
      return (name.Substring(0, Math.Min(3, name.Length))) + ".";
    }
  }

  public bool IsNegotiatedSurrender {
    get { 
      // unitImage doubles as the negotiated-surrender flag: 1 means on, and the On/Off methods
      // write 1 or 0.
      return unitImage == 1; 
    }
  }

  public void NegotiatedSurrenderOn() {
    unitImage = 1;
  }

  public void NegotiatedSurrenderOff() {
    unitImage = 0;
  }

  public bool Cooperate(int whoToCooperate)  {
    // A surrendered country always cooperates; otherwise both countries' cooperate flags must be
    // equal, whether both true or both false.
    return (cooperate == Game.M.country[whoToCooperate].cooperate && !politics.surrendered ) ||
            politics.surrendered;
  }

  public int moveSide {
    get {
      return Math.Max(politics.alliance, politics.loyalty);
    }
  }

  public int ProductionToReinforceTotal {
    get {
      // Reinforcement is capped by saved PP: PPSaved 40 with productionToReinforce 60 gives 40.
      return Math.Min(PPSaved, productionToReinforce);
    }
  }

  public string PPSavedText()
  {
    // The display is capped so that values of 9999 and above show as "9999+".
    if (PPSaved < 9999) {
      return GUIX.ProdColor(PPSaved);
    }
    return GUIX.ProdColor("9999+");
  }

  public int OilTotal {
    get {
      // For example, oil 10, oilDamaged 3 and shippedOil 2 give 9.
      return oil - oilDamaged + shippedOil;
    }
  }

  public string OPSavedTextProduction()
  {
    return Utility.String(GUIX.OilColor(OPSaved), " | ", OilToSiloRatio.ToString(), "%");
  }

  public string OPSavedTextUnit()
  {
    return Utility.String(GUIX.OilColor(OPSaved));
  }

  public bool oilLow {
    get {
      // Low means saved oil is under three times oilUsed: with oilUsed 5, anything below 15 is
      // low.
      return OPSaved < oilUsed * 3;
    }
  }

  public int OilSilos {
    get {
      // A base of 200 plus production and oil scaled by ProductionModifier, truncated: 50 PP, 30
      // OP and modifier 1.5 give 200 + 120 = 320.
      return (int)(200f + (production + oil) * ProductionModifier);
    }
  }

  public int OilToSiloRatio {
    get {
      // Integer percentage of silo capacity: 160 saved over 320 silos gives 50; it can exceed 100.
      return OPSaved * 100 / OilSilos;
    }
  }

  public int CurrentManpowerProduction {
    get {
      // Scales production by morale over maximum morale, and Math.Max keeps a zero maximum from
      // dividing by zero: 20 * 60 / 100 = 12.
      return manpowerProduction * politics.moral / Math.Max(1, politics.maxMoral); 
    }
  }

  public bool ManpowerLow {
    get {
      // Compares in whole numbers without division: with manpowerProduction 10 (maximum 300) and
      // lowManpower 20, manpower under 60 is low.
      return manpower*100 < maxManpower*Game.M.lowManpower;
    }
  }

  public int maxManpower {
      get { return manpowerProduction * 30; }
  }

  public int MerchantMarineAvailable {
    get {
      return merchantMarine - merchantMarineNeeded;
    }
  }

  public int UseMerchantMarine(int howMany)
  {
    // Reserves at most what is still free and returns the amount actually reserved, which can be
    // less than requested.
    int numOfMerchantMarineToUse = Math.Min(merchantMarine - merchantMarineNeeded, howMany);
    merchantMarineNeeded += numOfMerchantMarineToUse;
    return numOfMerchantMarineToUse;
  }

  private bool shortMerchants {
    get {
      return merchantMarine < merchantMarineNeeded;
    }
  }

  public string MerchantText {
    get {
      // Red when demand exceeds supply, lime otherwise.
      return shortMerchants ? GUIX.RedColor(merchantMarine) : GUIX.LimeColor(merchantMarine);
    }
  }
  
  // Logistics.

  public int LogisticsRatio {
    get {
      // For example, 30 used of 59 gives 30 * 100 / 60 = 50.
      return logisticsUsed * 100 / (logistics+1 ); // No Div by Zero.
    }
  }
  
  public int AvailableLogistics {
    get {
      return Math.Max(0, logistics - logisticsUsed);
    }
  }

  public bool HasAvailableLogistics(int logCost) {
    // True when the cost fits exactly: 5 available covers a cost of 5, and a cost of 0 always
    // passes.
    return AvailableLogistics - logCost > -1;
  }

  public bool ChanceToUpgradeUnitAutomatically {
    get {
      // Random.Range on ints excludes 100, so with techUpgradeChance 50 and 30 of 60 logistics
      // used the threshold is 75, a 75% chance.
      return UnityEngine.Random.Range(0, 100) < (100 - Game.M.techUpgradeChance * logisticsUsed / logistics);
    }
  }

  // Shipyards.

  public int AvailableShipyards {
    get {
      return Math.Max(0, shipyard - shipyardUsed);
    }
  }

  public bool HasAvailableShipyards {
    get {
      return shipyard - shipyardUsed > 0;
    }
  } 

  // Use Air Transports.

  public int AvailableAirTransports {
    get {
      return Math.Max(0, airTransports - airTransportsUsed);
    }
  }

  public bool HasAvailableAirTransports {
    get {
      return airTransports - airTransportsUsed > 0;
    }
  }

  public bool MayTrade{
    get {
      // tankersUsed here holds a trade mode, not a tanker count: 0 is full trade, 1 minors only, 2
      // no trade, matching the mayTradeText indices.
      return tankersUsed < 2;
    }
  }

  public bool MayTradeFull{
    get {
      return tankersUsed == 0;
    }
  }  

  public bool MayTradeMinors{
    get {
      return tankersUsed == 1 || tankersUsed == 0;
    }
  } 

  public bool MayNotTradeOff{
    get {
      return tankersUsed == 2;
    }
  }     

  private static string[] mayTradeText = {"Full Trade", "Minors Only", "No Trade"};

  public string MayTradeText{
    get {
      // Indexes the text table directly, so tankersUsed must stay within 0 to 2.
      return mayTradeText[tankersUsed];
    }
  }

  public void MayTradeNext(){
    // Cycles the trade mode 0 to 1 to 2 and back to 0.
    tankersUsed += 1;
    if (tankersUsed > 2) {
      tankersUsed = 0;
    }
  } 
   
  // Trade Routes
  public void RouteOn(uint routeNum) {
    routes |= Game.M.flagBit[routeNum];
  }

  public void RouteOff(uint routeNum) {
    routes &= ~(Game.M.flagBit[routeNum]);
  }

  public bool IsRouteOn(int routeNum) {
    // A negative route number reports off without indexing flagBit.
    return routeNum > -1 ? (routes & Game.M.flagBit[routeNum]) != 0 : false;
  }
  
  public bool HasAvailableTankers {
    get {
      return tankers > 0;
    }
  }

  // Rail ----------------

  public int AvailableRail {
    get {
      return Math.Max(0, rail - railUsed);
    }
  }
  
  public bool HasAvailableRail(int health) {
    // Needs free rail at least equal to the unit's health: rail 10, used 4 and health 6 passes.
    return rail - railUsed - health >= 0;
  }  

  // Transports ----------------

  public int AvailableTransports {
    get {
      return Math.Max(0, transports - transportsUsed);
    }
  }  

  public bool HasAvailableTransports {
    get {
      return transports - transportsUsed > 0;
    }
  }

  public bool HasAvailableAmphibs {
    get {
      return amphibs > 0;
    }
  } 
  
  // Controller ----------------

  public Hex.MapXY CapitolOfController {
    get {
      // Returns the capital of the country named in politics.majorControl, the same field
      // Controller reads and writes.
      return Game.M.country[politics.majorControl].Capitol;
    }
  }
 
  public int Controller {
    get {
      return politics.majorControl;
    }
    set{
      politics.majorControl = value;
    }
  }

  public float ProductionModifier {
    get {
      // The integer product is formed before the float division: strategicResource 20,
      // industrialModifier 5 and 40 turns give 1 + 0.2 + 0.02 = 1.22, then times entryFloat.
      return  (1 + strategicResource / 100f + ((industrialModifier*Game.M.numOfGameTurnsPassed) / 10000f)) * politics.entryFloat;
    }
  }

  public bool IsMajorPower() {
    return politics.majorOrMinor;
  }
  
  public bool IsAllied(int targetCountry) {
    // A shared alliance counts only when nonzero, so two neutrals are never allied.
    return ((politics.alliance == Game.M.country[targetCountry].politics.alliance) && politics.alliance > 0);
  }

  public bool IsAlliedAndCooperates(int targetCountry) {
    return IsAllied(targetCountry) && Cooperate(targetCountry);
  }

  public bool IsNeutral() {
    return politics.alliance == 0;
  }

  public bool IsNotNeutral() {
    return politics.alliance > 0;
  }

  public bool IsOppositeAlliance(int otherCountry) {
    // Both countries must belong to an alliance and the alliances must differ, so neutrals are
    // never opposed.
    return (politics.alliance > 0) && (Game.M.country[otherCountry].politics.alliance > 0) && (politics.alliance != Game.M.country[otherCountry].politics.alliance);
  }

  public bool IsItMyTurn() {
    // An active major power moves when the turn matches its loyalty, an active minor when it
    // matches its alliance.
    if (active && politics.majorOrMinor && Game.M.moveOrderTurn == politics.loyalty) {
      return true;
    }
    if (active && !politics.majorOrMinor && Game.M.moveOrderTurn == politics.alliance) {
      return true;
    }
    return false;
  }

  public bool IsItMyTurn(int turn) {
    // Same rule as above, checked against the given turn instead of Game.M.moveOrderTurn.
    if (active && politics.majorOrMinor && turn == politics.loyalty) {
      return true;
    }
    if (active && !politics.majorOrMinor && turn == politics.alliance) {
      return true;
    }
    return false;
  }

  public int MyTurnID() {
    // Same value as moveSide.
    return Math.Max(politics.alliance, politics.loyalty);
  }
  
  public void AddCapitol(int x, int y) {
      if (politics.majorOrMinor) {
        // The major or minor flag is picked from majorOrMinor, and RemoveCapitol clears the
        // matching flag by the same test.
        Game.M.map[x, y].MajorCapitolOn();
      } else {
        Game.M.map[x, y].MinorCapitolOn();
      }
    Capitol.x = x;
    Capitol.y = y;
  }

  public void RemoveCapitol() {
    // Returns early when the capital coordinates are not valid map coordinates.
    if (!Hex.IsValidMapXY(Capitol)) {
       return;
     }
    if (politics.majorOrMinor) {
      Game.M.map[Capitol.x, Capitol.y].MajorCapitolOff();
    } else {
      Game.M.map[Capitol.x, Capitol.y].MinorCapitolOff();
    }
    // Hex.Null marks no capital; CapitalExists treats any x above -1 as a capital.
    Capitol = Hex.Null;
  }

  public bool CapitalExists() {
    return Capitol.x > -1;
  }

  public bool IsInExile() {
    // In exile means the capital is gone but the country has not surrendered.
    return !CapitalExists() && !politics.surrendered;
  }

  public string PPOPText(){
    return ("<color=#D5AA73FF>" + PPSaved + "</color>" + "/" + "<color=#A3A8EFFF>" + OPSaved + "</color>");
  }  

  public int CurrentExperienceTraining(int branch)
  {
    // Branch 1 is naval and 2 is land; any other value returns air training.
    switch (branch) {
    case 1: 
      return navalTraining;
    case 2:
      // Land training scales with manpower against the low-manpower threshold, capped at 1 and
      // floored at lowManpowerExperienceModifier: with a maximum of 300 and lowManpower 20 the
      // threshold is 60.2, so manpower 30 gives about 0.5, and landTraining 40 gives about 19.
      float factor = Math.Min((float)manpower / ((1 + maxManpower) * ((float)Game.M.lowManpower / 100f)), 1);
      return (int)Math.Max(factor * landTraining, Game.M.lowManpowerExperienceModifier);
    default:
      return airTraining;
    }
  }

  public void ResetPools() {
    // Only the air transport, rail, merchant marine and transport counters clear; logistics,
    // shipyard and tanker counters are kept.
    airTransportsUsed = 0;
    railUsed = 0;
    merchantMarineNeeded = 0;
    transportsUsed = 0;
  }
}
