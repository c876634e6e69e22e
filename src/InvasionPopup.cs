/*
 * Puts an invasion marker on each hex queued through Set, one instance per hex. Each instance
 * takes its hex in Awake and immediately creates the next instance while hexes remain, so one
 * creation places every queued marker. Each marker is removed once SpecialOperations.Invade
 * becomes false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InvasionPopup : MonoBehaviour {
    
    private static Queue<Hex.MapXY>     location = new Queue<Hex.MapXY>();
    private static Hex.MapXY            loc = Hex.Null;
    public  Transform                   loadNextDisembark;
    private float                       duration;

    public static bool ItemsInQueue {
        get {
            return (location.Count > 0);
        }
    }

    void Awake()
    {
        // An empty queue ends the chain: the object created for it destroys itself before reading
        // a location.
        if (location.Count == 0) {
            Destroy(transform.gameObject);
            return;
        }

        if (Game.IsAITurn()) {
            duration = Options.DisplayAttackTimeAI;
        }
        else {
            duration = Options.DisplayAttackTime;
        }

        loc = location.Dequeue();
        transform.position = new Vector3(Game.M.hexMap[loc.x, 
                                                        loc.y].xPosition,
                                         Game.M.hexMap[loc.x, 
                                                        loc.y].yPosition,
        transform.position.z);
        if (ItemsInQueue) {
            Instantiate(loadNextDisembark, loadNextDisembark.position, Quaternion.identity);
        }
    }

    void Update()
    {
        // During automated units moves, this piece doesn't get turned off when the game moves on.
        // So added this check at SpecialOperations.Invade so that it gets properly killed off.
        if (!SpecialOperations.Invade) {
            Destroy(transform.gameObject);
        }
    }

    public static void Set(
        int x,
        int y)
    {
        location.Enqueue(Hex.ConvertMapXY(x,y));
    }
}
