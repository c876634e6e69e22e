/*
 * Builds one panel of the hex map as a single mesh, one hexagon per map cell, each textured with
 * the atlas tile for that cell's value on layer mapNumber. Awake takes the panel's column and row
 * from MapManager, which must be set before each panel is created, clips the panel to the map and
 * builds the mesh. Update then drains this panel's queue in MapManager.TilesToUpdate, and ChangeUV
 * rewrites a cell's six UVs, finding them through the vertex order that BuildMap laid down.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MapCreator : MonoBehaviour
{
    public int mapNumber, panelColumn, panelRow;
    int panelStartX, panelStartY, panelEndX, panelEndY;
    Mesh mesh;
    Vector3[] vertices;
    Vector2[] uvs;
    int spriteMapDimX, spriteMapDimY, tileColumns, tileRows;
    float tileULeft, tileVBottom, tileURight, tileVTop, tileUVSizeVertical, tileUVSizeHorizontal;
    int tileType;
    /// <summary>
    /// Per-corner offsets inside one atlas tile, in BuildMap's corner order: half a tile up for 0
    /// and 3, three quarters or one quarter across for the rest.
    /// </summary>
    float[] HV_UVposition = new float[6];
    int mapHeightMINUSpanelStartY;
    static float[] hexUVposition = { .5f, .75f, .25f, .5f, .25f, .75f };

    void Awake()
    {
        panelColumn = MapManager.panelCol;
        panelRow = MapManager.panalRow;

        panelStartX = panelColumn * MapManager.PanelSize;
        panelStartY = panelRow * MapManager.PanelSize;
        if (panelStartX > Game.M.mapWidth || panelStartY > Game.M.mapHeight)
            Destroy(this.gameObject);

        // Ranges are end-exclusive and clipped to the map, so the last panels in each direction
        // can be narrower than PanelSize.
        panelEndX = panelStartX + MapManager.PanelSize;
        panelEndY = panelStartY + MapManager.PanelSize;
        if (panelEndX > Game.M.mapWidth) panelEndX = Game.M.mapWidth;
        if (panelEndY > Game.M.mapHeight) panelEndY = Game.M.mapHeight;

        BuildMap(panelStartX, panelStartY, panelEndX, panelEndY);

        spriteMapDimX = GetComponent<Renderer>().material.mainTexture.width;
        spriteMapDimY = GetComponent<Renderer>().material.mainTexture.height;

        tileColumns = spriteMapDimX / MapManager.TileWidth;
        tileRows = spriteMapDimY / MapManager.TileHeight;

        tileUVSizeVertical = 1f / tileRows;
        tileUVSizeHorizontal = 1f / tileColumns;
        mesh = GetComponent<MeshFilter>().mesh;
        vertices = mesh.vertices;
        uvs = new Vector2[vertices.Length];
        HV_UVposition[0] = tileUVSizeVertical * hexUVposition[0];
        HV_UVposition[1] = tileUVSizeHorizontal * hexUVposition[1];
        HV_UVposition[2] = tileUVSizeHorizontal * hexUVposition[2];
        HV_UVposition[3] = tileUVSizeVertical * hexUVposition[3];
        HV_UVposition[4] = tileUVSizeHorizontal * hexUVposition[4];
        HV_UVposition[5] = tileUVSizeHorizontal * hexUVposition[5];
        mapHeightMINUSpanelStartY = Game.M.mapHeight - panelStartY;
    }

    void Start()
    {
        var myRenderer = GetComponent<Renderer>();
        myRenderer.material.mainTexture = ImageManager.UpdateMapImage(mapNumber, myRenderer.material.mainTexture);
    }

    void Update()
    {
        // Drains all queued changes for this panel and layer each frame.
        while (MapManager.TilesToUpdate[panelColumn, panelRow, mapNumber].Count > 0)
        {
            ChangeUV(MapManager.TilesToUpdate[panelColumn, panelRow, mapNumber].Dequeue(), Game.M.map);
        }
    }

    void ChangeUV(Hex.MapXY t, Map[,] mapSelected)
    {
        // Finds the cell's first vertex: BuildMap emits cells column by column, each column
        // holding min(mapHeight - panelStartY, PanelSize) cells of six vertices. With PanelSize
        // 20, mapHeight 50 and panelStartY 40 a column holds 10 cells, so cell (3, 45) in a panel
        // starting at x 0 begins at (10*3 + 5)*6 = 210.
        int i = (Mathf.Min(mapHeightMINUSpanelStartY, MapManager.PanelSize) * (t.x-panelStartX) + t.y-panelStartY) * 6;
        // mesh.uv hands back a copy, so the whole array is fetched, edited and written back.
        uvs = mesh.uv;

        // A nonzero g in the queued entry overrides the map value as the tile index.
        if (t.g == 0) tileType = mapSelected[t.x, t.y].MapValue(mapNumber);
        else tileType = t.g;

        // Atlas tiles are numbered left to right from the bottom row up; with 8 columns and 4
        // rows, tile 10 sits in column 2 of row 1, giving U 0.25 to 0.375 and V 0.25 to 0.5.
        tileULeft = (float)(tileType % tileColumns) / tileColumns;
        tileVBottom = (float)(tileType / tileColumns) / tileRows;
        tileURight = tileULeft + tileUVSizeHorizontal;
        tileVTop = tileVBottom + tileUVSizeVertical;

        // Slots 0 to 5 match BuildMap's corners at 360, 300, 240, 180, 120 and 60 degrees, so the
        // right corner takes the tile's right middle and the two bottom corners its bottom edge.
        uvs[i ] = new Vector2(tileURight, tileVBottom + HV_UVposition[0]);
        uvs[i+1] = new Vector2(tileULeft + HV_UVposition[1], tileVBottom);
        uvs[i+2] = new Vector2(tileULeft + HV_UVposition[2], tileVBottom);
        uvs[i+3] = new Vector2(tileULeft, tileVBottom + HV_UVposition[3]);
        uvs[i+4] = new Vector2(tileULeft + HV_UVposition[4], tileVTop);
        uvs[i+5] = new Vector2(tileULeft + HV_UVposition[5], tileVTop);
        mesh.uv = uvs;
    }

    public void BuildMap(int mapXfrom, int mapYfrom, int mapXto, int mapYto)
    {
        int w = GetComponent<Renderer>().material.mainTexture.width, h = GetComponent<Renderer>().material.mainTexture.height,
            columns = w / MapManager.TileWidth, rows = h / MapManager.TileHeight, n = 0, uvRow, uvColumn;
        float tileUVSizeVertical = 1f / (float)rows, tileUVSizeHorizontal = 1f / (float)columns;
        float hx = 0f, hy = 0f, angle = 0f, p1u, p2u, hu, hv;

        Mesh newMesh = new Mesh();
        newMesh.Clear();
        MeshFilter mf = GetComponent<MeshFilter>();
        List<Vector3> vertices = new List<Vector3>();
        List<int> indices = new List<int>();
        List<Vector2> textureCoordinates = new List<Vector2>();
        List<Vector3> normals = new List<Vector3>();

        for (int mapX = mapXfrom; mapX < mapXto; mapX++)
        {
            for (int mapY = mapYfrom; mapY < mapYto; mapY++)
            {
                // The +1 is undone by the n - 1 below, so the atlas tile index equals MapValue;
                // value 10 with 8 columns gives column 2, row 1.
                n = Game.M.map[mapX, mapY].MapValue(mapNumber) + 1;

                uvColumn = (n - 1) % columns;
                uvRow = (n - 1) / columns;
                p1u = 0f + (float)(uvColumn) / (float)columns;
                p2u = p1u + tileUVSizeHorizontal;
                hv = 0f + (float)(uvRow) / (float)rows + tileUVSizeVertical;
                hu = 0f + (float)(uvRow) / (float)rows + tileUVSizeVertical * 0.5f;

                // Corners run from i = 6 down to 1, at 360 down to 60 degrees with radius 0.5,
                // giving left and right points and flat top and bottom edges.
                for (int i = 6; i > 0; i--)
                {
                    angle = (float)(i * 60) * Mathf.Deg2Rad;
                    hx = Game.M.hexMap[mapX, mapY].xPosition + Mathf.Cos(angle) * .5f;
                    hy = Game.M.hexMap[mapX, mapY].yPosition + Mathf.Sin(angle) * .5f;

                    Vector3 newPosition = new Vector3(hx, hy, 0f);
                    vertices.Add(newPosition);
                    normals.Add(new Vector3(0, 0, 1));

                    switch (i)
                    {
                        case 1:
                            textureCoordinates.Add(new Vector2(p1u + tileUVSizeHorizontal * .75f, hv));
                            break;
                        case 2:
                            textureCoordinates.Add(new Vector2(p1u + tileUVSizeHorizontal * .25f, hv));
                            break;
                        case 3:
                            textureCoordinates.Add(new Vector2(p1u, hu));
                            break;
                        case 4:
                            textureCoordinates.Add(new Vector2(p1u + tileUVSizeHorizontal * .25f, 0f + (float)(uvRow) / (float)rows));
                            break;
                        case 5:
                            textureCoordinates.Add(new Vector2(p1u + tileUVSizeHorizontal * .75f, 0f + (float)(uvRow) / (float)rows));
                            break;
                        case 6:
                            textureCoordinates.Add(new Vector2(p2u, hu));
                            break;
                        default:
                            break;
                    }
                }

                // Four triangles fan out from the cell's first vertex over its six corners, twelve
                // indices per cell.
                int index = vertices.Count - 6;
                indices.Add(index);
                indices.Add(index + 1);
                indices.Add(index + 2);
                indices.Add(index);
                indices.Add(index + 2);
                indices.Add(index + 3);
                indices.Add(index);
                indices.Add(index + 3);
                indices.Add(index + 4);
                indices.Add(index);
                indices.Add(index + 4);
                indices.Add(index + 5);
            }
        }
        // Unity's default 16-bit index format caps a mesh at 65535 vertices, so a panel may hold
        // at most 10922 cells at six vertices each.
        newMesh.vertices = vertices.ToArray();
        newMesh.triangles = indices.ToArray();
        newMesh.uv = textureCoordinates.ToArray();
        newMesh.normals = normals.ToArray();
        mf.mesh = newMesh;
    }
}
