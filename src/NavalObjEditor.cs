/*
 * Shows and edits one fleet marker in the map editor, tracking the hex at xPos, yPos whose fleet
 * lives in Game.M.map. Awake takes that hex from ObjectManager.NavalXY, and both Awake and Update
 * funnel into InfoAndAIUpdate. InfoAndAIUpdate prunes sunk ships, picks the atlas tile through
 * UpdateImage and ChangeUV, nudges the marker off land and air markers, and redraws the count
 * label. While the editor cursor sits on the hex, Delete removes the fleet with refunds, and Alt
 * or Ctrl with a right click moves it to an empty hex or merges it into another fleet.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavalObjEditor : MonoBehaviour {
	private int xPos;
	private int yPos;
	private int owner;
	public Texture[] images; //0 = allied, 1 = axis;
	
	private Vector2 scrollPositionName;
	
	// Use this for initialization
	void Awake () {
		images[0] = ImageManager.UpdateUnitsImage(images[0]);
		images[1] = ImageManager.UpdateUnitsImageAlt(images[1]);
		
		// The hex is copied into this component before ObjectManager.ClearNaval() runs, so the
		// marker keeps its own coordinates from here on.
		xPos = ObjectManager.NavalXY.x;
		yPos = ObjectManager.NavalXY.y;
		ObjectManager.ClearNaval();
		// The owner comes from the first unit, so the fleet at this hex must hold at least one
		// unit when the component wakes.
		owner = Game.M.map[xPos, yPos].naval.group[0].owner;
		if (Game.M.map[xPos, yPos].HasLand || Game.M.map[xPos, yPos].HasAir)
		{
			ShiftFleetIfLandUnitInHex();
		}
		// Time.time is appended so markers created at different moments get different object
		// names.
		this.gameObject.name = Game.M.country[Game.M.map[xPos, yPos].naval.group[0].owner].name + " Fleet " + Time.time;
		
		Game.M.map[xPos, yPos].naval.ResetEditor();
		
		UpdateImage();
		
		Game.M.map[xPos, yPos].UpdateUnits();
		
		InfoAndAIUpdate();
	}
	
	// Update is called once per frame
	void Update () {
		// The label and image are rebuilt only when the hex reports a naval change, not on every
		// frame.
		if (Game.M.map[xPos, yPos].IsNavalUpdate())
		{
			InfoAndAIUpdate();
		}
		
		if (UnitOnSelector())
		{
			if (Input.GetKeyUp(KeyCode.Delete))
			{
				// Land-branch units carried by the fleet give their transport cost back before
				// Destroy() returns names, manpower and logistics.
				foreach (Unit item in Game.M.map[xPos, yPos].naval.group)
				{
					if (item.IsLandBranch())
					{
						Game.M.country[owner].transportsUsed -= item.TransportCost;
					}
				}
				Game.M.map[xPos, yPos].UpdateAirOn();
				Game.M.map[xPos, yPos].UpdateLandOn();
				Destroy();
			}
			
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.LeftControl))
			{
				if (Input.GetMouseButtonUp(1))
				{ // right mouse button
					// An empty target hex takes over this Fleet object, the old hex gets a fresh
					// empty Fleet, and the marker jumps to the target's world position.
					if (Game.M.map[Mouse.X, Mouse.Y].naval.IsEmpty)
					{
						this.transform.position = new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition, Game.M.hexMap[Mouse.X, Mouse.Y].yPosition, this.transform.position.z);
						
						Game.M.map[Mouse.X, Mouse.Y].naval = Game.M.map[xPos, yPos].naval;
						Game.M.map[xPos, yPos].naval = new Fleet();
						
						xPos = Mouse.X;
						yPos = Mouse.Y;
		
						// Ending on a port gives control of that hex to the fleet's owner and
						// redraws only that one cell of the control map.
						if (Game.M.map[Mouse.X, Mouse.Y].IsPort())
						{
							Game.M.map[Mouse.X, Mouse.Y].control = owner;
							MapManager.ChangeSingle(MapManager.ControlMap, Mouse.X, Mouse.Y);
						}
						
						Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
					} 
					else if (Mouse.X != xPos || Mouse.Y != yPos)
					{
						// An occupied target hex other than this one absorbs all of this fleet's
						// units, and this marker is destroyed; right-clicking the fleet's own hex
						// does nothing.
						Game.M.map[Mouse.X, Mouse.Y].naval.group.AddRange(Game.M.map[xPos, yPos].naval.group);
						
						Game.M.map[xPos, yPos].naval.group.Clear();	
						
						Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
						Destroy(this.gameObject);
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
		} else
		{
			return false;	
		}
	}
	
	/// <summary>
	/// The first matching case wins: with both land and air slots empty the marker is centred, with
	/// both occupied it shifts 0.4 along x and y, and with exactly one occupied it shifts 0.2.
	/// </summary>
	void ShiftFleetIfLandUnitInHex()
	{
		float land = 0.2f;
		float air = 0.4f;
		
		if (Game.M.map[xPos, yPos].HasEmptyLand && Game.M.map[xPos, yPos].HasEmptyAir)
		{
			this.transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, this.transform.position.z);
		} else if (Game.M.map[xPos, yPos].HasLand && Game.M.map[xPos, yPos].HasAir)
		{
			this.transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition + air, Game.M.hexMap[xPos, yPos].yPosition + air, this.transform.position.z);
		} else if (Game.M.map[xPos, yPos].HasLand ^ Game.M.map[xPos, yPos].HasAir)
		{
			this.transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition + land, Game.M.hexMap[xPos, yPos].yPosition + land, this.transform.position.z);
		}
	}
	
	/// <summary>
	/// Selects one 90 by 76 pixel tile from the atlas; tileTypeX is a 1-based column and tileTypeY
	/// a 1-based row counted from the top, flipped because UV v grows upward. For a 900 by 760
	/// texture (10 by 10 tiles), column 3 and row 2 give u 0.2 to 0.3 and v 0.8 to 0.9. The corners
	/// go to bottom-left, top-right, bottom-right and top-left, in that order.
	/// </summary>
	void ChangeUV(int tileTypeX, int tileTypeY)
	{
		int textureWidth = this.GetComponent<Renderer>().material.mainTexture.width;
		int textureHeight = this.GetComponent<Renderer>().material.mainTexture.height;
		
		int imageTilesX = textureWidth/90;
		int imageTilesY = textureHeight/76;
		//ex. x: 2 * 90 = 180(offset from left edge), y: 3 * 76 = 228 (offset from top edge);
		
		float x1 = (float)(tileTypeX-1)/imageTilesX;
		float y1 = (float)(imageTilesY-tileTypeY)/imageTilesY;
		
		float x2 = (float)tileTypeX/imageTilesX;
		float y2 = (float)(imageTilesY-tileTypeY+1)/imageTilesY;
		
		float x3 = (float)tileTypeX/imageTilesX;
		float y3 = (float)(imageTilesY-tileTypeY)/imageTilesY;
		
		float x4 = (float)(tileTypeX-1)/imageTilesX;
		float y4 = (float)(imageTilesY-tileTypeY+1)/imageTilesY;
		
		Mesh mesh = this.GetComponent<MeshFilter>().mesh;
		Vector2[] uvs = mesh.uv;
		uvs[0] = new Vector2(x1, y1);
		uvs[1] = new Vector2(x2, y2);
		uvs[2] = new Vector2(x3, y3);
		uvs[3] = new Vector2(x4, y4);
		mesh.uv = uvs;	
	}
	
	void InfoAndAIUpdate()
	{
		// A hex outside the map removes the marker at once, before any map lookup can index out of
		// range.
		if (xPos >= Game.M.mapWidth || yPos >= Game.M.mapHeight)
		{
			Destroy(this.gameObject);
			return;
		}
		
		for (int i = 0; i < Game.M.map[xPos, yPos].naval.Count; i++)
		{
			// Sunk ships that carry a name put it back into the owner's sorted name pool for their
			// kind before they are removed below.
			if (Game.M.map[xPos, yPos].naval.group[i].health == 0 && Game.M.map[xPos, yPos].naval.group[i].name != string.Empty)
			{
				Game.M.unitNames[owner, Game.M.map[xPos, yPos].naval.group[i].kind].Add(Game.M.map[xPos, yPos].naval.group[i].name);
				Game.M.unitNames[owner, Game.M.map[xPos, yPos].naval.group[i].kind].Sort();
			}
		}
		
		Game.M.map[xPos, yPos].naval.group.RemoveAll(i => i.health == 0);
		
		// Unity defers destroying the object to the end of the frame, so the label code below
		// still runs on the emptied fleet.
		if (Game.M.map[xPos, yPos].naval.IsEmpty)
		{
			Destroy();
		}
		
		int surface = Game.M.map[xPos, yPos].naval.SurfaceGroupCount();
		int carrier = Game.M.map[xPos, yPos].naval.CarrierGroupCount();
		int land = Game.M.map[xPos, yPos].naval.LandGroupCount();
		
		// The label joins carriers in aqua, surface groups, and land units in green with slashes;
		// carriers 2, surface 3 and land 1 give aqua 2/3/green 1, while surface 0 drops both the
		// surface part and the first slash.
		string surStr = string.Empty;
		string carStr = string.Empty;
		string lndStr = string.Empty;
		string sep = string.Empty;
		string sep2 = string.Empty;
		
		TextMesh[] text = this.GetComponentsInChildren<TextMesh>();
		text[0].color = Color.white;
		UpdateImage();
		ShiftFleetIfLandUnitInHex();
		
		if (carrier > 0)
		{
			carStr = "<color=aqua>" + carrier + "</color>";
		}
		if (surface > 0)
		{
			surStr = "" + surface;
		}
		
		if (surface > 0 && carrier > 0)
		{
			sep = "/";
		}
		
		// The second slash appears only when land units follow at least one naval count.
		if(surface > 0 || carrier > 0)
		{
			if(land > 0)
			{
				sep2 = "/";
			}
		}
		
		if (land > 0)
		{
			lndStr = "<color=green>" + land + "</color>";
		}
		
		text[0].text = carStr + sep + surStr + sep2 + lndStr;
		
		Game.M.map[xPos, yPos].UpdateNavalOff();
		
		//Hide/Show Units based on units flag
		if (Game.M.toggleUnits[0])
		{
			this.GetComponent<Renderer>().enabled = true;
			Renderer[] rendUnits = this.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in rendUnits)
			{
				r.enabled = true;
			}
		} else
		{
			this.GetComponent<Renderer>().enabled = false;
			Renderer[] rendUnits = this.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in rendUnits)
			{
				r.enabled = false;
			}
		}
	}
	
	void UpdateImage()
	{
		// The column is the fleet-marker tile, or the sub-group tile for a sub fleet; the row is
		// the fleet's owner() value.
		int tile = Unit.FleetMarkerImage;
		
		if (Game.M.map[xPos, yPos].naval.IsSubFleet())
		{
			tile = Unit.SubGroupImage;
		}
		ChangeUV(tile, Game.M.map[xPos, yPos].naval.owner());
	}
	
	/// <summary>
	/// For each unit, returns its name to the pool, refunds its maxHealth as manpower and frees its
	/// logistics; it then empties the group and destroys the marker.
	/// </summary>
	void Destroy()
	{
		foreach (Unit item in Game.M.map[xPos, yPos].naval.group)
		{
			if (item.name != string.Empty)
			{
				Game.M.unitNames[owner, item.kind].Add(item.name);
			}
			Game.M.country[owner].manpower += item.maxHealth;
			Game.M.country[owner].logisticsUsed -= item.LogisticsCost;
			Game.M.unitNames[owner, item.kind].Sort();
		}
		EditorMenu.SortUnitNames(owner, 1);
		Game.M.map[xPos, yPos].naval.group.Clear();
		Destroy(this.gameObject);
	}
}
