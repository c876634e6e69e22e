using UnityEngine;

/// <summary>
/// Shows the text from the last Set call, waits the display time, then fades it out and removes
/// itself.
/// </summary>
public class ScrollingPopup : MonoBehaviour {

    public static string textToDisplay;

    private TextMesh textMesh;
    private TextMesh[] textMeshShadow;
    private float disappearTImer;
    private Color textColor;
    private Color textShadowColor;

    void Awake(){

        textMesh = transform.GetComponent<TextMesh>();
        textMeshShadow = GetComponentsInChildren<TextMesh>();

        if (Game.IsAITurn()) {
            disappearTImer = Options.DisplayAttackTimeAI;
        }
        else {
            disappearTImer = Options.DisplayAttackTime;
        }
        textMesh.text = textToDisplay;
        // The font color and background color cant be the same color because we see 2 letters out of sync.
        // So, the hack is to have Element [0] in the array the text and have Element [1] be the blackout text.
        textMeshShadow[1].text = textToDisplay;
    }
    // Update is called once per frame
    void Update(){
        disappearTImer -= Time.deltaTime;
        if (disappearTImer < 0) {
            // Alpha drops by 1.5 per second, so the fade takes about two thirds of a second.
            float fadeRate = 1.5f;

            textColor = textMesh.color;
            textColor.a -= fadeRate * Time.deltaTime;
            textMesh.color = textColor;

            // The shadow alpha is read from element 0, which is also the main TextMesh, and
            // written to element 1, so the two fade in step.
            textShadowColor = textMeshShadow[0].color;
            textShadowColor.a -= fadeRate * Time.deltaTime;
            textMeshShadow[1].color = textShadowColor;

            if (textColor.a < 0) {
                Destroy(gameObject);
            }
        }
    }

    public static void Set(string text)
    {
        textToDisplay = text;
    }
}
