/*
 * Places this object over a hex map tile, picked by a mouse click in the editor while OnOff is
 * true or given through Set. The tile indices are static, so X and Y expose the last pick to other
 * code.
 */
using UnityEngine;

public class EditorCursor : MonoBehaviour {

    public static bool OnOff = true;

    static int xPos;
    static int yPos;
    static bool move;

    void Start () {
        // Snaps to the tile under the mouse without changing X and Y.
        transform.position = new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition, Game.M.hexMap[Mouse.X, Mouse.Y].yPosition, -5);
    }
	
	void Update () {
        if (Input.GetMouseButtonUp(0) && Mouse.WithinBorderEditor() && OnOff)
        {
            xPos = Mouse.X;
            yPos = Mouse.Y;
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, -5);
            move = false;
        }
        // Set only stores the tile, so the move happens here on the next Update.
        if (move)
        {
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, -5);
            move = false;
        }
	}

    public static int X
    {
        get
        {
            return xPos;
        }
    }

    public static int Y
    {
        get
        {
            return yPos;
        }
    }

    public static void On()
    {
        OnOff = true;
    }

    public static void Off()
    {
        OnOff = false;
    }

    public static void Set(int x, int y)
    {
        xPos = x;
        yPos = y;
        move = true;
    }

}
