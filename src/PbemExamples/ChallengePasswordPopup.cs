/*
 * Asks for a challenge password. Show stores the two callbacks and activates the popup, and OnOkay
 * or OnCancel hides it before calling the matching callback. OnOkay passes the field's current
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PbemExamples
{
    public class ChallengePasswordPopup : MonoBehaviour
    {
        [SerializeField]
        private InputField passwordField;

        private System.Action<string> onOkay;
        private System.Action onCancel;

        public void Show(System.Action<string> onOkay, System.Action onCancel)
        {
            // Each Show replaces the earlier callbacks, so only the latest pair is called.
            this.onOkay = onOkay;
            this.onCancel = onCancel;
            this.gameObject.SetActive(true);
        }

        public void OnCancel()
        {
            this.gameObject.SetActive(false);
            if (this.onCancel != null) { this.onCancel(); }
        }

        public void OnOkay()
        {
            this.gameObject.SetActive(false);
            if (this.onOkay != null) { this.onOkay(this.passwordField.text); }
        }

    }

}
