/*
 * Holds one downloaded game: the decoded GameData payload plus metadata copied from its PBEMGame.
 * PBEM.UploadGame sends it back, adding one ScoreSide value per side for tournament games.
 * LastChangeDate also keeps a derived time of day in seconds.
 */
using System;

public class PBEMGameFile
{
	public string GameName;
	public string Data;
	public int ErrorCode;
	public int InstanceID;
	public string MiscData;
	public string PlayerNext;
	public int SideNext;
	public int TurnNum;
	public bool GameOver;
	public int WinningSide;
	public GamePlayer[] players;
	public PBEMGameCreatedBy CreatedBy;
	public float[] ScoreSide;

	public float RealTimeSinceStartup;
	public GamePlayer myself;

	public bool TournamentGame {
		get { return CreatedBy == PBEMGameCreatedBy.Tournament; }
	}

	private string _lastChangeDate;
	private int _lastChangeDateSeconds;

	public string LastChangeDate {
		get { return _lastChangeDate; }
		// Reads the text after the first space as colon-separated parts, then adds 1; a value with
		// no space gives 0. Unparseable parts count as 0, and a null value throws at Split.
		// Example: "day 01:02:03" gives 1*3600 + 2*60 + 3 = 3723, then 3724, and midnight 00:00:00
		// gives 1 rather than 0.
		set {
			_lastChangeDate = value;
			_lastChangeDateSeconds = 0;
			string[] dateSplit = _lastChangeDate.Split(' ');
			if (dateSplit.Length > 1) {
				string[] timeSplit = dateSplit[1].Split(':');
				for (int i = 0; i < timeSplit.Length; i++) {
					int v = 0;
					int.TryParse(timeSplit[i], out v);
					_lastChangeDateSeconds = _lastChangeDateSeconds * 60 + v;
				}
				_lastChangeDateSeconds++;
			}
		}
	}

	public int LastChangeDateSeconds {
		get { return _lastChangeDateSeconds; }
	}
}
