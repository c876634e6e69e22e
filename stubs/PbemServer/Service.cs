// Part of the stand-in PBEM server: accounts, sessions, challenges, games and turn files in
// memory, and one method for each endpoint. Replies: the error code on the first line (the codes
// of the game's MenuMain.errorCodes), one-line JSON on the second, or the stored form for a
// download. No serial number is held, issued or taken as valid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Hashing;
using System.Text;

namespace PbemServer
{
	/// <summary>
	/// Handle sends registration and login straight to their methods and every other endpoint
	/// through the PBEMSESSID cookie, whose token Login maps to the login name in sessions; a token
	/// Login never issued gives NotLoggedIn. A challenge keeps the issuer's body and stays open
	/// until PlayersNum players have joined, then AcceptChallenge turns it into a game whose first
	/// turn goes to PlayerNext; each Upload by the turn player replaces the stored body and passes
	/// the turn to PlayerNext and SideNext. IDs are the list count plus one and nothing is ever
	/// removed, so they stay unique while the service lives.
	/// </summary>
	public class Service
	{
		const int Ok = 0, MissingParams = 1, InvalidSerial = 3, NotLoggedIn = 6, NameInUse = 7, BadLogin = 8,
			EmailInUse = 12, BadEmail = 13, PasswordShort = 14, GeneralError = 15, NotYourTurn = 23,
			NotAvailable = 28, NotAPlayer = 29, GameComplete = 30, WrongChallengePassword = 34,
			PasswordLong = 35, SizeMismatch = 36, CrcFailed = 41, CookieMissing = 46, WrongSide = 50;
		const string SessionCookie = "PBEMSESSID";

		class Account
		{
			public string Password, Email;
		}

		class Player
		{
			public string Name;
			public int Side;
			public bool Active = true;
		}

		class Challenge
		{
			public int ID, ProductID, PlayersNum, SidesNum;
			public bool Paired, Open = true;
			public string GameName, Password, Challenger, MiscData, MiscDataCRC32, IssueDate;
			public byte[] GameData;
			public List<Player> Players = new List<Player>();
		}

		class Game
		{
			public int InstanceID, TurnNum, TurnSide, LastTurnSide, WinningSide;
			public Challenge Challenge;
			public string TurnPlayer, LastMovePlayer = "", LastChangeDate, MiscData, MiscDataCRC32;
			public bool GameOver;
			public byte[] GameData;
		}

		Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		Dictionary<string, string> sessions = new Dictionary<string, string>();
		List<Challenge> challenges = new List<Challenge>();
		List<Game> games = new List<Game>();

		public string Handle(Call call)
		{
			switch (call.Endpoint)
			{
				case "register_steam.php": return Register(call, false);
				case "register.php": return Register(call, true);
				case "auth_steam.php": return Login(call, false);
				case "auth.php": return Login(call, true);
			}
			string token, user;
			if (!call.Cookies.TryGetValue(SessionCookie, out token) || token.Length == 0)
			{
				return Code(CookieMissing);
			}
			if (!sessions.TryGetValue(token, out user))
			{
				return Code(NotLoggedIn);
			}
			switch (call.Endpoint)
			{
				case "list_challenges.php": return ListChallenges(call);
				case "games_list.php": return ListGames(user);
				case "issue_challenge.php": return IssueChallenge(call, user);
				case "cancel_challenge.php": return CancelChallenge(call, user);
				case "accept_challenge.php": return AcceptChallenge(call, user);
				case "download_instance.php": return Download(call, user);
				case "upload_instance.php": return Upload(call, user);
				case "leave_challenge.php": return Leave(call, user);
			}
			return Code(GeneralError);
		}

		static string Code(int code)
		{
			return code.ToString();
		}

		static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		static int PasswordRule(string password)
		{
			return password.Length < 4 ? PasswordShort : password.Length > 16 ? PasswordLong : Ok;
		}

