using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Draws a line between two hexes with the GameObject's line renderer and destroys the GameObject after the attack display time.
/// </summary>
public class InterdictionLine : MonoBehaviour
{

    /// <summary>
    /// Static buffer shared between SetPath and the next Awake; SetPath must be called exactly once
    /// before the line object is instantiated, since Awake reads and then clears it.
    /// </summary>
    static List<Hex.MapXY> drawPath = new List<Hex.MapXY>();

    private float startTime;
    private List<Vector3> XYLoc = new List<Vector3>();


    public InterdictionLine()
    {
    }

    /// <summary>
    /// On awake
    /// </summary>
    void Awake()
    {
        this.startTime = Time.time;
        LineRenderer line = base.GetComponent<LineRenderer>();

        foreach (Hex.MapXY xy in drawPath)
        {
            XYLoc.Add(new Vector3(Game.M.hexMap[xy.x, xy.y].xPosition, Game.M.hexMap[xy.x, xy.y].yPosition, transform.position.z));
        }

        transform.Translate(new Vector3(0, 0, 0));

        // Only the first two points are drawn, so extra SetPath calls before Awake are ignored but
        // still cleared.
        line.positionCount = 2;      
        line.SetPositions(XYLoc.ToArray());
        // Cleared here so the next line does not reuse this path.
        drawPath.Clear();
    }

    /// <summary>
    /// Update.
    /// </summary>
    void Update()
    {
        // The object lives for Options.DisplayAttackTime seconds from Awake, e.g. started at 10
        // with 2 gives removal after 12.
        if (Time.time - Options.DisplayAttackTime > this.startTime)
        {
            Destroy(transform.gameObject);
        }
    }
    
    /// <summary>
    /// Sets the path.
    /// </summary>
    /// <param name="start">Hex the line starts at.</param>
    /// <param name="end">Hex the line ends at.</param>
	public static void SetPath(Hex.MapXY start, Hex.MapXY end)
    {
        drawPath.Add(start);
        drawPath.Add(end);
    }
}
