/*
 * Loads optional custom map, unit, flag and AA images from Game.CustomImageLoadDirectory during
 * Awake. It records in flags which files existed. The Update methods then let rendering code swap
 * a built-in texture for the custom one when its flag is set, and otherwise return the texture
 * they were given. Map layers are matched by the MapManager layer ids, offset by one into
 * mapCheck.
 */
using UnityEngine;
using System.IO;

public class ImageManager : MonoBehaviour
{
    public static Texture2D Control = null;
    public static Texture2D Control2;

    public static Texture2D Terrain;
    public static Texture2D Resource;
    public static Texture2D Rivers;
    public static Texture2D Weather;
    public static Texture2D Tiles;
    public static Texture2D Logistics;
    public static Texture2D Borders;
    public static Texture2D Supply;
    public static Texture2D MovePath;
    public static Texture2D Ocean;
    public static Texture2D TileFill;
    public static Texture2D Units;
    public static Texture2D UnitsAlt;
    public static Texture2D Flags;

    public static Sprite AA;
    public static Sprite AAM;
    public static Sprite AAH;

    /// <summary>
    /// Shown code uses indices 0–12 for map layers 1–13 (map id minus one), 12 for units and 13 for
    /// the alternate units image.
    /// </summary>
    private static bool[] mapCheck;
    public static bool FlagsCheck;
    public static bool AACheck;
    public static bool AACheckM;
    public static bool AACheckH;

    private void Awake()
    {
        // Must be allocated before loading, because the loaders write their found flags through
        // ref into these elements.
        mapCheck = new bool[16];
        LoadMapAndUnitImages();
    }

    private void LoadMapAndUnitImages()
    {
        Control = LoadTextureFromFile(Game.CustomImageLoadDirectory + "control.png", ref mapCheck[0], false);
        // The alliance control image has no found flag; the field is null when the file is
        // missing.
        Control2 = LoadControl2FromFile(Game.CustomImageLoadDirectory + "controlAlliance.png");
        Terrain = LoadTextureFromFile(Game.CustomImageLoadDirectory + "terrain.png", ref mapCheck[1], false);
        // The last argument chooses bilinear filtering (resource, weather, supply, borders and the
        // unit sheets) over point filtering (the other layers).
        Resource = LoadTextureFromFile(Game.CustomImageLoadDirectory + "resource.png", ref mapCheck[2], true);
        Rivers = LoadTextureFromFile(Game.CustomImageLoadDirectory + "rivers.png", ref mapCheck[3], false);
        Weather = LoadTextureFromFile(Game.CustomImageLoadDirectory + "weather.png", ref mapCheck[4], true);
        Tiles = LoadTextureFromFile(Game.CustomImageLoadDirectory + "tiles.png", ref mapCheck[5], false);
        Logistics = LoadTextureFromFile(Game.CustomImageLoadDirectory + "logistics.png", ref mapCheck[6], false);
        TileFill = LoadTextureFromFile(Game.CustomImageLoadDirectory + "tileFill.png", ref mapCheck[7], false);
        Supply = LoadTextureFromFile(Game.CustomImageLoadDirectory + "supply.png", ref mapCheck[8], true);
        MovePath = LoadTextureFromFile(Game.CustomImageLoadDirectory + "movePath.png", ref mapCheck[9], false);
        Borders = LoadTextureFromFile(Game.CustomImageLoadDirectory + "borders.png", ref mapCheck[10], true);
        Ocean = LoadTextureFromFile(Game.CustomImageLoadDirectory + "ocean.png", ref mapCheck[11], false);
        Units = LoadTextureFromFile(Game.CustomImageLoadDirectory + "units.png", ref mapCheck[12], true);
        UnitsAlt = LoadTextureFromFile(Game.CustomImageLoadDirectory + "unitsAlt.png", ref mapCheck[13], true);
        Flags = LoadTextureFromFile(Game.CustomImageLoadDirectory + "flags.png", ref FlagsCheck, false);

        AA = LoadSpriteFromFile(Game.CustomImageLoadDirectory + "aa.png", ref AACheck);
        AAM = LoadSpriteFromFile(Game.CustomImageLoadDirectory + "aaMedium.png", ref AACheckM);
        AAH = LoadSpriteFromFile(Game.CustomImageLoadDirectory + "aaHeavy.png", ref AACheckH);
    }