		/// <summary>
		/// The serial endpoints take only "new" or nothing, since no serial is valid here.
		/// </summary>
		static bool SerialRefused(Call call, bool serialApi)
		{
			return serialApi && call.Get("serialNum") != "new" && call.Get("serialNum") != "";
		}

		string Register(Call call, bool serialApi)
		{
			if (!call.Has("login", "password", "email") || (serialApi && !call.Has("serialNum")) || call.Get("login").Length == 0)
			{
				return Code(MissingParams);
			}
			if (SerialRefused(call, serialApi))
			{
				return Code(InvalidSerial);
			}
			string login = call.Get("login"), password = call.Get("password"), email = call.Get("email");
			if (accounts.ContainsKey(login))
			{
				return Code(NameInUse);
			}
			int code = PasswordRule(password);
			if (code != Ok)
			{
				return Code(code);
			}
			int at = email.IndexOf('@');
			if (at < 1 || at == email.Length - 1 || email.Contains(" "))
			{
				return Code(BadEmail);
			}
			foreach (Account account in accounts.Values)
			{
				if (string.Equals(account.Email, email, StringComparison.OrdinalIgnoreCase))
				{
					return Code(EmailInUse);
				}
			}
			accounts[login] = new Account { Password = password, Email = email };
			return Code(Ok);
		}

		string Login(Call call, bool serialApi)
		{
			if (!call.Has("login", "password", "serialNum"))
			{
				return Code(MissingParams);
			}
			if (SerialRefused(call, serialApi))
			{
				return Code(InvalidSerial);
			}
			Account account;
			if (!accounts.TryGetValue(call.Get("login"), out account) || account.Password != call.Get("password"))
			{
				return Code(BadLogin);
			}
			string token = Guid.NewGuid().ToString("N");
			sessions[token] = call.Get("login");
			call.SetCookie = SessionCookie + "=" + token + "; path=/";
			return Code(Ok) + "\n" + Program.Json(new object[] { new Dictionary<string, object> { { "SerialNum", "" } } });
		}

		/// <summary>
		/// The form body must match the FileSize and CRC32 sent with it.
		/// </summary>
		static int CheckBody(Call call)
		{
			if (call.Int("FileSize") != call.Body.Length)
			{
				return SizeMismatch;
			}
			return Crc32.HashToUInt32(call.Body).ToString() == call.Get("CRC32") ? Ok : CrcFailed;
		}

		string IssueChallenge(Call call, string user)
		{
			if (!call.Has("GameName", "Paired", "PlayersNum", "SidesNum", "ProductID", "ChallengerSide", "MiscData", "MiscDataCRC32", "FileSize", "CRC32"))
			{
				return Code(MissingParams);
			}
			string password = call.Get("ChallengePassword");
			int code = password == null ? Ok : PasswordRule(password);
			if (code != Ok)
			{
				return Code(code);
			}
			int side = call.Int("ChallengerSide");
			if (side < 0 || side > call.Int("SidesNum"))
			{
				return Code(WrongSide);
			}
			code = CheckBody(call);
			if (code != Ok)
			{
				return Code(code);
			}
			Challenge challenge = new Challenge
			{
				ID = challenges.Count + 1, ProductID = call.Int("ProductID"), PlayersNum = call.Int("PlayersNum"),
				SidesNum = call.Int("SidesNum"), Paired = call.Int("Paired") != 0, GameName = call.Get("GameName"),
				Password = password, Challenger = user, MiscData = call.Get("MiscData"),
				MiscDataCRC32 = call.Get("MiscDataCRC32"), IssueDate = Now(), GameData = call.Body
			};
			challenge.Players.Add(new Player { Name = user, Side = side });
			challenges.Add(challenge);
			return Code(Ok);
		}

