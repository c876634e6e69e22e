/*
 * Exposes a PBEM client to Unity code as a component and turns its integer error-code callbacks
 * into PbemResponse objects. Awake picks the test or live URL and creates the client, so every
 * public method depends on Awake having run first. Each public method forwards to the matching
 * PBEM call and routes the result through Simple_Callback or Data_Callback. The two list callbacks
 * also filter the returned list in place before it is reported.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

/// <summary>
/// Bundles the IssueChallenge arguments into one value; the overload taking it unpacks the fields
/// in constructor order.
/// </summary>
public struct IssueChallengeRequest
{
    public string gameName;
    public string miscData;
    public int playerCount;
    public int sideCount;
    public int challengerSide;
    public string password;
    public bool paired;

    public IssueChallengeRequest( string gameName, string miscData, int playerCount, int sideCount, int challengerSide, string password, bool paired )
    {
        this.gameName = gameName;
        this.miscData = miscData;
        this.playerCount = playerCount;
        this.sideCount = sideCount;
        this.challengerSide = challengerSide;
        this.password = password;
        this.paired = paired;
    }
}

/// <summary>
/// Bundles the UploadGame arguments into one value for the overload that takes a request.
/// </summary>
public struct UploadGameRequest
{
    public PBEMGameFile gameFile;
    public bool resigned;
    public string playerNext;
    public int sideNext;

    public UploadGameRequest( PBEMGameFile gameFile, bool resigned, string playerNext, int sideNext )
    {
        this.gameFile = gameFile;
        this.resigned = resigned;
        this.playerNext = playerNext;
        this.sideNext = sideNext;
    }
}


/// <summary>
/// Result of a server call: Success is true only when the error code is 0, and any other code
/// counts as a failure.
/// </summary>
public class PbemResponse
{
    private int errorCode;

    public PbemResponse( int errorCode )
    {
        this.errorCode = errorCode;
    }

    public bool Success { get { return errorCode == 0; } }

    public int ErrorCode { get { return errorCode; } }
}

/// <summary>
/// Adds a payload to the result; Data holds whatever the client passed back, even when the call
/// failed.
/// </summary>
public class PbemResponse<T> : PbemResponse
{
    private T data;

    public PbemResponse( int errorCode, T data ) : base( errorCode )
    {
        this.data = data;
    }

    public T Data { get { return data; } }
}



public class PbemMultiplayer : MonoBehaviour {

    enum Server
    {
        Test, Live
    }

    [Header("Server URLs")]
    [Space(5)]
    [SerializeField]
    private string testUrl = "http://pbem.example/PBEM2_test/";
    [SerializeField]
    private string liveUrl = "http://pbem.example/PBEM2/";

    [Space(10)]
    [Header("Game Config")]
    [Space(5)]
    [SerializeField]
    private Server server = Server.Live;
    [SerializeField]
    private string gameFolder = "brute_force";
    [SerializeField]
    private bool debug = true;


    PBEM pbem;

    public string CurrentUser
    {
        get{ return pbem.CurrentUser; }
    }

	void Awake ()
	{
        // The server choice is read only here, so changing it later has no effect on a client that
        // already exists.
        string url = server == Server.Test ? testUrl : liveUrl;
        pbem = new PBEM(url, gameFolder);
        pbem.debug = debug;
	}

    /// <summary>
    /// Unity calls this when inspector values change; it pushes the debug flag to the existing
    /// client so the toggle applies without recreating it.
    /// </summary>
    void OnValidate()
    {
        if( pbem != null )
        {
            pbem.debug = debug;
        }
    }

    public void Login( string username, string password, string serial, Action<PbemResponse> callback )
    {
        pbem.Login( username, password, serial, (errorCode)=>{Simple_Callback(errorCode,callback);} );
    }

    public void SteamLogin(string username, string password, Action<PbemResponse> callback )
    {
        pbem.SteamLogin(username, password, (errorCode) => { Simple_Callback(errorCode, callback); });
    }

    public void Register( string username, string password, string email, string serial, Action<PbemResponse> callback )
    {
        // PBEM.Register receives serial before email, which is a different order from this
        // method's parameters.
        pbem.Register(username, password, serial, email, (errorCode) => { Simple_Callback(errorCode,callback); });
    }

    public void SteamRegister( string username, string password, string email, Action<PbemResponse> callback )
    {
        pbem.SteamRegister(username, password, email, (errorCode) => { Simple_Callback(errorCode, callback); });
    }

    public void Logout()
    {
        pbem.Logout();
    }

    public void ListChallenges( Action<PbemResponse<List<PBEMChallenge>>> callback )
    {
        pbem.ListChallenges((errorCode, challenges) => { Data_Callback(errorCode, challenges, callback); } );
    }
    /// <summary>
    /// Fetches all challenges and then keeps only those whose challengerPlayer equals the given
    /// name.
    /// </summary>
    public void ListChallenges(string challenger, Action<PbemResponse<List<PBEMChallenge>>> callback )
    {
        pbem.ListChallenges((errorCode, challenges) => { ListChallenges_Callback(challenger, errorCode, challenges, callback); });
    }

    public void ListMyChallenges( Action<PbemResponse<List<PBEMChallenge>>> callback)
    {
        ListChallenges(pbem.CurrentUser,callback);
    }

    /// <summary>
    /// Filtering runs only on success, and only when a callback exists. Because the list is changed
    /// in place, Data shows the filtered list; for challengers "a", "b", "a" and challenger "a",
    /// two entries remain.
    /// </summary>
    void ListChallenges_Callback( string challenger, int errorCode, List<PBEMChallenge> data, Action<PbemResponse<List<PBEMChallenge>>> callback )
    {
        if (callback != null)
        {
            PbemResponse<List<PBEMChallenge>> response = new PbemResponse<List<PBEMChallenge>>(errorCode, data);

            if( response.Success )
            {
                data.RemoveAll( (PBEMChallenge obj)=>{return obj.challengerPlayer != challenger; } );
            }

            callback(response);
        }
    }

    public void ListGames(Action<PbemResponse<List<PBEMGame>>> callback )
    {
        pbem.ListGames((errorCode, games) => { ListGames_Callback( errorCode, games, callback ); });
    }

    /// <summary>
    /// Games whose own entry is already Viewed are removed before the error code is checked, and
    /// even when no callback is given.
    /// </summary>
    void ListGames_Callback(int errorCode, List<PBEMGame> games, Action<PbemResponse<List<PBEMGame>>> callback)
    {

        games.RemoveAll((PBEMGame obj) => { return obj.myself.Viewed; });

        if (callback != null)
        {
            callback(new PbemResponse<List<PBEMGame>>(errorCode, games));
        }
    }

    public void AcceptChallenge( PBEMChallenge challenge, string password, int side, string nextPlayer, Action<PbemResponse> callback )
    {
        pbem.AcceptChallenge(challenge, password, side, nextPlayer, (errorCode) => { Simple_Callback(errorCode, callback); });
    }

    public void CancelChallenge( int id, Action<PbemResponse> callback )
    {
        pbem.CancelChallenge(id, (errorCode) => { Simple_Callback(errorCode, callback); });
    }

    public void IssueChallenge( string gameName, string miscData, int playerCount, int sideCount, int challengerSide, string password, bool paired, Action<PbemResponse> callback )
    {
        pbem.IssueChallenge(gameName, miscData, playerCount, sideCount, challengerSide, password, paired, (errorCode) => { Simple_Callback(errorCode, callback); } );
    }

    public void IssueChallenge( IssueChallengeRequest req, Action<PbemResponse> callback )
    {
        IssueChallenge(req.gameName, req.miscData, req.playerCount, req.sideCount, req.challengerSide, req.password, req.paired, callback);
    }

    public void DownloadGame( PBEMGame game, Action<PbemResponse<PBEMGameFile>> callback )
    {
        // The downloaded file carries its own ErrorCode, which becomes the response code; the file
        // itself is the Data.
        pbem.DownloadGame(game, (gameFile) => { Data_Callback(gameFile.ErrorCode, gameFile, callback);});
    }

    public void UploadGame( PBEMGameFile gameFile, bool resigned, string playerNext, int sideNext, Action<PbemResponse> callback )
    {
        pbem.UploadGame(gameFile, resigned, playerNext, sideNext, (errorCode) => { Simple_Callback(errorCode, callback); });
    }

    public void ResignGameNotMyTurn( int challengeID, int instanceID,  Action<PbemResponse> callback )
    {
        // Maps to the client's LeaveChallenge, with the instance ID passed as the last argument
        // after the callback.
        pbem.LeaveChallenge(challengeID, (errorCode) => { Simple_Callback(errorCode,callback); }, instanceID );
    }

    public void UploadGame( UploadGameRequest req, Action<PbemResponse> callback)
    {
        UploadGame(req.gameFile, req.resigned, req.playerNext, req.sideNext, callback);
    }


    /// <summary>
    /// A null callback means the result is dropped silently; the same holds for Data_Callback.
    /// </summary>
    void Simple_Callback( int errorCode, Action<PbemResponse>callback )
    {
        if (callback != null)
        {
            callback(new PbemResponse(errorCode));
        }
    }

    /// <summary>
    /// Generic counterpart of Simple_Callback that wraps both the code and the payload.
    /// </summary>
    void Data_Callback<T>(int errorCode, T data, Action<PbemResponse<T>> callback)
    {
        if (callback != null)
        {
            callback(new PbemResponse<T>(errorCode, data));
        }
    }


}
