/*
 * Collects popup text in a static buffer and spawns a timed popup prefab on the next Update after
 * any Send call. The popup copies TextToSend in its Start and calls ClearText. Messages sent
 * before that point are joined into the same popup.
 */
using UnityEngine;

public class MessageManager : MonoBehaviour
{
    public Transform GUIMessagePrefab;

	private static string textToMessage = string.Empty;
	private static bool createGUIMessage;

	public static string TextToSend
    {
		get { return textToMessage; }
    }

	public static void ClearText()
    {
		textToMessage = string.Empty;
    }

	private void Update()
	{
		if (createGUIMessage)
		{
			PopupGUITimedMsg();
		}
	}

	public static void SendGUIMessage(string textToDisplay)
	{
		// Pending text is joined with a newline, so several sends before the popup reads them
		// appear as one message.
		if (textToMessage.Length > 0)
		{
			textToMessage = textToMessage + "\n" + textToDisplay;
		}
		else
		{
			textToMessage = textToDisplay;
		}
		createGUIMessage = true;
	}

	/// <summary>
	/// Replaces any pending text instead of appending to it.
	/// </summary>
	public static void SendGUIMessageClear(string textToDisplay)
	{
		textToMessage = textToDisplay;
		createGUIMessage = true;
	}

	/// <summary>
	/// This makes the GUI text popup window on the screen. 5 seconds.
	/// </summary>
	void PopupGUITimedMsg()
	{
		// Clearing the flag first means only one popup is spawned per batch of sends.
		createGUIMessage = false;
		Instantiate(GUIMessagePrefab, new Vector3(0, 0, 0), Quaternion.identity);
	}

}
