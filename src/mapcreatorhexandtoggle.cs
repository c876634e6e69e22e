/*
 * Builds one panel of the hex grid as a single mesh with every cell textured by the atlas's first
 * tile, and shows or hides it to follow the current turn's hex-map flag. Awake reads the panel
 * position from MapManager, which must be set before each panel is created, clips it to the map
 * and builds the mesh once; nothing here changes the UVs afterwards. FixedUpdate and Update share
 * hexToggle to switch the renderer.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MapCreatorHexAndToggle : MonoBehaviour
{
    int panelColumn, panelRow, panelStartX, panelStartY, panelEndX, panelEndY;
    int spriteMapDimX, spriteMapDimY, tileColumns, tileRows;
    float tileUVSizeVertical, tileUVSizeHorizontal;
    /// <summary>
    /// Starts false with no Start to set it, so a renderer that starts enabled stays so while the
    /// flag is on; true means hidden and waiting to be shown.
    /// </summary>
    bool hexToggle = false;
    float[] HV_UVposition = new float[6];
    static float[] hexUVposition = { .5f, .75f, .25f, .5f, .25f, .75f };

    void Awake()
    {
        panelColumn = MapManager.panelCol;
        panelRow = MapManager.panalRow;

        panelStartX = panelColumn * MapManager.PanelSize;
        panelStartY = panelRow * MapManager.PanelSize;
        if (panelStartX > Game.M.mapWidth || panelStartY > Game.M.mapHeight)
            Destroy(this.gameObject);


        // Clipped to the map so edge panels can be narrower than PanelSize; ranges are
        // end-exclusive.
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
        HV_UVposition[0] = tileUVSizeVertical * hexUVposition[0];
        HV_UVposition[1] = tileUVSizeHorizontal * hexUVposition[1];
        HV_UVposition[2] = tileUVSizeHorizontal * hexUVposition[2];
        HV_UVposition[3] = tileUVSizeVertical * hexUVposition[3];
        HV_UVposition[4] = tileUVSizeHorizontal * hexUVposition[4];
        HV_UVposition[5] = tileUVSizeHorizontal * hexUVposition[5];
    }

    void FixedUpdate()
    {
        var rend = GetComponent<Renderer>();
        // Any physics step that sees the flag off marks the layer as hidden and waiting, whatever
        // Update did last.
        hexToggle = hexToggle || !Game.M.toggleHexMap[Game.M.moveOrderTurn];

        // Hides on the physics step itself, so hiding does not wait for Update.
        if (!Game.M.toggleHexMap[Game.M.moveOrderTurn]) rend.enabled = false;
    }

    void Update()
    {
        // Shows once when the flag turns on after a hidden spell, then clears hexToggle so this
        // does not repeat.
        if (Game.M.toggleHexMap[Game.M.moveOrderTurn] && hexToggle)
        {
            var rend = GetComponent<Renderer>();
            rend.enabled = true;
            hexToggle = !hexToggle;
        }
        // Covers frames where the flag went off before any FixedUpdate could mark it.
        if (!Game.M.toggleHexMap[Game.M.moveOrderTurn] && !hexToggle)
        {
            var rend = GetComponent<Renderer>();
            rend.enabled = false;
            hexToggle = !hexToggle;
        }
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
                // Every cell uses tile 0, so uvColumn and uvRow are both 0 and each hex maps to
                // the atlas's bottom-left tile.
                n = 1;

                uvColumn = (n - 1) % columns;
                uvRow = (n - 1) / columns;
                p1u = 0f + (float)(uvColumn) / (float)columns;
                p2u = p1u + tileUVSizeHorizontal;
                // hv is the tile's top edge and hu its vertical middle.
                hv = 0f + (float)(uvRow) / (float)rows + tileUVSizeVertical;
                hu = 0f + (float)(uvRow) / (float)rows + tileUVSizeVertical * 0.5f;

                // Six corners from 360 down to 60 degrees, radius 0.5 around the cell centre in
                // hexMap, giving flat top and bottom edges.
                for (int i = 6; i > 0; i--)
                {
                    angle = (float)(i * 60) * Mathf.Deg2Rad;
                    hx = Game.M.hexMap[mapX, mapY].xPosition + Mathf.Cos(angle) * .5f;
                    hy = Game.M.hexMap[mapX, mapY].yPosition + Mathf.Sin(angle) * .5f;

                    Vector3 newPosition = new Vector3(hx, hy, 0f);
                    vertices.Add(newPosition);
                    normals.Add(new Vector3(0, 0, 1));

                    // Each corner gets the matching point on the tile: the right corner the right
                    // middle, the 300 and 240 degree corners the bottom edge at three quarters and
                    // one quarter across.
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

                // Four triangles fan from the cell's first vertex, twelve indices per cell,
                // relying on exactly six vertices per cell.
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
        // at most 10922 cells.
        newMesh.vertices = vertices.ToArray();
        newMesh.triangles = indices.ToArray();
        newMesh.uv = textureCoordinates.ToArray();
        newMesh.normals = normals.ToArray();
        mf.mesh = newMesh;
    }
}
