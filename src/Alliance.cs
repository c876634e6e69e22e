// Values of politics.alliance and moveOrderTurn (0 is neutral).
public enum Alliance
{
	Axis = Politics.Axis,
	Allies = Politics.Allies
}
