/*
 * Draws one replayed move between two hexes as a textured line, which lasts until the move turn
 * changes. SetPath appends the two end hexes to a shared list, which Awake reads and then clears,
 * so SetPath should be called once before each creation. The g field of the first end picks the
 * kind: 2 is naval and 6 is intercept, and both are rerouted over sea by Hex.AStarSeaMovement. A g
 * of 4 is a retreat drawn straight, and any other value keeps the default texture and a straight
 * line.
 */
using UnityEngine; 
using System.Collections.Generic;

public class ReplayMove : MonoBehaviour {

    private static List<Hex.MapXY> drawPath = new List<Hex.MapXY>();
    private int currentTurn; // keep track of AI Turn so that view disappears just for AI.
    
    //flag to determine whether or not this view is for Naval Replays.
    private bool IsNavalMove {
        // Awake needs at least one entry in the list, because this indexes the first element.
        get {return (drawPath[0].g == 2);
	    } 
    } 

    private bool IsRetreat {
        get {return (drawPath[0].g == 4);
	    } 
    } 
    
    private bool IsIntercept {
        get {return (drawPath[0].g == 6); 
	    } 
    } 
    
    private List<Vector3> XYLoc = new List<Vector3>();
    public  Texture2D    navalImage;
    public  Texture2D    retreatImage;
    public  Texture2D    interceptImage;
    private Renderer     rend;

    public static void SetPath(Hex.MapXY a, Hex.MapXY b) {
        drawPath.Add(a);
        drawPath.Add(b);     // gets identified in IsNavalMove as drawPath[0].g == 2.
    }

    void Awake () {
        LineRenderer line = GetComponent<LineRenderer>();
        if (IsRetreat) {
            line.GetComponent<Renderer>().material.mainTexture = retreatImage;
        }
        if (IsNavalMove) {
            line.GetComponent<Renderer>().material.mainTexture = navalImage;
            // Replaces the two end hexes with the full sea route between them, passing the second
            // end's g through to the route search.
            drawPath = Hex.AStarSeaMovement(drawPath[0].x, 
                                            drawPath[0].y, 
                                            drawPath[1].x, 
                                            drawPath[1].y, 
                                            drawPath[1].g);
        }
        if (IsIntercept) {
            line.GetComponent<Renderer>().material.mainTexture = interceptImage;
            drawPath = Hex.AStarSeaMovement(drawPath[0].x, 
                                            drawPath[0].y, 
                                            drawPath[1].x, 
                                            drawPath[1].y, 
                                            drawPath[1].g);
        }

        foreach (Hex.MapXY m in drawPath) {
            XYLoc.Add(new Vector3(Game.M.hexMap[m.x, m.y].xPosition, 
                                  Game.M.hexMap[m.x, m.y].yPosition, transform.position.z));
        }
        
        rend = GetComponent<Renderer>();
        
        transform.Translate(new Vector3(0.0f,0.0f,0.0f));

        line.positionCount = drawPath.Count;
        line.SetPositions(XYLoc.ToArray());
        // Clearing the list here lets the next SetPath start from empty.
        drawPath.Clear();
        
        currentTurn = Game.M.moveOrderTurn;
    }

    void FixedUpdate () {
        // this handles the ctrl M shortcut key when the view is up for displayed.
        rend.enabled = (Game.M.toggleBorderMap[Game.M.moveOrderTurn]); 
        if (currentTurn != Game.M.moveOrderTurn) {
            Destroy(gameObject);
        }
    }
}
