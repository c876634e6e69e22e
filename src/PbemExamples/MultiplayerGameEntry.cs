/*
 * A list row whose Inject writes the given info string into its Text label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PbemExamples
{
    public class MultiplayerGameEntry : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        public void Inject(string info)
        {
            this.text.text = info;
        }
    }

}
