/*
 * Redraws a movement path line whenever SetPath or ClearPath raises the shared redraw flag. The
 * next Update rebuilds the points from the stored hexes, at the object's own depth.
 */
using UnityEngine; 
using System.Collections.Generic;

public class MovePathLine : MonoBehaviour {

    private static List<Hex.MapXY> drawPath = new List<Hex.MapXY>();
    private static bool redraw = false;

    public List<Vector3> XYLoc = new List<Vector3>();
    
    // Use this for initialization
    void Start () {
        // This fudged this initial move to get the texture to lay nicer over the Map.
        transform.Translate(new Vector3(0.0f,0.0f,0.0f));
    }

    void Update () {
        if (redraw) {
            LineRenderer line = GetComponent<LineRenderer>();
        	// The flag is static, so the first instance to run Update takes the change. After
        	// ClearPath the line has zero points and shows nothing.
        	redraw = false;
            XYLoc.Clear();
        	
            line.positionCount = drawPath.Count;
            foreach (Hex.MapXY m in drawPath) {
                XYLoc.Add(new Vector3(Game.M.hexMap[m.x, m.y].xPosition, 
                                      Game.M.hexMap[m.x, m.y].yPosition, transform.position.z));
             }
        	
            line.SetPositions(XYLoc.ToArray());
        }
    }

    public static void SetPath(List<Hex.MapXY> path) {
        drawPath = new List<Hex.MapXY>(path);
        redraw = true;
    }
    
    public static void ClearPath() {
        drawPath.Clear();
        redraw = true;
    }

}
