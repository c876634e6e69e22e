/// <summary>
/// Data holders for an active game and its players, built by PBEM.ListGames. ClaimGame echoes the
/// CRC strings back as previous values, and RealTimeSinceStartup records the local clock at parse
/// time.
/// </summary>
public class GamePlayer
{
	public string Name;
	public int Side;
	public bool Active;
	public bool Viewed;
	public int Awards;
	public int TournamentTimeLeft;
}

public class PBEMGame
{
	public int ChallengeID;
	public int InstanceID;
	public string GameName;
	public string Status;
	public int TurnNum;
	public int LastTurnSide;
	public int TurnSide;
	public string TurnPlayer;
	public string LastMovePlayer;
	public GamePlayer[] players;
	public bool GameOver;
	public int WinningSide;
	public string LastChangeDate;
	public PBEMGameCreatedBy CreatedBy;

	public float RealTimeSinceStartup;

	public string miscData;
	public string miscDataCRC32;
	public string CRC32;

	public bool myTurn;
	public GamePlayer myself;

	/// <summary>
	/// Only tournament games carry TournamentTimeLeft on their players.
	/// </summary>
	public bool TournamentGame {
		get { return CreatedBy == PBEMGameCreatedBy.Tournament; }
	}
}
