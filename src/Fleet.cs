/*
 * Keeps the ships at one naval map hex in `group`, along with the fleet's operation points, its
 * mission code in `gather.g`, its raider or fleet mode and its detection level as seen by other
 * players. One static `selected` array is shared by every fleet and indexed by position in a
 * `group` list. The Select* pickers clear and refill it, and the movers and checkers that follow
 * (`MoveSelectedGroupsToNewFleet`, `AddGatherSelected`, `HasOilToMove`) read it. The selection
 * therefore has to be made on the same fleet right before it is used. `CombatValue` writes its
 * results into static fields, so they hold the figures of whichever fleet called it last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Fleet {
	
	/// <summary>
	/// Sets the size of the shared selection array, so any ship index of 100 or more passed to the
	/// selection methods throws.
	/// </summary>
	public const int MaxShips = 100;

	/// <summary>
	/// The order matters: selection flags match positions in this list, and several pickers treat
	/// the first and last entries specially.
	/// </summary>
	public List<Unit> group = new List<Unit>();
	/// <summary>
	/// Starts at 2, the value `HasMaxOperationPoints` treats as full, and `ResetWithDLID` and
	/// `ResetEditor` set it back to 2.
	/// </summary>
	public int operationPoints = 2;
	/// <summary>
	/// These static values are shared by all fleets and overwritten each time `CombatValue` runs.
	/// </summary>
	public static float Surface = 0f;
	public static float Torpedo = 0f;
	public static float TacticalB = 0f;
	public static float AirToAir = 0f;
	public static float AntiSub = 0f;
	public static float AntiAir = 0f;
	public static float StrategicB = 0f;
	public static float NavAir = 0f;
	public static float OilUse = 0f;
	/// <summary>
	/// The increase and decrease methods keep this detection level between 0 and 3, and
	/// `SetIDLevel` writes its argument as given.
	/// </summary>
	private int IDLevel = 0;
	/// <summary>
	/// Set by `SetRandomNumberOfShips` to -1, 0 or 1, because the integer `Random.Range` excludes
	/// its upper bound; it skews the ship count shown to observers.
	/// </summary>
	private int IDRandomNumOfShips = 0;
	private bool nightMove;
	public bool mode = false;
	public int mission = 0;
	public bool ReplacementLevel = true;
	/// <summary>
	/// The coordinates hold a target hex, and `g` holds a mission code: 0 for none, 101 to 108 for
	/// active missions, 150 for return to base.
	/// </summary>
	public Hex.MapXY gather = Hex.Null;

	/// <summary>
	/// Counts the turns seen by `ReturnToBaseTimerAdd` since the last reset.
	/// </summary>
	private int seaTimer = 0;
	private int minFleetSize;
	/// <summary>
	/// Static, so all fleets share it; the flags only mean something for the fleet whose indexes
	/// the last picker used.
	/// </summary>
	private static bool[] selected = new bool[MaxShips];

	public static void Select(int whichShip){
		selected[whichShip] = true;
	}
	public static bool IsSelect(int whichShip){
		return selected[whichShip];
	}
	public static void UnSelect(int whichShip){
		selected[whichShip] = false;
	}
	/// <summary>
	/// Marks the first `fleetCount` slots and clears the rest; with `fleetCount` 3, slots 0 to 2
	/// become true and 3 to 99 false.
	/// </summary>
	public static void SelectAll(int fleetCount){
		for(int i = 0; i < selected.Length; i++){
			if(i < fleetCount){
				selected[i] = true;
			}
			else{
				selected[i] = false;
			}
		}
	}
	public static void NullSelected(){
		for(int i = 0; i < selected.Length; i++){
			selected[i] = false;
		}
	}
	/// <summary>
	/// With a `fleetSize` of 0 the loop never runs and the result is true.
	/// </summary>
	public static bool IsAllSelected(int fleetSize){
		for(int i = 0; i < fleetSize; i++){
			if(!selected[i]) return false;
		}
		return true;
	}
	public static int SelectedCount(int fleetSize){
		int num = 0;
		for(int i = 0; i < fleetSize; i++){
			if(selected[i]) num += 1;
		}
		return num;
	}

	/// <summary>
	/// Only applies in port. It stops at the first selected ship whose owning country has less than
	/// one saved operation point, messages the player and returns false. At sea it returns true
	/// without checking.
	/// </summary>
	public bool HasOilToMove(bool inPort){
		if(inPort){
			for(int i = 0; i < group.Count; i++){
				if(Fleet.IsSelect(i) && Game.M.country[group[i].owner].OPSaved < 1){
					MessageManager.SendGUIMessage(Game.M.country[group[i].owner].name + " does not have oil to move the fleet");
					return false;
				}
			}
		}
		return true;
	}
	private bool IsNotWeak(int num){ //keep
		// Half health or better counts: health 5 of 10 gives 10 >= 10, true, while 4 of 10 gives
		// 8, false.
		return group[num].health * 2 >= group[num].maxHealth;
	}
	/// <summary>
	/// Scans from the end of the list and picks up to three surface ships at half health or better
	/// with more than one supply. It calls `GiveUnitSupplies` on each pick and selects fewer if
	/// fewer qualify.
	/// </summary>
	public void Select3Escorts(){ //keep
		int escorts = 0;
		NullSelected();
		for(int i = group.Count - 1; i > -1; i--){
			if(group[i].IsSurface() && IsNotWeak(i) && group[i].supplies > 1){
				group[i].GiveUnitSupplies();
				escorts += 1;
				selected[i] = true;
			}
			if(escorts == 3) return;
		}
	}
	public void Select2Escorts(){ //keep
		int escorts = 0;
		NullSelected();
		for(int i = group.Count - 1; i > -1; i--){
			if(group[i].IsSurface() && IsNotWeak(i) && group[i].supplies > 1){
				group[i].GiveUnitSupplies();
				escorts += 1;
				selected[i] = true;
			}
			if(escorts == 2) return;
		}
	}
	/// <summary>
	/// Unlike the two- and three-escort pickers, this one does not require more than one supply; it
	/// takes the last healthy surface ship.
	/// </summary>
	public void Select1Escort(){ //keep
		NullSelected();
		for(int i = group.Count - 1; i > -1; i--){
			if(group[i].IsSurface() && IsNotWeak(i)){
				group[i].GiveUnitSupplies();
				selected[i] = true;
				return;
			}
		}
	}
	/// <summary>
	/// Only land units are skipped, so any air units aboard add to the total.
	/// </summary>
	public int TotalMaxHealthOfNavalShipsOnly(){
		var totalMaxHealth = 0;
		foreach(var unit in group){
			if(unit.IsLandBranch()) continue;
			totalMaxHealth += unit.maxHealth;
		}
		return totalMaxHealth;
	}
	public int TotalCurrentHealthOfNavalShipsOnly(){
		var currentHealth = 0;
		foreach(var unit in group){
			if(unit.IsLandBranch()) continue;
			currentHealth += unit.health;
		}
		return currentHealth;
	}
	public bool UsedSpecialSupply(){
		foreach(var unit in group){
			if(unit.HasUsedSpecialSupply()){
				return true;
			}
		}
		return false;
	}

	
	/// <summary>
	/// The mission checks below compare `gather.g` with fixed codes that the matching setters
	/// further down write.
	/// </summary>
	public bool IsNullG{
		get{
			return gather.g == 0;
		}
	}
	public bool IsBeachHeadG{
		get{
			return gather.g == 104;
		}
	}
	public bool IsInvasionG{
		get{
			return gather.g == 103;
		}
	}
	public bool IsTransportG{
		get{
			return gather.g == 102;
		}
	}
	public bool IsReturnToBaseG{
		get{
			return gather.g == 150;
		}
	}
	public bool IsOnActiveMissionG{
		get{
			// Active mission codes lie strictly between 100 and 150, so 101 to 108 count as
			// active and the return-to-base code 150 does not.
			return gather.g < 150 && gather.g > 100;
		}
	}
	public bool IsNavalMoveG{
		get{
			return gather.g == 101;
		}
	}
	public bool IsRaidG{
		get{
			return gather.g == 105;
		}
	}
	public bool IsRaidSupplyG{
		get{
			return gather.g == 107;
		}
	}
	public bool IsAttackEnemyG{
		get{
			return gather.g == 108;
		}
	}
	public void SetGatherNull(){
		gather = Hex.Null;
	}
	public void SetNullG(){
		gather.g = 0;
	}
	/// <summary>
	/// Setters that assign `Hex.Null` first clear the target coordinates as well. `SetNullG`,
	/// `SetInvasionG`, `SetTransportG` and `SetNavalMoveG` change only `g` and keep any target hex
	/// already stored.
	/// </summary>
	public void SetBeachHeadG(){
		gather = Hex.Null;
		gather.g = 104;
	}
	public void SetInvasionG(){
		gather.g = 103;
	}
	public void SetTransportG(){
		gather.g = 102;
	}
	public void SetReturnToBaseG(){
		gather = Hex.Null;
		gather.g = 150;
	}
	public void SetNavalMoveG(){
		gather.g = 101;
	}
	public void SetRaidG(){
		gather = Hex.Null;
		gather.g = 105;
	}
	public void SetRaidSupplyG(){
		gather = Hex.Null;
		gather.g = 107;
	}
	public void SetAttackEnemyG(){
		gather = Hex.Null;
		gather.g = 108;
	}
	/// <summary>
	/// Adds up `oilUse` over every unit, carried land units included.
	/// </summary>
	public int OilAtSea(){
		int oil = 0;
		foreach(var unit in group) oil += unit.oilUse;
		return oil;
	}
	public int Count{
		get{
			return group.Count;
		}
	}
	public bool IsEmpty{
		get{
			return group.Count == 0;
		}
	}
	/// <summary>
	/// The unit is checked and a carrier gets its air wing before it is added. When it is the first
	/// ship of an empty fleet, the fleet goes back to fleet mode with replacement on.
	/// </summary>
	public void AddGroup(Unit u){ //keep
		u.VerifyMaxHealth();
		if(u.IsCarrier()) u.CreateMaxCVAir();
		group.Add(u);
		if(Count == 1){
			mode = false;
			ReplacementLevel = true;
		}
	}
	
	public int OperationPoints{
		get{
			return operationPoints;
		}
	}
	/// <summary>
	/// For example, 2 operation points with a `fleetMovement` of 5 give 10 movement.
	/// </summary>
	public int MaxMove{ //keep
		get{
			return operationPoints*Game.M.fleetMovement;
		}
	}
	public bool HasMaxOperationPoints{
		get{
			return operationPoints >= 2;
		}
	}
	public bool HasOperationPoints{
		get{
			return operationPoints > 0;
		}
	}
	public int MissionImage{ //keep
		get{
			return mission+1;
		}
	}
	public bool IsRaiderMode{
		get{
			return mode;
		}
	}
	public void SetRaiderMode(){
		mode = true;
	}
	public void SetFleetMode(){
		mode = false;
	}
	
	/// <summary>
	/// Returns true on every fourth call and restarts the count: calls one to three return false,
	/// the fourth returns true.
	/// </summary>
	public bool ReturnToBaseTimerAdd(){
		seaTimer++;
		if(seaTimer > 3){
			seaTimer = 0;
			return true;
		}
		return false;
	}
	public void ResetTimer(){
		seaTimer = 0;
	}
	public void ReplacementOn(){ //keep
		ReplacementLevel = true;
	}
	public void ReplacementOff(){ //keep
		ReplacementLevel = false;
	}
	public bool IsReplacementOn{ //keep
		get{
			return ReplacementLevel;
		}
	}
	
	/// <summary>
	/// Both a valid map coordinate and the naval-move code 101 are required; a valid hex with
	/// another code fails.
	/// </summary>
	public bool HasValidNavalMoveGather(){
		if(Hex.IsValidMapXY(gather)){
			if(gather.g == 101) return true;
		}
		return false;
	}
	public bool HasValidSubRaidGather(){
		if(Hex.IsValidMapXY(gather)){
			if(gather.g == 105) return true;
		}
		return false;
	}
	public void AddGatherAll(Hex.MapXY g){
		foreach(var unit in group){
			unit.gather = g;
		}
	}
	/// <summary>
	/// Depends on a selection made on this fleet just before; positions beyond the list are
	/// ignored.
	/// </summary>
	public void AddGatherSelected(Hex.MapXY g){
		for(int i = 0; i < group.Count; i++){
			if(selected[i]) group[i].gather = g;
		}
	}
	/// <summary>
	/// Returns -1 when no land unit is aboard.
	/// </summary>
	public int GetLandUnitIndex(){
		for(int i = 0; i < Count; i++){
			if(group[i].IsLandBranch()) return i;
		}
		return -1;
	}
	
	public void CombatValue(){ //keep
		FleetStats.Details d = FleetStats.EffectivenessNavalCombat(group);
		NavAir = d.eNavalAir;
		Surface = d.eSurface;
		TacticalB = d.eTactical;
		AirToAir = d.eAirToAir;
		AntiSub = d.eAntiSub;
		AntiAir = d.eAntiAir;
		StrategicB = d.eStrategic;
		OilUse = d.oilUse;
	}
	/// <summary>
	/// Only the first ship is considered. If its country has a positive `Controller` and is not
	/// neutral, the controller is returned; otherwise the ship's own owner. An empty fleet gives 0.
	/// </summary>
	public int owner(){ //keep
		if(Count > 0){
			if(Game.M.country[group[0].owner].Controller > 0
				&& !Game.M.country[group[0].owner].IsNeutral()){
				return Game.M.country[group[0].owner].Controller;
			}
			else return group[0].owner;
		}
		return 0;
	}
	public bool HasOwnerShips(int player){
		for(int i = 0; i < Count; i++){
			if(group[i].owner == player) return true;
		}
		return false;
	}
	/// <summary>
	/// Falls back to the first ship's owner when nothing is carried, so on an empty fleet
	/// `group[0]` throws.
	/// </summary>
	public int LandOwner(){ //keep
		foreach(var unit in group){
			if(unit.IsLandBranch()){
				return unit.owner;
			}
		}
		return group[0].owner;
	}
	/// <summary>
	/// Gives back the unit's logistics cost and returns its name to the sorted name pool. The unit
	/// stays in `group`, so the caller must remove it, as `RemoveSunkShips` does.
	/// </summary>
	public void ReturnToForcePool(int index){
		Game.M.country[group[index].owner].logisticsUsed -= group[index].LogisticsCost;
		if(group[index].name != string.Empty){
			Game.M.unitNames[group[index].owner, group[index].kind].Add(group[index].name);
			Game.M.unitNames[group[index].owner, group[index].kind].Sort();
		}
	}
	/// <summary>
	/// Selects every submarine able to attack and reports whether at least one was found.
	/// </summary>
	public bool SelectAllSubs(){ //keep
		bool select = false;
		NullSelected();
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsSub() && group[i].CanAttackAI()){
				select = true;
				selected[i] = true;
			}
		}
		return select;
	}
	public bool SelectAllSurface(){ //keep
		bool select = false;
		NullSelected();
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsSurface() && group[i].CanAttackAI()){
				select = true;
				selected[i] = true;
			}
		}
		return select;
	}
	public bool IsFleetOutOfSupply(){
		for(int i = 0; i < group.Count; i++){
			if(group[i].supplies == 0) return true;
		}
		return false;
	}
	public bool IsSomeFleetInSupply(){
		for(int i = 0; i < group.Count; i++){
			if(group[i].supplies > 0) return true;
		}
		return false;
	}
	/// <summary>
	/// Picks the last ship, then the first, then the lowest unselected indexes until three are
	/// chosen; with five ships that gives 4, 0 and 1. An empty fleet makes `Count-1` equal -1 and
	/// throws.
	/// </summary>
	public void SelectRaiderSurface(){ //keep
		NullSelected();
		int maxSel = Math.Min(3, Count);
        selected[Count-1] = true;
        maxSel--;
        if(Count == 1) return;// only 1 ship!
        selected[0] = true;
        maxSel--;
        if(maxSel > 0){
			for(int i = 0; i < Count; i++){
				if(!selected[i]){
					selected[i] = true;
					maxSel--;
					if(maxSel == 0) break;
				}
			}
		}
	}
	/// <summary>
	/// Surface picks are capped by the number of carriers present and by `maxCVPerFleet`, and
	/// carriers only by `maxCVPerFleet`. With 2 carriers and a cap of 3, up to 2 surface ships join
	/// them. If either kind ends up empty, the selection is cleared and false is returned.
	/// </summary>
	public bool SelectEqualSurfaceAndCarrier(){ //keep
		bool carrierSelect = false;
		bool surfaceSelect = false;
		NullSelected();
		int maxSurface = Math.Min(Game.M.maxCVPerFleet, CarrierGroupCount());
		int carrier = 0;//max carrier select
		for(int i = 0; i < group.Count; i++){
			if(group[i].CanAttackAI()){
				if(group[i].IsSurface() && maxSurface > 0){
					selected[i] = true;
					maxSurface--;
					surfaceSelect = true;
				}
				if(group[i].IsCarrier() && carrier < Game.M.maxCVPerFleet){
					carrierSelect = true;
					selected[i] = true;
					carrier++;
				}
			}
		}
		if(!carrierSelect || !surfaceSelect){
			NullSelected();
		}
		return (carrierSelect && surfaceSelect);
	}
	/// <summary>
	/// Treats the fleet as weak when average suppression is above 33 or the fleet has lost more
	/// than about half its health.
	/// </summary>
	public bool IsWeak(){ //keep
		var maxHealth = 0;
		foreach(var unit in group){
			maxHealth += unit.maxHealth;
		}
		var currHealth = 0;
		foreach(var unit in group){
			currHealth += unit.health;
		}
		var suppression = 0;
		foreach(var unit in group){
			suppression += unit.suppression;
		}
		// This check has to come before the divisions below so an empty or fully sunk fleet never
		// divides by zero.
		if(Count == 0 || currHealth == 0) return true;
		suppression /= Count;
		// Integer division: a fleet at 40 of 100 health gives 100/40 = 2, which is not weak, while
		// 33 of 100 gives 3, which is weak. A fleet with zero current health is weak above.
		return suppression > 33 || maxHealth / currHealth > 2;
	}
	
	/// <summary>
	/// Copies this fleet's mode to the fleet at the target hex first. It walks backward so
	/// `RemoveAt` does not shift indexes not yet visited, and the moved ships arrive in reverse
	/// order.
	/// </summary>
	public void MoveSelectedGroupsToNewFleet(int newX, int newY){ //keep
		Game.M.map[newX,newY].naval.mode = mode;
		for(int i=group.Count-1; i>-1; i--){
			if(selected[i]){
				Game.M.map[newX,newY].naval.group.Add(group[i]);
				group.RemoveAt(i);
			}
		}
	}
	/// <summary>
	/// The shared selection is read against the other fleet's indexes, so it must have been made on
	/// that fleet; the backward walk keeps its remaining indexes stable.
	/// </summary>
	public void MoveSelectedNavalFromOtherFleet(int grabX, int grabY){ //keep
		for(int i= Game.M.map[grabX,grabY].naval.Count-1; i > -1; i--){
			if(selected[i]){
				group.Add(Game.M.map[grabX,grabY].naval.group[i]);
				Game.M.map[grabX,grabY].naval.group.RemoveAt(i);
			}
		}
	}
	/// <summary>
	/// Ships at zero health give their cost and name back before leaving the list, in the same
	/// backward order.
	/// </summary>
	public void RemoveSunkShips(){
		for(int i = group.Count-1; i > -1; i--){
			if(group[i].health == 0){
				ReturnToForcePool(i);
				group.RemoveAt(i);
			}
		}
	}
	public bool HasShipsAtLocation(){
		return group.Count > 0;
	}
	
	/// <summary>
	/// Makes three separate rolls of 0 to 99, and each roll under `IDBaseChance` raises the level
	/// by one. A chance of 30 gives each roll a 30 percent chance, and the result is capped at 3.
	/// An empty fleet is never raised.
	/// </summary>
	public void IncreaseIDLevel(){ //keep
		if(group.Count == 0) return;
		if(UnityEngine.Random.Range(0, 100) < Game.M.IDBaseChance) IDLevel++;
		if(UnityEngine.Random.Range(0, 100) < Game.M.IDBaseChance) IDLevel++;
		if(UnityEngine.Random.Range(0, 100) < Game.M.IDBaseChance) IDLevel++;
		if(IDLevel > 3) IDLevel = 3;
	}
	/// <summary>
	/// One roll only, and it reports whether the level went up.
	/// </summary>
	public bool IncreaseIDLevelFromSearch(){ //keep
		if(group.Count > 0 && UnityEngine.Random.Range(0, 100) < Game.M.IDBaseChance){
			IDLevel++;
			if(IDLevel > 3) IDLevel = 3;
			return true;
		}
		return false;
	}
	public void DecreaseIDLevel(){ //keep
		if(group.Count > 0){
			IDLevel--;
			if(IDLevel < 0) IDLevel = 0;
		}
	}
	public void MaxIDLevel(){ //keep
		IDLevel = 3;
	}
	public int CurrentIDLevel(){
		return IDLevel;
	}
	public void SetIDLevel(int level){
		IDLevel = level;
	}
	/// <summary>
	/// The three leading newlines are part of the returned label; a level of 0 shows a bold dash
	/// instead of a count.
	/// </summary>
	public string CurrentIDLevelText(){ //keep
		if(IDLevel > 0) return "\n\n\n" + IDCount();
		else return "\n\n\n<b>-</b>";
	}
	public void SetRandomNumberOfShips(){ //keep
		IDRandomNumOfShips = UnityEngine.Random.Range(-1,2);
	}
	/// <summary>
	/// Adds the random skew to the real count but never shows fewer than one: a single ship with a
	/// skew of -1 still reads 1.
	/// </summary>
	public int IDCount(){
		return Mathf.Max(1, group.Count + IDRandomNumOfShips);
	}
	/// <summary>
	/// An empty group counts as all subs. Subs show only an estimated count at any level above 0.
	/// Ships show the estimate at level 1, add the first unit's kind name at level 2, and give
	/// exact counts of ships, carriers and battleships at level 3.
	/// </summary>
	public string IDText(){
		bool areSubs = true;
		foreach(var unit in group){
			if(unit.kind != UnitKind.Submarine){
				areSubs = false;
				break;
			}
		}
		if(areSubs){
			var str = " Subs ";
			if(IDCount() == 1) str = " Sub ";
			if(IDLevel > 0) return IDCount() + str + "in Area\n";
			else return "Unknown Subs in Area";
		}
		else{
			var str = " Ships ";
			if(IDCount() == 1) str = " Ship ";
			if(IDLevel == 1) return IDCount() + str + "in Area\n";
			else if(IDLevel == 2) return IDCount() + str+ "in Area\nwith a " + Game.M.kind.Name[group[0].kind];
			else if(IDLevel == 3){
				if(HasLandUnit()) return group.Count + " ships with...\n" + CarrierGroupCount() + " CV, " + BattleshipGroupCount() + " BB, and transports";
				return group.Count + " ships with...\n" + CarrierGroupCount() + " CV and " + BattleshipGroupCount() + " BB";
			}
			else return "Unknown Ships in Area";
		}
	}
	/// <summary>
	/// Subs show the estimated count, while ships show the real count with carrier, battleship and
	/// cruiser tallies, plus one transport when a land unit is aboard.
	/// </summary>
	public string CombatText(){ //keep
		bool areSubs = true;
		foreach(var unit in group){
			if(unit.kind != UnitKind.Submarine){
				areSubs = false;
				break;
			}
		}
		string returnString = string.Empty;
		if(areSubs){
			var str = " Subs ";
			if(IDCount() == 1) str = " Sub ";
			returnString = IDCount() + str;
		}
		else{
			var str = " Ships ";
			if(IDCount() == 1) str = " Ship ";
			if(HasLandUnit()){
				returnString = Utility.String(group.Count + str,"with ",CarrierGroupCount().ToString(),
					" CV, ", BattleshipGroupCount().ToString(), " BB, ",CruiserGroupCount().ToString(), " CA, 1 TR");
			}
			else{
				returnString = Utility.String(group.Count + str, "with ", CarrierGroupCount().ToString(),
					" CV, ", BattleshipGroupCount().ToString(), " BB, ", CruiserGroupCount().ToString(), " CA");
			}
		
		}
		return returnString;
	}
	/// <summary>
	/// Returns the shortest range among carriers, 1000 when there are no carriers, and 0 for an
	/// empty fleet.
	/// </summary>
	public int RangeCVStrike(){ //keep
		if(group.Count == 0) return 0;
		var strikeRange = 1000;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsCarrier()){
				strikeRange = Math.Min(strikeRange, group[i].range);
			}
		}
		return strikeRange;
	}
	/// <summary>
	/// Takes the shortest range over every non-carrier, land units included, with the same 1000 and
	/// 0 results.
	/// </summary>
	public int RangeSurfaceShips(){ //keep
		if(group.Count == 0) return 0;
		var surfaceRange = 1000;
		for(int i = 0; i < group.Count; i++){
			if(!group[i].IsCarrier()){
				surfaceRange = Math.Min(surfaceRange, group[i].range);
			}
		}
		return surfaceRange;
	}
	/// <summary>
	/// The detection level is divided by 3 using integer division, so 7 gives two rounds of
	/// `IncreaseIDLevel`. These rounds run only when it is not the owner's turn. On the owner's
	/// turn night move is cleared instead, and every unit's repaired, moved and special-supply
	/// flags are cleared.
	/// </summary>
	public void ResetWithDLID(int detectionLevel){ //keep
		operationPoints = 2;
		detectionLevel /= 3;
		IDLevel = 0;
		if(!Game.M.country[owner()].IsItMyTurn()){
			for(int i = 0; i < detectionLevel; i++) IncreaseIDLevel();
		}
		if(Game.M.country[owner()].IsItMyTurn()) NightMoveOff();
		foreach(var unit in group){
			unit.RepairedOff();
			unit.MovedOff();
			unit.UsedSpecialSupplyOff();
		}
	}
	public void ResetEditor(){ //keep
		operationPoints = 2;
		IDLevel = 0;
		if(Game.M.country[owner()].IsItMyTurn()) NightMoveOff();
	}
	public void CopyFleetFlags(Fleet fleet){ //keep
		nightMove = fleet.IsNightMove();
		operationPoints = fleet.OperationPoints;
		mode = fleet.mode;
		mission = fleet.mission;
		ReplacementLevel = fleet.ReplacementLevel;
	}
	/// <summary>
	/// After a merge the fleet keeps the lower of the two operation point totals and loses night
	/// move.
	/// </summary>
	public void CombineFleetFlags(Fleet fleet){ //keep
		nightMove = false;
		operationPoints = System.Math.Min(fleet.OperationPoints, operationPoints);
	}
	
	public void NightMoveOff(){ //keep
		nightMove = false;
	}
	public void NightMoveOn(){ //keep
		nightMove = true;
	}
	public bool IsNightMove(){ //keep
		return nightMove;
	}
	
	
	
	
	
	public void ZeroOperationPoints(){ //keep
		operationPoints = 0;
	}
	public void UseOperationPoint(int amount){ //keep
		operationPoints -= amount;
		if(operationPoints < 0) operationPoints = 0;
	}
	/// <summary>
	/// Rounds movement used up to whole operation points, then takes them from the points held when
	/// movement began. With `fleetMovement` 5 and 7 used, 7/5 is 1 plus 1 for the remainder, so 2
	/// points are spent. The result never rises above the current value or falls below 0.
	/// </summary>
	public void UseOperationPointMoveBeforeMovingUnits(int movementUsed, int movingOperationPoints){ //keep
		int temp = 0;
		int temp1 = 0;
		if(movementUsed % Game.M.fleetMovement > 0) temp1 = 1;
		temp = movementUsed / Game.M.fleetMovement + temp1;

		operationPoints = Math.Min(operationPoints, movingOperationPoints - temp);
		if(operationPoints < 0) operationPoints = 0;
	}
	public bool CanUnload(){
		if(operationPoints > 0){
			for(int i = 0; i < group.Count; i++){
				if(group[i].IsLandBranch()) return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// An attack costs one operation point and adds combat suppression to each naval unit;
	/// defending adds the suppression without the point cost.
	/// </summary>
	public void AttackUsed(){ //keep
		UseOperationPoint(1);
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsNavalBranch()){
				// Suppression grows by the kind's combat loss and is capped at `suppressionMax`.
				group[i].suppression = Math.Min(Game.M.suppressionMax, group[i].suppression + Game.M.kind.SuppressionLossCombat[group[i].kind]);
			}
		}
	}
	public void DefendUsed(){ //keep
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsNavalBranch()){
				group[i].suppression = Math.Min(Game.M.suppressionMax, group[i].suppression + Game.M.kind.SuppressionLossCombat[group[i].kind]);
			}
		}
	}

	public void IncExperience(){ //keep
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsNavalBranch()){
				group[i].IncExperience();
			}
		}
	}
	
	/// <summary>
	/// True only when nothing carried is land or air and at least one carrier is present.
	/// </summary>
	public bool IsCarrierFleet(){ //keep
		foreach(var unit in group){
			if(unit.IsLandBranch() || unit.IsAirBranch()) return false;
		}
		foreach(var unit in group){
			if(unit.IsCarrier()) return true;
		}
		return false;
	}
	/// <summary>
	/// True as soon as any carrier has supplies, whatever else is in the fleet.
	/// </summary>
	public bool IsCarrierFleetAndAtLeast1IsSupplied(){
		foreach(var unit in group){
			if(unit.IsCarrier() && unit.supplies > 0) return true;
		}
		return false;
	}
	public bool IsOnlySurfaceTargetFleet(){
		foreach(var unit in group){
			if(unit.IsCarrier() || unit.IsSub()) return false;
		}
		return true;
	}
	public bool IsSurfaceTargetFleet(){
		foreach(var unit in group){
			if(unit.IsCarrier()) return false;
		}
		return true;
	}
	public bool IsSurfaceAttackFleet(){
		foreach(var unit in group){
			if(unit.IsCarrier() || unit.IsSub() || unit.IsLandBranch() || unit.IsAirBranch()) return false;
		}
		return true;
	}
	/// <summary>
	/// An empty fleet returns false; otherwise every unit must be a submarine.
	/// </summary>
	public bool IsSubFleet(){ //keep
		if(Count > 0){
			int subs = 0;
			foreach(var unit in group){
				if(unit.IsSub()){
					subs++;
				}
			}
			if(Count == subs) return true;
		}
		return false;
	}
	
	public int CarrierGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].kind == UnitKind.CarrierLight || group[i].kind == UnitKind.Carrier) num += 1;
		}
		return num;
	}
	public int BattleshipGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].kind == UnitKind.Battleship) num += 1;
		}
		return num;
	}
	public int CruiserGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].kind == UnitKind.Cruiser) num += 1;
		}
		return num;
	}
	public int DestroyerGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].kind == UnitKind.Destroyer) num += 1;
		}
		return num;
	}
	public int CruiserDestroyerGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].kind == UnitKind.Destroyer || group[i].kind == UnitKind.Cruiser) num += 1;
		}
		return num;
	}
	/// <summary>
	/// Counts every naval unit except light carriers, so full carriers are included.
	/// </summary>
	public int SurfaceGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsNavalBranch() && group[i].kind != UnitKind.CarrierLight) num += 1;
		}
		return num;
	}
	public int LandGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsLandBranch()) num += 1;
		}
		return num;
	}
	public int AirGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsAirBranch()) num += 1;
		}
		return num;
	}
	public int LandAndAirGroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsAirBranch() || group[i].IsLandBranch()) num += 1;
		}
		return num;
	}
	/// <summary>
	/// Each naval unit passes a health roll, with chance (health+1)/(maxHealth+1), and a distance
	/// roll. With a damage range of 4, distance 1 gives a factor of 1.0, distance 4 gives 0.25 and
	/// distance 5 gives 0. Each unit passing both adds `raiderSupplyDamage`.
	/// </summary>
	public int RaiderValue(int distance){ //keep
		int supply = 0;
		float damageRange = Game.M.raiderSupplyDamageRange;
		float distanceFactor = (damageRange + 1 - distance) / damageRange;
		foreach(var unit in group){
			if(unit.IsNavalBranch() && UnityEngine.Random.Range(0,unit.maxHealth+1) <= unit.health
				&& UnityEngine.Random.Range(0.0f, 1.0f) < distanceFactor){
				supply += Game.M.raiderSupplyDamage;
			}
		}
		return supply;
	}
	/// <summary>
	/// Same health roll as `RaiderValue` but without a distance factor, and applied to every unit
	/// rather than only naval ones.
	/// </summary>
	public int EscortValue(){ //keep
		int supply = 0;
		foreach(var unit in group){
			if(UnityEngine.Random.Range(0,unit.maxHealth+1) <= unit.health){
				supply += Game.M.raiderSupplyDamage;
			}
		}
		return supply;
	}
	public bool HasOnlyCombatShip(){ //keep
		if(group.Count == 0) return false;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsLandBranch() || group[i].IsAirBranch()) return false;
		}
		return true;
	}
	public bool HasLandUnit(){ //keep
		if(group.Count == 0) return false;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsLandBranch()) return true;
		}
		return false;
	}
	public bool HasAirUnit(){ //keep
		if(group.Count == 0) return false;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsAirBranch()) return true;
		}
		return false;
	}
	/// <summary>
	/// An empty fleet makes both this and `IsTransportingUnits` return true.
	/// </summary>
	public bool IsNotTransportingUnits(){ //keep
		if(group.Count == 0) return true;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsAirBranch() || group[i].IsLandBranch()) return false;
		}
		return true;
	}
	public bool IsTransportingUnits(){ //keep
		if(group.Count == 0) return true;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsAirBranch() || group[i].IsLandBranch()) return true;
		}
		return false;
	}
	public int SubgroupCount(){ //keep
		int num = 0;
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsSub()) num += 1;
		}
		return num;
	}

	//invade
	public bool CanInvade(){ //keep
		// The operation points are checked inside the loop, so a fleet without land units returns
		// false even when it has points.
		for(int i = 0; i < group.Count; i++){
			if(group[i].IsLandBranch() && OperationPoints > 0) return true;
		}
		return false;
	}

	/// <summary>
	/// Returns a sea hex to retreat to, or `Hex.Null`. It works on the fleet stored at map (x, y),
	/// not on `group`. In a frozen hex, and also when the naval search finds no sea hex with low
	/// enough detection, every ship there is set to zero health, logged as a loss and reported.
	/// Removing them is left to `RemoveSunkShips`.
	/// </summary>
	public Hex.MapXY Retreat(int x, int y){
			if(Count == 0) return Hex.Null;
			if(Game.M.map[x, y].IsFrozen()){
				foreach(var sunkShip in Game.M.map[x, y].naval.group){
          Game.M.country[sunkShip.owner].gameStats.NavalLoss(sunkShip.health);
          sunkShip.health = 0;
          ReportManager.GlobalAdd(sunkShip.name + " couldn't escape to open sea and was SUNK in port by land forces at " + x + "/" + y);
        }
      }
      else{
				var list = Hex.BreadthAreaNaval(x, y, Game.M.map[x, y].naval.owner(), Game.M.searchPlaneFogOfWarRange);
				int seaIndex = MapFind.ClosestSeaWithLowDL(list);
				// Runs before the result is checked, so the hex's naval display is updated whether
				// or not a retreat hex was found.
				Game.M.map[x, y].UpdateNavalOn();
				if(seaIndex > -1) return list[seaIndex];//return first match no land, ok dl
				foreach(var sunkShip in Game.M.map[x, y].naval.group){
          Game.M.country[sunkShip.owner].gameStats.NavalLoss(sunkShip.health);
          sunkShip.health = 0;
          ReportManager.GlobalAdd(sunkShip.name + " couldn't escape to open sea and was SUNK in port by land forces at " + x + "/" + y);
        }
      }
			return Hex.Null;//no where to retreat
	}

	public bool IsLowSupplies(){ //keep
		for(int i = 0; i < group.Count; i++){
			if(group[i].supplies==1)return true;
		}
		return false;
	}
	public bool IsNoSupplies(){ //keep
		for(int i = 0; i < group.Count; i++){
			if(group[i].supplies==0)return true;
		}
		return false;
	}

	/// <summary>
	/// Fleets of three or fewer ships are all selected. Otherwise the first and last are taken,
	/// then healthy middle ships in order. The ratio is tested before each addition, so one more
	/// healthy ship joins after it is passed. For example, with an enemy value of 10, a ratio of 1
	/// and 12 from the ends, ship 1 is still added before the loop stops.
	/// </summary>
	public void AttackSurfaceRto1AutoSelect(float enemyESurface, float ratio){ //keep
		NullSelected();
		float eSurface = 0.0f;
		if(group.Count <= 3){
			for(int i = 0; i < group.Count; i++){
				selected[i] = true;
			}
			return;
		}
		eSurface += group[0].eSurface;
		eSurface += group[Count-1].eSurface;
		selected[0] = true;
		selected[Count-1] = true;
		bool done = false;
		for(int i = 1; i < Count-1; i++){
			if(eSurface / enemyESurface > ratio) done = true;
			if(IsNotWeak(i)){
				selected[i] = true;
				eSurface += group[i].eSurface;
			}
			if(done) break;
		}
	}
	/// <summary>
	/// Fills every unit to the maximum supply level, whatever its branch.
	/// </summary>
	public void AIAutoResupply(){
		foreach(var unit in group){
			unit.supplies = Game.M.maxUnitSupplyLevel;
		}
	}

	/// <summary>
	/// The `back` index walks forward through the list, picking healthy surface ships, while
	/// `frontGuard` trails behind it. The method returns true once at least one ship is picked and
	/// stops as soon as the requested count reaches zero.
	/// </summary>
	public bool SelectSurfacePatrolGroup(int numOfGroups){ //keep
    NullSelected();
    bool havePatrol = false;
    int frontGuard = 0;
    for(int back = 0; back < Count; back++){
      if(group[back].IsSurface() && IsNotWeak(back)){
        Select(back);
        numOfGroups--;
        havePatrol = true;
        if(numOfGroups==0) break;
      }
      // The front pointer only moves forward when it selects a ship. It checks the health of the
      // front ship and skips a ship the back scan has already picked.
      if(frontGuard<back && !IsSelect(frontGuard) && group[frontGuard].IsSurface() && IsNotWeak(frontGuard)){
        Select(frontGuard);
        frontGuard++;
        numOfGroups--;
        havePatrol = true;
        if(numOfGroups==0) break;
      }
    }
    return havePatrol;
  }
}