    /// <summary>
    /// Update the Map Image from previous Mod. If the custom file doesn't exist, it'll return the 
    /// image referenced.
    /// </summary>
    /// <param name="idNum"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public static Texture2D UpdateMapImage(int idNum, Texture image)
    {
        // Map ids start at 1, so idNum - 1 selects the flag; for example, SupplyMap 9 checks
        // mapCheck[8], which is set by supply.png.
        switch (idNum)
        {
            // ControlMap and the other cases through BorderMap all share the same pattern: return
            // the custom texture when its flag is set, otherwise fall out of the switch.
            case MapManager.ControlMap:
                if (mapCheck[idNum - 1])
                {
                    return Control;
                }
                else
                {
                    break;
                }
            case MapManager.TerrainMap:
                if (mapCheck[idNum - 1])
                {
                    return Terrain;
                }
                break;
            case MapManager.ResourceMap:
                if (mapCheck[idNum - 1])
                {
                    return Resource;
                }
                break;
            case MapManager.RiverMap:
                if (mapCheck[idNum - 1])
                {
                    return Rivers;
                }
                break;
            case MapManager.WeatherMap:
                if (mapCheck[idNum - 1])
                {
                    return Weather;
                }
                break;
            case MapManager.TileMap:
                if (mapCheck[idNum - 1])
                {
                    return Tiles;
                }
                break;
            case MapManager.LogisticsMap:
                if (mapCheck[idNum - 1])
                {
                    return Logistics;
                }
                break;
            case MapManager.TileFillMap:
                if (mapCheck[idNum - 1])
                {
                    return TileFill;
                }
                break;
            case MapManager.SupplyMap:
                if (mapCheck[idNum - 1])
                {
                    return Supply;
                }
                break;
            case MapManager.MovePathMap:
                // The move path override also requires Game.IsGameMode; outside game mode the
                // passed image is kept even if the file existed.
                if (mapCheck[idNum - 1] && Game.IsGameMode)
                {
                    return MovePath;
                }
                break;
            case MapManager.BorderMap:
                if (mapCheck[idNum - 1])
                {
                    return Borders;
                }
                break;
            // Id 12 has no named constant here and maps to the ocean image through mapCheck[11].
            case 12:
                if (mapCheck[idNum - 1])
                {
                    return Ocean;
                }
                break;
        }
        // Reached for unset flags and for ids not in the switch; the explicit cast throws if the
        // image is a Texture that is not a Texture2D.
        return (Texture2D)image;
    }

    /// <summary>
    /// Returns the custom Units graphic asset. If the custom file doesn't exist, it'll return the 
    /// image referenced.
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    public static Texture2D UpdateUnitsImage(Texture image)
    {
        // Index 12 is the flag set by units.png.
        if (mapCheck[12])
        {
            return Units;
        }
        return (Texture2D)image;
    }

    /// <summary>
    /// Returns the alternate Units graphic asset. If the custom file doesn't exist, it'll return the 
    /// image referenced.
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    public static Texture2D UpdateUnitsImageAlt(Texture image)
    {
        // Index 13 is the flag set by unitsAlt.png.
        if (mapCheck[13])
        {
            return UnitsAlt;
        }
        return (Texture2D)image;
    }


    /// <summary>
    /// Returns a texture in every case. When the file is missing, it is the blank 2×2 texture it
    /// was created as and okFlag is left untouched, because the flag is only ever set to true here
    /// and never cleared.
    /// </summary>
    public static Texture2D LoadTextureFromFile(string filePath, ref bool okFlag, bool setBilinear)
    {
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        if (File.Exists(filePath))
        {
            okFlag = true;
            byte[] fileData = File.ReadAllBytes(filePath);
            // LoadImage replaces the 2×2 placeholder with the decoded image at its own size.
            tex.LoadImage(fileData);
        }
        if (setBilinear)
        {
            tex.filterMode = FilterMode.Bilinear;
        }
        else
        {
            tex.filterMode = FilterMode.Point;
        }
        // Clamp stops edge pixels from wrapping around when sampled at the borders of the image.
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.EncodeToPNG();
        return tex;
    }

    private Texture2D LoadControl2FromFile(string filePath)
    {
        // Unlike LoadTextureFromFile, this returns null when the file is missing and leaves no
        // found flag.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            tex.LoadImage(fileData);
            tex.filterMode = FilterMode.Point;
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.EncodeToPNG();
            return tex;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the file is missing. Otherwise the sprite covers the whole image, pivots
    /// on its centre and uses 100 pixels per unit.
    /// </summary>
    private Sprite LoadSpriteFromFile(string filePath, ref bool okFlag)
    {
        Texture2D tex = null;
        Sprite spr = null;
        if (File.Exists(filePath))
        {
            okFlag = true;
            byte[] fileData = File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
            spr = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);
        }
        return spr;
    }
}
