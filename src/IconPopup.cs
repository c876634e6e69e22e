using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows queued hex icons one at a time with the shared display duration.
/// </summary>
public class IconPopup : MonoBehaviour {

    public const int SearchPlane = 0;
    public const int Retreat = 1;
    public const int Interdiction = 2;
    public const int RetreatNaval = 3;
    public const int SearchSpotting = 4; // Still search planes, but have a different icon to designate the air interdict.

    public Sprite[]     sprite;
    public Transform    iconPopup;

    private SpriteRenderer spriteRenderer;
    private float       duration;       // time popup is showing.
    private float       startTime;      // timer to time duration.
    private Hex.MapXY   loc;
    
    private static Queue<Hex.MapXY>   location = new Queue<Hex.MapXY>();
    private static Queue<int>         icon = new Queue<int>();

    void Awake()
    {

        if (location.Count == 0) {
            Destroy(transform.gameObject);
            return;
        }

        GameMenu.MapOff();

        if (Game.IsAITurn()) {
            duration = Options.DisplayAttackTimeAI;
        }
        else {
            duration = Options.DisplayAttackTime;
        }

        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        loc = location.Dequeue();
        int i = icon.Dequeue();
        
        spriteRenderer.sprite = sprite[i];
        // Search and interdiction icons play the search plane sound and always last 2 seconds,
        // whatever the options say.
        if ((i == SearchPlane) || (i == Interdiction) || (i == SearchSpotting)) {
            SoundManager.NoRepeat.PlaySearchPlane();
            duration = 2.0f;
        }

        // A z of -35 keeps the icon in front of the map and the other popups.
        transform.position = new Vector3(Game.M.hexMap[loc.x, 
                                                        loc.y].xPosition,
                                         Game.M.hexMap[loc.x, 
                                                        loc.y].yPosition,-35f );
        startTime = Time.time;
    }

    void Update()
    {
        // Once we finish, "then destroy" our unit container so that we can keep popping out new units to display.
        if (Time.time - duration> startTime) {
            // The map is shown again as each icon ends, even when more icons are still queued;
            // the next icon is shown when this one ends.
            GameMenu.MapOn();
            if (location.Count > 0) {
                Instantiate(iconPopup, iconPopup.position, Quaternion.identity);
            }
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// The image value must be a valid index into sprite.
    /// </summary>
    public static void Set(
        int x,
        int y,
        int image)
    {
        location.Enqueue(Hex.ConvertMapXY(x,y));
        icon.Enqueue(image);
    }
}
