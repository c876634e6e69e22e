using System.Collections.Generic;

/// <summary>
/// The login state shared by every PBEM object: the user and the server's cookies.
/// </summary>
public class PBEMSessionData
{
	private static PBEMSessionData instance;

	public static PBEMSessionData Instance {
		get {
			if (instance == null) {
				instance = new PBEMSessionData();
			}
			return instance;
		}
	}

	public bool authenticated;

	private string currentUser = string.Empty;
	private string authenticatingUser = string.Empty;
	private Dictionary<string, string> cookieJar = new Dictionary<string, string>();

	public string CurrentUser {
		get { return currentUser; }
	}

	public Dictionary<string, string> CookieJar {
		get { return cookieJar; }
	}

	public void SetCookie(string name, string value)
	{
		cookieJar[name] = value;
	}

	/// <summary>
	/// The user becomes CurrentUser only when the server confirms the login.
	/// </summary>
	public void AuthenticatingUser(string username)
	{
		authenticatingUser = username;
	}

	public void AuthenticationConfirmed()
	{
		currentUser = authenticatingUser;
		authenticated = true;
	}
}
