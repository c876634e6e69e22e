/*
 * A Unity component that shows one land unit on a map editor tile and stays bound to one map cell.
 * On wake it adjusts its two textures, picks the unit's atlas frame and refreshes the tile. Each
 * frame it refreshes again when the cell reports a land update. While the editor cursor is on its
 * cell, F1 removes the unit and Ctrl with right-button release moves it to an empty land cell.
 * Removal returns the unit's name to the owner's pool and refunds manpower and logistics.
 */
using UnityEngine;

public class LandObjEditor : MonoBehaviour {

	int xPos;
	int yPos;
	int owner;

	public Texture[] images;

	// Use this for initialization
	void Awake () {
		images[0] = ImageManager.UpdateUnitsImage (images [0]);
		images[1] = ImageManager.UpdateUnitsImageAlt (images [1]);

		// The cell coordinates are copied once and change only on a move, and every later map
		// access goes through them.
		xPos = ObjectManager.LandXY.x;
		yPos = ObjectManager.LandXY.y;

		ObjectManager.ClearLand ();
		// Owner is cached here and serves as the atlas row in ChangeUV and as the index into
		// unitNames and country in Destroy.
		owner = Game.M.map [xPos, yPos].land.owner;
		gameObject.name = Game.M.map[xPos, yPos].land.name;
		// Update Land Texture on Tile
		ChangeUV (Game.M.map [xPos, yPos].land.SetImage(), owner);
		// Update Land Num on Tile
		Game.M.map[xPos, yPos].UpdateUnits();

		// Info Update and AI Update check
		InfoAndAIUpdate ();
	}

	void Update() {
		// Update when Land Updated
		if (Game.M.map [xPos, yPos].IsLandUpdate ()) {
			InfoAndAIUpdate ();
		}


		// Check of mouse on Selector or not
		if (UnitOnSelector ()) {	// On Selector

			if (Input.GetKey (KeyCode.F1)) {
				Game.M.map [xPos, yPos].UpdateAirOn ();
				Game.M.map [xPos, yPos].UpdateNavalOn ();
				Destroy ();
			}


			// The unit moves only when the target cell is land with an empty land slot.
			if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {

				if(Input.GetMouseButtonUp(1) && Game.M.map[Mouse.X, Mouse.Y].IsLand() 
					&& Game.M.map[Mouse.X, Mouse.Y].HasEmptyLand)
				{
					transform.position = 
						new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition, Game.M.hexMap[Mouse.X, Mouse.Y].yPosition, transform.position.z);				

					// The land reference moves to the target cell and the source is cleared, then
					// the coordinates follow so later refreshes read the new cell.
					Game.M.map[Mouse.X, Mouse.Y].land = Game.M.map[xPos, yPos].land;
					Game.M.map[xPos, yPos].land = null;
					
					xPos = Mouse.X;
					yPos = Mouse.Y;
					Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
				}

			}

		}


	}

	// Check unit mouse on or not
	bool UnitOnSelector() {
		if (xPos == EditorCursor.X && yPos == EditorCursor.Y) 
		{
			return true;
		} 
		else 
		{
			return false;
		}
	}

	/// <summary>
	/// Atlas frames are 90 by 76 pixels, with tileTypeX counting columns from the left and
	/// tileTypeY counting rows from the top, both from 1. For example, a 900x304 texture gives 10
	/// columns and 4 rows, so column 3, row 1 spans u 0.2 to 0.3 and v 0.75 to 1.0.
	/// </summary>
	void ChangeUV(int tileTypeX, int tileTypeY) {
		int width = GetComponent<Renderer> ().material.mainTexture.width;
		int height = GetComponent<Renderer> ().material.mainTexture.height;

		int maxWidth = width / 90;
		int maxHeight = height / 76;

		float minWidth1 = (float) (tileTypeX - 1) / maxWidth;
		float maxHeight1 = (float) (maxHeight - tileTypeY) / maxHeight;

		float minWidth2 = (float)tileTypeX / maxWidth;
		float maxHeight2 = (float)(maxHeight - tileTypeY + 1) / maxHeight;

		float maxWidth3 = (float)tileTypeX / maxWidth;
		float minHeight1 = (float)(maxHeight - tileTypeY) / maxHeight;

		float maxWidth4 = (float)(tileTypeX - 1) / maxWidth;
		float minHeight2 = (float)(maxHeight - tileTypeY + 1) / maxHeight;

		Mesh mesh = GetComponent<MeshFilter> ().mesh;
		Vector2[] uv = mesh.uv;
		uv [0] = new Vector2 (minWidth1, maxHeight1);
		uv [1] = new Vector2 (minWidth2, maxHeight2);
		uv [2] = new Vector2 (maxWidth3, minHeight1);
		uv [3] = new Vector2 (maxWidth4, minHeight2);
		
		mesh.uv = uv;
	}
	


	void InfoAndAIUpdate() {

		Game.M.map [xPos, yPos].UpdateLandOff ();

		// Destroy when land unit health 0 or under
		if (xPos >= Game.M.mapWidth || yPos >= Game.M.mapHeight || Game.M.map[xPos, yPos].land.health < 1) {
			Destroy();
			return;
		}

		// Land Info Update
		TextMesh[] info = GetComponentsInChildren<TextMesh> ();
		info[0].color = Color.white;
		info[0].text = Game.M.map [xPos, yPos].land.KindSizeName() + "\n" + Game.M.map [xPos, yPos].land.health;




		if (Game.M.toggleUnits[0])
		{
			GetComponent<Renderer> ().enabled = true;
			// GetComponentsInChildren also returns this object's own renderer, so the whole unit
			// follows toggleUnits[0].
			Renderer[] renderers = GetComponentsInChildren<Renderer> ();
			foreach(Renderer r in renderers)
			{
				r.enabled = true;
			}
		}
		else
		{
			GetComponent<Renderer> ().enabled = false;
			Renderer[] renderers = GetComponentsInChildren<Renderer> ();
			foreach(Renderer r in renderers)
			{
				r.enabled = false;
			}
		}

		// Update Land Texture on Tile
		ChangeUV (Game.M.map [xPos, yPos].land.SetImage (), owner);
	}

	// Destroy
	void Destroy() {
		// A non-empty name goes back into the owner's pool for that kind, and the pool is sorted
		// afterwards.
		if (Game.M.map [xPos, yPos].land.name != string.Empty) {
			Game.M.unitNames [owner, Game.M.map [xPos, yPos].land.kind].Add (Game.M.map [xPos, yPos].land.name);
		}

		if (Game.M.map [xPos, yPos].land.IsHQ () && Game.M.map [xPos, yPos].land.generalID > 0) {
			General.Release(owner, Game.M.map [xPos, yPos].land.generalID);		// Release General when HQ destroyed.
		}

		Game.M.unitNames [owner, Game.M.map [xPos, yPos].land.kind].Sort ();
		// The unit's maxHealth is refunded as manpower and its logistics cost is freed before the
		// cell is cleared.
		Game.M.country[owner].manpower += Game.M.map [xPos, yPos].land.maxHealth;
		Game.M.country[owner].logisticsUsed -= Game.M.map[xPos, yPos].land.LogisticsCost;
		Game.M.map [xPos, yPos].land = null;
		Destroy (gameObject);
	}

}
