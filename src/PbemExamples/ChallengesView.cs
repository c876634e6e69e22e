/*
 * Lists open challenges from other players. GetInfo builds each row's text, and OnAccept maps a
 * clicked row back to its challenge and hands it to the accept handler.
 */
using System;
using UnityEngine;

namespace PbemExamples
{
    public class ChallengesView : MultiplayerGamesView<PBEMChallenge>
    {
        private Action<PBEMChallenge> onAccept;
        private Action onRefresh;

        protected override string GetInfo(PBEMChallenge game)
        {
            // Password-protected games get a "[PWD] " prefix before the name, challenger and issue
            // date.
            string str = game.privateGame ? "[PWD] " : string.Empty;
            str += game.gameName + " " + game.challengerPlayer + " " + game.issueDate;
            return str;
        }

        public void SetOnAccept(Action<PBEMChallenge> action)
        {
            this.onAccept = action;
        }

        public void SetOnRefresh(Action action)
        {
            this.onRefresh = action;
        }

        public void OnAccept(MultiplayerGameEntry entry)
        {
            // EntryToIndex gives -1 for an entry name that does not parse or lies past the list,
            // and nothing is forwarded then.
            int i = EntryToIndex(entry);

            if (i != -1 && this.onAccept != null) { onAccept(this.games[i]); }
        }

        public void OnRefresh()
        {
            if (this.onRefresh != null) { onRefresh(); }
        }
    }

}
