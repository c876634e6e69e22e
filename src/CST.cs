public static class CST
{
	// Unit-kind ids as Unit.cs tests them. No kind of the 21 (0..20) is a battlecruiser, a heavy
	// artillery or an air invader, so BC, HA and AIR match no unit.
	public enum FP
	{
		SUB = 15,
		CA = UnitKind.Cruiser,
		BB = UnitKind.Battleship,
		CV = UnitKind.Carrier,
		BC = -1,
		HA = -1,
		AIR = -1
	}
}
