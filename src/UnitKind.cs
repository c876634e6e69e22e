// Unit-kind ids as Unit.cs tests them (IsSub, IsPatrol, IsCruiserOrPatrol, IsBattleship, IsCarrier).
// Compared with int kinds directly, so const ints rather than an enum.
public static class UnitKind
{
	public const int Submarine = 15;
	public const int Destroyer = 16;
	public const int Cruiser = 17;
	public const int Battleship = 18;
	public const int Carrier = 19;
	public const int CarrierLight = 20;
}
