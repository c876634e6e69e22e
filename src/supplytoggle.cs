/*
 * Keeps this object's renderer in step with the supply-map flag for the current move-order turn,
 * writing it only on a flag change; the flag is seeded in Awake and the renderer cached in Start.
 */
using UnityEngine;

public class SupplyToggle : MonoBehaviour
{
    bool supplyToggle;
    Renderer rend;

    void Awake()
    {
        this.supplyToggle = !Game.M.toggleSupplyMap[Game.M.moveOrderTurn];
    }

    void Start()
    {
        rend = GetComponent<Renderer>();
        if (!Game.M.toggleSupplyMap[Game.M.moveOrderTurn]) rend.enabled = false;
    }

    void FixedUpdate()
    {
        if (Game.M.toggleSupplyMap[Game.M.moveOrderTurn] && this.supplyToggle)
        {
            rend.enabled = true;
            this.supplyToggle = !this.supplyToggle;
        }
        if (!Game.M.toggleSupplyMap[Game.M.moveOrderTurn] && !this.supplyToggle)
        {
            rend.enabled = false;
            this.supplyToggle = !this.supplyToggle;
        }
    }
}
