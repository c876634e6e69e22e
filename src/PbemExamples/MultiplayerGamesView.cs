/*
 * A generic list view that keeps a pool of rows cloned from one prefab. Inject stores the games,
 * grows the pool as needed, shows one row per game and writes each game's GetInfo text into it.
 * Each row's GameObject name is its index. EntryToIndex parses that name back, so a button on a
 * row can find its game in the games list. Subclasses supply GetInfo and their own click handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PbemExamples
{
    public abstract class MultiplayerGamesView<T> : MonoBehaviour
    {
        [SerializeField]
        private MultiplayerGameEntry prefab;

        protected List<T> games;
        private List<MultiplayerGameEntry> entries;

        private void Awake()
        {
            // The prefab stays hidden until a list is injected, so an empty view shows no row.
            this.prefab.gameObject.SetActive(false);
        }

        private void CreateEntries()
        {
            if (this.entries == null)
            {
                this.entries = new List<MultiplayerGameEntry>();
                // The prefab itself serves as row 0, so the pool reuses it rather than cloning it.
                this.entries.Add(this.prefab);
                this.prefab.name = "0";
            }

            while (this.entries.Count < this.games.Count)
            {
                this.entries.Add(Instantiate(this.prefab, this.prefab.transform.parent));
                // Clones are named by their position, so the third row is named "2".
                this.entries[this.entries.Count - 1].name = (this.entries.Count - 1).ToString();
            }

            for (int i = 0; i < this.games.Count; i++)
            {
                this.entries[i].gameObject.SetActive(true);
            }

            // Rows left over from a longer earlier list are hidden rather than destroyed, so a
            // later, longer list can reuse them.
            for (int i = this.games.Count; i < this.entries.Count; i++)
            {
                this.entries[i].gameObject.SetActive(false);
            }
        }

        public void Inject(List<T> games)
        {
            this.games = games;

            CreateEntries();

            for (int i = 0; i < games.Count; i++)
            {
                this.entries[i].Inject(GetInfo(games[i]));
            }
        }

        protected abstract string GetInfo(T game);

        protected int EntryToIndex(MultiplayerGameEntry entry)
        {
            int index;
            if (!int.TryParse(entry.name, out index))
            {
                Debug.LogError("Could not parse entry index: " + entry.name, entry);
                return -1;
            }

            // This rejects an index past the current list, which can happen when the list has
            // shrunk.
            if (index >= games.Count)
            {
                Debug.LogError("Invalid index: " + index, entry);
                return -1;
            }
            return index;
        }
    }

}
