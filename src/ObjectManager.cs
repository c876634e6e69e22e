/*
 * Spawns the scene objects for the map: unit markers, map labels, contested-hex and AA icons,
 * popups, and the AI, replay and end-game objects. The static Instantiate* methods need no
 * instance, and none of them creates anything. They set a flag, store coordinates in static
 * fields, or queue data in another class. On the next frame, Update sees performObjectFunction and
 * runs the matching Create* method for each set flag. That method clears its flags and
 * instantiates the prefab. Callers that queue data elsewhere must do so before asking for the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    /// <summary>
    /// Master gate tested by Update. Each Create* method clears it, but Update has already passed
    /// the test by then, so every other flag set for that frame is still handled in the same pass.
    /// </summary>
    static bool performObjectFunction = false;
    static bool createMapObjects = false;
    static bool createReplayManager = false;
    static bool createAI = false;                       //	This is for the computer AI turns.
    static bool createUnitObject = false;
    static bool createEndGame = false;
    static bool createDamagePopup = false;
    static bool createInvasionPopup = false;
    static bool createDisembarkPopup = false;
    static bool createIcon = false;
    static bool createAA = false;
    /// <summary>
    /// Checked by Update before and apart from performObjectFunction, so a label rebuild runs even
    /// when no other request is pending.
    /// </summary>
    static bool resetMapLabels = false;
    static bool contestedHex = false;
    static bool interdictionLine = false;
    static bool createCombatLogPopup = false;

    /// <summary>
    /// Shared by InstantiateEndGame, InstantiateContestedHex and InstantiateCombatLogPopup. If two
    /// of these are called before the next Update, both objects use the later call's coordinates.
    /// </summary>
    static int xPos = 0;
    static int yPos = 0;

    public Transform replayManager;
    public Transform aiManager;
    public Transform landUnitPrefab;
    public Transform airUnitPrefab;
    public Transform navalUnitPrefab;
    public Transform DamagePopupPrefab;
    public Transform InvasionPopupPrefab;
    public Transform DisembarkPopupPrefab;
    public Transform iconPrefab;
    public Transform endGame;
    public Transform mapIconAAPrefab;
    public Transform contestedHexPrefab;
    public Transform interdictionLinePrefab;
    public Transform combatLogPrefab;
    public Transform[] mapLabelObject;
    static Queue<Hex.MapXY> UnitXYAndBranch = new Queue<Hex.MapXY>();   //	Just queue it the order that it needs to happen so correct Z order is preserved.
    /// <summary>
    /// CreateUnitObject takes one flag from here for each naval entry it takes from
    /// UnitXYAndBranch. The two queues stay paired only while naval entries are added through
    /// InstantiateNavalUnit.
    /// </summary>
    static Queue<bool> NavalCopyFlags = new Queue<bool>();   //	One entry per queued naval spawn, in the same order.

    /// <summary>
    /// Set just before each Instantiate call, so the values reflect the most recent spawn of each
    /// kind. The order "assign, then Instantiate" must be kept.
    /// </summary>
    public static Hex.MapXY UnitXY;
    public static Hex.MapXY LandXY;
    public static Hex.MapXY AirXY;
    public static Hex.MapXY NavalXY;
    /// <summary>
    /// Start sets it to true for a loaded game and false for a new one. ClearNaval sets it back to
    /// false. CreateUnitObject replaces it with the queued flag for each naval spawn.
    /// </summary>
    public static bool KeepCurrentStatusOrResetFlags = false;

    public static void ClearLand()
    {
        LandXY = Hex.Null;
    }

    public static void ClearAir()
    {
        AirXY = Hex.Null;
    }

    public static void ClearNaval()
    {
        NavalXY = Hex.Null;
        KeepCurrentStatusOrResetFlags = false;
    }

    public static void CreateMapLabels()
    {
        resetMapLabels = true;
    }

    void Start() //Use this for initialization
    {
        // Must be set before InstantiateObjects so the naval markers built at startup see whether
        // the game was loaded.
        KeepCurrentStatusOrResetFlags = !GameCycle.NewGame;
        InstantiateObjects();
    }

    void Update()
    {
        if (resetMapLabels)
        {
            resetMapLabels = false;
            ResetAllMapLabels();
        }

        if (performObjectFunction)
        {
            if (createMapObjects)
                InstantiateObjects();

            if (createReplayManager)
                CreateReplayManager();

            if (createUnitObject)
                CreateUnitObject();

            if (createEndGame)
                CreateEndGameObject();

            if (createDamagePopup)
                CreateDamagePopup();

            if (createInvasionPopup)
                CreateInvasionPopup();

            if (createDisembarkPopup)
                CreateDisembarkPopup();

            if (createIcon)
                CreateIcon();

            if (createAI)
                CreateAIManager();

            if (createAA)
                CreateAA();

            if (contestedHex)
                CreateContestedHex();

            if (interdictionLine)
                CreateInterdictionLine();

            if (createCombatLogPopup)
                CreateCombatLogPopup();
        }
    }

    /// <summary>
    /// Walks every hex of Game.M.map column by column. For each hex it places a land, naval or air
    /// marker where units exist, a label where one is active, and a contested marker in game mode.
    /// It also creates one AA icon object per hex, whether or not the hex holds anything.
    /// </summary>
    void InstantiateObjects()
    {
        performObjectFunction = false;
        createMapObjects = false;
        for (int x = 0; x < Game.M.map.GetLength(0); x++)
        {
            for (int y = 0; y < Game.M.map.GetLength(1); y++)
            {
                // Each marker's z comes from its own prefab, so unit kinds keep their draw order
                // while x and y come from the hex.
                if (Game.M.map[x, y].HasLand)
                {
                    LandXY = Hex.ConvertMapXY(x, y);
                    Instantiate(landUnitPrefab, new Vector3(Game.M.hexMap[x, y].xPosition, Game.M.hexMap[x, y].yPosition, landUnitPrefab.position.z), Quaternion.identity);
                }
                if (Game.M.map[x, y].naval.Count > 0)
                {
                    // Reset for each naval hex because CreateUnitObject may have left it set from
                    // the last queued naval spawn.
                    KeepCurrentStatusOrResetFlags = !GameCycle.NewGame;
                    NavalXY = Hex.ConvertMapXY(x, y);
                    Instantiate(navalUnitPrefab, new Vector3(Game.M.hexMap[x, y].xPosition, Game.M.hexMap[x, y].yPosition, navalUnitPrefab.position.z), Quaternion.identity);
                }
                if (Game.M.map[x, y].HasAir)
                {
                    AirXY = Hex.ConvertMapXY(x, y);
                    Instantiate(airUnitPrefab, new Vector3(Game.M.hexMap[x, y].xPosition, Game.M.hexMap[x, y].yPosition, airUnitPrefab.position.z), Quaternion.identity);
                }
                // In game mode, TextID 0 means the label is on but gets no prefab. Any other
                // TextID indexes mapLabelObject one lower: TextID 3 picks mapLabelObject[2].
                if (Game.IsGameMode && Game.M.map[x, y].mapLabel.IsOn()) // Game Mode
                {
                    MapLabelObj.Set(x, y);
                    if (Game.M.map[x, y].mapLabel.TextID > 0)
                    {
                        Instantiate(mapLabelObject[Game.M.map[x, y].mapLabel.TextID - 1], new Vector3(Game.M.hexMap[x, y].xPosition, Game.M.hexMap[x, y].yPosition, mapLabelObject[Game.M.map[x, y].mapLabel.TextID - 1].position.z), Quaternion.identity);
                    }
                }
                // Edit mode indexes mapLabelObject by TextID itself, with no subtraction, and it
                // tests for label text rather than IsOn(). TextID 3 here picks mapLabelObject[3].
                if (!Game.IsGameMode && Game.M.map[x, y].mapLabel.text.Length > 0) // Edit Mode
                {
                    MapLabelObjEditor.Set(x, y);
                    Instantiate(mapLabelObject[Game.M.map[x, y].mapLabel.TextID], new Vector3(Game.M.hexMap[x, y].xPosition, Game.M.hexMap[x, y].yPosition, mapLabelObject[Game.M.map[x, y].mapLabel.TextID].position.z), Quaternion.identity);
                }
                if (Game.IsGameMode && Game.M.map[x, y].IsContested())
                    Instantiate(contestedHexPrefab, new Vector3(Game.M.hexMap[x, y].xPosition, Game.M.hexMap[x, y].yPosition, contestedHexPrefab.position.z), Quaternion.identity);

                //	Set up map icon list for animation.
                MapIconAA.Set(x, y);
                // MapIconAA.Set(x, y) runs right before each Instantiate. Each icon is spawned at
                // this manager's position, not at the hex.
                Instantiate(mapIconAAPrefab, transform.position, Quaternion.identity);
            }
        }
    } // End of InstantiateObjects

    /// <summary>
    /// Runs from Update after CreateMapLabels. It places a label prefab for every hex whose label
    /// is on, using the game-mode index (TextID − 1) and skipping TextID 0.
    /// </summary>
    public void ResetAllMapLabels()
    {
        for (int x = 0; x < Game.M.map.GetLength(0); x++)
        {
            for (int y = 0; y < Game.M.map.GetLength(1); y++)
            {
                if (Game.M.map[x, y].mapLabel.IsOn())
                {
                    MapLabelObjEditor.Set(x, y);
                    if (Game.M.map[x, y].mapLabel.TextID > 0)
                        Instantiate(mapLabelObject[Game.M.map[x, y].mapLabel.TextID - 1], new Vector3(Game.M.hexMap[x, y].xPosition, Game.M.hexMap[x, y].yPosition, mapLabelObject[Game.M.map[x, y].mapLabel.TextID - 1].position.z), Quaternion.identity);
                }
            }
        }
    } // End of ResetAllMapLabels

    public static void SetDamagePopup(int x, int y, int image, string textToFloat)
    {
        DamagePopup.Set(x, y, image, textToFloat);
    }

    public static void SetDamagePopup(int x, int y, int image)
    {
        // Same as the four-argument overload, with empty float text.
        DamagePopup.Set(x, y, image, string.Empty);
    }

    public static void SetInvasionPopup(int x, int y)
    {
        InvasionPopup.Set(x, y);
    }

    public static void SetDisembarkPopup(int x, int y) 
    {
        DisembarkPopup.Set(x, y);
    }

    //	Need to wait until next update to show.
    public static void InstantiateMapObjects()
    {
        performObjectFunction = true;
        createMapObjects = true;
    }

    public static void InstantiateReplayManager()
    {
        performObjectFunction = true;
        createReplayManager = true;
    }

    public static void InstantiateLandUnit(int x, int y)
    {
        performObjectFunction = true;
        createUnitObject = true;
        // The third argument 2 is read back as UnitXY.g in CreateUnitObject and picks the land
        // prefab. Air uses 3 and naval uses 1.
        UnitXYAndBranch.Enqueue(Hex.ConvertMapXY(x, y, 2));
    }

    public static void InstantiateAirUnit(int x, int y)
    {
        performObjectFunction = true;
        createUnitObject = true;
        UnitXYAndBranch.Enqueue(Hex.ConvertMapXY(x, y, 3));
    }

    /// <summary>
    /// copyOrNew defaults to false. It becomes KeepCurrentStatusOrResetFlags while the queued naval
    /// marker is instantiated.
    /// </summary>
    public static void InstantiateNavalUnit(int x, int y, bool copyOrNew = false)
    {
        // Applies to the naval marker queued by this call.
        NavalCopyFlags.Enqueue(copyOrNew);
        performObjectFunction = true;
        createUnitObject = true;
        UnitXYAndBranch.Enqueue(Hex.ConvertMapXY(x, y, 1));
    }

    /// <summary>
    /// Does nothing unless DamagePopup already holds queued items, so SetDamagePopup must be called
    /// first. Calling this with an empty queue spawns nothing.
    /// </summary>
    public static void InstantiateDamagePopup()
    {
        if (!DamagePopup.ItemsInQueue)
            return;

        performObjectFunction = true;
        createDamagePopup = true;
    }

    /// <summary>
    /// Needs SetInvasionPopup first; with nothing queued the request is dropped.
    /// </summary>
    public static void InstantiateInvasionPopup()
    {
        if (!InvasionPopup.ItemsInQueue)
            return;

        performObjectFunction = true;
        createInvasionPopup = true;
    }

    /// <summary>
    /// Needs SetDisembarkPopup first; with nothing queued the request is dropped.
    /// </summary>
    public static void InstantiateDisembarkPopup()
    {
        if (!DisembarkPopup.ItemsInQueue)
            return;

        performObjectFunction = true;
        createDisembarkPopup = true;
    }

    public static void InstantiateIconPopup(int x, int y, int image)
    {
        // Icons queue: a second call before the next Update is shown when the first one ends.
        IconPopup.Set(x, y, image);
        performObjectFunction = true;
        createIcon = true;
    }

    public static void InstantiateAA(int x, int y)
    {
        // Unlike the initial map build, the hex is handed to MapIconAA right away. Only the object
        // creation waits for Update.
        MapIconAA.Set(x, y);
        performObjectFunction = true;
        createAA = true;
    }

    public static void InstantiateAI()
    {
        performObjectFunction = true;
        createAI = true;
    }

    public static void InstantiateEndGame(int x, int y)
    {
        performObjectFunction = true;
        createEndGame = true;
        xPos = x;
        yPos = y;
    }

    public static void InstantiateContestedHex(int x, int y)
    {
        performObjectFunction = true;
        contestedHex = true;
        xPos = x;
        yPos = y;
    }

    /// <summary>
    /// The attacker is already a MapXY, while the target is converted from dx, dy. Both are handed
    /// to InterdictionLine before the prefab is created on the next frame.
    /// </summary>
    public static void InstantiateInterdictionLine(Hex.MapXY attacker, int dx, int dy)
    {
        performObjectFunction = true;
        interdictionLine = true;
        InterdictionLine.SetPath(attacker, Hex.ConvertMapXY(dx, dy));
    }

    public static void InstantiateCombatLogPopup(int x, int y)
    {
        performObjectFunction = true;
        createCombatLogPopup = true;
        xPos = x;
        yPos = y;
    }

    //--------------------------------------------------------------------------------------------

    void CreateMapObjects()
    {
        performObjectFunction = false;
        createMapObjects = false;
        InstantiateObjects();
    }

    void CreateReplayManager()
    {
        performObjectFunction = false;
        createReplayManager = false;
        Instantiate(replayManager, new Vector3(0, 0, 0), Quaternion.identity);
    }

    /// <summary>
    /// Empties the whole queue in one frame, in the order requests were made. If land and then
    /// naval are queued for the same hex, the land marker is created first. Each branch assigns
    /// LandXY, AirXY or NavalXY before its Instantiate.
    /// </summary>
    void CreateUnitObject()
    {
        performObjectFunction = false;
        createUnitObject = false;

        while (UnitXYAndBranch.Count > 0)
        {
            UnitXY = UnitXYAndBranch.Dequeue();
            if (UnitXY.g == 2)
            {
                LandXY = UnitXY;
                Instantiate(landUnitPrefab, new Vector3(Game.M.hexMap[LandXY.x, LandXY.y].xPosition, Game.M.hexMap[LandXY.x, LandXY.y].yPosition, landUnitPrefab.position.z), Quaternion.identity);
            }
            if (UnitXY.g == 3)
            {
                AirXY = UnitXY;
                Instantiate(airUnitPrefab, new Vector3(Game.M.hexMap[AirXY.x, AirXY.y].xPosition, Game.M.hexMap[AirXY.x, AirXY.y].yPosition, airUnitPrefab.position.z), Quaternion.identity);
            }
            if (UnitXY.g == 1)
            {
                NavalXY = UnitXY;
                // Each naval entry takes its own flag here. A later naval spawn in the same pass
                // therefore does not inherit the previous one's setting.
                KeepCurrentStatusOrResetFlags = NavalCopyFlags.Dequeue();
                Instantiate(navalUnitPrefab, new Vector3(Game.M.hexMap[NavalXY.x, NavalXY.y].xPosition, Game.M.hexMap[NavalXY.x, NavalXY.y].yPosition, navalUnitPrefab.position.z), Quaternion.identity);
            }
        }
    }

    void CreateEndGameObject()
    {
        performObjectFunction = false;
        createEndGame = false;
        Instantiate(endGame, new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, endGame.position.z), Quaternion.identity);
    }

    void CreateDamagePopup()
    {
        // Placed at the prefab's stored position. One object is created per request no matter how
        // many items DamagePopup holds.
        Instantiate(DamagePopupPrefab, DamagePopupPrefab.position, Quaternion.identity);
        performObjectFunction = false;
        createDamagePopup = false;
    }

    void CreateInvasionPopup()
    {
        Instantiate(InvasionPopupPrefab, InvasionPopupPrefab.position, Quaternion.identity);
        performObjectFunction = false;
        createInvasionPopup = false;
    }

    void CreateDisembarkPopup()
    {
        Instantiate(DisembarkPopupPrefab, DisembarkPopupPrefab.position, Quaternion.identity);
        performObjectFunction = false;
        createDisembarkPopup = false;
    }

    void CreateIcon()
    {
        // Spawned at this manager's position. The icon's hex and image were already handed to
        // IconPopup.
        Instantiate(iconPrefab, gameObject.transform.position, Quaternion.identity);
        performObjectFunction = false;
        createIcon = false;
    }

    void CreateAA()
    {
        Instantiate(mapIconAAPrefab, transform.position, Quaternion.identity);
        performObjectFunction = false;
        createAA = false;
    }

    void CreateAIManager()
    {
        Instantiate(aiManager, transform.position, Quaternion.identity);
        performObjectFunction = false;
        createAI = false;
    }

    void CreateContestedHex()
    {
        performObjectFunction = false;
        contestedHex = false;
        // Uses the shared xPos/yPos, so the hex is whatever the last coordinate-setting request
        // stored.
        Instantiate(contestedHexPrefab, new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, contestedHexPrefab.position.z), Quaternion.identity);
    }

    void CreateInterdictionLine()
    {
        performObjectFunction = false;
        interdictionLine = false;
        Instantiate(interdictionLinePrefab, interdictionLinePrefab.position, Quaternion.identity);
    }

    void CreateCombatLogPopup()
    {
        performObjectFunction = false;
        createCombatLogPopup = false;
        // Positioned on the hex named by the last InstantiateCombatLogPopup, InstantiateEndGame or
        // InstantiateContestedHex call.
        Instantiate(combatLogPrefab, new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, combatLogPrefab.position.z), Quaternion.identity);
    }
} // End of Class ObjectManager
