/*
 * Shows a hex's anti-aircraft level as an icon that follows the current map value. Set must be
 * called before the icon is created, because Awake copies the stored coordinates. FixedUpdate then
 * picks the sprite from the current level, and removes the icon when the level reaches zero or the
 * lookup throws.
 */
using UnityEngine;

public class MapIconAA : MonoBehaviour {
    
    int x;
    int y;
    public static bool ToggleFlak;

    SpriteRenderer spriteRenderer;
    public Sprite[] AAImage;

    static int startX = -1;
    static int startY = -1;

    void Awake()
    {
        x = startX;
        y = startY;

        transform.position = new Vector3(Game.M.hexMap[x, 
                                                        y].xPosition,
                                         Game.M.hexMap[x, 
                                                        y].yPosition,-11f );
        
        if (ImageManager.AACheck) {
            AAImage[0] = ImageManager.AA;
        }

        if (ImageManager.AACheckM) {
            AAImage[1] = ImageManager.AAM;
        }

        if (ImageManager.AACheckH) {
            AAImage[2] = ImageManager.AAH;
        }

        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void FixedUpdate()
    {
        try {
            if (Game.M.map[x,y].aa == 0) {
               Destroy(gameObject);
            }
            // Each sprite covers three levels: 1 to 2 use slot 0, 3 to 5 use slot 1, and 6 to 8
            // use slot 2.
            spriteRenderer.sprite = AAImage[Game.M.map[x,y].aa / 3];
        }
        catch {
            Destroy(gameObject);    // Probably we realign so that all hex locations dont have 3D reflection.
        }
    }

    public static void Set(int x,int y) {
        startX = x;
        startY = y;
    }

}
