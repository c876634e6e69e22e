using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows one queued damage popup at a time. Each instance takes the head of the queues and creates
/// the next instance while entries remain.
/// </summary>
public class DamagePopup : MonoBehaviour {
    
    public const int AirToNavalDamage = 0;
    public const int NavalDamage = 1;
    public const int LandDDamage = 2;
    public const int LandADamage = 3;
    public const int AirDamage = 4;
    public const int StratDamage = 5;
    public const int Paradrop = 6;
    public const int BombDamage = 7;
    public const int EscortIntercept = 8;
    public const int BomberSupport = 9;
    public const int DeadGeneral = 10;

    public Sprite[]     sprite;
    
    private SpriteRenderer spriteRenderer;
    
    /// <summary>
    /// These three queues are filled together by Set and must stay the same length.
    /// </summary>
    private static Queue<Hex.MapXY>   location = new Queue<Hex.MapXY>();
    
    private static Queue<int>         damageImage = new Queue<int>();
    private static Queue<string>      damageText = new Queue<string>();
    
    private float           duration;
    private float           startTime;
    private TextMesh        scrollText;
    public Transform        DamagePrefab;
    private Hex.MapXY       loc;

    // In some situations we will have multiple explosion pops on same map square position.
    // Detect this and adjust height slightly, that way later hits look like they come on top of others.
    static List<Hex.MapXY>  isPopupAlreadyOnMap = new List<Hex.MapXY>();

    public static bool ItemsInQueue {
        get {
            return (location.Count > 0);
        }
    }

    void Awake()
    {
        try {

            // No squares to explode on, then just kill this Damage Popup.
            if (location.Count == 0) {
                Destroy(transform.gameObject);
                return;
            }

            // Hide map while these popups are shown - Player should not see their damage sitrep.
            GameMenu.ShowBattleDamage = true;
            GameMenu.MapOff();

            if (Game.IsAITurn()) {
                duration = Options.DisplayAttackTimeAI;
            }
            else {
                duration = Options.DisplayAttackTime;
            }
            
            int i = damageImage.Dequeue();
            
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            scrollText = transform.GetComponent<TextMesh>();
            scrollText.text = damageText.Dequeue();     // gets the text.
            spriteRenderer.sprite = sprite[i];
            loc = location.Dequeue();

            // Each earlier popup on the same hex moves this one one unit nearer the camera in z,
            // so the new popup is drawn on top.
            int counter = 0;    // default is zero - height adjustment for multiple popups in same location.
            foreach (Hex.MapXY m in isPopupAlreadyOnMap) {
                if ((m.x == loc.x) && (m.y == loc.y)){
                    counter++;      // 1 means first hight adjust, 2 means second etc.
                }
            }
            isPopupAlreadyOnMap.Add(loc);

            transform.position = new Vector3(Game.M.hexMap[loc.x, 
                                                        loc.y].xPosition,
                                         Game.M.hexMap[loc.x, 
                                                        loc.y].yPosition + 0.3f,
                                         transform.position.z - counter);

            // Land attack, air, escort, bomber support and dead general images play no sound.
            switch (i) {
                case AirToNavalDamage: {
                    SoundManager.NoRepeat.PlayCVorAirToNavalCombat();
                    break;
                }
                case NavalDamage: {
                    SoundManager.NoRepeat.PlayNavalSurfaceCombat();
                    break;
                }
                case LandDDamage: {
                    SoundManager.NoRepeat.PlayLandCombat();
                    break;
                }
                case StratDamage: {
                    SoundManager.NoRepeat.PlayStratBomb();
                    break;
                }
                case Paradrop: {
                    SoundManager.NoRepeat.PlayParadrop();
                    break;
                }
                // No sound for Air to Air because each combat exchange has individual air combat
                // sound when the planes hit. Then when contact is broken, we see Bomb explode.
                case BombDamage: {     
                    SoundManager.NoRepeat.PlayBombingCombat();
                    break;
                }

            }

            startTime = Time.time;

            // The next popup is created now, so the popups overlap in time instead of waiting for
            // this one to finish.
            if (location.Count > 0) {
                Instantiate(DamagePrefab, DamagePrefab.position, Quaternion.identity);
            }
        }
        catch {
            location.Clear();
            damageImage.Clear();
            damageText.Clear();
            GameMenu.MapOn();
        }
    }

    void Update()
    {
        // Once we finish, "then destroy" our unit container so that we can keep popping out new units to display.
        if (Time.time - duration> startTime) {

            // Don't turn Map back on until all popups are complete.
            if ((location.Count == 0) && !Game.WatchMode) {
                GameMenu.MapOn();
            }
            
            GameMenu.ShowBattleDamage = false;
            
            // Look to see if we have a popup at that location and remove if last one the spot.
            for (int i = isPopupAlreadyOnMap.Count - 1; i > -1; i--) {
                if ((isPopupAlreadyOnMap[i].x == loc.x)) {
                    if ((isPopupAlreadyOnMap[i].y == loc.y)) {
                        isPopupAlreadyOnMap.RemoveAt(i);
                        break;
                    }
                }
            }
            
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// The image value selects the sprite and the sound; it must be a valid index into sprite.
    /// </summary>
    public static void Set(
        int x,
        int y,
        int image,
        string text)
    {
        location.Enqueue(Hex.ConvertMapXY(x,y));
        damageImage.Enqueue(image);
        damageText.Enqueue(text);
    }
}
