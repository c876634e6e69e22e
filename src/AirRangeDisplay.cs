/*
 * Draws a ring showing a hex's air range on the map, and cycles a shared display mode between off,
 * air superiority and bombers. Set must store the hex before an instance is created, because Awake
 * reads it to place and scale the ring. Each instance remembers the mode it was created under and
 * destroys itself once Next or Off changes that mode.
 */
using UnityEngine; 

public class AirRangeDisplay : MonoBehaviour {

    // Local constants to define what AirRange Icon we will display.
    const int off = 0;
    const int airSuperiority = 1;
    const int bombers = 2;
    
    /// <summary>
    /// Shared by all instances; Next steps it through 0, 1 and 2 and then back to 0.
    /// </summary>
    static int mode = off;
    int showWhich;

    static int X;
    static int Y;
    
    private LineRenderer line;
    private int segments = 40;
    private float xradius = 5;
    private float yradius = 5;

    void Awake () {
        showWhich = mode;
        line = gameObject.GetComponent<LineRenderer>();
        line.positionCount = segments + 1;
        line.useWorldSpace = false;
        CreatePoints();
        transform.position = new Vector3(Game.M.hexMap[AirRangeDisplay.X, 
                                                        AirRangeDisplay.Y].xPosition,
                                         Game.M.hexMap[AirRangeDisplay.X, 
                                                        AirRangeDisplay.Y].yPosition,
                                         -13.0f);
        // The ring is built with radius 5, so a range of 29 gives a scale of 5 and a drawn radius
        // of 25 map units.
        float x = Game.M.map[AirRangeDisplay.X,AirRangeDisplay.Y].air.range / 5.8f;
        Vector3 v = new Vector3(x, x, 1);        
        transform.localScale = v;
    }

    void Update () {
        if (mode != showWhich) {
            Destroy(gameObject);
        }
    }
    
    void CreatePoints () {
        float x;
        float y;                                        //z will always be zero on this object.

        float angle = 20f;

        // Draws 41 points at 9 degree steps starting from 20 degrees; the last point lands on 380
        // degrees, the same spot as the first, which closes the ring.
        for (int i = 0; i < (segments + 1); i++)
        {
            x = Mathf.Sin (Mathf.Deg2Rad * angle) * xradius;
            y = Mathf.Cos (Mathf.Deg2Rad * angle) * yradius;

            line.SetPosition (i,new Vector3(x,y,0) );

            angle += (360f / segments);
        }
    }

    public static void Set(int x, int y){
               X = x;
               Y = y;
           }
           
           public static void Next()
           {
               mode += 1;
               if (mode > bombers) {
                   mode = off;
               }
           }
           
           public static void Off() {
               mode = off;
           }
           
           public static bool IsAirSuperiorityOn(){
               return mode == airSuperiority;
           }
           
           public static bool IsBombersOn(){
               return mode == bombers;
           }

           public static bool IsOn()
           {
               return (mode > off);
           }

}
