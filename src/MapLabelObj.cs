using UnityEngine;

/// <summary>
/// Writes the label text of the hex from the last Set call into the main text and its shadow.
/// </summary>
public class MapLabelObj : MonoBehaviour {

    // A little dynamic.
    public static int x;
    public static int y;

    public bool waterTile = false;  // we dont want to change the label name that is citygren;capital;city;land, just change the text.

    private static bool DarkText {   // Dark Text only on V2.0 and V3.0 - Remove Black Background when we select.
        get { 
            return(Game.M.version == 0);
	    }
    }
    
    void Awake () {
        TextMesh[] tm = GetComponents<TextMesh>();
        TextMesh[] tmc = GetComponentsInChildren<TextMesh>();

        tm[0].text = Game.M.map[x,y].mapLabel.text;
        tmc[1].text = Game.M.map[x,y].mapLabel.text;
        transform.Translate(0f, -0.25f, 0f, Space.Self);
        // For map version 0 the shadow text is blanked and the main text is coloured instead.
        if (DarkText) {
            tmc[1].text = string.Empty;
            if (waterTile) {
                // This is the color of labels on a colored Strategy Map.
                tm[0].color = new Color(0f,0.38f,0.56f,1.0f);
            }
            else {
                tm[0].color = Color.black;
            }
        }
    }
    
    public static void Set (int xPos, int yPos) {
	    x = xPos;
        y = yPos;
    }
}
