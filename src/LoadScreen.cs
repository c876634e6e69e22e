/*
 * Draws a centred loading image with a status caption whenever the static Text is non-empty, so
 * other code can show or hide the screen by setting LoadScreen.Text.
 */
using UnityEngine;

public class LoadScreen : MonoBehaviour
{
	public static string Text = string.Empty;

	public Texture2D loadScreenImage;
	public GUISkin mainMenuSkin;

	void Start()
    {
		// Clears any text left from earlier use so the screen starts hidden.
		Text = string.Empty;
	}

	void OnGUI()
	{
        GUI.skin = mainMenuSkin;
        if (Text.Length > 0)
        {
			UIMatrix scaler = new UIMatrix();
			scaler.SetMainMenu();
			// Centres horizontally in scaled units with its top at 30% of the height; for example,
			// width 1920, Scaler 1 and a 600-wide image give x = 960 - 300 = 660.
			GUI.DrawTexture(new Rect(Screen.width * 0.5f / MenuMain.Scaler - (loadScreenImage.width * 0.5f), Screen.height * 0.3f / MenuMain.Scaler, loadScreenImage.width, loadScreenImage.height), loadScreenImage);
			// The caption uses the image's rect, shifted down by 40% of the image height, at font
			// size 20.
			GUI.Label(new Rect(Screen.width * 0.5f / MenuMain.Scaler - (loadScreenImage.width * 0.5f), Screen.height * 0.3f / MenuMain.Scaler + loadScreenImage.height * 0.4f, loadScreenImage.width, loadScreenImage.height), GUIX.Size(20, Text));
			scaler.Clear();
        }
    }

}
