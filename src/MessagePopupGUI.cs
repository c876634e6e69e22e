/*
 * Shows one timed message popup that closes after five seconds or when its close button is
 * pressed. It takes its text from MessageManager when it starts. A static stack counter offsets
 * each new popup by 20 units so that overlapping popups stay visible, and the counter returns to 0
 * whenever any popup closes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MessagePopupGUI : MonoBehaviour
{
    public GUISkin skin;
    public Texture2D[] background;
    public Texture2D closeImage;

    const float delay = 5f;
    private GUIStyle center;
    private string text;
    /// <summary>
    /// Shared count of popups opened since the last close; each popup copies it into stackThis as
    /// its offset slot.
    /// </summary>
    private static int stackIt = 0;
    private int stackThis;

    private float startTime;

    private float x
    {
        // Centres the box in scaled units using background[0]'s size for every background choice.
        get { return Screen.width * 0.5f / Options.MatrixScaler - background[0].width * 0.5f; }
    }

    private float y
    {
        // Vertically centred, then raised by 150 units.
        get { return Screen.height * 0.5f / Options.MatrixScaler - background[0].height * 0.5f - 150; }
    }

    void Start()
    {
        startTime = Time.time;
        text = MessageManager.TextToSend;
        MessageManager.ClearText();
        SoundManager.NoRepeat.PlayMessage();
        center = new GUIStyle();
        center.alignment = TextAnchor.MiddleCenter;
        center.normal.textColor = Color.white;
        center.wordWrap = true;
        if (SceneManager.GetActiveScene().name == "menu")
        {
            center.normal.background = background[2];
        }
        else
        {
            // Picks a background by turn; for example, moveOrderTurn 2 gives background[1], and 0
            // or 1 both give background[0]. The menu scene uses background[2].
            center.normal.background = background[Mathf.Max(0, Game.M.moveOrderTurn - 1)];
        }
        stackThis = stackIt;
        stackIt++;
    }

    void Update()
    {
        if (Time.time - startTime > delay)
        {
            // Resetting to 0 lets the next popup start unshifted even if others are still open.
            stackIt = 0;
            Destroy(transform.gameObject);
        }
    }

    void OnGUI()
    {
        UIMatrix scaler = new UIMatrix();
        scaler.SetGameMenu();
        GUI.skin = skin;
        // Lower GUI.depth draws on top, so later popups, which get a more negative depth, sit
        // above earlier ones.
        GUI.depth = -stackThis;
        GUI.Box(new Rect(x + stackThis * 20, y + stackThis * 20, background[0].width, background[0].height), text, center);
        // The 30×30 close button sits 90 units in from the box's right edge and 50 down from its
        // top, following the same stack offset.
        if (GUI.Button(new Rect(x + stackThis * 20 + background[0].width - 90, y + stackThis * 20 + 50, 30, 30), closeImage))
        {
            stackIt = 0;
            Destroy(transform.gameObject);
        }
        scaler.Clear();
    }
}
