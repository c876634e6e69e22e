// Unit-kind ids as Unit.cs tests them (IsSub, IsPatrol, IsCruiserOrPatrol, IsBattleship, IsCarrier).
// Compared with int kinds directly, so const ints rather than an enum.
public static class UnitKind
{
	public const int Subgroup = 15;
	public const int Destroyer = Unit.SubGroupImage;
	public const int Cruiser = Unit.FleetMarkerImage;
	public const int Battleship = Unit.FleetMarkerNightImage;
	public const int Carrier = Unit.LandDL1Image;
	public const int CarrierLight = Unit.AirDL1Image;
}
