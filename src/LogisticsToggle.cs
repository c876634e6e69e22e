/*
 * Keeps this object's renderer in step with the logistics-map flag for the current move-order
 * turn, polling each physics step and writing the renderer only when the flag changes.
 */
using UnityEngine;

public class LogisticsToggle : MonoBehaviour
{
    /// <summary>
    /// Holds the opposite of the last applied flag, so each FixedUpdate branch fires once per
    /// change.
    /// </summary>
    bool logisticsToggle = false;
    Renderer rend;

    void Start()
    {
        logisticsToggle = !Game.M.toggleLogisticsMap[Game.M.moveOrderTurn];
        rend = GetComponent<Renderer>();
        
        if (!Game.M.toggleLogisticsMap[Game.M.moveOrderTurn]) rend.enabled = false;
    }

    void FixedUpdate()
    {
        if (Game.M.toggleLogisticsMap[Game.M.moveOrderTurn] && logisticsToggle)
        {
            rend.enabled = true;
            logisticsToggle = !logisticsToggle;
        }
        if (!Game.M.toggleLogisticsMap[Game.M.moveOrderTurn] && !logisticsToggle)
        {
            rend.enabled = false;
            logisticsToggle = !logisticsToggle;
        }
    }
}
