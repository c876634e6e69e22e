/*
 * Drives the multiplayer example screens: an authentication panel, a games panel with three list
 * views and a password popup, and an in-game panel. Awake connects each view's handlers to methods
 * that call the PbemMultiplayer found in the scene. Each request passes a callback. On success,
 * the callback refreshes the affected lists or switches panels, and on failure it leaves the
 * screen as it is. A successful login saves the credentials to PlayerPrefs, and Start reads them
 * back to prefill the fields on the next run.
 */
using System.Collections.Generic;
using System;
using PbemExamples;
using UnityEngine;
using UnityEngine.UI;

namespace PbemExamples
{
    public class MultiplayerPanel : MonoBehaviour
    {
        private const string USERNAME_KEY = "_PbemUsername";
        private const string PASSWORD_KEY = "_PbemPassword";
        private const string SERIAL_KEY = "_PbemSerial";

        [Header("AuthenticatePanel")]
        [Space(5f)]
        [SerializeField]
        private GameObject authenticatePanel;
        [SerializeField]
        private InputField usernameField;
        [SerializeField]
        private InputField passwordField;
        [SerializeField]
        private InputField serialField;
        [SerializeField]
        private InputField emailField;

        [Space(10f)]
        [Header("GamesPanel")]
        [Space(5f)]
        [SerializeField]
        private GameObject gamesPanel;
        [SerializeField]
        private MyGamesView myGamesView;
        [SerializeField]
        private MyChallengesView myChallengesView;
        [SerializeField]
        private ChallengesView challengesView;
        [SerializeField]
        private Text usernameLabel;
        [SerializeField]
        private ChallengePasswordPopup passwordPopup;

        [Space(10f)]
        [Header("IngamePanel")]
        [Space(5f)]
        [SerializeField]
        private IngamePanel ingamePanel;

        private PbemMultiplayer multiplayer;

        private void Awake()
        {
            this.authenticatePanel.SetActive(true);
            this.gamesPanel.SetActive(false);
            this.ingamePanel.Hide();

            // Every request below goes through this single instance, so the scene needs a
            // PbemMultiplayer before the panel is used.
            this.multiplayer = FindObjectOfType<PbemMultiplayer>();

            this.myGamesView.SetOnDownload(DownloadGame);
            // Refreshing the games view also reloads the player's own challenges.
            this.myGamesView.SetOnRefresh(() =>
            {
                ListMyGames();
                ListMyChallenges();
            });

            this.myChallengesView.SetOnCancel(CancelChallenge);
            this.myChallengesView.SetOnNew(NewChallenge);

            this.challengesView.SetOnAccept(AcceptChallenge);
            this.challengesView.SetOnRefresh(ListChallenges);

            this.ingamePanel.SetOnUpload(UploadGame);
        }

        private void Start()
        {
            // GetString returns an empty string for a key that has never been saved, so the fields
            // start blank before the first successful login.
            this.usernameField.text = PlayerPrefs.GetString(USERNAME_KEY);
            this.passwordField.text = PlayerPrefs.GetString(PASSWORD_KEY);
            this.serialField.text = PlayerPrefs.GetString(SERIAL_KEY);
        }

        public void Login()
        {
            this.multiplayer.Login(
                this.usernameField.text,
                this.passwordField.text,
                this.serialField.text,
                (PbemResponse response) => Login_Callback(this.usernameField.text, this.passwordField.text, this.serialField.text, response));
        }

        private void Login_Callback(string username, string password, string serial, PbemResponse response)
        {
            // Only a success switches panels and stores the credentials, so a failed login keeps
            // the authentication panel open.
            if (response.Success)
            {
                this.authenticatePanel.SetActive(false);
                this.gamesPanel.SetActive(true);
                PlayerPrefs.SetString(USERNAME_KEY, username);
                PlayerPrefs.SetString(PASSWORD_KEY, password);
                PlayerPrefs.SetString(SERIAL_KEY, serial);
                PlayerPrefs.Save();
                ListMyGames();
                ListMyChallenges();
                ListChallenges();
                // The label takes the user name reported by PbemMultiplayer rather than the typed
                // field.
                this.usernameLabel.text = this.multiplayer.CurrentUser;
            }
        }

