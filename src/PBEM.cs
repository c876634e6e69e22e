/*
 * Wraps a game server's HTTP API for play-by-mail matches: accounts, challenges, game lists, and
 * downloading and uploading turns. Each public method builds a URL from urlBuilder and sends an
 * HTTP.Request. It routes the finished request to a private Post handler, which stores any
 * cookies, works out an integer code, parses JSON from the second response line where needed, and
 * calls the caller's callback if one was given. Session state, meaning the cookie jar, current
 * user and authenticated flag, lives in the shared PBEMSessionData singleton. Cookies stored from
 * one response are therefore sent with every later request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PBEM
{
	/// <summary>
	/// When true, request paths and raw response text are written to the Unity log.
	/// </summary>
	public bool debug;

	/// <summary>
	/// Made once in the constructor; every request starts from NewApiUrl on it with a script name.
	/// </summary>
	private ApiUrlBuilder urlBuilder;

	public PBEM(string rootUrl, string gameFolder)
	{
		urlBuilder = new ApiUrlBuilder(rootUrl, gameFolder);
	}

	/// <summary>
	/// The list parsers compare player names with this to fill myself and myTurn.
	/// </summary>
	public string CurrentUser {
		get { return PBEMSessionData.Instance.CurrentUser; }
	}

	/// <summary>
	/// Clears only client-side state and sends nothing to the server; later requests then carry an
	/// empty Cookie header.
	/// </summary>
	public void Logout()
	{
		PBEMSessionData.Instance.CookieJar.Clear();
		PBEMSessionData.Instance.authenticated = false;
	}

	/// <summary>
	/// Takes each Set-Cookie header and keeps only the name=value pair before the first ';', so
	/// attributes are dropped. It then stores the pair in the session cookie jar. Example: a header
	/// line "Set-Cookie: sid=abc; path=/" splits at ':' to " sid=abc; path=/", cuts at ';' to "
	/// sid=abc" and trims to name "sid", value "abc".
	/// </summary>
	private void ProcessResponseHeaders(HTTP.Request request)
	{
		HTTP.Response response = request.response;
		if (response == null) {
			Debug.LogError ("Response is null.");
			return;
		}
		foreach (string header in response.GetHeaders()) {
			if (header.ToLower().StartsWith("set-cookie")) {
				string cookie = header.Split(':')[1];
				if (cookie.Contains(";")) {
					cookie = cookie.Split(';')[0];
				}
				cookie = cookie.Trim();

				string cookieName = cookie.Split('=')[0];
				string cookieValue = cookie.Split('=')[1];
				PBEMSessionData.Instance.SetCookie(cookieName, cookieValue);
			}
		}
	}

	/// <summary>
	/// Joins every stored cookie as name=value followed by ';', in the jar's enumeration order.
	/// Example: a jar holding sid=abc and lang=en gives "sid=abc;lang=en;". The header is added
	/// even when the jar is empty.
	/// </summary>
	private void AddRequestHeaders(HTTP.Request request)
	{
		string cookies = string.Empty;
		Dictionary<string, string> cookieJar = PBEMSessionData.Instance.CookieJar;
		foreach (string cookieName in cookieJar.Keys) {
			cookies += cookieName + "=" + cookieJar[cookieName] + ";";
		}
		request.AddHeader("Cookie", cookies);

		if (debug && request.uri != null) {
			// Only the part before '?' is logged, so query parameters such as passwords do not
			// reach the log.
			Debug.Log(request.uri.ToString().Split('?')[0]);
		}
	}

	/// <summary>
	/// Gets the response error code.
	/// </summary>
	/// <returns>The response error code.</returns>
	/// <param name="request">Request.</param>
	private int GetResponseErrorCode(HTTP.Request request)
	{
		HTTP.Response response = request.response;
		if (response == null) {
			// -1 means there was no response object at all, which keeps it apart from codes sent
			// by the server.
			return -1;
		}

		string responseTxt = response.Text;
		if (debug) {
			Debug.Log(responseTxt);
		}

		// The server puts a numeric code on the first line and, on success, a payload on the
		// second. A body starting with "GameData" counts as 0, and a first line that is not an
		// integer becomes 15. Examples: "0\n[...]" gives 0, "3" gives 3, and "<html>" gives 15.
		int errorCode;
		if (responseTxt.StartsWith("GameData")) {
			errorCode = 0;
		} else if (!int.TryParse(responseTxt.Split('\n')[0].Trim(), out errorCode)) {
			if (debug) {
				Debug.LogWarning ("Hacks, we are returning code 15!");
			}
			errorCode = 15;
		}
		return errorCode;
	}

	/// <summary>
	/// Check that the server is running.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void CheckInfo(Action<int> callback)
	{
		// Reports only the code from info.php; CheckClientVersion calls the same script and also
		// reads its payload.
		ApiUrl url = urlBuilder.NewApiUrl("info.php");

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostCheckInfo(request, callback);
		});
	}

	private void PostCheckInfo(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// Check the game version and other metadata about the game.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void CheckClientVersion(Action<int, string> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("info.php");

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostCheckClientVersion(request, callback);
		});
	}

	private void PostCheckClientVersion(HTTP.Request request, Action<int, string> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		string clientVersion = string.Empty;
		// clientVersion stays empty for any nonzero code.
		if (errorCode == 0) {
			// Second line has game data.
			string gameDataJson = request.response.Text.Split('\n')[1];

			// The second line must be a JSON object whose clientVersion is a string.
			Hashtable gameData = JSON.JsonDecode(gameDataJson) as Hashtable;
			clientVersion = (string) gameData["clientVersion"];
		}

		if (callback != null) {
			callback(errorCode, clientVersion);
		}
	}

	/// <summary>
	/// The callback gets true only for code 0; every other code, including -1 for no response,
	/// gives false.
	/// </summary>
	public void VerifySerial(string serialNumber, Action<bool> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("serial_information.php")
			.AddParam("serialNum", serialNumber)
			.AddParam("password", "YOUR_SERIAL_SERVICE_PASSWORD");

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostVerifySerial(request, callback);
		});
	}

	private void PostVerifySerial(HTTP.Request request, Action<bool> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode == 0);
		}
	}

	/// <summary>
	/// The three login variants differ only in script name and serialNum: the caller's value, the
	/// one from MenuMain, or the fixed "new". All of them share the private Login below.
	/// </summary>
	public void Login(string username, string password, string serialNumber, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("auth.php")
			.AddParam("login", username)
			.AddParam("password", password)
			.AddParam("serialNum", serialNumber)
			;
		Login(username, url, callback);
	}

	public void SteamLogin(string username, string password, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("auth_steam.php")
			.AddParam("login", username)
			.AddParam("password", password)
			.AddParam("serialNum", MenuMain.SteamSerialNumberStringTest() )
			;
		Login(username, url, callback);
	}

	public void IosLogin(string username, string password, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("auth_ipad.php")
			.AddParam("login", username)
			.AddParam("password", password)
			.AddParam("serialNum", "new")
			;
		Login(username, url, callback);
	}

	private void Login(string username, ApiUrl url, Action<int> callback)
	{
		// Records the username in the session before sending; PostLogin confirms it only when the
		// code is 0.
		PBEMSessionData.Instance.AuthenticatingUser(username);

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);

		request.Send((HTTP.Request completedRequest) => {
			PostLogin(request, callback);
		});
	}

	private void PostLogin(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (errorCode == 0) {
			// Confirmation comes before the payload is read, so a malformed payload still leaves
			// the user authenticated.
			PBEMSessionData.Instance.AuthenticationConfirmed();
			// Second line has game data.
			string gameDataJson = request.response.Text.Split('\n')[1];
			// The payload is expected to be a JSON array whose first element holds SerialNum.
			ArrayList gameData = JSON.JsonDecode(gameDataJson) as ArrayList;

			// Any failure here, such as a null list, an empty list or a missing key, is swallowed,
			// so the callback still gets 0.
			try {
				Hashtable loginData = gameData[0] as Hashtable;
				MenuMain.SteamSerialNumberSet(loginData["SerialNum"] as string);
			} catch {
			}
		}
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// Register the specified username, password, serialNumber, email and callback.
	/// </summary>
	/// <param name="username">Username.</param>
	/// <param name="password">Password.</param>
	/// <param name="serialNumber">Serial number.</param>
	/// <param name="email">Email.</param>
	/// <param name="callback">Callback.</param>
	public void Register(string username, string password, string serialNumber, string email, Action<int> callback)
	{
		// All request data travels in the query string; the register variants differ by script
		// name and by whether serialNum is sent.
		ApiUrl url = urlBuilder.NewApiUrl("register.php")
			.AddParam("serialNum", serialNumber)
			.AddParam("login", username)
			.AddParam("password", password)
			.AddParam("email", email)
			;
		Register(url, callback);
	}

	/// <summary>
	/// Register a username for steam, with no serial number.
	/// </summary>
	/// <param name="username">Username.</param>
	/// <param name="password">Password.</param>
	/// <param name="email">Email.</param>
	/// <param name="callback">Callback.</param>
	public void SteamRegister(string username, string password, string email, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("register_steam.php")
			.AddParam("login", username)
			.AddParam("password", password)
			.AddParam("email", email)
			;
		Register(url, callback);
	}

	/// <summary>
	/// Register a username for mobile, with no serial number.
	/// </summary>
	/// <param name="username">Username.</param>
	/// <param name="password">Password.</param>
	/// <param name="email">Email.</param>
	/// <param name="callback">Callback.</param>
	public void IosRegister(string username, string password, string email, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("register_ipad.php")
			.AddParam("login", username)
			.AddParam("password", password)
			.AddParam("email", email)
			;
		Register(url, callback);
	}

	/// <summary>
	/// Shared by all three register variants; the server's code is passed straight to the callback.
	/// </summary>
	private void Register(ApiUrl url, Action<int> callback)
	{
		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);

		request.Send((HTTP.Request completedRequest) => {
			PostRegister(request, callback);
		});
	}

	private void PostRegister(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// Sends a POST whose query string holds the challenge settings and whose body is a form with
	/// GameData set to "{}". password must not be null because its Length is read.
	/// </summary>
	public void IssueChallenge(string gameName, string miscData, int playerCount, int sidesCount, int challengerSide, string password, bool paired, Action<int> callback, int productID=0, string[] invitedPlayers=null)
	{
		if (invitedPlayers == null) {
			// Turning null into an empty array lets the Length check below run without a null
			// test.
			invitedPlayers = new string[0];
		}
		ApiUrl url = urlBuilder.NewApiUrl("issue_challenge.php");
		url.AddParam("GameName", gameName);
		url.AddParam("Paired", paired ? 1 : 0);
		url.AddParam("PlayersNum", playerCount);
		url.AddParam("SidesNum", sidesCount);
		url.AddParam("ProductID", productID);
		url.AddParam("ChallengerSide", challengerSide);
		// An empty password leaves out ChallengePassword.
		if (password.Length > 0) {
			url.AddParam("ChallengePassword", password);
		}

		// Joins names with commas and no trailing comma: {"a","b","c"} becomes "a,b,c". Nothing is
		// sent for an empty array.
		if (invitedPlayers.Length > 0) {
			string players = string.Empty;
			for (int i = 0; i < invitedPlayers.Length; i++) {
				players += invitedPlayers[i];
				if (i < invitedPlayers.Length - 1) {
					players += ",";
				}
			}
			url.AddParam("InvitedPlayers", players);
		}

		// The checksum of the misc data string travels with it as MiscDataCRC32.
		uint miscDataCRC32 = CRC32.CrcHash(miscData);
		url.AddParam("MiscData", miscData);
		url.AddParam("MiscDataCRC32", miscDataCRC32);

		string gameFile = "{}";

		// GameData field.
		WWWForm form = new WWWForm();
		form.AddField("GameData", gameFile);

		// FileSize and CRC32 describe form.data, the encoded bytes actually posted, not the raw
		// "{}" string.
		uint crc32 = CRC32.CrcHash(form.data);
		int fileSize = form.data.Length;

		url.AddParam("FileSize", fileSize);
		url.AddParam("CRC32", crc32);

		HTTP.Request request = new HTTP.Request("post", url.ToString(), form);
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostIssueChallenge(request, callback);
		});
	}

	private void PostIssueChallenge(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	public void CancelChallenge(int challengeID, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("cancel_challenge.php")
			.AddParam("ChallengeID", challengeID);

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostCancelChallenge(request, callback);
		});
	}

	private void PostCancelChallenge(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// Lists the open challenges.
	/// </summary>
	/// <param name="callback">Callback.</param>
	/// <param name="challenger">Optional challenger name to filter by.</param>
	public void ListChallenges(Action<int, List<PBEMChallenge>> callback, string challenger="")
	{
		// An empty challenger means no filter; challenger must not be null because its Length is
		// read.
		ApiUrl url = urlBuilder.NewApiUrl("list_challenges.php");
		if (challenger.Length > 0) {
			url.AddParam("ChallengerName", challenger);
		}

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);

		request.Send((HTTP.Request completedRequest) => {
			PostListChallenges(request, callback);
		});
	}

	/// <summary>
	/// A nonzero code or a payload that is not an array gives the callback an empty list. Otherwise
	/// each element is converted on its own, and an element that throws is logged and left out, so
	/// one bad entry does not drop the rest.
	/// </summary>
	private void PostListChallenges(HTTP.Request request, Action<int, List<PBEMChallenge>> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (errorCode != 0) {
			if (callback != null) {
				callback(errorCode, new List<PBEMChallenge>());
			}
			return;
		}

		List<PBEMChallenge> challenges = new List<PBEMChallenge>();

		// Second line has challenge data.
		string jsonChallenges = request.response.Text.Split('\n')[1];
		ArrayList json = JSON.JsonDecode(jsonChallenges) as ArrayList;

		// Make sure it's actually a list.
		if (json == null) {
			if (callback != null) {
				callback(errorCode, new List<PBEMChallenge>());
			}
			return;
		}

		foreach (object obj in json) {
			bool parsed = false;
			PBEMChallenge challenge = new PBEMChallenge();
			try {
				Hashtable data = obj as Hashtable;
				if (data == null) {
					// A non-object entry is logged here; the indexing below then throws, and the
					// catch leaves the entry out.
					Debug.LogError("Could not parse challenge");
				}
				// Numeric fields must arrive as JSON strings for int.Parse, while Private and
				// Paired must already be JSON booleans. Any mismatch throws and skips the entry.
				challenge.id = int.Parse((string) data["ChallengeID"]);
				challenge.challengerPlayer = (string) data["ChallengerName"];
				challenge.productID = int.Parse((string) data["ProductID"]);
				challenge.playerCount = int.Parse((string) data["PlayersNum"]);
				challenge.sidesCount = int.Parse((string) data["SidesNum"]);
				challenge.nextPlayer = (string) data["PlayerNext"];
				challenge.gameName = (string) data["GameName"];
				challenge.privateGame = (bool) data["Private"];
				challenge.paired = (bool) data["Paired"];
				challenge.issueDate = (string) data["IssueDate"];
				challenge.miscData = (string) data["MiscData"];
				challenge.miscDataCrc = (string )data["MiscDataCRC32"];

				ArrayList players = data["Players"] as ArrayList;
				List<ChallengePlayer> challengePlayers = new List<ChallengePlayer>();
				foreach (object player in players) {
					Hashtable playerData = player as Hashtable;
					ChallengePlayer challengePlayer = new ChallengePlayer();
					challengePlayer.Name = (string) playerData["Name"];
					challengePlayer.Side = int.Parse((string) playerData["Side"]);
					// Awards goes through ToString before parsing, so a JSON number or a numeric
					// string both work.
					challengePlayer.Awards = int.Parse(playerData["Awards"].ToString());
					challengePlayers.Add(challengePlayer);

					// challenger and myself stay null when no player name matches.
					if (challengePlayer.Name == challenge.challengerPlayer) {
						challenge.challenger = challengePlayer;
					}

					if (challengePlayer.Name == CurrentUser) {
						challenge.myself = challengePlayer;
					}
				}
				challenge.players = challengePlayers.ToArray();

				parsed = true;
			} catch {
				Debug.LogError("Could not parse challenge");
				parsed = false;
			}
			if (parsed) {
				challenges.Add(challenge);
			}
		}

		if (callback != null) {
			callback(errorCode, challenges);
		}
	}

	/// <summary>
	/// Checks the challenge password.
	/// </summary>
	/// <param name="challengeID">Challenge identifier.</param>
	/// <param name="password">Password.</param>
	/// <param name="callback">Callback.</param>
	public void CheckChallengePassword(int challengeID, string password, Action<bool> callback)
	{
		// The callback gets true only when the server answers with code 0.
		ApiUrl url = urlBuilder.NewApiUrl("check_challenge_password.php");
		url.AddParam("ChallengeID", challengeID);
		url.AddParam("ChallengePassword", password);

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostCheckPassword(request, callback);
		});
	}

	private void PostCheckPassword(HTTP.Request request, Action<bool> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode == 0);
		}
	}

	/// <summary>
	/// Accept the challenge.
	/// </summary>
	/// <param name="challenge">Challenge.</param>
	public void AcceptChallenge(PBEMChallenge challenge, string challengePassword, int side, string nextPlayer, Action<int> callback)
	{
		// Resends the challenge's misc data with a CRC32 computed here. It also echoes the
		// server's stored checksum string as PreviousMiscDataCRC32.
		ApiUrl url = urlBuilder.NewApiUrl("accept_challenge.php");
		url.AddParam("ChallengeID", challenge.id);
		// Unlike IssueChallenge, a null password is accepted here; null or empty leaves the
		// parameter out.
		if (!String.IsNullOrEmpty(challengePassword)) {
			url.AddParam("ChallengePassword", challengePassword);
		}
		url.AddParam("PlayerSide", side);
		url.AddParam("PlayerNext", nextPlayer);

		string miscData = challenge.miscData;
		uint miscDataCRC32 = CRC32.CrcHash(miscData);
		url.AddParam("MiscData", miscData);
		url.AddParam("MiscDataCRC32", miscDataCRC32);
		url.AddParam("PreviousMiscDataCRC32", challenge.miscDataCrc);

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostAcceptChallenge(request, callback);
		});
	}

	private void PostAcceptChallenge(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// The result is reduced to a bool: true only for code 0.
	/// </summary>
	public void StartChallenge(int challengeID, Action<bool> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("start_challenge.php");
		url.AddParam("ChallengeID", challengeID);

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);

		request.Send((HTTP.Request completedRequest) => {
			PostStartChallenge(request, callback);
		});
	}

	private void PostStartChallenge(HTTP.Request request, Action<bool> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode == 0);
		}
	}

	/// <summary>
	/// Gets the active games.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void ListGames(Action<int, List<PBEMGame>> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("games_list.php");

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostListGames(request, callback);
		});
	}

	/// <summary>
	/// Follows the same pattern as PostListChallenges: a nonzero code gives an empty list, and
	/// entries that throw while being read are logged and skipped. A payload that is not an array
	/// gives an empty list with code 0.
	/// </summary>
	private void PostListGames(HTTP.Request request, Action<int, List<PBEMGame>> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);

		if (errorCode != 0) {
			if (callback != null) {
				callback(errorCode, new List<PBEMGame>());
			}
			return;
		}

		// Second line has game data.
		string gameDataJson = request.response.Text.Split('\n')[1];
		ArrayList gameData = JSON.JsonDecode(gameDataJson) as ArrayList;

		List<PBEMGame> games = new List<PBEMGame>();

		if (gameData != null) {
			foreach (object g in gameData) {
				Hashtable gameInstance = g as Hashtable;

				PBEMGame game = new PBEMGame();
				// Records the local clock when the list was read; DownloadGame copies it into the
				// game file.
				game.RealTimeSinceStartup = Time.realtimeSinceStartup;
				bool parsed = false;
				try {
					game.miscData = (gameInstance).GetString("MiscData");
					game.miscDataCRC32 = (gameInstance).GetString("MiscDataCRC32");
					game.CRC32 = (gameInstance).GetString("CRC32");
					game.ChallengeID = (gameInstance).GetInt("ChallengeID");
					game.InstanceID = (gameInstance).GetInt("InstanceID");
					game.Status = (gameInstance).GetString("Status");
					game.GameName = (gameInstance).GetString("GameName");
					game.TurnNum = (gameInstance).GetInt("TurnNum");
					game.TurnSide = (gameInstance).GetInt("TurnSide");
					game.TurnPlayer = (gameInstance).GetString("TurnPlayer");
					game.LastTurnSide = (gameInstance).GetInt("LastTurnSide");
					game.LastMovePlayer = (gameInstance).GetString("LastMovePlayer");
					game.LastChangeDate = (gameInstance).GetString("LastChangeDate");
					game.GameOver = (gameInstance).GetBool("GameOver");
					game.CreatedBy = (PBEMGameCreatedBy) gameInstance.GetEnum("CreatedBy");
					// WinningSide is read only for finished games and otherwise keeps its default
					// of 0.
					if (game.GameOver) {
						game.WinningSide = (gameInstance).GetInt("WinningSide");			
					}
					// myTurn is true when the server's TurnPlayer equals the logged-in name.
					game.myTurn = game.TurnPlayer == CurrentUser;

					Hashtable[] players = (gameInstance).GetArray<Hashtable>("Players");
					List<GamePlayer> gamePlayers = new List<GamePlayer>();
					foreach (Hashtable playerData in players) {
						GamePlayer gPlayer = new GamePlayer();

						gPlayer.Name = (playerData).GetString("Name");
						gPlayer.Side = (playerData).GetInt("Side");
						gPlayer.Active = (playerData).GetBool("Active");
						gPlayer.Viewed = (playerData).GetBool("Viewed");
						gPlayer.Awards = (playerData).GetInt("Awards");

						// Time left is read only for tournament games and clamped at 0, so -30
						// becomes 0.
						if (game.CreatedBy == PBEMGameCreatedBy.Tournament) {
							gPlayer.TournamentTimeLeft = (playerData).GetInt("TournamentTimeLeft");
							gPlayer.TournamentTimeLeft = Mathf.Max(0, gPlayer.TournamentTimeLeft);
						}

						// myself stays null when the current user is not among the players.
						if (gPlayer.Name == CurrentUser) {
							game.myself = gPlayer;
						}
						gamePlayers.Add(gPlayer);
					}
					game.players = gamePlayers.ToArray();

					parsed = true;
				} catch {
					Debug.LogError("Could not parse game");
					parsed = false;
				}
				if (parsed) {
					games.Add(game);
				}
			}
		}
		if (callback != null) {
			callback(errorCode, games);
		}
	}

	/// <summary>
	/// viewed defaults to 1; callers can pass another value, such as 0, to send a different flag.
	/// </summary>
	public void MarkGameViewed(int instanceID, Action<int> callback, int viewed=1)
	{
		ApiUrl url = urlBuilder.NewApiUrl("mark_game_viewed.php");
		url.AddParam("InstanceID", instanceID);
		url.AddParam("Viewed", viewed);

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);

		request.Send((HTTP.Request completedRequest) => {
			PostMarkViewed(request, callback);
		});
	}

	private void PostMarkViewed(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// Leaves the challenge.
	/// </summary>
	/// <param name="challengeID">Challenge identifier.</param>
	public void LeaveChallenge(int challengeID, Action<int> callback, int instanceID=-1)
	{
		// An instanceID of -1 means InstanceID is left out.
		ApiUrl url = urlBuilder.NewApiUrl("leave_challenge.php")
			.AddParam("ChallengeID", challengeID);
		if (instanceID != -1) {
			url.AddParam("InstanceID", instanceID);
		}

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostLeaveChallenge(request, callback);
		});
	}

	private void PostLeaveChallenge(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// Posts a final turn to kick_player.php: TurnNum plus one, GameOver 1, Resigned 0, the given
	/// winning side and an empty GameData form. PreviousCRC32 and PreviousMiscDataCRC32 echo the
	/// strings read by ListGames.
	/// </summary>
	public void ClaimGame(PBEMGame game, string playerNext, int winningSide, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("kick_player.php");
		url.AddParam("InstanceID", game.InstanceID);
		url.AddParam("PlayerNext", playerNext);

		string miscData = game.miscData;;
		uint miscDataCRC32 = CRC32.CrcHash(miscData);
		WWWForm form = new WWWForm();
		string gameFileContents = string.Empty;
		form.AddField("GameData", gameFileContents);

		// Size and checksum are taken over the encoded form bytes, not the empty field value.
		int fileSize = form.data.Length;
		uint crc32 = CRC32.CrcHash(form.data);
		url.AddParam("MiscData", miscData);
		url.AddParam("MiscDataCRC32", miscDataCRC32);
		url.AddParam("PreviousMiscDataCRC32", game.miscDataCRC32);
		url.AddParam("TurnNum", game.TurnNum + 1);
		url.AddParam("GameOver", 1);
		url.AddParam("Resigned", 0);
		url.AddParam("WinningSide", winningSide);

		url.AddParam("FileSize", fileSize);
		url.AddParam("CRC32", crc32);
		url.AddParam("PreviousCRC32", game.CRC32);

		HTTP.Request request = new HTTP.Request("post", url.ToString(), form);
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostClaimGame(request, callback);
		});
	}

	private void PostClaimGame(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}

	/// <summary>
	/// The PBEMGame from ListGames is passed through to PostDownloadGame, which copies its metadata
	/// into the file.
	/// </summary>
	public void DownloadGame(PBEMGame game, Action<PBEMGameFile> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("download_instance.php")
			.AddParam("InstanceID", game.InstanceID);

		HTTP.Request request = new HTTP.Request("get", url.ToString());
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostDownloadGame(request, game, callback);
		});
	}

	private void PostDownloadGame(HTTP.Request request, PBEMGame game, Action<PBEMGameFile> callback)
	{
		PBEMGameFile gameFile = new PBEMGameFile();
		// For a nonzero code the callback gets a file that carries only ErrorCode.
		gameFile.ErrorCode = GetResponseErrorCode(request);
		if (gameFile.ErrorCode != 0) {
			if (callback != null) {
				callback(gameFile);
			}
			return;
		}

		ProcessResponseHeaders(request);

		string txt = request.response.Text;
		// Timing and date are copied before the format check, so they are set even when the body
		// is not recognised. Setting LastChangeDate also computes LastChangeDateSeconds.
		gameFile.RealTimeSinceStartup = game.RealTimeSinceStartup;
		gameFile.LastChangeDate = game.LastChangeDate;
		// The body is a URL-encoded form "GameData=value"; after unescaping, Substring(9) drops
		// the 9-character prefix, so "GameData=a%20b" gives "a b". A body that starts with
		// "GameData" but has no '=' gives ErrorCode 0 with Data and the copied fields unset.
		if (txt.StartsWith("GameData=")) {
			gameFile.ErrorCode = 0;
			// Only support where GameData is the only form field.  Hack.

			string esc = WWW.UnEscapeURL(request.response.Text);
			string data = esc.Substring(9);
			gameFile.Data = data;
			gameFile.GameName = game.GameName;
			gameFile.PlayerNext = game.TurnPlayer;
			gameFile.InstanceID = game.InstanceID;
			gameFile.SideNext = game.TurnSide;
			gameFile.TurnNum = game.TurnNum;
			gameFile.GameOver = game.GameOver;
			gameFile.WinningSide = game.WinningSide;
			gameFile.MiscData = game.miscData;
			gameFile.players = game.players;
			gameFile.CreatedBy = game.CreatedBy;
			gameFile.myself = game.myself;
		}

		if (callback != null) {
			callback(gameFile);
		}
	}

	/// <summary>
	/// Posts gameFile.Data as the GameData form field and advances TurnNum by one. WinningSide is
	/// sent only when GameOver is set.
	/// </summary>
	public void UploadGame(PBEMGameFile gameFile, bool resigned, string playerNext, int SideNext, Action<int> callback)
	{
		ApiUrl url = urlBuilder.NewApiUrl("upload_instance.php");
		url.AddParam("PlayerNext", playerNext);
		url.AddParam("SideNext", SideNext);

		string miscData = gameFile.MiscData;;
		uint miscDataCRC32 = CRC32.CrcHash(miscData);

		WWWForm form = new WWWForm();
		form.AddField("GameData", gameFile.Data);

		// FileSize and CRC32 are measured on the encoded form bytes.
		int fileSize = form.data.Length;
		uint crc32 = CRC32.CrcHash(form.data);
		url.AddParam("InstanceID", gameFile.InstanceID);
		url.AddParam("MiscData", miscData);
		url.AddParam("MiscDataCRC32", miscDataCRC32);
		url.AddParam("TurnNum", gameFile.TurnNum + 1);
		url.AddParam("GameOver", gameFile.GameOver);
		url.AddParam("Resigned", resigned);
		if (gameFile.GameOver) {
			url.AddParam("WinningSide", gameFile.WinningSide);
		}
		// Tournament games send one ScoreSideN per entry, numbered from 1: {10, 4} gives
		// ScoreSide1=10 and ScoreSide2=4. ScoreSide must not be null here.
		if (gameFile.CreatedBy == PBEMGameCreatedBy.Tournament) {
			for (int i = 0; i < gameFile.ScoreSide.Length; i++) {
				url.AddParam("ScoreSide" + (i + 1).ToString(), gameFile.ScoreSide[i]);
			}
		}
		url.AddParam("FileSize", fileSize);
		url.AddParam("CRC32", crc32);

		HTTP.Request request = new HTTP.Request("post", url.ToString(), form);
		AddRequestHeaders(request);
		request.Send((HTTP.Request completedRequest) => {
			PostUploadGame(request, callback);
		});
	}

	private void PostUploadGame(HTTP.Request request, Action<int> callback)
	{
		ProcessResponseHeaders(request);
		int errorCode = GetResponseErrorCode(request);
		if (callback != null) {
			callback(errorCode);
		}
	}
}
