/*
 * Runs the main menu scene as one immediate-mode GUI component: Awake prepares the user folders
 * and file extensions, Start builds the menu content and loads player data, and each OnGUI pass
 * draws the screen chosen by menuSelection through the menuItem delegate table. Choosing a
 * scenario, save or editor action only sets loadChoice; OnGUI then counts passes and hands off to
 * a loader that fills Game.M and switches scene. The multiplayer screens chain asynchronous
 * PbemMultiplayer calls whose callbacks refresh the challenge and game lists and flip the shared
 * flags. Static fields outlive scene reloads, so the game scene can queue an upload with
 * UploadPBEMGameNext or UploadPBEMGameSave and return through Load; Start then logs in, and the
 * game-list callback triggers the upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMain : MonoBehaviour
{

   /// <summary>
   /// Shown in the lower-right version box and written to the player data file as
   /// SteamVersionCheck; when the stored value differs from this constant, Start copies updated
   /// campaigns into the user folder and rewrites the file.
   /// </summary>
   public const string versionNumText = "v1.00.072";
   public const bool steamBuild = true;
   /// <summary>
   /// When true, OnGUI raises the version box by 25 pixels and appends betaVersionText under the
   /// version number.
   /// </summary>
   bool betaTest = false; // *** Set to false for a final release
   public const string betaVersionText = "\nbeta 8U1";
   /// <summary>
   /// Side this player takes when accepting a challenge: 2 when the challenger holds side 1,
   /// otherwise 1.
   /// </summary>
   int mySide = 0;
   /// <summary>
   /// Side that moves first in the challenged scenario, read from the campaign; compared with the
   /// challenger's side to pick who is named as the first player to move.
   /// </summary>
   int whoFirst = 0;
   /// <summary>
   /// Cut-off checked once by ReadSerial; after it passes, validSerial stays false and OnGUI quits
   /// the application five seconds after Start.
   /// </summary>
   DateTime betaDate = new DateTime(2020, 7, 15);

   // Steam Section
   static string SteamVersionCheck = versionNumText;

   /// <summary>
   /// Free-text message carried with uploads and new challenges; filled from a downloaded game's
   /// MiscData and cleared after every upload attempt.
   /// </summary>
   public static string pbemMessage = string.Empty;

   /// <summary>
   /// When false, OnGUI skips the whole menu body, including Escape handling and loading; set false
   /// while a server exchange runs and back to true by its callbacks or by On.
   /// </summary>
   static bool onOff = true;
   /// <summary>
   /// Becomes false as soon as any scene is loaded from here, so other code can tell whether the
   /// menu has been left at least once.
   /// </summary>
   static bool firstTimeMenu = true;
   static bool inMainMenu = true;
   /// <summary>
   /// Pending upload kind polled by OnGUI: 0 for none, otherwise UploadNextTurn or UploadSaveOnly.
   /// ListMyGames sets it, and the upload methods reset it to 0 on entry so each request runs once.
   /// </summary>
   static int uploadPBEMGameUploadGame = 0;
   /// <summary>
   /// Requests queued by the static upload methods; ListMyGames converts them into
   /// uploadPBEMGameUploadGame once the game list arrives and then clears them.
   /// </summary>
   static bool UploadNextCheck = false;
   static bool UploadSaveCheck = false;
   const int UploadNextTurn = 1;
   const int UploadSaveOnly = 2;
   /// <summary>
   /// True while a queued upload still waits for login and the game list; Start logs in instead of
   /// showing the menu, and ListMyGames returns to the main buttons instead of opening the server
   /// screen.
   /// </summary>
   static bool uploadPBEMGameInitialMessage = false;
   /// <summary>
   /// Server InstanceID of the game to upload; matched against myPBEM2Games and reset to 0 after
   /// each upload attempt.
   /// </summary>
   static int uploadGameId = 0;
   /// <summary>
   /// Turns on the "Communicating with server" box and the moving year ticker drawn at the end of
   /// OnGUI.
   /// </summary>
   bool showDownloadInProgress = false;

   /// <summary>
   /// These three strings plus SteamVersionCheck make up playerDataSteam.dat and are read and
   /// written in that fixed order.
   /// </summary>
   static string pbemLogin = string.Empty;
   static string pbemPassword = string.Empty;
   static string pbemLoginRegister = string.Empty;
   static string serialNumber = string.Empty;

   /// <summary>
   /// Set only by ReadSerial; while false, OnGUI draws no menu and quits after five seconds.
   /// </summary>
   bool validSerial = false;
   GUIContent anyGC;

   /// <summary>
   /// menuItem index of the new game screen; Update only toggles F8 test mode while this screen is
   /// open.
   /// </summary>
   const int NewGameSelected = 0;

   GUIStyle finalSelection;

   // menu bakgrounds
   public Texture2D screenBackground;
   public Texture2D menuBackground;
   public Texture2D menuBackgroundPBEM;
   public Texture2D scenarioDescBkgd;
   public Texture2D fileManagerBkgd;
   public Texture2D pbemOverlay;
   public Texture2D createChallengeImage;
   public Texture2D privateGameImage;
   public Texture2D passwordImage;
   public Texture2D yesNoImage;

   /// <summary>
   /// Scroll state for the two server lists; the bool fields tell BeginScrollView whether to show
   /// the vertical bar.
   /// </summary>
   float scrollChallenges = 0;
   float scrollMyGames = 0;
   bool scrollChallengesShow = false;
   bool scrollMyGamesShow = false;
   Vector2 scrollChallengesV2;
   Vector2 scrollMyGamesV2;

   public Texture2D acceptImage;
   public Texture2D cancelImage;
   public Texture2D refreshImage;
   public Texture2D startTurnImage;
   public Texture2D createImage;
   public Texture2D resignImage;
   public Texture2D resignImageCloseGame;

   GUIContent acceptContent;
   GUIContent cancelContent;
   GUIContent refreshContent;
   GUIContent startTurnContent;
   GUIContent resignContent;
   GUIContent privateGameContent;
   GUIContent startPBEMGameContent;

   int pbemTaskSelection = 0;
   int loadChoice = 0;

   /// <summary>
   /// Recomputed at the start of every OnGUI pass from UIMatrix; menuLocX and menuLocY divide
   /// screen size by it, so every menu position moves with it.
   /// </summary>
   public static float Scaler;

   public GUISkin mainMenuSkin;

   GUIContent PBEM2Login;
   GUIContent PBEM2Register;
   GUIContent PBEM2RegisterNewUser;
   GUIContent PBEM2LoginClear;


   int playSide = 0;
   int loadSide = 0;
   int loadScreenTimer = 0;

   /// <summary>
   /// Draw routine for one menu screen; menuItem is indexed by menuSelection and one entry runs per
   /// OnGUI pass.
   /// </summary>
   delegate void MenuItem();
   MenuItem[] menuItem;

   /// <summary>
   /// Only used to build the missing-directory warning in Start.
   /// </summary>
   bool foundCampaignDir;
   bool foundSaveDir;
   PbemMultiplayer pbemMultiPlayer;
   float startTime;
   bool testModeOnOff;

   /// <summary>
   /// Server messages indexed by PbemResponse.ErrorCode, with index 0 meaning success; every caller
   /// range-checks the code first, and most fall back to "Error Code n" for values outside the
   /// table.
   /// </summary>
   string[] errorCodes = new string[] { "OK", "Client has not sent enough data - some parameters are missing. Please try again", "This serial number is black listed and cannot be used", "This serial number is invalid", "This serial number is registered to another user", "This serial number has not been registered. Client should open the registraion/account creation screen.", "Sorry - you are not logged in. Please login and try again.", "That username is already in use", "The username & password do not match", "Sorry - your account has not been activated", "This serial number is not registered to your account", "You have multiple serials registered for this game", "That e-mail address is already registered to another account", "This is not a valid e-mail address. Please check and try again.", "Password too short (password must be between 4-16 characters)", "General Error - please try again.", "Error 16", "Error 17", "Error 18", "Error 19", "No game URL was specified by the client.", "This Game URL does not exist on the server.", "The PBEM service is currently disabled for this game", "It is not your turn in this game.", "Your IP address has been locked out for 10 minutes", "Cannot create challenge - you already have too many open challenges", "Cannot accept challenge - you have already accepted the maximum number of challenges today", "Cannot create challenge - you already have the maximum number of games in progress", "This challenge is not available - the game has already started", "You are not a player in this game", "This game is already complete", "You cannot claim a game if your opponent has moved recently", "This game is not complete", "We were unable to notify your opponent by e-mail it was their turn.", "The password you entered is incorrect. Please try again.", "Password too long (password must be between 4-16 characters)", "File transfer failed - files size did not match. Please try again.", "Your cookie is corrupted. Please log out and then and log in.", "The server failed to write the file", "The file is too large. Developer must reduce the file size of saved games.", "There is not enough room in your personal area to upload this data.", "Upload failed - CRC check did not validate data. Please retry.", "Server write failed - CRC check did not validate data. Please retry.", "The server failed to write the file", "Server write failed - CRC check did not validate data. Please retry.", "This is a private message which you do have access to.", "The authorisation cookie is missing. Please retry.", "Too many custom parameters", "Error in one element of JSON array.\nFirst key element of the array is numerical.", "This game is already full", "Wrong Side number. (not used)", "The Instance is locked" };

   /// <summary>
   /// Index into myPBEM2Games of the game awaiting resign confirmation, or -1 when no confirmation
   /// box is open.
   /// </summary>
   int resignGameNumber = -1;
   /// <summary>
   /// Index into challenges of the private challenge whose password is being typed, or -1; while
   /// set, accept and start-turn buttons are hidden so only one prompt can be open.
   /// </summary>
   int checkPassword = -1;
   string challengePassword = string.Empty;
   string playerToMove = string.Empty;
   /// <summary>
   /// Year shown by the server progress ticker; it cycles through 1939 to 1945.
   /// </summary>
   int yearTimer = 1939;
   string pbemLoginMessageResult = string.Empty;
   /// <summary>
   /// Replaced whole by ListMyGames; other methods hold indexes into it (myGameIndex,
   /// resignGameNumber), so those indexes assume the list has not changed underneath them.
   /// </summary>
   List<PBEMGame> myPBEM2Games = new List<PBEMGame>();
   List<PBEMChallenge> challenges = new List<PBEMChallenge>();
   string pbemPasswordRegister = string.Empty;
   string pbemEmailRegister = string.Empty;
   /// <summary>
   /// Edited in place by the create-challenge panel and replaced by a fresh request after each
   /// submit.
   /// </summary>
   IssueChallengeRequest hostChallenge = default(IssueChallengeRequest);
   /// <summary>
   /// Server side numbers are 1 and 2, so they index this array as side minus one.
   /// </summary>
   string[] sideName = new string[] { "Axis", "Allies" };
   /// <summary>
   /// Row in myPBEM2Games chosen for start, download or resign; read later when pbemTaskSelection
   /// fires.
   /// </summary>
   int myGameIndex = -1;
   /// <summary>
   /// Separate listings for saved games and campaign folders; fileNewGame is shared by the new
   /// game, editor and create-challenge screens.
   /// </summary>
   FileManager fileSavedGame = new FileManager();
   FileManager fileNewGame = new FileManager();
   /// <summary>
   /// One selection index shared by every file list; each close button resets it to -1.
   /// </summary>
   int fileSelection = -1;
   GUIContent[] opponentContent = new GUIContent[3];
   string[] selectionText = new string[3];
   /// <summary>
   /// The selected index is stored in AIexperienceBonus and handed to the game as
   /// Game.M.ExperienceBonus.
   /// </summary>
   GUIContent[] experienceBonusContent = new GUIContent[11];
   GUIContent[] supplyBonusContent = new GUIContent[5];
   /// <summary>
   /// Seven buttons for eight menuItem entries; the button loop maps button 6 (Quit) to entry 7,
   /// and entry 6 is the server screen reached only from ListMyGames.
   /// </summary>
   GUIContent[] mainContent = new GUIContent[7];
   /// <summary>
   /// Login and register buttons are drawn only while true; cleared on click and set again by the
   /// server callbacks, which blocks duplicate requests.
   /// </summary>
   bool LoginRegisterOnOff = true;
   /// <summary>
   /// Starts at 1, the "Historical" entry, and is passed to the game as Game.M.ProductionBonus.
   /// </summary>
   int AIEffectivenessBonus = 1;
   int AIexperienceBonus = 1;
   /// <summary>
   /// -1 shows the main button column; any other value is a menuItem index.
   /// </summary>
   int menuSelection = -1;
   /// <summary>
   /// Lines of the selected scenario's description file; a one-element array means no description.
   /// </summary>
   string[] getDesc = new string[1];
   string text = string.Empty;
   string testModeText = "F8 - A.I. vs A.I. Test ";


   //Functions below for the GUI to be able to hide properly, without
   //screwing with access from the outside.
   public static void On()
   {
      // Lets code outside the menu show the menu body again after a server exchange.
      onOff = true;
   }

   public static void Off()
   {
      // Hides the menu body without destroying the component.
      onOff = false;
   }

   public static void UploadPBEMGameNext(int idNum)
   {
      // Only queues the request; the upload starts after the next Start logs in and ListMyGames
      // sees these flags. Start needs pbemUpload.sav in the save folder, otherwise it reports the
      // file missing and clears the flags.
      uploadPBEMGameInitialMessage = true;
      UploadNextCheck = true;
      uploadGameId = idNum;
   }

   public static void UploadPBEMGameSave(int idNum)
   {
      // Same queueing as UploadPBEMGameNext, but leads to PBEMUploadSaveOnly, which keeps the
      // current player as the one to move.
      uploadPBEMGameInitialMessage = true;
      UploadSaveCheck = true;
      uploadGameId = idNum;
   }

   public static bool FirstTimeMenu
   {
      get
      {
         // False once any scene has been loaded from the menu.
         return firstTimeMenu;
      }
   }

   public static bool InMainMenu
   {
      get
      {
         // Set false when leaving for the game or editor, and true again by Load.
         return inMainMenu;
      }
   }

   GUIContent AnyGC(string text, string tooltipText)
   {
      // Builds a new GUIContent on each call and also keeps it in anyGC, so the field always holds
      // the last one built.
      anyGC = new GUIContent(text, tooltipText);
      return anyGC;
   }

   GUIContent AnyGC(Texture2D image, string tooltipText)
   {
      anyGC = new GUIContent(image, tooltipText);
      return anyGC;
   }

   float menuLocX
   {
      get
      {
         // Horizontal centre in scaled GUI units; for example a 1920-pixel-wide screen with Scaler
         // 1 gives 960, with Scaler 2 it gives 480.
         return Screen.width * 0.5F / Scaler;
      }
   }

   float menuLocY
   {
      get
      {
         // Top edge of the menu panel, 300 units above the scaled vertical centre; a
         // 1080-pixel-high screen with Scaler 1 gives 540 - 300 = 240.
         return Screen.height * 0.5F / Scaler - 300F;
      }
   }

   //******************
   //Start and Destroy
   private void Awake()
   {
      // Caps rendering at 60 frames per second while in the menu.
      Application.targetFrameRate = 60;

      // All user folders sit under Game.MyGames; these paths are used by every later load, save
      // and copy.
      Game.DefaultSaveGamePath = Game.MyGames + @"SavedGames\";
      Game.DefaultCampaignPath = Game.MyGames + @"Campaigns\";
      Game.DefaultUserDataPath = Game.MyGames + @"UserSavedData\";

      // Puts Game into menu mode before anything else reads game state.
      Game.SetMainMenuMode();

      if (Application.isEditor)
      {
         // Keeps the application running in the editor when its window loses focus.
         Application.runInBackground = true;
      }


      // Extensions used for the directory filters in Start and for building the pbemDownload and
      // pbemUpload file names.
      Game.SaveGameExt = ".sav";
      Game.CampaignExt = ".scn";


      Game.CampaignFileName = string.Empty;


      // The scene's multiplayer component; every server call in this class goes through it.
      pbemMultiPlayer = FindObjectOfType<PbemMultiplayer>();

      // Start the create-challenge text fields from empty strings so PBEMCreateChallenge can edit
      // them.
      hostChallenge.gameName = string.Empty;
      hostChallenge.password = string.Empty;

      FileManager fm = new FileManager();
      // Copies the installed Campaigns, SavedGames and UserSavedData folders into the matching
      // user folders.
      fm.CopyDirectoryForSteam(Application.dataPath + @"\Campaigns", Game.DefaultCampaignPath, true);
      fm.CopyDirectoryForSteam(Application.dataPath + @"\SavedGames", Game.DefaultSaveGamePath, true);
      fm.CopyDirectoryForSteam(Application.dataPath + @"\UserSavedData", Game.DefaultUserDataPath, true);

      Options option = new Options();
      // Loads the stored options before the first OnGUI pass reads Options.ToolTips.
      option.Load();

      // These two flags only feed the warning message built in Start.
      foundCampaignDir = Directory.Exists(Game.DefaultSaveGamePath);
      foundSaveDir = Directory.Exists(Game.DefaultCampaignPath);

   }

   void Start()
   {
      // Index order matters: buttons 0 to 5 select entries 0 to 5, button 6 selects entry 7, and
      // entry 6 is opened only by ListMyGames after login.
      menuItem = new MenuItem[8];
      menuItem[0] = NewGame;
      menuItem[1] = LoadGame;
      menuItem[2] = LoginPBEM2;
      menuItem[3] = EditCampaign;
      menuItem[4] = PlayerUIOptions;
      menuItem[5] = Credits;
      menuItem[6] = ShowServerPBEM2;
      menuItem[7] = Quit;

      loadScreenTimer = 0;
      playSide = 0;

      // Order must match the playSide cases in NewGame: 0 Axis, 1 Allies, 2 hotseat.
      opponentContent[0] = new GUIContent("Axis", "Play the Axis vs the computer");
      opponentContent[1] = new GUIContent("Allies", "Play the Allied vs the computer");
      opponentContent[2] = new GUIContent("Hotseat", "Play solitaire or vs hotseat");


      // Text under the side grid, indexed by playSide 0 to 2.
      selectionText[0] = "Axis human vs Allied computer";
      selectionText[1] = "Axis computer vs Allied human";
      selectionText[2] = "Human vs human hotseat";



      finalSelection = new GUIStyle();
      finalSelection.normal.textColor = Color.yellow;




      // Eleven levels; the button in NewGame cycles through them by index and wraps from the last
      // back to 0.
      experienceBonusContent[0] = new GUIContent("Green", "Untrained -10%");
      experienceBonusContent[1] = new GUIContent("Historical", "Historical +0%");
      experienceBonusContent[2] = new GUIContent("Trained", "Slight bonus +3%");
      experienceBonusContent[3] = new GUIContent("Experienced", "Small bonus +6%");
      experienceBonusContent[4] = new GUIContent("Veteran", "Moderate bonus +9%");
      experienceBonusContent[5] = new GUIContent("Seasoned", "Good bonus +12%");
      experienceBonusContent[6] = new GUIContent("Tough", "Superior bonus +15%");
      experienceBonusContent[7] = new GUIContent("Crack", "Excellent units +18%");
      experienceBonusContent[8] = new GUIContent("Elite", "Elite units +21%");
      experienceBonusContent[9] = new GUIContent("Loyal Elite", "Fanatical elite units +24%");
      experienceBonusContent[10] = new GUIContent("Übermensch", "Unstoppable units are +30%");

      // Five levels, cycled the same way as the experience list.
      supplyBonusContent[0] = new GUIContent("Inept", "Opponent supply logistics will be weaker -5%");
      supplyBonusContent[1] = new GUIContent("Historical", "Opponent supply logistics will be historical +0%");
      supplyBonusContent[2] = new GUIContent("Good", "Opponent supply logistics will be improved +3%");
      supplyBonusContent[3] = new GUIContent("Excellent", "Opponent supply logistics will be efficient +6%");
      supplyBonusContent[4] = new GUIContent("Optimal", "Opponent supply logistics will be optimal +10%");


      // Entries 5 and 6 are assigned out of order; index 5 is Credits and 6 is Quit, matching the
      // menuItem mapping in OnGUI.
      mainContent[0] = new GUIContent("New Game", "New game via hotseat, computer");
      mainContent[1] = new GUIContent("Load Game", "Load any saved game");
      mainContent[2] = new GUIContent("Multiplayer", "Slitherine multiplayer system");
      mainContent[3] = new GUIContent("Editor", "Create or edit scenarios");
      mainContent[4] = new GUIContent("Options", "Game options");
      mainContent[6] = new GUIContent("Quit", "Quit game");
      mainContent[5] = new GUIContent("Credits", "People who made this game possible");

      PBEM2Login = new GUIContent("Login", "Login to multiplayer");
      PBEM2RegisterNewUser = new GUIContent("Register", "Create a new multiplayer account");

      // These read the texture fields, so the textures must be assigned on the component before
      // Start runs.
      acceptContent = new GUIContent(acceptImage, "Accept challenge");
      cancelContent = new GUIContent(cancelImage, "Cancel challenge");
      refreshContent = new GUIContent(refreshImage, "Refresh games");
      startTurnContent = new GUIContent(startTurnImage, "Start Turn");
      resignContent = new GUIContent(resignImage, "Resign Game");
      privateGameContent = new GUIContent(privateGameImage, "Password Locked");
      startPBEMGameContent = new GUIContent(acceptImage, "Start your multiplayer game");

      // Loads a description for whatever fileNewGame currently names, so getDesc is set before the
      // new game screen first opens.
      LoadScenarioDescription(fileNewGame.fileName);

      string campaignMessage = string.Empty;
      if (!foundCampaignDir)
      {
         campaignMessage = "Missing campaign directory.";
      }

      if (!foundSaveDir)
      {
         campaignMessage += "\nMissing save game directory.";
      }

      // Only sends a message when at least one folder check failed.
      if (campaignMessage.Length > 0)
      {
         MessageManager.SendGUIMessage(campaignMessage);
      }

      // Decides validSerial before the first OnGUI pass.
      ReadSerial();

      // Must run before the version comparison below, because it overwrites SteamVersionCheck from
      // the stored file.
      LoadLoginAndSerialNumber();

      // When no file exists, Load writes one with the current version, so the campaign update copy
      // runs only when an older stored version is read.
      if (SteamVersionCheck != versionNumText)
      {
         FileManager fm = new FileManager();
         fm.CopyDirectoryForSteamUpdateCampaigns(Application.dataPath + @"\Campaigns", Game.DefaultCampaignPath);
         SteamVersionCheck = versionNumText;
         SaveLoginAndSerialNumber();
      }

      // Fill both file lists from the user folders using the extensions set in Awake.
      fileSavedGame.LoadDirectory(Game.DefaultSaveGamePath, "*" + Game.SaveGameExt);
      fileNewGame.LoadDirectory(Game.DefaultCampaignPath, "*" + Game.CampaignExt);

      // Starting point for the five-second quit timeout when validSerial is false, and for the
      // server ticker.
      startTime = Time.time;

      // Return from the game scene with an upload queued.
      if (uploadPBEMGameInitialMessage)
      {
         // Hide the menu until the login and game-list callbacks finish.
         onOff = false;
         if (File.Exists(Game.DefaultSaveGamePath + @"pbemUpload.sav"))
         {
            MessageManager.SendGUIMessage("Uploading multiplayer game to server");
            SaveLoginAndSerialNumber();
            // Starts the chain LoginServerCheck, then ListMyGames, then the OnGUI upload dispatch,
            // using the credentials just loaded from file.
            pbemMultiPlayer.SteamLogin(pbemLogin, pbemPassword, LoginServerCheck);
         }
         else
         {
            MessageManager.SendGUIMessage("Upload data file missing");
            uploadPBEMGameInitialMessage = false;
            UploadNextCheck = false;
            UploadSaveCheck = false;
            // Upload abandoned, so reset the game data and show the menu again.
            Game.M = new Data();
            onOff = true;
         }
      }
      else
      {
         // Game.M is replaced only when no upload is queued; the upload path keeps it because
         // PBEMUpload reads the game name, turn count and move order from it.
         Game.M = new Data();
      }

      // Default for the next scene; LoadGameSaved and LoadGameSavedPBEM set it back to false.
      GameCycle.NewGame = true;

      ReportManager.ClearBattleShowAndAddTitle();
   }

   void Update()
   {
      // F8 toggles the computer-versus-computer test mode only on the new game screen.
      if (menuSelection == NewGameSelected)
      {
         if (Input.GetKeyUp(KeyCode.F8))
         {
            testModeOnOff = !testModeOnOff;
         }
      }
   }

   void OnGUI()
   {
      // GUI.depth 5 sets the drawing order of this OnGUI relative to other components' OnGUI.
      GUI.skin = mainMenuSkin;
      GUI.depth = 5;

      // Full-screen backdrop drawn first so everything else appears over it.
      GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), screenBackground, ScaleMode.StretchToFill);

      UIMatrix UIM = new UIMatrix();
      // Scaler must be set before menuLocX and menuLocY are read below; UIM.Clear at the end
      // releases the GUI state this call set up.
      Scaler = UIM.SetMainMenu();

      // Screen 6, the server screen, uses the wider multiplayer background.
      if (menuSelection != 6)
      {
         GUI.DrawTexture(new Rect(menuLocX - menuBackground.width * 0.5F, menuLocY, menuBackground.width, menuBackground.height), menuBackground);
      }
      else
      {
         GUI.DrawTexture(new Rect(menuLocX - menuBackground.width * 0.5F, menuLocY, menuBackgroundPBEM.width, menuBackgroundPBEM.height), menuBackgroundPBEM);
      }


      // Without a valid serial nothing below runs except the timed quit, tooltips, version box and
      // ticker.
      if (validSerial)
      {
         // Runs at most once per request because both upload methods reset
         // uploadPBEMGameUploadGame to 0 first; startTime restarts the ticker timing.
         if (uploadPBEMGameUploadGame == UploadNextTurn)
         {
            startTime = Time.time;
            PBEMUpload();
         }

         if (uploadPBEMGameUploadGame == UploadSaveOnly)
         {
            startTime = Time.time;
            PBEMUploadSaveOnly();
         }


         if (onOff)
         {
            // Escape returns from any screen to the main buttons.
            if (GUIX.EscapeKey())
            {
               menuSelection = -1;
            }

            if (menuSelection > -1)
            {
               // Draw the selected screen; it may itself set menuSelection back to -1 for the next
               // pass.
               menuItem[menuSelection]();
            }
            else
            {
               // Buttons are stacked 30 units apart starting 125 below the panel top, so button 3
               // (Editor) sits at menuLocY + 215.
               for (int i = 0; i < mainContent.Length; i++)
               {
                  if (GUI.Button(new Rect(menuLocX - 50, menuLocY + 125 + i * 30, 100, 30), mainContent[i], SuperStyle.Button100x25))
                  {
                     // Button 6 is Quit, which is menuItem entry 7.
                     menuSelection = i < 6 ? i : 7;
                  }
               }

               // Credit line under the main buttons.
               GUI.Box(new Rect(menuLocX - 80, menuLocY + 520, 300, 20), GUIX.GoldColor("A game by Dana Whitfield"));
            }

            // A chosen action sets loadChoice; the work starts only after the loading text has
            // been shown for several passes.
            if (loadChoice > 0)
            {
               if (loadScreenTimer == 0) { LoadScreen.Text = "Loading Data"; }
               // Counts OnGUI calls, not frames: the text changes at call 10 and the loader runs
               // at call 11, when the counter is reset.
               loadScreenTimer++;
               if (loadScreenTimer == 10) { LoadScreen.Text = GUIX.GoldColor("Generating Game"); }
               if (loadScreenTimer > 10)
               {
                  loadScreenTimer = 0;
                  // Codes as set by the screens: 2 game versus computer, 3 test mode, 4 saved
                  // game, 5 edit campaign, 6 new campaign, 7 hotseat.
                  switch (loadChoice)
                  {
                     case 2:
                        NewGameAI();
                        break;
                     case 3:
                        NewGameAITest();
                        break;
                     case 4:
                        LoadGameSaved();
                        break;
                     case 5:
                        LoadEditor();
                        break;
                     case 6:
                        NewLoadEditor();
                        break;
                     case 7:
                        NewGameHotseat();
                        break;
                  }
               }// if
            }// if

         }
      }
      else
      {
         // With no valid serial the application quits five seconds after Start set startTime.
         if (Time.time - startTime > 5)
         {
            Application.Quit();
         }
      }

      // Drawn after all menu controls so the tooltip lies on top of them; its size comes from the
      // tooltip style measuring the text.
      if (Options.ToolTips)
      {
         if (GUI.tooltip.Length > 0)
         {
            anyGC = GUIX.ToolTip(GUI.tooltip, SuperStyle.ToolTipGen.GetPreferredWidth(GUI.tooltip, SuperStyle.ToolTipSettings), SuperStyle.ToolTipGen.GetPreferredHeight(GUI.tooltip, SuperStyle.ToolTipSettings));
         }
      }

      // Version box in the lower-right corner; the beta form is taller to hold the second line.
      if (betaTest)
      {
         GUI.Box(new Rect(Screen.width - 85, Screen.height - 50, 125, 25), Utility.String(versionNumText, betaVersionText));
      }
      else
      {
         GUI.Box(new Rect(Screen.width - 85, Screen.height - 25, 125, 25), versionNumText);
      }


      float nameTextFieldWidth = 200;
      // Progress display for server downloads, drawn while showDownloadInProgress is set.
      if (showDownloadInProgress)
      {
         GUI.Box(new Rect(menuLocX - nameTextFieldWidth, menuLocY + 350, 2 * nameTextFieldWidth, 25), "<size=18>Communicating with server</size>");
         // The year label slides 60 units per year, so 1942 is drawn 180 units right of 1939.
         GUI.Box(new Rect(menuLocX - nameTextFieldWidth + (yearTimer - 1939) * 60, menuLocY + 375, 60, 25), Utility.String("<size=20>", yearTimer.ToString(), "</size>"));

         // Advances one year every 1.5 seconds.
         if (Time.time - startTime > 1.5F)
         {
            startTime = Time.time;
            yearTimer++;
         }
         // After 1945 the ticker starts again at 1939.
         if (yearTimer == 1946)
         {
            yearTimer = 1939;
         }
      }
      // Pairs with SetMainMenu at the start of this pass.
      UIM.Clear();
   }//end on gui

   /// <summary>
   /// Draws the file list backdrop at its native texture size.
   /// </summary>
   void DrawLoadBackGround(float x, float y)
   {
      GUI.DrawTexture(new Rect(x, y, fileManagerBkgd.width, fileManagerBkgd.height), fileManagerBkgd);
   }

   /// <summary>
   /// Title text comes from the main button labels, so menuChoice must be a valid mainContent index
   /// (0 to 6).
   /// </summary>
   void MenuSelectionTitle(int menuChoice)
   {
      GUI.Box(new Rect(menuLocX - 285, menuLocY + 50, 200, 20), mainContent[menuChoice].text, GUIX.StyleAlignBoxCenter(18));
   }

   /// <summary>
   /// Draws the new game screen each pass: scenario list, description, side choice and computer
   /// bonuses, and it sets loadChoice when a scenario is confirmed.
   /// </summary>
   void NewGame()
   {
      DrawLoadBackGround(menuLocX - fileManagerBkgd.width * 0.5F, menuLocY);
      MenuSelectionTitle(0);

      // Snapshot of the selection so the description file is re-read only when the selection
      // changes, not on every pass.
      int getFileSelection = fileSelection;

      fileNewGame.SelectFromDirectory(menuLocX - 100, menuLocY + 60, ref fileSelection, GUIX.Size(12, "Campaign"), false, true, false, SuperStyle.TextList);

      if (getFileSelection != fileSelection)
      {
         LoadScenarioDescription(fileNewGame.fileName);
      }

      // Closing clears the list selection and returns to the main buttons.
      if (GUIX.CloseButton(menuLocX + 215, menuLocY + 15))
      {
         menuSelection = -1;
         fileSelection = -1;
         fileNewGame.Clear();
      }


      // The description panel is shown only for files with at least two lines; a missing file
      // leaves a one-element array, so no panel is drawn.
      if (getDesc.Length > 1)
      {
         GUI.DrawTexture(new Rect(menuLocX + 265, menuLocY, 400, 555), scenarioDescBkgd);
         text = Utility.ConvertStringArrayToStringJoin(getDesc);
         GUI.Box(new Rect(menuLocX + 275, menuLocY + 10, 380, 535), text);
      }

      GUI.Box(new Rect(menuLocX - 230, menuLocY + 120, 100, 25), "Select Your Side", GUIX.StyleAlignBoxCenter(12));

      // Vertical grid with one 25-unit row per option; returns the index of the chosen option.
      playSide = GUI.SelectionGrid(new Rect(menuLocX - 230, menuLocY + 140, 100, 25 * opponentContent.Length), playSide, opponentContent, 1, SuperStyle.Button100x25);

      // Label shown while F8 test mode is on; confirming a scenario then starts
      // computer-versus-computer.
      if (testModeOnOff)
      {
         GUI.Box(new Rect(menuLocX - 230, menuLocY + 230, 200, 25), GUIX.GoldColor(testModeText), GUIX.StyleAlignBoxLeft(12));
      }

      // Computer bonuses apply only against the computer, so hotseat hides them.
      if (playSide == 0 || playSide == 1)
      {
         GUI.Box(new Rect(menuLocX - 230, menuLocY + 263, 100, 32), "Computer Bonus\nExperience", GUIX.StyleAlignBoxCenter(12));

         // Each click moves to the next level and wraps; from 10 ("Übermensch") a click goes to 0
         // ("Green").
         if (GUI.Button(new Rect(menuLocX - 230, menuLocY + 299, 100, 25), experienceBonusContent[AIexperienceBonus], SuperStyle.Button100x25))
         {
            AIexperienceBonus++;
            if (AIexperienceBonus == experienceBonusContent.Length)
            {
               AIexperienceBonus = 0;
            }
         }

         GUI.Box(new Rect(menuLocX - 230, menuLocY + 323, 100, 32), "Computer Bonus\nEffectiveness", GUIX.StyleAlignBoxCenter(12));

         // Same cycling over the five supply levels: 4 ("Optimal") wraps to 0 ("Inept").
         if (GUI.Button(new Rect(menuLocX - 230, menuLocY + 359, 100, 25), supplyBonusContent[AIEffectivenessBonus], SuperStyle.Button100x25))
         {
            AIEffectivenessBonus++;
            if (AIEffectivenessBonus == supplyBonusContent.Length)
            {
               AIEffectivenessBonus = 0;
            }
         }
      }

      // FileChosen is a one-shot signal from the file list and is cleared at once so the load is
      // queued only once.
      if (fileNewGame.FileChosen == true)
      {
         fileNewGame.FileChosen = false;
         // Test mode overrides the side choice with case 3.
         if (testModeOnOff)
         {
            playSide = 3;
         }

         // loadSide becomes Game.M.gameOpponent: choosing Axis (0) gives 2, Allies (1) gives 1,
         // hotseat gives 4 and test mode gives 3.
         switch (playSide)
         {
            case 0:
               loadChoice = 2;
               loadSide = 2;
               break;
            case 1:
               loadChoice = 2;
               loadSide = 1;
               break;
            case 2:
               loadChoice = 7;
               loadSide = 4;
               break;
            case 3:
               loadChoice = 3;
               loadSide = 3;
               break;
         }//switch
      }

      // Guards selectionText, which has only three entries, after test mode has set playSide to 3.
      if (playSide < 3)
      {
         GUI.Box(new Rect(menuLocX - 150, menuLocY + 450, 300, 20), selectionText[playSide], GUIX.StyleAlignBoxCenter(0));
      }

   }

   /// <summary>
   /// Saved game screen; confirming a file queues loadChoice 4, which calls LoadGameSaved.
   /// </summary>
   void LoadGame()
   {
      DrawLoadBackGround(menuLocX - fileManagerBkgd.width * 0.5F, menuLocY);
      MenuSelectionTitle(1);

      if (GUIX.CloseButton(menuLocX + 215, menuLocY + 15))
      {
         fileSelection = -1;
         menuSelection = -1;
         fileSavedGame.Clear();
      }

      // Lists saved games from the save folder scanned in Start and after downloads.
      fileSavedGame.SelectFromDirectory(menuLocX - 100, menuLocY + 60, ref fileSelection, "Saved Games on Hard Drive", true, true, true, SuperStyle.TextList);
      
      if (fileSavedGame.FileChosen)
      {
         fileSavedGame.FileChosen = false;
         loadChoice = 4;
      }
   }

   /// <summary>
   /// Draws the login and registration forms; both requests are asynchronous and answered by
   /// LoginServerCheck and RegisterServerCheck.
   /// </summary>
   void LoginPBEM2()
   {
      float loginX = menuLocX - 150;
      float textX = menuLocX - 60;

      MenuSelectionTitle(2);

      if (GUIX.CloseButton(menuLocX + 215, menuLocY + 15))
      {
         menuSelection = -1;
         fileSelection = -1;
      }

      // Resets the side choice each pass while this screen is open.
      playSide = 0;


      GUI.Box(new Rect(textX, menuLocY + 97, 150, 25), "Login to multiplayer server");
      GUI.Box(new Rect(loginX, menuLocY + 122, 75, 25), "Login", GUIX.StyleAlignBoxRight());
      pbemLogin = GUIX.TextFieldWithEnter(new Rect(textX, menuLocY + 125, 150, 20), pbemLogin, 50);

      GUI.Box(new Rect(loginX, menuLocY + 147, 75, 25), "Password", GUIX.StyleAlignBoxRight());
      // Masks the password with asterisks.
      pbemPassword = GUI.PasswordField(new Rect(textX, menuLocY + 150, 150, 20), pbemPassword, "*"[0], SuperStyle.TextList);

      if (LoginRegisterOnOff == true)
      {
         if (GUI.Button(new Rect(textX, menuLocY + 185, 100, 25), PBEM2Login, SuperStyle.Button100x25))
         {
            // Hides both buttons until a callback sets LoginRegisterOnOff again.
            LoginRegisterOnOff = false;
            MessageManager.SendGUIMessage("Connecting to Server...");
            pbemLoginMessageResult = "Logging into server... this may take a moment.\n";
            // Stores the typed credentials before the request, so Start can log in with them on a
            // later upload.
            SaveLoginAndSerialNumber();
            pbemMultiPlayer.SteamLogin(pbemLogin, pbemPassword, LoginServerCheck);
            // Any list failures found after login are appended to pbemLoginMessageResult later;
            // this only shows its current text.
            MessageManager.SendGUIMessage(pbemLoginMessageResult);
         }
      }

      GUI.Box(new Rect(textX, menuLocY + 295, 150, 25), "Register new multiplayer user");
      GUI.Box(new Rect(loginX, menuLocY + 320, 75, 25), "Login", GUIX.StyleAlignBoxRight());
      pbemLoginRegister = GUIX.TextFieldWithEnter(new Rect(textX, menuLocY + 320, 150, 20), pbemLoginRegister, 25);

      GUI.Box(new Rect(loginX, menuLocY + 350, 75, 25), "Password", GUIX.StyleAlignBoxRight());
      pbemPasswordRegister = GUIX.TextFieldWithEnter(new Rect(textX, menuLocY + 350, 150, 20), pbemPasswordRegister, 25);

      GUI.Box(new Rect(loginX, menuLocY + 380, 75, 25), "Email", GUIX.StyleAlignBoxRight());
      pbemEmailRegister = GUIX.TextFieldWithEnter(new Rect(textX, menuLocY + 380, 150, 20), pbemEmailRegister, 50);

      if (LoginRegisterOnOff == true)
      {
         if (GUI.Button(new Rect(textX, menuLocY + 420, 100, 25), PBEM2RegisterNewUser, SuperStyle.Button100x25))
         {
            LoginRegisterOnOff = false;
            // Registration uses the separate register fields, not the login fields above.
            pbemMultiPlayer.SteamRegister(pbemLoginRegister, pbemPasswordRegister, pbemEmailRegister, RegisterServerCheck);
         }
      }
   }

   /// <summary>
   /// Editor entry screen: picking a campaign queues loadChoice 5, the Create button queues 6.
   /// </summary>
   void EditCampaign()
   {
      DrawLoadBackGround(menuLocX - fileManagerBkgd.width * 0.5F, menuLocY);
      MenuSelectionTitle(3);

      if (GUIX.CloseButton(menuLocX + 215, menuLocY + 15))
      {
         menuSelection = -1;
         fileSelection = -1;
         fileNewGame.Clear();
      }

      fileNewGame.SelectFromDirectory(menuLocX - 100, menuLocY + 60, ref fileSelection, "Select a saved campaign", false, true, false, SuperStyle.TextList);

      if (fileNewGame.FileChosen == true)
      {
         fileNewGame.FileChosen = false;
         loadChoice = 5;
      }

      GUI.Box(new Rect(menuLocX - 70, menuLocY + 450, 150, 25), "Create New Campaign");

      if (GUI.Button(new Rect(menuLocX - 60, menuLocY + 475, 100, 25), "Create", SuperStyle.Button100x25))
      {
         loadChoice = 6;
      }
   }

   /// <summary>
   /// Options are drawn from a fresh Options object each pass.
   /// </summary>
   void PlayerUIOptions()
   {
      if (GUIX.CloseButton(menuLocX + 215, menuLocY + 15))
      {
         menuSelection = -1;
         fileSelection = -1;
      }

      Options option = new Options();
      option.Display(menuLocX - 240, menuLocY + 75);
   }

   void Quit()
   {
      // Also reached through menuItem entry 7 from the main Quit button.
      Application.Quit();
   }

   void Credits()
   {
      // Static credits text drawn inside a single box.
      MenuSelectionTitle(5);

      if (GUIX.CloseButton(menuLocX + 215, menuLocY + 15))
      {
         menuSelection = -1;
         fileSelection = -1;
      }

      GUI.Box(new Rect(menuLocX - 210, menuLocY + 80, 400, 500), @"Dana Whitfield - Coding, Scenarios, User Experience, User Interface, Sound, Research

Mara Ellison – User Interface advice and my loving wife who has been pushing me to create games for years.

Tomas Reyel –  Art

Owen Pratt – Art (www.artist-portfolio.example)

Neil Carver – Music (www.composer-site.example)

Kyle Denton – A.I.strategy development

Victor Hale – Getting Harbor Games interested in WarPlan and his game development wisdom(www.studio-site.example)

Ruth Calder - Rulebook editing and my mother in law who saved me a lot of time and money on this project

Beta Testers - Their time, dedication, and suggestions improved WarPlan significantly. All my gratitude goes out for their participation in helping me make this game better");
   }

   /// <summary>
   /// Flags are set before the scene load so the next scene sees the menu as left.
   /// </summary>
   void LoadGameScene()
   {
      firstTimeMenu = false;
      inMainMenu = false;
      SceneManager.LoadScene("game");
   }

   void LoadEditorScene()
   {
      firstTimeMenu = false;
      inMainMenu = false;
      // Hands the loaded turn order to the editor before switching Game into editor mode.
      EditorMenu.moveOrderHolder = Game.M.moveOrderTurn;
      Game.SetEditorMode();
      SceneManager.LoadScene("editor");
   }

   /// <summary>
   /// Returns to the menu scene from elsewhere; Awake and Start run again while static fields such
   /// as the upload flags keep their values.
   /// </summary>
   public static void Load()
   {
      firstTimeMenu = false;
      inMainMenu = true;
      SceneManager.LoadScene("menu");
   }

   void NewGameHotseat()
   {      
      // Nothing happens if the campaign fails to load; the menu stays where it is.
      if (Game.LoadCampaign(fileNewGame.fileName))
      {
         GameCycle.NewGame = true;
         MapManager.CreateMapFlag = true;
         Game.M.gameOpponent = loadSide;
         Game.SetGameMode();
         LoadGameScene();
      }
   }

   /// <summary>
   /// Like the hotseat start, but also hands the two computer bonus indexes to the game data.
   /// </summary>
   void NewGameAI()
   {
      if (Game.LoadCampaign(fileNewGame.fileName))
      {
         GameCycle.NewGame = true;
         MapManager.CreateMapFlag = true;
         Game.M.gameOpponent = loadSide;
         Game.M.ProductionBonus = AIEffectivenessBonus;
         Game.M.ExperienceBonus = AIexperienceBonus;
         Game.SetGameMode();
         LoadGameScene();
      }
   }

   /// <summary>
   /// Computer-versus-computer test start; loadSide is 3 here and no bonuses are applied.
   /// </summary>
   void NewGameAITest()
   {
      if (Game.LoadCampaign(fileNewGame.fileName))
      {
         GameCycle.NewGame = true;
         MapManager.CreateMapFlag = true;
         Game.M.gameOpponent = loadSide;         
         Game.SetGameMode();
         LoadGameScene();
      }
   }

   /// <summary>
   /// A saved game continues rather than starting fresh, so NewGame is false, but the map is still
   /// rebuilt.
   /// </summary>
   void LoadGameSaved()
   {
      if (Game.LoadGame(fileSavedGame.fileName))
      {
         GameCycle.NewGame = false;
         MapManager.CreateMapFlag = true;
         Game.SetGameMode();
         LoadGameScene();
      }
   }
   
   /// <summary>
   /// Starts a multiplayer game whose first turn has not been played; the scenario is the campaign
   /// named by the server game's GameName.
   /// </summary>
   void StartNewGamePBEM2()
   {
      GameCycle.NewGame = true;
      MapManager.CreateMapFlag = true;

      Game.LoadCampaign(myPBEM2Games[myGameIndex].GameName);
      // Keeping the instance id and game name in Game.M lets the later upload find this game in
      // the server list.
      Game.M.PBEMInstanceID = myPBEM2Games[myGameIndex].InstanceID;
      Game.M.gameNamePBEM2 = myPBEM2Games[myGameIndex].GameName;

      Game.SetNewPBEM();
      Game.SetGameMode();
      LoadGameScene();
   }

   /// <summary>
   /// Loads the file written by DownloadGame_Callback.
   /// </summary>
   void LoadGameSavedPBEM()
   {
      if (Game.LoadGame(@"pbemDownload"))
      {
         GameCycle.NewGame = false;
         MapManager.CreateMapFlag = true;

         Game.SetGameMode();

         // The downloaded file is deleted after it is loaded and before the scene changes.
         File.Delete(string.Format(@"{0}{1}{2}", Game.DefaultSaveGamePath, @"pbemDownload", Game.SaveGameExt));

         LoadGameScene();
      }
   }

   /// <summary>
   /// Editing an existing campaign needs the map rebuilt in the editor scene.
   /// </summary>
   void LoadEditor()
   {
      if (Game.LoadCampaign(fileNewGame.fileName))
      {
         MapManager.CreateMapFlag = true;
         LoadEditorScene();
      }
   }

   /// <summary>
   /// A new campaign starts from an empty 10 by 10 data structure.
   /// </summary>
   void NewLoadEditor()
   {
      Game.CreateDataStructure(10, 10);
      LoadEditorScene();
   }

   void LoadScenarioDescription(string fileName)
   {
      // Each campaign is a folder under the campaign path holding scenarioDescription.txt.
      if (File.Exists(Game.DefaultCampaignPath + fileName + @"\scenarioDescription.txt"))
      {
         getDesc = File.ReadAllLines(Game.DefaultCampaignPath + fileName + @"\scenarioDescription.txt");
      }
      else
      {
         getDesc = new string[1];
      }
   }

   //************
   //Multiplayer
   void LoginServerCheck(PbemResponse result)
   {
      if (result.Success == true)
      {
         MessageManager.SendGUIMessage("Login successful.");

         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);
         LoginRegisterOnOff = true;
      }
      else
      {
         // Out-of-range codes fall back to a generic "Error Code n" message.
         if (result.ErrorCode >= 0 && result.ErrorCode < errorCodes.Length)
         {
            MessageManager.SendGUIMessage(errorCodes[result.ErrorCode]);
         }
         else
         {
            MessageManager.SendGUIMessage("Error Code " + result.ErrorCode.ToString());
         }
         LoginRegisterOnOff = true;
         // Shows the menu again in case it was hidden for a queued upload.
         onOff = true;
      }
   }

   /// <summary>
   /// Registration result; on success the current login fields are saved to the player data file.
   /// </summary>
   void RegisterServerCheck(PbemResponse result)
   {
      if (result.Success == true)
      {
         MessageManager.SendGUIMessage("Registration successful.");
         LoginRegisterOnOff = true;

         SaveLoginAndSerialNumber();
      }
      else
      {
         // Only codes inside the table produce a message here.
         if (result.ErrorCode >= 0 && result.ErrorCode < errorCodes.Length)
         {
            MessageManager.SendGUIMessage(errorCodes[result.ErrorCode]);
         }
         LoginRegisterOnOff = true;
      }
   }

   /// <summary>
   /// Server screen drawn each pass: create-challenge panel, open challenges, the player's games,
   /// the resign confirmation and password prompt, plus the delayed task dispatch.
   /// </summary>
   void ShowServerPBEM2()
   {
      // Create panel is drawn first, on the left of the server lists.
      PBEMCreateChallenge();

      GUI.DrawTexture(new Rect(menuLocX - pbemOverlay.width * 0.5F + 200, menuLocY, pbemOverlay.width, pbemOverlay.height), pbemOverlay);

      if (GUIX.CloseButton(menuLocX + 425 + 200, menuLocY + 15))
      {
         fileSelection = -1;
         menuSelection = -1;
         checkPassword = -1;
         challengePassword = string.Empty;
         // Closing the screen also logs out of the server.
         pbemMultiPlayer.Logout();
      }


      int lineCount = 0;
      int lineHeight = 25;

      // Refresh asks for both lists again; the callbacks replace challenges and myPBEM2Games.
      if (GUI.Button(new Rect(menuLocX - 230, menuLocY + 50, 25, 25), refreshContent))
      {
         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);
      }

      GUI.Box(new Rect(menuLocX - 190, menuLocY + 50, 250, 16), Utility.String("<b>PBEM Challenges</b> (", pbemLogin, ")"));

      int x1 = -230;
      int x2 = 70;
      int x3 = 220;
      GUI.Box(new Rect(menuLocX + x1, menuLocY + 84, 150, 16), "<b>Scenario</b>");
      GUI.Box(new Rect(menuLocX + x2, menuLocY + 84, 150, 16), "<b>Challenger Side</b>");
      GUI.Box(new Rect(menuLocX + x3, menuLocY + 84, 150, 16), "<b>Challenger</b>");
      GUI.Box(new Rect(menuLocX + x3 + 195, menuLocY + 84, 150, 16), "<b>Create Date</b>");
      GUI.Box(new Rect(menuLocX + x3 + 295, menuLocY + 84, 150, 16), "<b>Accept Challenge</b>");


      // The vertical bar is shown only when the rows exceed the 200-unit view height.
      scrollChallengesShow = GUIX.ScrollViewAutoSize(ref scrollChallenges, 200, lineHeight, challenges.Count);

      scrollChallengesV2 = GUIX.BeginScrollView(new Rect(menuLocX + x1, menuLocY + 109, 865, 200), scrollChallengesV2, new Rect(0, 0, 875, lineHeight * challenges.Count), false, scrollChallengesShow);
      for (int i = 0; i < challenges.Count; i++)
      {
         GUI.Box(new Rect(30, lineCount * lineHeight, 250, 16), challenges[i].id + " - " + challenges[i].gameName);
         // The first player listed in a challenge is its challenger; side 1 is shown as Axis and
         // anything else as Allies.
         if (challenges[i].players[0].Side == 1)
         {
            GUI.Box(new Rect(300, lineCount * lineHeight, 150, 16), "Axis");
         }
         else
         {
            GUI.Box(new Rect(300, lineCount * lineHeight, 150, 16), "Allies");
         }

         // The player's own challenges get a cancel button instead of an accept button.
         if (pbemLogin == challenges[i].challenger.Name)
         {
            GUI.Box(new Rect(450, lineCount * lineHeight, 150, 16), GUIX.YellowColor(Utility.String("<b>", challenges[i].challenger.Name, "</b>")));
            if (GUI.Button(new Rect(0, lineCount * lineHeight, 25, 25), cancelContent))
            {
               pbemMultiPlayer.CancelChallenge(challenges[i].id, CancelChallenge_Callback);
            }
         }
         else
         {
            if (checkPassword == -1)
               if (GUI.Button(new Rect(745, lineCount * lineHeight, 25, 25), acceptContent))
               {
                  // Private challenges open the password prompt instead of accepting at once.
                  if (challenges[i].privateGame == true)
                  {
                     checkPassword = i;
                  }
                  else
                  {
                     // Example: the challenger holds side 1 and the scenario has side 1 moving
                     // first, so the challenger moves first and this player takes side 2; if side
                     // 2 moved first, this player would move first.
                     whoFirst = Game.LoadCampaignWhoMovesFirst(challenges[i].gameName);

                     if (challenges[i].players[0].Side == 1)
                     {
                        if (whoFirst == 1)
                        {
                           playerToMove = challenges[i].players[0].Name;
                        }
                        else
                           playerToMove = pbemLogin;
                        mySide = 2;
                     }
                     else
                     {
                        if (whoFirst == 2)
                        {
                           playerToMove = challenges[i].players[0].Name;
                        }
                        else
                           playerToMove = pbemLogin;
                        mySide = 1;
                     }
                     // Public challenges are accepted with an empty password.
                     pbemMultiPlayer.AcceptChallenge(challenges[i], string.Empty, mySide, playerToMove, AcceptChallenge_Callback);
                  }
               }
         }
         GUI.Box(new Rect(450, lineCount * lineHeight, 120, 16), challenges[i].challenger.Name);

         if (challenges[i].privateGame == true)
         {
            GUI.Box(new Rect(620, lineCount * lineHeight, 25, 25), privateGameContent);
         }
         // Shows the first ten characters of the issue date, so the server string needs at least
         // ten characters.
         GUI.Box(new Rect(645, lineCount * lineHeight, 165, 16), challenges[i].issueDate.Substring(0, 10));

         lineCount++;
      }


      GUIX.EndScrollView();
      lineCount = 0;

      GUI.Box(new Rect(menuLocX - 230, menuLocY + 320, 150, 16), "<b>My PBEM Games</b>");
      GUI.Box(new Rect(menuLocX + 50, menuLocY + 320, 150, 16), "<b>Whose Turn</b>");
      GUI.Box(new Rect(menuLocX + 220, menuLocY + 320, 150, 16), "<b>Opponent</b>");
      GUI.Box(new Rect(menuLocX + 360, menuLocY + 320, 150, 16), "<b>Turn</b>");
      GUI.Box(new Rect(menuLocX + 415, menuLocY + 320, 150, 16), "<b>Last Update</b>");
      GUI.Box(new Rect(menuLocX + 515, menuLocY + 320, 150, 16), "<b>Start Turn</b>");

      // Counts only unfinished games, as only those get rows; this sizes the scrollbar check.
      int gameCount = 0;
      for (int i = 0; i < myPBEM2Games.Count; i++)
      {
         if (myPBEM2Games[i].GameOver == false)
         {
            gameCount++;
         }
      }

      scrollMyGamesShow = GUIX.ScrollViewAutoSize(ref scrollMyGames, 200, lineHeight, gameCount);

      scrollMyGamesV2 = GUIX.BeginScrollView(new Rect(menuLocX - 230, menuLocY + 345, 865, 197), scrollMyGamesV2, new Rect(0, 0, 875, lineHeight * myPBEM2Games.Count), false, scrollMyGamesShow);
      // lineCount advances only for drawn rows, so finished games leave no gaps.
      for (int i = 0; i < myPBEM2Games.Count; i++)
      {
         // if the game is over do not show it on the rows
         if (myPBEM2Games[i].GameOver == false)
         {
            if (resignGameNumber == -1) //don't show resign buttons if we're already resigning a game
            {
               if (GUI.Button(new Rect(0, lineCount * lineHeight, 25, 25), resignContent))
               {
                  resignGameNumber = i;
               }
            }

            GUI.Box(new Rect(30, lineCount * lineHeight, 250, 16), myPBEM2Games[i].InstanceID + " - " + myPBEM2Games[i].GameName);
            // TurnSide must be 1 or 2 to index sideName.
            GUI.Box(new Rect(280, lineCount * lineHeight, 165, 16), sideName[myPBEM2Games[i].TurnSide - 1] + " - " + myPBEM2Games[i].TurnPlayer);

            // The opponent is whichever of the two listed players is not this login.
            string oppName = myPBEM2Games[i].players[0].Name;
            if (pbemLogin == myPBEM2Games[i].players[0].Name)
            {
               oppName = myPBEM2Games[i].players[1].Name;
            }

            GUI.Box(new Rect(450, lineCount * lineHeight, 150, 16), oppName);
            GUI.Box(new Rect(600, lineCount * lineHeight, 300, 16), myPBEM2Games[i].TurnNum.ToString());
            GUI.Box(new Rect(645, lineCount * lineHeight, 200, 16), myPBEM2Games[i].LastChangeDate.Substring(0, 10));

            // Start buttons are shown only on this player's turn and are hidden while a password
            // prompt is open.
            if (checkPassword == -1)
               if (myPBEM2Games[i].myTurn)
               {
                  // Turn 0 means the game has not been played yet, so it is started from the
                  // scenario rather than downloaded.
                  if (myPBEM2Games[i].TurnNum == 0 && myPBEM2Games[i].GameOver == false)
                  {
                     if (GUI.Button(new Rect(745, lineCount * lineHeight, 25, 25), startPBEMGameContent))
                     {
                        myGameIndex = i;
                        MessageManager.SendGUIMessage("Starting game " + GUIX.GoldColor(myPBEM2Games[myGameIndex].GameName) + ".\nWait for scenario to load");
                        // Task 3 runs StartNewGamePBEM2 after the delay at the end of this method.
                        pbemTaskSelection = 3;
                        loadScreenTimer = 0;
                     }
                  }
                  else
                  {
                     if (myPBEM2Games[i].GameOver == true)
                     {
                        anyGC = new GUIContent(startTurnImage, "Close resigned game");

                        if (GUI.Button(new Rect(745, lineCount * lineHeight, 25, 25), anyGC))
                        {
                           MessageManager.SendGUIMessage("Closing game");
                           myGameIndex = i;
                           pbemTaskSelection = 2;
                           loadScreenTimer = 0;
                        }

                     }
                     else
                     {
                        if (GUI.Button(new Rect(745, lineCount * lineHeight, 25, 25), startTurnContent))
                        {
                           myGameIndex = i;
                           MessageManager.SendGUIMessage("Downloading game " + GUIX.GoldColor(myPBEM2Games[myGameIndex].GameName) + ".\nWait for game loading message");
                           // Task 1 downloads the game after the delay; the message shows first.
                           pbemTaskSelection = 1;
                           loadScreenTimer = 0;
                        }
                     }
                  }

               }
            lineCount++;
         }
      }


      GUIX.EndScrollView();

      if (resignGameNumber > -1)
      {
         // Returns 1 for yes and 2 for no; any other value keeps the box open on the next pass.
         int DecisionChoice = GUIX.ButtonDecisionYesNo(yesNoImage, myPBEM2Games[resignGameNumber].players[0].Name + " vs " + myPBEM2Games[resignGameNumber].players[1].Name + "\nResign Game?");

         if (DecisionChoice == 1)
         {
            myGameIndex = resignGameNumber;
            pbemTaskSelection = 2;
            resignGameNumber = -1;
         }
         if (DecisionChoice == 2)
         {
            resignGameNumber = -1;
         }
      }


      // The chosen task waits more than ten OnGUI calls so the status message is drawn before the
      // request or scene load begins.
      if (pbemTaskSelection > 0)
      {
         loadScreenTimer++;
         if (loadScreenTimer > 10)
         {
            loadScreenTimer = 0;
            switch (pbemTaskSelection)
            {
               case 1:
                  menuSelection = -1;
                  // Leaving the server screen while the download runs; DownloadGame_Callback then
                  // loads the game or restores the menu.
                  showDownloadInProgress = true;
                  PBEMDownload();
                  break;
               case 2:
                  PBEMResign();
                  break;
               case 3:                  
                  menuSelection = -1;
                  StartNewGamePBEM2();
                  break;
               default:
                  break;
            }// switch
            // Reset so each task runs once.
            pbemTaskSelection = 0;
         }
      }//if


      // Accepting here applies the same side and first-mover rules as the public accept above, and
      // sends the typed password.
      if (checkPassword > -1) //enter passord
      {
         GUI.DrawTexture(new Rect(menuLocX - 200, Screen.height * 0.4f, passwordImage.width, passwordImage.height), passwordImage);
         challengePassword = GUIX.TextFieldWithEnter(new Rect(menuLocX - 180, Screen.height * 0.4F + 40, 200, 25), challengePassword, 25);
         if (GUI.Button(new Rect(menuLocX + 30, Screen.height * 0.4F + 40, 25, 25), acceptContent))
         {
            whoFirst = Game.LoadCampaignWhoMovesFirst(challenges[checkPassword].gameName);
            if (challenges[checkPassword].players[0].Side == 1)
            {
               if (whoFirst == 1)
               {
                  playerToMove = challenges[checkPassword].players[0].Name;
               }
               else
                  playerToMove = pbemLogin;
               mySide = 2;
            }
            else
            {
               if (whoFirst == 2)
               {
                  playerToMove = challenges[checkPassword].players[0].Name;
               }
               else
                  playerToMove = pbemLogin;

               mySide = 1;
            }
            pbemMultiPlayer.AcceptChallenge(challenges[checkPassword], challengePassword, mySide, playerToMove, AcceptChallenge_Callback);
            // The prompt closes right away; AcceptChallenge_Callback clears the password only on
            // success.
            checkPassword = -1;
         }
         if (GUI.Button(new Rect(menuLocX + 90, Screen.height * 0.4F + 40, 25, 25), cancelContent))
         {
            checkPassword = -1;
            challengePassword = string.Empty;
         }
      }

   }

   /// <summary>
   /// Left-hand panel for issuing a new challenge from a scenario in fileNewGame.
   /// </summary>
   void PBEMCreateChallenge()
   {
      GUI.DrawTexture(new Rect(menuLocX - 670, menuLocY, createChallengeImage.width, createChallengeImage.height), createChallengeImage);

      fileNewGame.SelectFromDirectoryCreateChallenge(menuLocX - 570, menuLocY + 50, ref fileSelection, "Select Scenario", SuperStyle.TextList);
      GUI.Box(new Rect(menuLocX - 550, menuLocY + 5, 200, 16), "<b>Create PBEM Challenge</b>");

      GUI.Box(new Rect(menuLocX - 620, menuLocY + 425, 100, 25), "Your Side", GUIX.StyleAlignBoxRight());
      // Toolbar index 0 is Axis and 1 is Allies; it is made 1-based only when the challenge is
      // sent.
      hostChallenge.challengerSide = GUI.Toolbar(new Rect(menuLocX - 505, menuLocY + 425, 150, 20), hostChallenge.challengerSide, sideName, SuperStyle.TextList);


      GUI.Box(new Rect(menuLocX - 620, menuLocY + 450, 100, 25), "Password", GUIX.StyleAlignBoxRight());
      hostChallenge.password = GUIX.TextFieldWithEnter(new Rect(menuLocX - 505, menuLocY + 450, 150, 20), hostChallenge.password, 25, SuperStyle.TextList);

      if (GUI.Button(new Rect(menuLocX - 550, menuLocY + 500, 150, 25), "Create Challenge", SuperStyle.Button100x25))
      {
         // An empty fileName means no scenario is picked, so nothing is sent.
         if (fileNewGame.fileName.Length > 0)
         {
            hostChallenge.gameName = fileNewGame.fileName;
            hostChallenge.sideCount = 2;
            hostChallenge.playerCount = 2;
            hostChallenge.miscData = pbemMessage;
            hostChallenge.paired = false;
            // Converts the toolbar index to the server side number: Axis 0 becomes 1, Allies 1
            // becomes 2.
            hostChallenge.challengerSide++;

            NewChallenge(hostChallenge);
            // The sent request is replaced so the form starts over with empty name and password.
            hostChallenge = new IssueChallengeRequest();
            hostChallenge.gameName = string.Empty;
            hostChallenge.password = string.Empty;
         }
         else
         {
            MessageManager.SendGUIMessage("No scenario selected");
         }
      }
   }

   /// <summary>
   /// Uploads a finished turn from pbemUpload.sav and passes the move to the player whose side
   /// equals Game.M.moveOrderTurn.
   /// </summary>
   void PBEMUpload()
   {
      // Cleared first so OnGUI does not call this again on the next pass.
      uploadPBEMGameUploadGame = 0;

      PBEMGameFile pbemGameFile = new PBEMGameFile();
      // The saved game file is sent as a string produced from the binary save.
      pbemGameFile.Data = Game.ConvertBinarySavedGameFileToString(@"pbemUpload");
      pbemGameFile.GameName = Game.M.gameNamePBEM2;
      pbemGameFile.LastChangeDate = DateTime.Now.ToString();
      pbemGameFile.InstanceID = uploadGameId;
      pbemGameFile.MiscData = pbemMessage;
      pbemGameFile.TurnNum = Game.M.numOfGameTurnsPassed;

      // The game must be in the list fetched at login; otherwise the upload is not sent.
      int gameIndex = -1;
      for (int i = 0; i < myPBEM2Games.Count; i++)
      {
         if (myPBEM2Games[i].InstanceID == uploadGameId)
         {
            gameIndex = i;
            break;
         }
      }

      string nextPlayer;
      if (gameIndex > -1)
      {
         // Example: if players[0] holds side 2 and moveOrderTurn is 2, players[0] is named next;
         // otherwise players[1] is.
         if (myPBEM2Games[gameIndex].players[0].Side == Game.M.moveOrderTurn)
         {
            nextPlayer = myPBEM2Games[gameIndex].players[0].Name;
         }
         else
         {
            nextPlayer = myPBEM2Games[gameIndex].players[1].Name;
         }

         pbemMultiPlayer.UploadGame(pbemGameFile, false, nextPlayer, Game.M.moveOrderTurn, UploadGame_Callback);
      }
      else
      {
         // Lists are refreshed and the menu shown again so the player can see the server state.
         MessageManager.SendGUIMessage("Can't find game online");

         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);
         onOff = true;
      }

      // Runs whether or not the upload was sent: the request and game data are reset, and the
      // callback only handles the server result.
      uploadGameId = 0;
      pbemMessage = string.Empty;
      Game.ResetGame();
      Game.M = new Data();
   }

   /// <summary>
   /// Same as PBEMUpload except the next player stays the game's current TurnPlayer, so the turn
   /// does not pass.
   /// </summary>
   void PBEMUploadSaveOnly()
   {
      uploadPBEMGameUploadGame = 0;

      PBEMGameFile pbemGameFile = new PBEMGameFile();
      pbemGameFile.Data = Game.ConvertBinarySavedGameFileToString(@"pbemUpload");
      pbemGameFile.GameName = Game.M.gameNamePBEM2;
      pbemGameFile.LastChangeDate = DateTime.Now.ToString();
      pbemGameFile.InstanceID = uploadGameId;
      pbemGameFile.MiscData = pbemMessage;
      pbemGameFile.TurnNum = Game.M.numOfGameTurnsPassed;

      int gameIndex = -1;
      for (int i = 0; i < myPBEM2Games.Count; i++)
      {
         if (myPBEM2Games[i].InstanceID == uploadGameId)
         {
            gameIndex = i;
            // Only set when the game is found; the upload below is sent only in that case.
            pbemGameFile.PlayerNext = myPBEM2Games[i].TurnPlayer;
            break;
         }
      }

      if (gameIndex > -1)
      {
         pbemMultiPlayer.UploadGame(pbemGameFile, false, pbemGameFile.PlayerNext, Game.M.moveOrderTurn, UploadGame_Callback);
      }
      else
      {
         MessageManager.SendGUIMessage("Can't find game online");

         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);
         onOff = true;
      }

      uploadGameId = 0;
      pbemMessage = string.Empty;
      Game.ResetGame();
      Game.M = new Data();
   }


   /// <summary>
   /// Clears the current game, hides the menu and starts the ticker before the asynchronous
   /// download of the chosen game.
   /// </summary>
   void PBEMDownload()
   {
      Game.ResetGame();
      Game.M = new Data();
      onOff = false;
      showDownloadInProgress = true;
      startTime = Time.time;
      pbemMultiPlayer.DownloadGame(myPBEM2Games[myGameIndex], DownloadGame_Callback);
   }

   /// <summary>
   /// Resigns the game at myGameIndex; on this player's turn it uploads an empty game marked over,
   /// otherwise it uses the server's not-my-turn resign call.
   /// </summary>
   void PBEMResign()
   {
      if (myPBEM2Games[myGameIndex].myTurn)
      {
         PBEMGameFile pbemGameFile = new PBEMGameFile();
         pbemGameFile.Data = string.Empty;
         pbemGameFile.GameOver = true;
         pbemGameFile.GameName = myPBEM2Games[myGameIndex].GameName;
         pbemGameFile.LastChangeDate = DateTime.Now.ToString();
         pbemGameFile.InstanceID = myPBEM2Games[myGameIndex].InstanceID;
         pbemGameFile.MiscData = "resigned";

         if (myPBEM2Games[myGameIndex].TurnSide == 1) //reverse the value to tell the other player to close game
         {
            pbemGameFile.SideNext = 2;
         }
         else
         {
            pbemGameFile.SideNext = 1;
         }

         string nextPlayer;

         // The named player is whoever holds the side the turn is passed to.
         if (myPBEM2Games[myGameIndex].players[0].Side == pbemGameFile.SideNext)
         {
            nextPlayer = myPBEM2Games[myGameIndex].players[0].Name;
         }
         else
         {
            nextPlayer = myPBEM2Games[myGameIndex].players[1].Name;
         }

         // The second argument is true here, unlike the turn uploads, which pass false.
         pbemMultiPlayer.UploadGame(pbemGameFile, true, nextPlayer, pbemGameFile.SideNext, ResignGame_Callback);
      }
      else
      {
         // Uses the challenge and instance ids, since no game file can be uploaded off-turn.
         pbemMultiPlayer.ResignGameNotMyTurn(myPBEM2Games[myGameIndex].ChallengeID, myPBEM2Games[myGameIndex].InstanceID, ResignGame_Callback);
      }
   }

   void ListChallengesOpen(PbemResponse<List<PBEMChallenge>> challengesPbemc)
   {
      if (challengesPbemc.Success)
      {
         // The whole list is replaced; challenge indexes held elsewhere, such as checkPassword,
         // refer to rows in the new list.
         challenges = challengesPbemc.Data; //return the list of open challenges
      }
      else
      {
         // Failures are only collected in the login message text.
         pbemLoginMessageResult += "Can't find open challenges.\n";
      }
   }

   void ListMyGames(PbemResponse<List<PBEMGame>> myPbemg)
   {
      if (myPbemg.Success)
      {
         // The list replaces the old one before the upload lookup runs, so PBEMUpload searches
         // this fresh copy.
         myPBEM2Games = myPbemg.Data;
         if (uploadPBEMGameInitialMessage)
         {
            uploadPBEMGameInitialMessage = false;
            if (UploadNextCheck == true)
            {
               UploadNextCheck = false;
               uploadPBEMGameUploadGame = UploadNextTurn;
            }
            // If both requests were queued, this later check wins and a save-only upload is made.
            if (UploadSaveCheck == true)
            {
               UploadSaveCheck = false;
               uploadPBEMGameUploadGame = UploadSaveOnly;
            }

            // Stay on the main screen so OnGUI can run the queued upload.
            menuSelection = -1;
         }
         else
         {
            // Any other successful list fetch opens the server screen, menuItem entry 6.
            menuSelection = 6;
         }

      }
      else
      {
         pbemLoginMessageResult += "Can't find games list.\n";
      }
   }

   /// <summary>
   /// Does not seem to be used.
   /// </summary>
   /// <param name="challenge"></param>
   void CancelChallenge(PBEMChallenge challenge)
   {
      pbemMultiPlayer.CancelChallenge(challenge.id, CancelChallenge_Callback);
   }

   /// <summary>
   /// Only the challenge list is refreshed after a cancel.
   /// </summary>
   void CancelChallenge_Callback(PbemResponse response)
   {
      if (response.Success)
      {
         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
      }
   }

   /// <summary>
   /// On success, both lists are refreshed and the typed password cleared; any failure shows the
   /// password message.
   /// </summary>
   void AcceptChallenge_Callback(PbemResponse response)
   {
      if (response.Success)
      {
         MessageManager.SendGUIMessage("Challenge accepted");
         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);
         challengePassword = string.Empty;
      }
      else
      {
         MessageManager.SendGUIMessage("Incorrect password");
      }
   }


   public static string SteamSerialNumberStringTest()
   {
      // An empty stored serial is reported as "new".
      if (serialNumber == string.Empty)
         return "new";
      else
         return serialNumber;
   }

   public static void SteamSerialNumberSet(string serialText)
   {
      // Only the first value is kept; later calls leave an already set serial unchanged.
      if (serialNumber == string.Empty) //set the serial number, makes error check process one time
      {
         serialNumber = serialText;
      }
   }

   public static void LoadLoginAndSerialNumber()
   {
      // Reads four strings in the same order SaveLoginAndSerialNumber writes them; any change to
      // one method must be matched in the other.
      if (File.Exists(Game.MyGames + @"playerDataSteam.dat"))
      {
         using (BinaryReader reader = new BinaryReader(File.Open(Game.MyGames + @"playerDataSteam.dat", FileMode.Open)))
         {
            pbemLogin = reader.ReadString();
            pbemPassword = reader.ReadString();
            serialNumber = reader.ReadString();
            SteamVersionCheck = reader.ReadString();
         }
      }
      else
      {
         //something wrong, save something to the file
         SaveLoginAndSerialNumber();
      }
   }

   public static void SaveLoginAndSerialNumber()
   {
      // FileMode.Create overwrites the whole file each time.
      using (BinaryWriter writer = new BinaryWriter(File.Open(Game.MyGames + @"playerDataSteam.dat", FileMode.Create)))
      {
         writer.Write(pbemLogin);
         writer.Write(pbemPassword);
         writer.Write(serialNumber);
         writer.Write(SteamVersionCheck); //only check once in main menu, this way it can go into the steam folder
      }
   }

   void NewChallenge(IssueChallengeRequest request)
   {
      // The result comes back through NewChallenge_Callback.
      pbemMultiPlayer.IssueChallenge(request, NewChallenge_Callback);
   }

   void NewChallenge_Callback(PbemResponse response)
   {
      if (response.Success == true)
      {
         // Both lists are refreshed so the new challenge appears in the server screen.
         MessageManager.SendGUIMessage("Challenge created.");

         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);
      }
      else
      {
         // Code 14 is the short-password entry in errorCodes; every other failure shows a
         // connection message.
         if (response.ErrorCode == 14)
         {
            MessageManager.SendGUIMessage("Can't create challenge, password too short");
         }
         else
         {
            MessageManager.SendGUIMessage("Can't create challenge, check internet connection");
         }
      }
   }

   /// <summary>
   /// Writes the downloaded game to pbemDownload.sav, keeps its message text, then either loads it
   /// or, for a finished game, refreshes the lists.
   /// </summary>
   void DownloadGame_Callback(PbemResponse<PBEMGameFile> response)
   {
      if (response.Success)
      {
         Game.ConvertStringToBinarySaveGameFile(@"pbemDownload", response.Data.Data);
         pbemMessage = response.Data.MiscData;

         // Rescans the save folder so the saved game list includes the new file.
         fileSavedGame.LoadDirectory(Game.DefaultSaveGamePath, "*" + Game.SaveGameExt);

         // A finished game is not loaded; the refreshed lists drop it from the rows.
         if (response.Data.GameOver)
         {
            pbemMultiPlayer.ListChallenges(ListChallengesOpen);
            pbemMultiPlayer.ListGames(ListMyGames);
            onOff = true;
         }
         else
         {
            onOff = true;
            LoadGameSavedPBEM();
         }
      }
      else
      {
         if (response.ErrorCode >= 0 && response.ErrorCode < errorCodes.Length)
         {
            MessageManager.SendGUIMessage(errorCodes[response.ErrorCode]);
         }
         else
         {
            MessageManager.SendGUIMessage("Error Code " + response.ErrorCode.ToString());
         }
         onOff = true;
      }
   }

   /// <summary>
   /// On success, deletes the local upload and download files and refreshes the lists; on failure
   /// it shows the error, still refreshes, and restores the menu.
   /// </summary>
   void UploadGame_Callback(PbemResponse response)
   {
      if (response.Success)
      {
         onOff = true;
         MessageManager.SendGUIMessage("Upload successful");
         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);

         // Both transfer files are removed only after the server confirms the upload.
         File.Delete(string.Format(@"{0}{1}{2}", Game.DefaultSaveGamePath, @"pbemUpload", Game.SaveGameExt));
         File.Delete(string.Format(@"{0}{1}{2}", Game.DefaultSaveGamePath, @"pbemDownload", Game.SaveGameExt));
         onOff = true;
      }
      else
      {
         if (response.ErrorCode >= 0 && response.ErrorCode < errorCodes.Length)
         {
            MessageManager.SendGUIMessage(errorCodes[response.ErrorCode]);
         }
         else
         {
            MessageManager.SendGUIMessage("Error Code " + response.ErrorCode.ToString());
         }

         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);

         onOff = true;
      }
   }

   /// <summary>
   /// On success the lists are refreshed; a failure shows nothing.
   /// </summary>
   void ResignGame_Callback(PbemResponse response)
   {
      if (response.Success)
      {
         MessageManager.SendGUIMessage("Game Resigned");
         pbemMultiPlayer.ListChallenges(ListChallengesOpen);
         pbemMultiPlayer.ListGames(ListMyGames);
      }
   }

   /// <summary>
   /// validSerial ends true only when the cut-off date has not passed and the data path contains
   /// "common"; either failure leaves the menu disabled until the timed quit.
   /// </summary>
   void ReadSerial()
   {
      if (DateTime.Now > betaDate)
      {
         validSerial = false;
         MessageManager.SendGUIMessage("Beta has expired");
         return;
      }
      else
      {
         if (Application.dataPath.Contains(@"common"))
         {
            validSerial = true;
         }
         else
         {
            MessageManager.SendGUIMessage("Invalid installation, code not found");
            validSerial = false;
         }
      }
   }
}
