using UnityEngine;

public class ReplayAttack : MonoBehaviour
{
    static Hex.MapXY mapXY = Hex.Null;

    int currentTurn;

    Renderer rend;

    // Use this for initialization
    void Awake()
    {
        // SetPath must run before instantiating, because Awake places the marker on the shared
        // static cell immediately.
        transform.position = new Vector3(Game.M.hexMap[mapXY.x, mapXY.y].xPosition, Game.M.hexMap[mapXY.x, mapXY.y].yPosition, transform.position.z);
        // Remembered so FixedUpdate destroys the marker once the turn changes.
        currentTurn = Game.M.moveOrderTurn;
    }

    // Use this for initialization
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void FixedUpdate()
    {
        //hide border when it is not the teams turn
        rend.enabled = Game.M.toggleBorderMap[Game.M.moveOrderTurn];

        //if the game turn changes destroy the object
        if (currentTurn != Game.M.moveOrderTurn)
        {
            Destroy(gameObject);
        }
    }

    public static void SetPath(Hex.MapXY xy)
    {
        mapXY = xy;
    }
}
