using UnityEngine;

[System.Serializable]
public class Weather
{
    [System.Serializable]
    public struct ZoneChance
    {
        /// <summary>
        /// Index into the per-condition tables (airMissionPermitted, moveCost, combatLoss,
        /// detectionLevelLoss, weatherConditionNames).
        /// </summary>
        public int condition; // weather condition
        public int rainChance; // chance of Rain if snowChance + blizzardChance are zero, or RainCold if they are not
        public int heavyRainChance; // chance of Heavy Rain if snowChance + blizzardChance are zero, or Snow if they are not
        public int snowChance; // chance of Snow or Ice
        public int blizzardChance; // chance of Blizzard Snow or Ice
    }

    // the location / month of the zone for this MapXY
    public int zoneID;
        
    // weather Conditions
    public const int Clear = 0;
    public const int Rain = 1;
    public const int HeavyRain = 2;
    public const int Snow = 3;
    public const int Blizzard = 4;
    public const int RainSea = 5;
    public const int HeavyRainSea = 6;
    public const int Frozen = 7;
    public const int Cold = 8;
    public const int ColdRain = 9;
    /// <summary>
    /// Sized from weatherZone's first dimension when the class is first used, so Game.M and
    /// weatherZone must already exist by then. It holds one slot per zone.
    /// </summary>
    static int[] previousTurn = new int[Game.M.weatherZone.GetLength(0)];

