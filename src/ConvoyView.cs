/*
 * Shows a convoy route as a textured line across the hexes passed to SetPath. SetPath must run
 * before the prefab is created, because Awake reads the stored path only once. Side 1 gets the
 * axis texture, side 2 the allied one, and any other value destroys the object. The static Active
 * flag reports whether a route is shown, and Update removes the line when the move turn changes or
 * the convoy toggle is switched off.
 */
using UnityEngine; 
using System.Collections.Generic;

public class ConvoyView : MonoBehaviour {

    private static List<Hex.MapXY> drawPath = new List<Hex.MapXY>();
    private static int drawSide = 0;
    public static bool Active = false;
    public  Texture2D    axisConvoy;
    public  Texture2D    alliedConvoy;
    private int currentTurn; // keep track of AI Turn so that view disappears just for AI.
    private List<Vector3> XYLoc = new List<Vector3>();
    
    // Use this for initialization
    void Awake () {
        LineRenderer line = GetComponent<LineRenderer>();
        if (drawSide == 2) {
            Active = true;
            line.GetComponent<Renderer>().material.mainTexture = alliedConvoy;
            foreach (Hex.MapXY m in drawPath) {
                // Hexes for which IsInvisibleLogistics is true get z 20 instead of -12, which puts
                // those points at a different depth from the rest of the route.
                int z = -12;
                if (Game.M.map[m.x,m.y].IsInvisibleLogistics()) {
                    z = 20;
                }
                XYLoc.Add(new Vector3(Game.M.hexMap[m.x, m.y].xPosition, 
                                      Game.M.hexMap[m.x, m.y].yPosition, z));
            }
        }
        else {
            if (drawSide == 1) {
                Active = true;
                line.GetComponent<Renderer>().material.mainTexture = axisConvoy;
                foreach (Hex.MapXY m in drawPath) {
                    int z = -12;
                    if (Game.M.map[m.x, m.y].IsInvisibleLogistics()) {
                        z = 20;
                    }
                    XYLoc.Add(new Vector3(Game.M.hexMap[m.x, m.y].xPosition,
                                          Game.M.hexMap[m.x, m.y].yPosition, z));
                }
            }
            else {
                Destroy(gameObject);
            }
        }
        
        // This fudged this initial move to get the texture to lay nicer over the Map.
        transform.Translate(new Vector3(0.0f,0.0f,0.0f));

        line.positionCount = drawPath.Count;
        line.SetPositions(XYLoc.ToArray());

        currentTurn = Game.M.moveOrderTurn;
    }

    void Update () {
        if ((currentTurn != Game.M.moveOrderTurn) || !GameMenu.ShowConvoyToggle) {
            Destroy(gameObject);
            Active = false;
        }
    }

    public static void SetPath(List<Hex.MapXY> path, int side) {
        // Copies the list, so later changes the caller makes to its own list do not alter the
        // drawn route.
        drawPath = new List<Hex.MapXY>(path);
        drawSide = side;
    }

}
