/*
 * Links an air unit on the map grid to a sprite in the editor. Awake reads the hex from
 * ObjectManager.AirXY and then calls ClearAir, so AirXY must be set just before this object is
 * created. Each frame it refreshes the label, offset and visibility when the hex reports an air
 * update. When the editor cursor is on its hex, F2 deletes the unit, and Shift with a right-click
 * release moves it to a land hex with empty air. Deleting gives the unit's name, manpower and
 * logistics back to its owner.
 */
using UnityEngine;

public class AirObjEditor : MonoBehaviour
{
  private int xPos;
  private int yPos;
  private int owner;

  public Texture[] images;

  // Use this for initialization
  void Awake()
  {
    images[0] = ImageManager.UpdateUnitsImage(images[0]);
    images[1] = ImageManager.UpdateUnitsImageAlt(images[1]);

    xPos = ObjectManager.AirXY.x;
    yPos = ObjectManager.AirXY.y;
    
    ObjectManager.ClearAir();

    // The owner is cached here because ChangeUV and Destroy use it as the atlas row and as the
    // country index.
    owner = Game.M.map[xPos, yPos].air.owner;
    gameObject.name = Game.M.map[xPos, yPos].air.name;

    if (Game.M.map[xPos, yPos].HasLand)
    {
      ShiftAirUnitIfLandUnitInHex();
    }

    // Atlas columns are 1-based, so kind 0 maps to column 1.
    ChangeUV(Game.M.map[xPos, yPos].air.kind + 1, owner);

    Game.M.map[xPos, yPos].UpdateUnits();

    transform.Translate(new Vector3(0, 0, -1));

    InfoAndAIUpdate();
  }

