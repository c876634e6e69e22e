/*
 * Lists the player's games with a turn marker. A click on a row's download button is mapped to its
 * game and passed to the download handler, and the refresh button calls the refresh handler.
 */
using System;
using UnityEngine;

namespace PbemExamples
{
    public class MyGamesView : MultiplayerGamesView<PBEMGame>
    {
        private Action<PBEMGame> onDownload;
        private Action onRefresh;

        protected override string GetInfo(PBEMGame game)
        {
            // A row reads like "[Y] G P1 [0] P2 [1]": "[Y]" when it is this player's turn and
            // "[N]" otherwise, then the game name and each player with their side.
            string str = game.myTurn ? "[Y] " : "[N] ";
            str += game.GameName;

            foreach (var player in game.players)
            {
                str += string.Format(" {0} [{1}]", player.Name, player.Side);
            }

            return str;
        }

        public void SetOnDownload(Action<PBEMGame> onDownload)
        {
            this.onDownload = onDownload;
        }

        public void SetOnRefresh(Action onRefresh)
        {
            this.onRefresh = onRefresh;
        }

        public void OnDownload(MultiplayerGameEntry entry)
        {
            int i = EntryToIndex(entry);

            // The handler runs only when the row maps to a game and a handler has been set.
            if (i != -1 && this.onDownload != null) { onDownload(this.games[i]); }
        }

        public void OnRefresh()
        {
            if (this.onRefresh != null) { onRefresh(); }
        }
    }

}
