// movePath codes: 7 and above are attack hexes (Map.IsValidAttackHex); 7 marks an attack target.
public enum Paths
{
	Attack = 7
}