    //-------------------------------------------------------
    // is this a Cold Turn? (== chance of cold weather)
    //-------------------------------------------------------
    public bool IsColdTurn { get { return (Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].snowChance + Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].blizzardChance) > 0; } }
    /// <summary>
    /// The month is 0-based here, unlike the callers of UpdateWeatherAndMap, which pass 1-based
    /// months.
    /// </summary>
    private static bool IsColdTurnVar(int zone, int month)
    {
        return (Game.M.weatherZone[zone, month].snowChance + Game.M.weatherZone[zone, month].blizzardChance) > 0;
    }

    //-------------------------------------------------------
    // is the current weather Clear?
    //-------------------------------------------------------
    public bool IsClear { get { return (Condition == Clear); } }

    //-------------------------------------------------------
    // short cut to the current weather zone type
    //-------------------------------------------------------
    public int ZoneInfo { get { if (Game.IsGameMode) return Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition; else return zoneID; } }

    //-------------------------------------------------------
    // what's the condition name for the zone
    //-------------------------------------------------------
    public string Name()
    {
        // A zone that is clear in a month with any snow or blizzard chance shows as "Cold" instead
        // of the clear name.
        if ((IsColdTurn) && (Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition == Clear)) return "Cold";
        return Game.M.weatherConditionNames[Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition];
    }

    //-------------------------------------------------------
    // what's the zone name
    //-------------------------------------------------------
    public string ZoneName()
    {
        return Game.M.weatherZoneNames[zoneID];
    }

    //-------------------------------------------------------
    // what's the zone's current weather condition
    //-------------------------------------------------------
    public int Condition
    {
        get { return Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition; }
    }

    //-------------------------------------------------------
    // update the weatherZone map and map's change icons for this turn
    //-------------------------------------------------------
    public static void UpdateWeatherAndMap(int month)
    {
        // Callers pass a 1-based month, which is converted here to the 0-based column of
        // weatherZone.
        month--;
        bool[] changed = new bool[Game.M.weatherZone.GetLength(0)];
        int maxChance, i;

        for (i = 0; i < Game.M.weatherZone.GetLength(0); i++)
        {
            // set the default condition for this zone to clear
            Game.M.weatherZone[i, month].condition = Clear;

            // Each roll draws from 0 to maxChance-1, and maxChance shrinks by the chances already
            // tested, which makes later checks conditional on the earlier ones failing. Example:
            // rainChance 30 and heavyRainChance 20 give a 30/99 rain roll, then a 20/69 roll on
            // the remaining range.
            maxChance = 99;
            // Rain ?
            if (UnityEngine.Random.Range(0, maxChance) < Game.M.weatherZone[i, month].rainChance)
            {
                // changed[] records a differing outcome from the previous turn's saved condition.
                // SavePrevious must run before this for the comparison to mean anything.
                if (previousTurn[i] != Rain) changed[i] = true;
                Game.M.weatherZone[i, month].condition = Rain;
            }
            else
            {
                // try Heavy Rain
                maxChance = maxChance - Game.M.weatherZone[i, month].rainChance;
                if (UnityEngine.Random.Range(0, maxChance) < Game.M.weatherZone[i, month].heavyRainChance)
                {
                    if (previousTurn[i] != HeavyRain) changed[i] = true;
                    Game.M.weatherZone[i, month].condition = HeavyRain;
                }
                else
                {
                    // try Snow
                    maxChance = maxChance - Game.M.weatherZone[i, month].heavyRainChance;
                    if (UnityEngine.Random.Range(0, maxChance) < Game.M.weatherZone[i, month].snowChance)
                    {
                        if (previousTurn[i] != Snow) changed[i] = true;
                        Game.M.weatherZone[i, month].condition = Snow;
                    }
                    else
                    {
                        // try Blizzard
                        maxChance = maxChance - Game.M.weatherZone[i, month].snowChance;
                        if (UnityEngine.Random.Range(0, maxChance) < Game.M.weatherZone[i, month].blizzardChance)
                        {
                            if (previousTurn[i] != Blizzard) changed[i] = true;
                            Game.M.weatherZone[i, month].condition = Blizzard;
                        }
                        else if (previousTurn[i] != Clear || IsColdTurnVar(i, month)) changed[i] = true;
                    }
                }
            }
        }

        // update the MapManager color tiles
        if (Game.IsGameMode)
        {
            for (int x = 0; x < Game.M.mapWidth; x++)
            {
                for (int y = 0; y < Game.M.mapHeight; y++)
                {
                    // special sea tiles
                    if (Game.M.map[x, y].IsPort())
                    {
                        // Several checks can match, and the last call made wins. Layer 5 with no
                        // index falls back to the default overlay.
                        bool flag = false;

                        if (Game.M.map[x, y].IsBlizzard())
                        {
                            flag = true;
                            MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 7); // replace with recent change
                        }
                        if (Game.M.map[x, y].IsRain())
                        {
                            flag = true;
                            MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 5); // replace with recent change
                        }
                        if (Game.M.map[x, y].IsHeavyRain())
                        {
                            flag = true;
                            MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 6); // replace with recent change
                        }
                        if (!flag) MapManager.ChangeSingle(MapManager.WeatherMap, x, y);
                    }
                    else if (Game.M.map[x, y].IsWater())
                    {
                        bool flag = false;
                        if (Game.M.map[x, y].IsRain())
                        {
                            flag = true;
                            if (Game.M.map[x, y].weather.IsColdTurn)
                            {
                                // A tile value greater than 1 separates the cold-rain or land-rain
                                // overlays (9 or 1) from the sea-rain overlay (5).
                                if (Game.M.map[x, y].tile > 1) MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 9); // cold rain land
                                else MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 5); // replace with recent change
                            }
                            else if (Game.M.map[x, y].tile > 1) MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 1); // replace with recent change
                            else MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 5); // replace with recent change
                        }
                        if (Game.M.map[x, y].IsHeavyRain())
                        {
                            flag = true;
                            MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 6); // replace with recent change
                        }
                        // cold sea, but not if storm or rain
                        if (Game.M.map[x, y].weather.IsColdTurn && Game.M.map[x, y].weather.IsClear && Game.M.map[x, y].tile > 1)
                        {
                            flag = true;
                            MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 8); // replace with cold
                        }
                        if (!flag) MapManager.ChangeSingle(MapManager.WeatherMap, x, y);
                    }
                    else
                    {
                        // replace with cold or cold rain
                        if (Game.M.map[x, y].weather.IsColdTurn && Game.M.map[x, y].tile > 1)
                        {
                            // In cold months, land shows cold when clear and cold rain when
                            // raining. Any other condition clears the overlay.
                            if (Game.M.map[x, y].weather.IsClear) MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 8);
                            else if (Game.M.map[x, y].weather.Condition == Rain) MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 9);
                            else MapManager.ChangeSingle(MapManager.WeatherMap, x, y);
                        }
                        else MapManager.ChangeSingle(MapManager.WeatherMap, x, y);
                    }
                }
            }
        }
    }

    //-------------------------------------------------------
    // update the MapManager map's change icons for this turn
    //-------------------------------------------------------
    public static void UpdateMap()
    {
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                // special sea tiles
                if (Game.M.map[x, y].IsPort())
                {
                    bool flag = false;

                    if (Game.M.map[x, y].IsBlizzard())
                    {
                        flag = true;
                        MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 7); // replace with recent change
                    }
                    if (Game.M.map[x, y].IsRain())
                    {
                        flag = true;
                        MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 5); // replace with recent change
                    }
                    if (Game.M.map[x, y].IsHeavyRain())
                    {
                        flag = true;
                        MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 6); // replace with recent change
                    }
                    if (!flag) MapManager.ChangeSingle(MapManager.WeatherMap, x, y);
                }
                else if (Game.M.map[x, y].IsWater())
                {
                    bool flag = false;
                    if (Game.M.map[x, y].IsRain())
                    {
                        flag = true;
                        MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 5); // replace with recent change
                    }
                    if (Game.M.map[x, y].IsHeavyRain())
                    {
                        flag = true;
                        MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 6); // replace with recent change
                    }
                    // cold sea, but not if storm or rain
                    if (Game.M.map[x, y].weather.IsColdTurn && Game.M.map[x, y].weather.IsClear && Game.M.map[x, y].tile > 1)
                    {
                        flag = true;
                        MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 8); // replace with cold
                    }
                    if (!flag) MapManager.ChangeSingle(MapManager.WeatherMap, x, y);
                }
                else
                {
                    // replace with cold
                    if (Game.M.map[x, y].weather.IsColdTurn && Game.M.map[x, y].weather.IsClear && Game.M.map[x, y].tile > 1) MapManager.ChangeSingle(MapManager.WeatherMap, x, y, 8);
                    else MapManager.ChangeSingle(MapManager.WeatherMap, x, y);
                }
            }
        }
    }

    //-------------------------------------------------------
    // clears the weather zone in a situation where it doesn't apply
    //-------------------------------------------------------
    public static void ClearConditions(int month)
    {
        // Same 1-based to 0-based month conversion as UpdateWeatherAndMap.
        month--;
        for (int i = 0; i < Game.M.weatherZone.GetLength(0); i++)
        {
            // set the default condition for this zone to clear
            Game.M.weatherZone[i, month].condition = Clear;
        }
    }

    //-------------------------------------------------------
    // record the previous game turn's conditions for changed condition test
    //-------------------------------------------------------
    public static void SavePrevious(int month)
    {
        // Run before the next UpdateWeatherAndMap so that previousTurn holds the last turn's
        // conditions for the change test.
        month--;
        for (int i = 0; i < Game.M.weatherZone.GetLength(0); i++)
        {
            previousTurn[i] = Game.M.weatherZone[i, month].condition;
        }
    }

    //-------------------------------------------------------
    // check a weather zone for ability to perform air operations
    //-------------------------------------------------------
    public bool CanFlyAir()
    {
        return Game.M.airMissionPermitted[Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition];
    }
    /// <summary>
    /// This requires both the tile's own zone and this instance's zone to permit air missions.
    /// </summary>
    public bool CanFlyAir(int x, int y)
    {
        return (Game.M.map[x, y].weather.CanFlyAir() && Game.M.airMissionPermitted[Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition]);
    }
        
    //-------------------------------------------------------
    // movement cost for this weather condition
    //-------------------------------------------------------
    public int MoveCost()
    {
        return Game.M.moveCost[Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition];
    }

    //-------------------------------------------------------
    // land unit Combat modifier 
    //-------------------------------------------------------
    public float CombatModifier()
    {
        // combatLoss is a percentage. A loss of 25 gives a multiplier of 0.75, and 0 gives 1.0.
        return ((100f - (float)Game.M.combatLoss[Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition]) / 100f);
    }

    //-------------------------------------------------------
    // land unit Detection Loss modifier 
    //-------------------------------------------------------
    public int DetectionModifier()
    {
        return Game.M.detectionLevelLoss[Game.M.weatherZone[zoneID, Game.M.gameNowDate.Month - 1].condition];
    }
}
