/*
 * Draws an editor panel for the hex at EditorMenu.EditX/EditY while EditorMenu.menuController is
 * -1, covering anti-air, port size, map label text and type, default text colour and a
 * jump-to-coordinates control. Adding a label to an unlabelled hex writes the label data, passes
 * the coordinates to MapLabelObjEditor.Set and then instantiates a label prefab, whose Awake reads
 * those static coordinates. In hex save mode, clicks in Update toggle each hex's movePath between
 * 0 and 23. HexSaveMapToFile writes every marked hex as an "xyArea=x,y" line, and HexSaveMapClear
 * resets any nonzero movePath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MapLabelEditor : UnityEngine.MonoBehaviour
{
	public static bool			Remove = false;
	private int					mapLabelID;
	private string[]			mapLabelIDText = new [] {"Hover", "Res. Large", "Res. Small", "Land", "Water Large", "Water Small", "River"};
	private string[]			textColor = new [] {"Dark", "Light"};
	private string				labelText = string.Empty;
	/// <summary>
	/// Prefabs indexed by the selected mapLabelID; the chosen one is placed at the hex's x and y
	/// while keeping its own z.
	/// </summary>
	public UnityEngine.Transform[] mapLabelObject = new UnityEngine.Transform[6];
	public UnityEngine.GUISkin	mainEditorSkin;
	private float				xPosition = 10.0f;
	private float				xPosition2 = 427.0f;
	private float				xPosition3 = 550.0f;
	private float				xPosition4 = 750.0f;
	private float 				buttonWidth = 120;
	/// <summary>
	/// These heights are read from Screen.height once, when the component is created, and most
	/// controls are placed relative to them.
	/// </summary>
	private float				yTextPosition = UnityEngine.Screen.height - 95;
	private float				yPosition = UnityEngine.Screen.height - 70;

	private bool				hexSaveMode = false;
	
	private string				xGotoString = string.Empty;
	private string				yGotoString = string.Empty;
	private int					xGoto;
	private int					yGoto;

	private void Start()
	{
	}

	private void Update()
	{
		// Only a left-button release inside the editor border with save mode on counts; any
		// nonzero movePath, including 23, goes back to 0, so a second click unmarks the hex.
		if (UnityEngine.Input.GetMouseButtonUp(0) && this.hexSaveMode && Mouse.WithinBorderEditor()) {
			if (Game.M.map[EditorMenu.EditX, EditorMenu.EditY].movePath == 0) {
				Game.M.map[EditorMenu.EditX, EditorMenu.EditY].movePath = 23; // This means that there is something to be saved to file. 
				// 23 isn't a special value, its just really unlikely that anyone will ever want to use this border value.
			}
			else {
				Game.M.map[EditorMenu.EditX, EditorMenu.EditY].movePath = 0;
			}
			MapManager.ChangeSingle(MapManager.MovePathMap, EditorMenu.EditX, EditorMenu.EditY); 
		}
	}

	private void OnGUI()
	{
		UnityEngine.GUI.skin = this.mainEditorSkin;
		UnityEngine.GUI.depth = 1;
		if (EditorMenu.menuController == -1) {
			// Hex anti-air and port "size", individually set.
			UnityEngine.GUI.Box(new UnityEngine.Rect(5.0f, yTextPosition - 45.0f, 90.0f, 60.0f), "Hex Anti-Air:");
			UnityEngine.GUI.Box(new UnityEngine.Rect(105.0f, yTextPosition - 45.0f, 30.0f, 60.0f), Game.M.map[EditorMenu.EditX, EditorMenu.EditY].aa.ToString());
			// The old value is kept so the anti-air object is created only on the step from 0 to a
			// positive count, e.g. 0 to 1 creates it but 1 to 2 does not.
			int oldAA = Game.M.map[EditorMenu.EditX, EditorMenu.EditY].aa;
			Game.M.map[EditorMenu.EditX, EditorMenu.EditY].aa = GUIX.ButtonIncDec(Game.M.map[EditorMenu.EditX, EditorMenu.EditY].aa, 130.0f, yTextPosition - 45.0f, true, 0, Game.M.maxAA);
			if(oldAA == 0 && Game.M.map[EditorMenu.EditX, EditorMenu.EditY].aa > 0){
				ObjectManager.InstantiateAA(EditorMenu.EditX, EditorMenu.EditY);
			}

			////// Port Size
			UnityEngine.GUI.Box(new UnityEngine.Rect(5.0f, yTextPosition - 25f, 90.0f, 60.0f), "Port size:");
			UnityEngine.GUI.Box(new UnityEngine.Rect(105.0f, yTextPosition - 25.0f, 30.0f, 60.0f), Game.M.map[EditorMenu.EditX, EditorMenu.EditY].portSize.ToString());
			Game.M.map[EditorMenu.EditX, EditorMenu.EditY].portSize = GUIX.ButtonIncDec(Game.M.map[EditorMenu.EditX, EditorMenu.EditY].portSize, 130.0f, yTextPosition - 25.0f, true, 0, 9);
			
			// We're going to make the map label similar to the editor cursor. Click on a hex with a label to edit it.
			if(Input.GetMouseButtonUp(0) && Mouse.WithinBorderEditor()) {
				labelText = Game.M.map[EditorMenu.EditX, EditorMenu.EditY].mapLabel.text;
			}
			labelText = UnityEngine.GUI.TextField(new UnityEngine.Rect(xPosition, yTextPosition, 350.0f, 25.0f), labelText, SuperStyle.TextList);
			mapLabelID = UnityEngine.GUI.SelectionGrid(new Rect(xPosition, Screen.height - 70, 350, 40), mapLabelID, mapLabelIDText, 4);
			
			UnityEngine.GUI.Box(new UnityEngine.Rect(xPosition, Screen.height - 22, 216.0f, 25.0f), "Default text colorization");
			// The colour choice is stored in Game.M.version as 0 for Dark or 1 for Light.
			Game.M.version = UnityEngine.GUI.SelectionGrid(new Rect(xPosition + 150, Screen.height - 25, 200, 25), Game.M.version, textColor, 2);

			if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.xPosition2, this.yTextPosition, this.buttonWidth, 25.0f), "Add Map Label")) {
				// Empty text means the hex has no label object yet. Set must run before
				// Instantiate because the new object's Awake copies the static coordinates.
				if(Game.M.map[EditorMenu.EditX, EditorMenu.EditY].mapLabel.text.Length == 0){
					Game.M.map[EditorMenu.EditX, EditorMenu.EditY].mapLabel.Set(mapLabelID, labelText);
					MapLabelObjEditor.Set(EditorMenu.EditX, EditorMenu.EditY); // This static singleton system is only to prevent serialisation.
					UnityEngine.Object.Instantiate(this.mapLabelObject[mapLabelID], new Vector3(Game.M.hexMap[EditorMenu.EditX, EditorMenu.EditY].xPosition, Game.M.hexMap[EditorMenu.EditX, EditorMenu.EditY].yPosition, this.mapLabelObject[mapLabelID].position.z), Quaternion.identity);
				}
				else{
					// An existing label is updated in place: the tile flag makes its object copy
					// the new text in its Update and then clear the flag.
					Game.M.map[EditorMenu.EditX, EditorMenu.EditY].UpdateTileOn();
					Game.M.map[EditorMenu.EditX, EditorMenu.EditY].mapLabel.Set(mapLabelID, labelText);
				}

			}

			if(UnityEngine.GUI.Button(new UnityEngine.Rect(this.xPosition2, this.yTextPosition + 60, this.buttonWidth, 25.0f), "Remove")) {
				// Only the data is cleared; the label object sees the empty text in its Update and
				// destroys itself.
				Game.M.map[EditorMenu.EditX, EditorMenu.EditY].mapLabel.Clear();
			}
			
			hexSaveMode = GUI.Toggle(new Rect(xPosition3 + 25, yTextPosition, 125, 25), hexSaveMode, new GUIContent("Hex Save Mode", "Select a group of hexes to save to file as coordinates for events"));
			if(hexSaveMode){
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.xPosition3 + 25, this.yTextPosition + 25, 125, 25.0f), "Save Hexes to file")) {
					HexSaveMapToFile();
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.xPosition3 + 25, this.yTextPosition + 60, 125, 25.0f), "Clear Hexes")) {
					HexSaveMapClear();
				}
			}
			
			GotoLocation();
		}
	}

	private void HexSaveMapClear(){
		for (int x = 0; x < Game.M.mapWidth; x++){
			for (int y = 0; y < Game.M.mapHeight; y++){
				if(Game.M.map[x, y].movePath > 0) {
					Game.M.map[x, y].movePath = 0;
					MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
				}
			}
		}
	}

	private void HexSaveMapToFile(){
		List<string> myArray = new List<string>();
		for (int x = 0; x < Game.M.mapWidth; x++){
			for (int y = 0; y < Game.M.mapHeight; y++){
				// Only hexes marked 23 are written; x is the outer loop, so (0,3) comes before
				// (1,0).
				if(Game.M.map[x, y].movePath == 23) {
					myArray.Add("xyArea=" + x + "," + y); // Possible that having no connecting tags between these isn't great, but at least its easy for humans to read & edit this way.
				}
			}
		}

		// The file is overwritten on each save, and with no marked hexes it is left empty.
		File.WriteAllLines(Game.DefaultUserDataPath + "savedXY_locations.txt", myArray.ToArray());
		MessageManager.SendGUIMessage(Game.DefaultUserDataPath + "savedXY_locations.txt.");
	}

	private void GotoLocation(){
		xGotoString = UnityEngine.GUI.TextField(new Rect(250, yTextPosition - 45, 40, 20), xGotoString, SuperStyle.TextList);
		yGotoString = UnityEngine.GUI.TextField(new Rect(300, yTextPosition - 45, 40, 20), yGotoString, SuperStyle.TextList);
		if(GUI.Button(new Rect(350, yTextPosition - 45, 100, 20), "Goto Location")){
			// Empty or non-numeric input makes Parse throw, which resets both coordinates to 0 and
			// clears both fields.
			try{
				xGoto = Int32.Parse(xGotoString);
				yGoto = Int32.Parse(yGotoString);
			}
			catch{
				xGoto = 0; yGoto = 0;
				xGotoString = string.Empty; yGotoString = string.Empty;
			}
			// Out-of-range values are clamped to the map, and the field is cleared. For example,
			// with a width of 40, an entry of 55 becomes 39.
			if (xGoto >= Game.M.mapWidth){
				xGoto = Game.M.mapWidth - 1; xGotoString = string.Empty;
			}
			if (yGoto >= Game.M.mapHeight){
				yGoto = Game.M.mapHeight - 1; yGotoString = string.Empty;
			}
			if (xGoto < 0){
				xGoto = 0; xGotoString = string.Empty;
			}
			if (yGoto < 0){
				yGoto = 0; yGotoString = string.Empty;
			}
			// The cursor and camera both move to the clamped hex.
			EditorCursor.Set(xGoto, yGoto);
			Mouse.MoveCameraTo(xGoto, yGoto);
		}
	}
}