  // Update is called once per frame
  void Update()
  {
    // This only refreshes when the hex flags an air update, so the label and renderers are not
    // rebuilt every frame.
    if (Game.M.map[xPos, yPos].IsAirUpdate())
    {
      InfoAndAIUpdate();
    }

    if (UnitOnSelector()) 
    {
      if (Input.GetKey(KeyCode.F2))
      {
        Game.M.map[xPos, yPos].UpdateNavalOn();
        Game.M.map[xPos, yPos].UpdateLandOn();
        Destroy();
      }

      if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
      {
        if (Input.GetMouseButtonUp(1))
        {
          if (Game.M.map[Mouse.X, Mouse.Y].IsLand() && Game.M.map[Mouse.X, Mouse.Y].HasEmptyAir)
          {
            transform.position = new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition,
                                             Game.M.hexMap[Mouse.X, Mouse.Y].yPosition,
                                             transform.position.z);
            // The air reference moves to the target hex and the source is cleared. xPos and yPos
            // then follow, so later lookups use the new hex.
            Game.M.map[Mouse.X, Mouse.Y].air = Game.M.map[xPos, yPos].air;
            Game.M.map[xPos, yPos].air = null;

            xPos = Mouse.X;
            yPos = Mouse.Y;

            Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
          }
        }
      }
    }
  }

  bool UnitOnSelector()
  {
    if (xPos == EditorCursor.X && yPos == EditorCursor.Y)
    {
      return true;
    }

    return false;
  }

  void ChangeUV(int tileTypeX, int tileTypeY)
  {
    int textureWidth = GetComponent<Renderer>().material.mainTexture.width;
    int textureHeight = GetComponent<Renderer>().material.mainTexture.height;

    // The atlas is cut into 90x76 pixel tiles. With a 900x760 texture, that gives 10 columns and
    // 10 rows.
    int xTileCount = textureWidth / 90;
    int yTileCount = textureHeight / 76;
    
    // Calculate the texture coordinates of the unit
    float xPosStart = (float)(tileTypeX - 1) / xTileCount;
    // Rows are counted from the top because UV v rises upward. With 10 rows and owner 1, v runs
    // from 0.9 to 1.0, and kind 0 gives u from 0 to 0.1.
    float yPosStart = (float)(yTileCount - tileTypeY) / yTileCount;

    float xPosEnd = (float)tileTypeX / xTileCount;
    float yPosEnd = (float)(yTileCount - tileTypeY + 1) / yTileCount;

    // Change UV values of the mesh
    float right = (float)tileTypeX / xTileCount;
    float down = (float)(yTileCount - tileTypeY) / yTileCount;

    float left = (float)(tileTypeX - 1) / xTileCount;
    float up = (float)(yTileCount - tileTypeY + 1) / yTileCount;

    Mesh mesh = GetComponent<MeshFilter>().mesh;

    // Which corner each of the four UVs lands on depends on the mesh's vertex order.
    Vector2[] uvs = mesh.uv;
    uvs[0] = new Vector2(xPosStart, yPosStart);
    uvs[1] = new Vector2(xPosEnd, yPosEnd);
    uvs[2] = new Vector2(right, down);
    uvs[3] = new Vector2(left, up);

    mesh.uv = uvs;
  }

  private void InfoAndAIUpdate()
  {
    Game.M.map[xPos, yPos].UpdateAirOff();

    if (xPos >= Game.M.mapWidth ||
        yPos >= Game.M.mapHeight)
    {
      Destroy();
      return;
    }

    // A unit with health below 1 is removed through Destroy, which also gives back its resources.
    if (Game.M.map[xPos, yPos].air.health < 1)
    {
      Destroy();
      return;
    }

    TextMesh[] textarray = GetComponentsInChildren<TextMesh>();
    // Index 0 is assumed to be the unit's label.
    textarray[0].color = Color.white;

    Game.M.map[xPos, yPos].UpdateLandOn();
    Game.M.map[xPos, yPos].UpdateNavalOn();

    textarray[0].text =
      Game.M.map[xPos, yPos].air.KindSizeName()
      + "\n" + Game.M.map[xPos, yPos].air.health;

    ShiftAirUnitIfLandUnitInHex();

    // toggleUnits[0] acts as the air layer's visibility switch for the root renderer and all child
    // renderers.
    if (Game.M.toggleUnits[0])
    {
      GetComponent<Renderer>().enabled = true;

      Renderer[] mRenderers = GetComponentsInChildren<Renderer>();
      foreach (Renderer r in mRenderers)
      {
        r.enabled = true;
      }
    }
    else
    {
      GetComponent<Renderer>().enabled = false;

      Renderer[] mRenderers = GetComponentsInChildren<Renderer>();
      foreach (Renderer r in mRenderers)
      {
        r.enabled = false;
      }
    }

    ChangeUV(Game.M.map[xPos, yPos].air.kind + 1, owner);
  }

  private void Destroy()
  {
    // Empty names are not returned, but the name list is re-sorted either way.
    if (Game.M.map[xPos, yPos].air.name != string.Empty)
    {
      Game.M.unitNames[owner, Game.M.map[xPos, yPos].air.kind].Add(Game.M.map[xPos, yPos].air.name);
    }

    Game.M.unitNames[owner, Game.M.map[xPos, yPos].air.kind].Sort();

    // Removing the unit refunds its full maxHealth as manpower, not its current health.
    Game.M.country[owner].manpower += Game.M.map[xPos, yPos].air.maxHealth;
    Game.M.country[owner].logisticsUsed -= Game.M.map[xPos, yPos].air.LogisticsCost;

    Game.M.map[xPos, yPos].air = null;
    // Passing gameObject calls Unity's Object.Destroy instead of this parameterless method.
    Destroy(gameObject);
  }

  private void ShiftAirUnitIfLandUnitInHex()
  {
    if (Game.M.map[xPos, yPos].HasLand)
    {
      // When a land unit shares the hex, the air sprite shifts by 0.2 on both axes so the two stay
      // visible.
      transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition + 0.2f,
                                       Game.M.hexMap[xPos, yPos].yPosition + 0.2f,
                                       transform.position.z);
    }
    else
    {
      transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition,
                                       Game.M.hexMap[xPos, yPos].yPosition,
                                       transform.position.z);
    }
  }
}
