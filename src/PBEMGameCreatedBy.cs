/// <summary>
/// How a game came about, named by the server's CreatedBy field.
/// </summary>
public enum PBEMGameCreatedBy
{
	Challenge,
	Tournament
}
