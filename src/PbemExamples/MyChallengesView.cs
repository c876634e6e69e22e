/*
 * Lists the current player's own challenges and holds the form for issuing a new one. OnNew reads
 * the form, parses the player count, side count and own side as integers, and passes an
 * IssueChallengeRequest built from the form to the handler set by SetOnNew. OnCancel maps a
 * clicked row to its challenge and passes it to the cancel handler. Both handlers are set from
 * outside, and without one the matching action does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PbemExamples
{
    public class MyChallengesView : MultiplayerGamesView<PBEMChallenge>
    {
        [Space(10f)]
        [SerializeField]
        private InputField gameNameInput;
        [SerializeField]
        private InputField miscDataInput;
        [SerializeField]
        private InputField playerCountInput;
        [SerializeField]
        private InputField sideCountInput;
        [SerializeField]
        private InputField mySideInput;
        [SerializeField]
        private Toggle pairedToggle;
        [SerializeField]
        private InputField passwordInput;

        private Action<PBEMChallenge> onCancel;
        private Action<IssueChallengeRequest> onNew;

        public void SetOnCancel(Action<PBEMChallenge> onCancel)
        {
            this.onCancel = onCancel;
        }

        public void SetOnNew(Action<IssueChallengeRequest> onNew)
        {
            this.onNew = onNew;
        }

        protected override string GetInfo(PBEMChallenge game)
        {
            // Rows show only the game name and issue date.
            return game.gameName + " " + game.issueDate;
        }

        public void OnNew()
        {
            // Without a handler, the form is not read at all.
            if (this.onNew != null)
            {
                int playerCount;
                // The numbers are checked in order, and the first one that fails stops the request
                // with a logged error. Empty or non-numeric text such as "" or "two" fails, while
                // values such as 0 or -1 pass through unchanged.
                if (!int.TryParse(this.playerCountInput.text, out playerCount))
                {
                    Debug.LogError("Couldn't parse player count.");
                    return;
                }

                int sideCount;
                if (!int.TryParse(this.sideCountInput.text, out sideCount))
                {
                    Debug.LogError("Couldn't parse side count.");
                    return;
                }

                int mySide;
                if (!int.TryParse(this.mySideInput.text, out mySide))
                {
                    Debug.LogError("Couldn't parse my side count.");
                    return;
                }

                this.onNew(new IssueChallengeRequest(
                    this.gameNameInput.text,
                    this.miscDataInput.text,
                    playerCount,
                    sideCount,
                    mySide,
                    this.passwordInput.text,
                    this.pairedToggle.isOn));
            }
        }

        public void OnCancel(MultiplayerGameEntry entry)
        {
            int i = EntryToIndex(entry);

            // A row whose index cannot be resolved cancels nothing.
            if (i != -1 && this.onCancel != null) { onCancel(this.games[i]); }
        }
    }

}
