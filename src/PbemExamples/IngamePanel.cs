/*
 * Shows one play-by-email game file in a Unity panel and turns the player's edits into an upload
 * request. Show stores the file and switches between the editable upload fields and a game-over
 * view. OnUpload reads the inputs, writes the data and game-over flag back into the stored file,
 * and passes a request to the callback set by SetOnUpload. Show must run before OnUpload, because
 * OnUpload uses the stored file.
 */
namespace PbemExamples
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    public class IngamePanel : MonoBehaviour
    {
        [SerializeField]
        private Text gameNameLabel = null;

        [Space(10)]
        [Header("UploadDetails")]
        [Space(5)]
        [SerializeField]
        private GameObject uploadDetails = null;
        [SerializeField]
        private InputField gameDataInput = null;
        [SerializeField]
        private InputField nextPlayerInput = null;
        [SerializeField]
        private InputField nextSideInput = null;
        [SerializeField]
        private Toggle resignToggle = null;
        [SerializeField]
        private Toggle gameOverToggle = null;

        [Space(10)]
        [Header("GameOver")]
        [Space(5)]
        [SerializeField]
        private GameObject gameOverDetails = null;

        /// <summary>
        /// Stays null until SetOnUpload is called, and while it is null OnUpload does nothing.
        /// </summary>
        private Action<UploadGameRequest> onUpload;

        private PBEMGameFile gameFile;

        public void SetOnUpload(Action<UploadGameRequest> onUpload)
        {
            this.onUpload = onUpload;
        }

        public void Show(PBEMGameFile gameFile)
        {
            this.gameFile = gameFile;

            this.gameNameLabel.text = gameFile.GameName;

            if (gameFile.GameOver)
            {
                this.uploadDetails.SetActive(false);
                this.gameOverDetails.SetActive(true);
            }
            else
            {
                this.uploadDetails.SetActive(true);
                this.gameOverDetails.SetActive(false);
                // The data is loaded into the input only for games that are not over.
                this.gameDataInput.text = gameFile.Data;
            }

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnUpload()
        {
            if (this.onUpload != null)
            {
                // The side must parse as a whole number: "2" gives 2, while "" or "two" logs an
                // error and returns before the file is changed.
                if (!int.TryParse(this.nextSideInput.text, out int next))
                {
                    Debug.LogError("Couldn't parse next side.");
                    return;
                }

                // Updates the stored file before building the request, so the request carries the
                // edited data and game-over flag.
                this.gameFile.Data = this.gameDataInput.text;
                this.gameFile.GameOver = this.gameOverToggle.isOn;

                UploadGameRequest request = new UploadGameRequest(
                    this.gameFile,
                    this.resignToggle.isOn,
                    this.nextPlayerInput.text,
                    next);
                this.onUpload(request);
            }
        }

        /// <summary>
        /// Closing only hides the panel, so the stored file and callback remain for the next Show.
        /// </summary>
        public void OnClose()
        {
            Hide();
        }
    }
}