        public void Register()
        {
            this.multiplayer.Register(
                this.usernameField.text,
                this.passwordField.text,
                this.emailField.text,
                this.serialField.text,
                Register_Callback);
        }

        private void Register_Callback(PbemResponse response)
        {

        }

        public void Logout()
        {
            this.multiplayer.Logout();
            // Logout resets the panels to the same state that Awake sets.
            this.authenticatePanel.SetActive(true);
            this.gamesPanel.SetActive(false);
            this.ingamePanel.Hide();
        }

        private void ListMyGames()
        {
            this.multiplayer.ListGames(ListMyGames_Callback);
        }

        private void ListMyGames_Callback(PbemResponse<List<PBEMGame>> response)
        {
            if (response.Success)
            {
                this.myGamesView.Inject(response.Data);
            }
        }

        private void ListMyChallenges()
        {
            this.multiplayer.ListMyChallenges(ListMyChallenges_Callback);
        }

        private void ListMyChallenges_Callback(PbemResponse<List<PBEMChallenge>> response)
        {
            if (response.Success)
            {
                this.myChallengesView.Inject(response.Data);
            }
        }

        private void ListChallenges()
        {
            this.multiplayer.ListChallenges(ListChallenges_Callback);
        }

        private void ListChallenges_Callback(PbemResponse<List<PBEMChallenge>> response)
        {
            if (response.Success)
            {
                // The player's own challenges are dropped from the open list, because they already
                // appear in the player's challenges view.
                response.Data.RemoveAll(obj => obj.challengerPlayer == multiplayer.CurrentUser);
                this.challengesView.Inject(response.Data);
            }
        }

        private void AcceptChallenge(PBEMChallenge challenge)
        {
            // A private challenge first asks for a password. The popup gets no cancel callback, so
            // cancelling does nothing.
            if (challenge.privateGame)
            {
                this.passwordPopup.Show((string password) =>
                {
                    AcceptChallenge(challenge, password);
                }, null);
            }
            else
            {
                AcceptChallenge(challenge, null);
            }
        }

        private void AcceptChallenge(PBEMChallenge challenge, string password)
        {
            int side = 0;
            // This picks the lowest side number no current player holds. With sides 0 and 1 taken
            // it returns 2, and with 0 and 2 taken it returns 1.
            while (Array.FindIndex(challenge.players, obj => obj.Side == side) != -1)
            {
                side++;
            }

            string player = this.multiplayer.CurrentUser;

            this.multiplayer.AcceptChallenge(challenge, password, side, player, AcceptChallenge_Callback);
        }

        private void AcceptChallenge_Callback(PbemResponse response)
        {
            if (response.Success)
            {
                // An accepted challenge can become a game, so both the games list and the open
                // challenges list are reloaded.
                ListMyGames();
                ListChallenges();
            }
        }

        private void CancelChallenge(PBEMChallenge challenge)
        {
            this.multiplayer.CancelChallenge(challenge.id, CancelChallenge_Callback);
        }

        private void CancelChallenge_Callback(PbemResponse response)
        {
            if (response.Success)
            {
                ListMyChallenges();
            }
        }

        private void NewChallenge(IssueChallengeRequest request)
        {
            this.multiplayer.IssueChallenge(request, NewChallenge_Callback);
        }

        private void NewChallenge_Callback(PbemResponse response)
        {
            if (response.Success)
            {
                ListMyChallenges();
            }
        }

        private void DownloadGame(PBEMGame game)
        {
            this.multiplayer.DownloadGame(game, DownloadGame_Callback);
        }

        private void DownloadGame_Callback(PbemResponse<PBEMGameFile> response)
        {
            if (response.Success)
            {
                // A finished game still opens in the in-game panel, but the games list is reloaded
                // first.
                if (response.Data.GameOver)
                {
                    ListMyGames();
                }

                this.ingamePanel.Show(response.Data);
            }
        }

        private void UploadGame(UploadGameRequest request)
        {
            this.multiplayer.UploadGame(request, UploadGame_Callback);
        }

        private void UploadGame_Callback(PbemResponse response)
        {
            if (response.Success)
            {
                // After a successful upload, the in-game panel closes and the games list is
                // reloaded.
                this.ingamePanel.Hide();
                ListMyGames();
            }
        }
    }

}