		string ListChallenges(Call call)
		{
			List<object> list = new List<object>();
			foreach (Challenge c in challenges)
			{
				if (!c.Open || (call.Has("ChallengerName") && c.Challenger != call.Get("ChallengerName")))
				{
					continue;
				}
				List<object> players = new List<object>();
				foreach (Player p in c.Players)
				{
					players.Add(new Dictionary<string, object> { { "Name", p.Name }, { "Side", p.Side.ToString() }, { "Awards", "0" } });
				}
				list.Add(new Dictionary<string, object>
				{
					{ "ChallengeID", c.ID.ToString() }, { "ProductID", c.ProductID.ToString() },
					{ "PlayersNum", c.PlayersNum.ToString() }, { "SidesNum", c.SidesNum.ToString() },
					{ "ChallengerName", c.Challenger }, { "PlayerNext", "" }, { "GameName", c.GameName },
					{ "Private", c.Password != null }, { "Paired", c.Paired }, { "IssueDate", c.IssueDate },
					{ "MiscData", c.MiscData }, { "MiscDataCRC32", c.MiscDataCRC32 }, { "Players", players }
				});
			}
			return Code(Ok) + "\n" + Program.Json(list);
		}

		string CancelChallenge(Call call, string user)
		{
			if (!call.Has("ChallengeID"))
			{
				return Code(MissingParams);
			}
			Challenge challenge = challenges.Find(c => c.ID == call.Int("ChallengeID") && c.Open);
			if (challenge == null)
			{
				return Code(NotAvailable);
			}
			if (challenge.Challenger != user)
			{
				return Code(NotAPlayer);
			}
			challenge.Open = false;
			return Code(Ok);
		}

		/// <summary>
		/// The challenge becomes a game when its last seat is taken.
		/// </summary>
		string AcceptChallenge(Call call, string user)
		{
			if (!call.Has("ChallengeID", "PlayerSide", "PlayerNext", "MiscData", "MiscDataCRC32"))
			{
				return Code(MissingParams);
			}
			Challenge challenge = challenges.Find(c => c.ID == call.Int("ChallengeID") && c.Open);
			if (challenge == null || challenge.Players.Exists(p => p.Name == user))
			{
				return Code(NotAvailable);
			}
			if (challenge.Password != null && call.Get("ChallengePassword") != challenge.Password)
			{
				return Code(WrongChallengePassword);
			}
			int side = call.Int("PlayerSide");
			if (side < 0 || side > challenge.SidesNum || (challenge.SidesNum == challenge.PlayersNum && challenge.Players.Exists(p => p.Side == side)))
			{
				return Code(WrongSide);
			}
			Player joining = new Player { Name = user, Side = side };
			List<Player> seated = new List<Player>(challenge.Players) { joining };
			Player next = seated.Find(p => p.Name == call.Get("PlayerNext"));
			if (next == null && seated.Count == challenge.PlayersNum)
			{
				return Code(NotAPlayer);
			}
			challenge.Players.Add(joining);
			if (challenge.Players.Count < challenge.PlayersNum)
			{
				return Code(Ok);
			}
			challenge.Open = false;
			games.Add(new Game
			{
				InstanceID = games.Count + 1, Challenge = challenge, TurnPlayer = next.Name, TurnSide = next.Side,
				LastChangeDate = Now(), MiscData = call.Get("MiscData"), MiscDataCRC32 = call.Get("MiscDataCRC32"),
				GameData = challenge.GameData
			});
			return Code(Ok);
		}

		string ListGames(string user)
		{
			List<object> list = new List<object>();
			foreach (Game g in games)
			{
				if (!g.Challenge.Players.Exists(p => p.Name == user))
				{
					continue;
				}
				List<object> players = new List<object>();
				foreach (Player p in g.Challenge.Players)
				{
					players.Add(new Dictionary<string, object> { { "Name", p.Name }, { "Side", p.Side }, { "Active", p.Active }, { "Viewed", false }, { "Awards", 0 } });
				}
				list.Add(new Dictionary<string, object>
				{
					{ "ChallengeID", g.Challenge.ID }, { "InstanceID", g.InstanceID }, { "Status", g.GameOver ? "Complete" : "Active" },
					{ "GameName", g.Challenge.GameName }, { "TurnNum", g.TurnNum }, { "TurnSide", g.TurnSide },
					{ "TurnPlayer", g.TurnPlayer }, { "LastTurnSide", g.LastTurnSide }, { "LastMovePlayer", g.LastMovePlayer },
					{ "LastChangeDate", g.LastChangeDate }, { "GameOver", g.GameOver }, { "WinningSide", g.WinningSide },
					{ "CreatedBy", "Challenge" }, { "MiscData", g.MiscData }, { "MiscDataCRC32", g.MiscDataCRC32 },
					{ "CRC32", Crc32.HashToUInt32(g.GameData).ToString() }, { "Players", players }
				});
			}
			return Code(Ok) + "\n" + Program.Json(list);
		}

