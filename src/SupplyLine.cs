public static class SupplyLine
{
	// Values of Supply.source.
	public enum SourceType
	{
		None = Supply.None,
		Port = Supply.Port,
		Primary = Supply.Main
	}
}
