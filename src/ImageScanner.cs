/*
 * Converts between images and hex map data. TileMapToData samples each cell of a tile sprite sheet
 * at the red pixels of a mask, packs the samples into one uint pattern per tile, and saves the
 * list to a .dat file and to Game.M.tileID. ImageToHex later loads such a list, samples every hex
 * of a map image the same way, and stores the index of the matching pattern as that cell's tile
 * through SetMap. Both scans rely on OrderBits and Utility.BitsToUInt packing bits identically, so
 * they must use the same mask. SaveMapData and the two load methods share one binary .map layout
 * under Game.DefaultUserDataPath, written and read in the same field order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class ImageScanner
{
    /// <summary>
    /// EDITOR
    /// </summary>
    public Texture2D ImageToHex(string imageFileName, string dataTypeLoadFile, Texture2D tileMask, int mapNumber)
    {
        int mapWidth, mapHeight;

        bool imageLoadedWell = false;
        // The mask's width in pixels serves as the hex radius, both for sizing the map and for the
        // pixel origin of each hex.
        int hexRadius = tileMask.width;
        int tileCount = 0;
        Texture2D inputImage;
        List<uint> hexScan = new();
        float xCoord, yCoord;
        Color colorScan = Color.blue;

        // load the targeted image in editor editor
        inputImage = LoadImageFromFile(Game.DefaultUserDataPath + imageFileName + ".png", ref imageLoadedWell);

        // imageLoadedWell is true only if the file existed; returning null tells the caller
        // nothing was imported.
        if (!imageLoadedWell)
            return null;

        // load the image for what to look for in the terrain
        hexScan = LoadScanData(dataTypeLoadFile, ref imageLoadedWell);

        // LoadScanData sets the flag to false when the .dat file is missing, so a missing pattern
        // list also ends the import with null.
        if (!imageLoadedWell)
            return null;

        // process the tile mask
        Color[] maskPixels = tileMask.GetPixels(0, 0, tileMask.width, tileMask.height);
        // This first pass only counts the red mask pixels to size scanTileCenter, and the second
        // pass fills it. Red must match exactly, so blended mask pixels are not sample points.
        for (int j = 0; j < tileMask.height * tileMask.width; j++)
        {
            if (maskPixels[j] == Color.red)
            {
                tileCount++;
            }
        }
        Hex.MapXY[] scanTileCenter = new Hex.MapXY[tileCount];
        tileCount = 0;
        // GetPixels returns rows from the bottom up, so index y * width + x is pixel (x, y) and
        // the sample points are numbered bottom row first, left to right. OrderBits indexes into
        // this numbering.
        for (int y = 0; y < tileMask.height; y++)
        {
            for (int x = 0; x < tileMask.width; x++)
            {
                if (maskPixels[y * tileMask.width + x] == Color.red)
                {
                    scanTileCenter[tileCount].x = x;
                    scanTileCenter[tileCount].y = y;
                    tileCount++;
                }
            }
        }

        // check if the image is too large
        if (inputImage.width > 8192 || inputImage.height > 8192)
        {
            // The size check comes before the map size is set or the data structure is created, so
            // a rejected image leaves the current map as it was.
            MessageManager.SendGUIMessage("Image too large to import");
            return null;
        }

        // scan the image in Editor
        uint scannedBinaryHex;
        bool[] binaryHex = new bool[scanTileCenter.Length];

        // Example: a 900 px wide image with a 30 px mask gives 900 / 30 = 30 by integer division,
        // times 1.3333334 gives 40 columns. The height is divided by sqrt(3) * radius / 2, about
        // 25.98 for radius 30, so 760 px gives 29 rows after truncation.
        mapWidth = (int)(inputImage.width / hexRadius * 1.3333334f);
        mapHeight = (int)((float)inputImage.height / ((Mathf.Sqrt(3) * hexRadius) / 2));

        Game.SetMapSize(mapWidth, mapHeight);
        MapManager.SetPanelSize(inputImage.width / tileMask.width, inputImage.height / tileMask.height);
        // The map size is set and the data structure created before hexMap is read below, since
        // its positions fill imagePos.
        Game.CreateDataStructure(mapWidth, mapHeight);

        HexMapPos[,] imagePos = Utility.Create2DArray<HexMapPos>(mapWidth, mapHeight);

        for (int x = 0; x < mapWidth; x++)
        {
            for (int y = 0; y < mapHeight; y++)
            {
                // hexMap positions are in radius units; multiplying by hexRadius gives each hex's
                // pixel origin in the image.
                imagePos[x, y].xPosition = Game.M.hexMap[x, y].xPosition * hexRadius;
                imagePos[x, y].yPosition = Game.M.hexMap[x, y].yPosition * hexRadius;
            }
        }

        for (int y = 0; y < mapHeight; y++)
        {
            for (int x = 0; x < mapWidth; x++)
            {
                for (int i = 0; i < scanTileCenter.Length; i++)
                {
                    xCoord = imagePos[x, y].xPosition + scanTileCenter[i].x;
                    yCoord = imagePos[x, y].yPosition + scanTileCenter[i].y;
                    colorScan = inputImage.GetPixel((int)xCoord, (int)yCoord);
                    // Any pixel that is not exactly Color.blue counts as set, so blue is the only
                    // background colour.
                    if (colorScan != Color.blue)
                    {
                        binaryHex[i] = true;
                    }
                }
                // Reorder and pack with the same steps as TileMapToData so the two patterns
                // compare bit for bit.
                binaryHex = OrderBits(binaryHex);
                scannedBinaryHex = Utility.BitsToUInt(binaryHex);
                // Linear search: the index of the first match in the saved list becomes the tile
                // number. Cells with no match keep whatever value they already had.
                for (int i = 0; i < hexScan.Count; i++)
                {
                    if (hexScan[i] == scannedBinaryHex)
                    {
                        Game.M.map[x, y].SetMap(mapNumber, i);
                        break;
                    }
                }
                // A fresh array is needed because the sampling loop only sets bits to true and
                // never clears them.
                binaryHex = new bool[scanTileCenter.Length];
            }
        }

        return inputImage;
    }

    /// <summary>
    /// Builds the pattern list that ImageToHex matches against; the position of each sheet cell in
    /// the list is its tile number.
    /// </summary>
    public bool TileMapToData(string tileSpriteMap, string dataSaveFilename, Texture2D tileMask)
    {
        bool imageLoadedWell = false;
        int tileCount = 0;
        Texture2D inputImage;
        List<uint> hexScan = new ();
        float xCoord, yCoord;
        Color colorScan = Color.blue;

        // load the targeted image in editor editor
        inputImage = LoadImageFromFile(Game.DefaultUserDataPath + tileSpriteMap + ".png", ref imageLoadedWell);

        // Returns false when the sprite sheet file does not exist, and no .dat is written then.
        if (!imageLoadedWell)
            return imageLoadedWell;

        // The sprite sheet is cut into 90×76 px cells. tilesAcross holds the number of cells
        // across and tilesDown the number down. For example, a 900×760 sheet gives 10 by 10
        // cells.
        int tilesAcross = inputImage.width / MapManager.TileWidth;
        // Integer division drops any partial cell at the right or top edge of the sheet.
        int tilesDown = inputImage.height / MapManager.TileHeight;

        // process the tile mask
        Color[] maskPixels = tileMask.GetPixels(0, 0, tileMask.width, tileMask.height);
        for (int j = 0; j < tileMask.height * tileMask.width; j++)
        {
            if (maskPixels[j] == Color.red)
            {
                tileCount++;
            }
        }
        Hex.MapXY[] scanTileCenter = new Hex.MapXY[tileCount];
        tileCount = 0;
        for (int y = 0; y < tileMask.height; y++)
        {
            for (int x = 0; x < tileMask.width; x++)
            {
                if (maskPixels[y * tileMask.width + x] == Color.red)
                {
                    scanTileCenter[tileCount].x = x;
                    scanTileCenter[tileCount].y = y;
                    tileCount++;
                }
            }
        }

        uint scannedBinaryHex;
        bool[] binaryHex = new bool[scanTileCenter.Length];

        // Cells are visited row by row from the bottom of the sheet, so the list index is y *
        // tilesAcross + x; with 10 across, cell (3, 2) becomes entry 23.
        for (int y = 0; y < tilesDown; y++)
        {
            for (int x = 0; x < tilesAcross; x++)
            {
                for (int i = 0; i < scanTileCenter.Length; i++)
                {
                    xCoord = x * MapManager.TileWidth + scanTileCenter[i].x;
                    yCoord = y * MapManager.TileHeight + scanTileCenter[i].y;
                    colorScan = inputImage.GetPixel((int)xCoord, (int)yCoord);
                    if (colorScan != Color.blue)
                    {
                        binaryHex[i] = true;
                    }
                }
                binaryHex = OrderBits(binaryHex);
                scannedBinaryHex = Utility.BitsToUInt(binaryHex);
                hexScan.Add(scannedBinaryHex);
                binaryHex = new bool[scanTileCenter.Length];
            }
        }

        SaveScanData(dataSaveFilename, hexScan);
        // Game.M.tileID gets the same patterns, in the same order as the file.
        Game.M.tileID = hexScan.ToArray();

        return imageLoadedWell;
    }

    /// <summary>
    /// Rearranges the first 13 sample points into the bit order that BitsToUInt packs; output k
    /// takes the input point named on its line, so output 0 is point 10. The mask needs at least 13
    /// red pixels or the indexing throws, and any points past 13 stay false in the result.
    /// </summary>
    private bool[] OrderBits(bool[] bits)
    {
        bool[] bit6 = new bool[bits.Length];
        bit6[0] = bits[10];
        bit6[1] = bits[11];
        bit6[2] = bits[12];
        bit6[3] = bits[9];
        bit6[4] = bits[7];
        bit6[5] = bits[4];
        bit6[6] = bits[2];
        bit6[7] = bits[1];
        bit6[8] = bits[0];
        bit6[9] = bits[3];
        bit6[10] = bits[5];
        bit6[11] = bits[8];
        bit6[12] = bits[6];
        return bit6;
    }

    /// <summary>
    /// okFlag is only ever set to true here, so callers must start it at false. LoadImage replaces
    /// the starting 2×2 size with the file's own dimensions.
    /// </summary>
    public Texture2D LoadImageFromFile(string filePath, ref bool okFlag)
    {
        Texture2D texture = null;
        if (File.Exists(filePath))
        {
            okFlag = true;
            var fileData = System.IO.File.ReadAllBytes(filePath);
            texture = new Texture2D(2, 2);
            texture.LoadImage(fileData); // filled on success
        }
        return texture;
    }

    public List<uint> LoadScanData(string fileName, ref bool isFileThere)
    {
        List<uint> hexScan = new List<uint>();

        // The flag is overwritten either way, and an empty list comes back when the file is
        // missing.
        isFileThere = File.Exists(Game.DefaultUserDataPath + fileName + ".dat");
        if (!isFileThere)
            return hexScan;

        using (BinaryReader loadStream = new BinaryReader(File.Open(Game.DefaultUserDataPath + fileName + ".dat", FileMode.Open)))
        {
            // The file is a plain run of 4-byte values with no header or count, read until the
            // stream ends, exactly as SaveScanData writes it.
            while (loadStream.BaseStream.Position != loadStream.BaseStream.Length)
            {
                hexScan.Add(loadStream.ReadUInt32());
            }
        }

        return hexScan;
    }

    /// <summary>
    /// Reads the whole .map file and rebuilds the map structure to the size stored in its header.
    /// </summary>
    public bool LoadMapFull(string fileName)
    {
        bool mapScanWorked = false;
        mapScanWorked = File.Exists(Game.DefaultUserDataPath + fileName + ".map");
        if (!mapScanWorked)
            return mapScanWorked;

        int x, y;

        using (BinaryReader loadStream = new BinaryReader(File.Open(Game.DefaultUserDataPath + fileName + ".map", FileMode.Open)))
        {
            // The header holds the two dimensions written by SaveMapData, width then height.
            x = loadStream.ReadInt32();
            y = loadStream.ReadInt32();

            Game.CreateDataStructure(x, y);

            for (int X = 0; X < x; X++)
            {
                for (int Y = 0; Y < y; Y++)
                {
                    // At end of stream the inner loop stops, and each later column hits this check
                    // at once, so the remaining cells keep the values CreateDataStructure gave
                    // them.
                    if (loadStream.BaseStream.Position == loadStream.BaseStream.Length)
                        break;

                    // The field order must match SaveMapData exactly; the string is
                    // length-prefixed by BinaryWriter.
                    Game.M.map[X, Y].tile = loadStream.ReadInt32();
                    Game.M.map[X, Y].terrain = loadStream.ReadInt32();
                    Game.M.map[X, Y].river = loadStream.ReadInt32();
                    Game.M.map[X, Y].resource = loadStream.ReadInt32();
                    Game.M.map[X, Y].logistics = loadStream.ReadInt32();
                    Game.M.map[X, Y].owner = loadStream.ReadInt32();
                    Game.M.map[X, Y].control = loadStream.ReadInt32();
                    Game.M.map[X, Y].border = loadStream.ReadInt32();
                    Game.M.map[X, Y].aa = loadStream.ReadInt32();
                    Game.M.map[X, Y].portSize = loadStream.ReadInt32();
                    Game.M.map[X, Y].tileFill = loadStream.ReadInt32();
                    Game.M.map[X, Y].mapLabel.textID = loadStream.ReadInt32();
                    Game.M.map[X, Y].mapLabel.text = loadStream.ReadString();
                } // y
            } // x
        } // using

        return mapScanWorked;
    }
    public void SaveMapData(string fileName)
    {
        // FileMode.Create replaces any existing file of the same name.
        using (BinaryWriter saveStream = new BinaryWriter(File.Open(Game.DefaultUserDataPath + fileName + ".map", FileMode.Create)))
        {
            // Layout: width and height, then for each column x and each row y, twelve Int32 fields
            // followed by one string.
            saveStream.Write(Game.M.map.GetLength(0));
            saveStream.Write(Game.M.map.GetLength(1));

            for (int x = 0; x < Game.M.map.GetLength(0); x++)
            {
                for (int y = 0; y < Game.M.map.GetLength(1); y++)
                {
                    saveStream.Write(Game.M.map[x, y].tile);
                    saveStream.Write(Game.M.map[x, y].terrain);
                    saveStream.Write(Game.M.map[x, y].river);
                    saveStream.Write(Game.M.map[x, y].resource);
                    saveStream.Write(Game.M.map[x, y].logistics);
                    saveStream.Write(Game.M.map[x, y].owner);
                    saveStream.Write(Game.M.map[x, y].control);
                    saveStream.Write(Game.M.map[x, y].border);
                    saveStream.Write(Game.M.map[x, y].aa);
                    saveStream.Write(Game.M.map[x, y].portSize);
                    saveStream.Write(Game.M.map[x, y].tileFill);
                    saveStream.Write(Game.M.map[x, y].mapLabel.textID);
                    // save a space instead of "null" for text strings
                    if (Game.M.map[x, y].mapLabel.text == null)
                        Game.M.map[x, y].mapLabel.text = " ";
                    // The replacement above is stored back into the map cell, not only written;
                    // BinaryWriter throws on a null string.
                    saveStream.Write(Game.M.map[x, y].mapLabel.text);
                }
            }
        }
    }
    /// <summary>
    /// Reads the same layout as LoadMapFull but keeps the map's existing size and its owner,
    /// control, border and aa values. The current map must be at least as large as the file's
    /// dimensions.
    /// </summary>
    public bool LoadMapDataFeaturesOnly(string fileName)
    {
        bool mapScanWorked = false;
        mapScanWorked = File.Exists(Game.DefaultUserDataPath + fileName + ".map");
        if (!mapScanWorked)
            return mapScanWorked;

        int x, y;

        using (BinaryReader loadStream = new BinaryReader(File.Open(Game.DefaultUserDataPath + fileName + ".map", FileMode.Open)))
        {
            x = loadStream.ReadInt32();
            y = loadStream.ReadInt32();

            for (int X = 0; X < x; X++)
            {
                for (int Y = 0; Y < y; Y++)
                {
                    if (loadStream.BaseStream.Position == loadStream.BaseStream.Length)
                        break;

                    Game.M.map[X, Y].tile = loadStream.ReadInt32();
                    Game.M.map[X, Y].terrain = loadStream.ReadInt32();
                    Game.M.map[X, Y].river = loadStream.ReadInt32();
                    Game.M.map[X, Y].resource = loadStream.ReadInt32();
                    Game.M.map[X, Y].logistics = loadStream.ReadInt32();
                    // These four reads are discarded and only keep the stream in step with the
                    // owner, control, border and aa fields.
                    int skip = loadStream.ReadInt32();
                    int skip1 = loadStream.ReadInt32();
                    int skip2 = loadStream.ReadInt32();
                    int skip3 = loadStream.ReadInt32();
                    Game.M.map[X, Y].portSize = loadStream.ReadInt32();
                    Game.M.map[X, Y].tileFill = loadStream.ReadInt32();
                    Game.M.map[X, Y].mapLabel.textID = loadStream.ReadInt32();
                    Game.M.map[X, Y].mapLabel.text = loadStream.ReadString();
                } // y
            } // x
        } // using

        return mapScanWorked;
    }


    public void SaveScanData(string fileName, List<uint> scanData)
    {
        // Each uint is written as 4 bytes with no count, so the file length alone gives the number
        // of entries that LoadScanData reads back.
        using (BinaryWriter saveStream = new BinaryWriter(File.Open(Game.DefaultUserDataPath + fileName + ".dat", FileMode.Create)))
        {
            foreach (var scanDatum in scanData)
            {
                saveStream.Write(scanDatum);
            }
        }
    }
}