		/// <summary>
		/// Finds the game and checks that the user plays in it: 0 or an error code.
		/// </summary>
		int MyGame(int instanceID, string user, out Game game)
		{
			game = games.Find(g => g.InstanceID == instanceID);
			if (game == null)
			{
				return GeneralError;
			}
			return game.Challenge.Players.Exists(p => p.Name == user) ? Ok : NotAPlayer;
		}

		/// <summary>
		/// Replies with the form last uploaded for the game, as it was sent ("GameData=...").
		/// </summary>
		string Download(Call call, string user)
		{
			Game game;
			if (!call.Has("InstanceID"))
			{
				return Code(MissingParams);
			}
			int code = MyGame(call.Int("InstanceID"), user, out game);
			if (code != Ok)
			{
				return Code(code);
			}
			return Encoding.UTF8.GetString(game.GameData);
		}

		/// <summary>
		/// The resigning player's side loses, and his opponent's wins.
		/// </summary>
		static void Resign(Game game, string user)
		{
			Player resigner = game.Challenge.Players.Find(p => p.Name == user);
			resigner.Active = false;
			game.GameOver = true;
			game.WinningSide = game.Challenge.Players.Find(p => p.Side != resigner.Side).Side;
		}

		string Upload(Call call, string user)
		{
			Game game;
			if (!call.Has("InstanceID", "PlayerNext", "SideNext", "MiscData", "MiscDataCRC32", "TurnNum", "GameOver", "Resigned", "FileSize", "CRC32"))
			{
				return Code(MissingParams);
			}
			int code = MyGame(call.Int("InstanceID"), user, out game);
			if (code == Ok && game.GameOver)
			{
				code = GameComplete;
			}
			if (code == Ok && game.TurnPlayer != user)
			{
				code = NotYourTurn;
			}
			if (code == Ok)
			{
				code = CheckBody(call);
			}
			if (code != Ok)
			{
				return Code(code);
			}
			game.GameData = call.Body;
			game.LastTurnSide = game.TurnSide;
			game.LastMovePlayer = user;
			game.TurnPlayer = call.Get("PlayerNext");
			game.TurnSide = call.Int("SideNext");
			game.TurnNum = call.Int("TurnNum");
			game.MiscData = call.Get("MiscData");
			game.MiscDataCRC32 = call.Get("MiscDataCRC32");
			game.LastChangeDate = Now();
			game.GameOver = call.Int("GameOver") != 0;
			game.WinningSide = game.GameOver ? call.Int("WinningSide") : 0;
			if (call.Int("Resigned") != 0)
			{
				Resign(game, user);
			}
			return Code(Ok);
		}

		/// <summary>
		/// Resigns a game out of turn: the game named by InstanceID, or else the one made from the
		/// challenge.
		/// </summary>
		string Leave(Call call, string user)
		{
			if (!call.Has("ChallengeID"))
			{
				return Code(MissingParams);
			}
			Game found = games.Find(g => call.Has("InstanceID") ? g.InstanceID == call.Int("InstanceID") : g.Challenge.ID == call.Int("ChallengeID"));
			Game game;
			int code = MyGame(found == null ? 0 : found.InstanceID, user, out game);
			if (code == Ok && game.GameOver)
			{
				code = GameComplete;
			}
			if (code != Ok)
			{
				return Code(code);
			}
			Resign(game, user);
			game.LastChangeDate = Now();
			return Code(Ok);
		}
	}
}
