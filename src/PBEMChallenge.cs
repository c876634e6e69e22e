/// <summary>
/// Plain data holders for an open challenge and its players, filled by PBEM.ListChallenges;
/// challenger and myself point to entries of players matched by name, or stay null.
/// </summary>
public class ChallengePlayer
{
	public string Name;
	public int Side;
	public int Awards;
}

public class PBEMChallenge
{
	public int id;
	public int productID;
	public string gameName;
	public string miscData;
	public string miscDataCrc;
	public bool paired;
	public bool privateGame;
	public int playerCount;
	public int sidesCount;
	public string challengerPlayer;
	public string[] invitedPlayers;
	public ChallengePlayer[] players;
	public string nextPlayer;
	public string issueDate;

	public ChallengePlayer challenger;
	public ChallengePlayer myself;
}
