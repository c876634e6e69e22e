/*
 * Turns the current replay entries into map markers once and then removes its own object. An entry
 * with a valid end hex gets a move marker along its path. An entry without one gets an attack
 * marker, at most one per start hex. Both markers are positioned through ReplayMove or
 * ReplayAttack before they are instantiated.
 */
using UnityEngine;

public class ReplayManager : MonoBehaviour
{
    public Transform moveItem;
    public Transform attackItem;
    bool[,] alreadyHasIcon;

    void Start() //Use this for initialization
    {
        // Sized to the map so any start hex can be marked, and fresh on each creation of this
        // manager.
        alreadyHasIcon = new bool[Game.M.mapWidth, Game.M.mapHeight];
        for (int n = 0; n < Game.M.replay.CountCurrent; n++)
        {
            Hex.MapXY start = Game.M.replay.GetStart(n);
            Hex.MapXY end = Game.M.replay.GetEnd(n);
            if (Hex.IsValidMapXY(end))
            {
                ReplayMove.SetPath(start, end);
                Instantiate(moveItem, new Vector3(0, 0, moveItem.position.z), Quaternion.identity);
            }
            else if (!alreadyHasIcon[start.x, start.y])
            {
                ReplayAttack.SetPath(start);
                Instantiate(attackItem, new Vector3(0, 0, attackItem.position.z), Quaternion.identity);
                // A second attack from the same hex is skipped, so its icons do not stack.
                alreadyHasIcon[start.x, start.y] = true;
            }
        }
        Destroy(gameObject);
    }
} // End of Class ReplayManager
