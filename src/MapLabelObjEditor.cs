public class MapLabelObjEditor : UnityEngine.MonoBehaviour
{
	/* This is only a cleanup script for map labels in Editor mode. */

	private static int X;
	private static int Y;
	
	private int 	x;
	private int		y;

	void Awake() {
		this.x = MapLabelObjEditor.X;
		this.y = MapLabelObjEditor.Y;
		
		UnityEngine.TextMesh[] tm = this.gameObject.GetComponents<UnityEngine.TextMesh>();
		tm[0].text = Game.M.map[this.x, this.y].mapLabel.text;
		// The text is shifted down a quarter unit in its own space, below the hex centre.
		this.transform.Translate(0.0f, -0.25f, 0.0f, UnityEngine.Space.Self);
	}

	private void Update() {
		// The map can be replaced with a smaller one while this object lives; checking against the
		// current bounds first keeps the indexing below from going out of range.
		if (this.x >= Game.M.map.GetLength(0) || y >= Game.M.map.GetLength(1)){ // If the hex doesn't exist, destroy this thing.
			UnityEngine.Object.Destroy(this.gameObject);
		}
		else 
		{
			// Clearing the text, as the Remove button does, is the only signal this object needs
			// to destroy itself.
			if(Game.M.map[this.x, this.y].mapLabel.text.Length == 0){
				Remove();
			}

			// The tile update flag is set by the editor's edit path and cleared here once the text
			// is copied, so each edit refreshes the mesh once.
			if(Game.M.map[this.x, this.y].IsTileUpdate()) { // If the label text has changed, update the text.
				UnityEngine.TextMesh[] tm = this.gameObject.GetComponents<UnityEngine.TextMesh>();
				tm[0].text = Game.M.map[this.x, this.y].mapLabel.text;
				Game.M.map[this.x, this.y].UpdateTileOff();
			}
		}
	}

	private void Remove(){
		Game.M.map[this.x, this.y].mapLabel.Clear();
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public static void Set(int xPos, int yPos){
		MapLabelObjEditor.X = xPos; MapLabelObjEditor.Y = yPos;
	}
}
