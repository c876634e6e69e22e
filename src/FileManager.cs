/*
 * Lists the files of one directory for Unity immediate-mode GUI pickers, and reads and writes
 * several binary and text user data files. LoadDirectory must run first. It fills three parallel
 * arrays that the SelectFromDirectory variants draw on each GUI pass and index with the caller's
 * selection: file names, names without extension, and GUI entries whose tooltips hold the last
 * write time. The fields fileName, FileChosen and deleteFile hold state across calls. A Delete
 * press sets deleteFile, and the next pass deletes the selected file and reloads the directory.
 * After a Start, Load or Save press with a nonempty name, callers read FileChosen and fileName.
 */
using UnityEngine;

using System.IO;

public class FileManager{
		
	/// <summary>
	/// File names with extension, in the same index order as the two lists below; used for the
	/// delete path and the "scn" check.
	/// </summary>
	string[] fileList;
	string[] fileNameListWOExt;
	/// <summary>
	/// Each entry shows the name without extension, with a tooltip built from the file's last write
	/// date and time.
	/// </summary>
	GUIContent[] fileNameListWOExtTimeStamp;
	Vector2 scrollPosition;
	/// <summary>
	/// Kept so that a delete can reload the same listing with the same filter.
	/// </summary>
	string searchPattern;
	
	/// <summary>
	/// Stays empty until LoadDirectory runs; SelectFromDirectoryCreateChallenge treats empty as no
	/// directory loaded.
	/// </summary>
	string dirLocation=string.Empty;
	public string fileName=string.Empty;
	/// <summary>
	/// Set by a Delete button press and acted on at the next call, because the button is drawn
	/// after the deletion step in the same method.
	/// </summary>
	bool deleteFile=false;
	
	/// <summary>
	/// Set only by a confirm press while fileName is nonempty; LoadDirectory resets it to false.
	/// </summary>
	public bool FileChosen=false;
	
	/// <summary>
	/// Column width of the list, the title box and the grid.
	/// </summary>
	const float width=200;
	/// <summary>
	/// Row height of each grid entry, also used for the title box and the buttons.
	/// </summary>
	const float height=25;
	
	GUIContent startContent=new GUIContent("Start","Begins the selected scenario");
	GUIContent deleteContent=new GUIContent("Delete","Remove the selected scenario");
	GUIContent saveSameContent=new GUIContent("Save","Save game with the file name above");

	public FileManager(){}
	
	//make no file chosen
	public void Clear(){
		fileName=string.Empty;
	}
	
	
	
	
	//Popup and shows a list of either saved games or scenarios. Populate this list with LoadFilesList.
	//fileSelected, the one selected is held here. This is outside the clas so that we can set
	//it to -1 to clear other places
	public void SelectFromDirectory(float x,float y,ref int fileSelected,string textLabel,bool deleteOption,bool loadOrSave,bool showStamp, GUIStyle dirStyle){
		
		//controls
		float sizeScroller=300;
		// Height of the scroll view's content; it stays 300 unless the list is taller.
		float heightScroller=300;
		bool shouldShowVert=true;
		
		// Twenty-five per file. For example, 8 files give 200, which is under 300, so there is no
		// vertical bar and the content height stays 300. 20 files give 500, which shows the bar
		// and sets the content height to 500. An empty list counts as 75.
		float actualSize=fileList.Length*height;
		if(fileList.Length==0){ actualSize=75; }
		
		if(actualSize<sizeScroller){
			shouldShowVert=false;
		}else{
			heightScroller=actualSize;
		}
		
		// The timestamp array has one entry per file, so this branch runs only when the directory
		// listing is nonempty.
		if(fileNameListWOExtTimeStamp.Length>0){

		GUI.Box(new Rect(x+5,y+2,width,height),textLabel);
		
		// The visible area is 270 high and starts one row below the title box, at y+25.
		scrollPosition=GUIX.BeginScrollView(new Rect(x,y+height,width,sizeScroller-30),
											scrollPosition,
											new Rect(0,0,width,heightScroller), false, shouldShowVert
											);

		if(showStamp){ fileSelected=GUI.SelectionGrid(new Rect(0,0,width,actualSize),fileSelected,fileNameListWOExtTimeStamp,1,dirStyle); }
		else{ fileSelected=GUI.SelectionGrid(new Rect(0,0,width,actualSize),fileSelected,fileNameListWOExt,1,dirStyle); }
		
		GUIX.EndScrollView();
	
		if(GUI.changed){
			if(fileSelected>-1){
				// The index maps through fileNameListWOExt, so fileName never carries the
				// extension.
				fileName=fileNameListWOExt[fileSelected];
			}
		}
		
		// Deletion happens one pass after the press. With no selection, the request is dropped
		// instead of being kept for later.
		if(deleteFile){
			if(fileSelected>-1){
				// Files whose name contains "scn" are never deleted. The flag is cleared, so a
				// new Delete press is needed for the next selection.
				if(!fileList[fileSelected].Contains("scn")){
					File.Delete(dirLocation+fileList[fileSelected]);
					// Rebuilding the lists and resetting the selection to -1 keeps the index from
					// pointing at an entry that has moved.
					LoadDirectory(dirLocation,searchPattern);
					deleteFile=false;
					fileSelected=-1;
					fileName=string.Empty;
				}else{
					MessageManager.SendGUIMessage("Can't delete scenarios from game.\nDelete from game folder."); 
					deleteFile=false;
				}
			}else{
				deleteFile=false;
			}
		}
		
		}else{
			
			// With an empty directory, load mode returns here and draws no buttons. Save mode goes
			// on and still shows the name field.
			GUI.Box(new Rect(x+5,y+2,width,20),"No files found");
			if(loadOrSave)fileName=string.Empty;	
			fileSelected=-1;
			if(loadOrSave)return;
		}
		
		
		/////buttons
		
		if(loadOrSave){
			 //load
			if(fileNameListWOExt.Length>0){
			
			
				// The buttons sit at y+300, just below the scroll area, which runs from y+25 to
				// y+295.
				if(GUI.Button(new Rect(x,y+sizeScroller,100,height),startContent,SuperStyle.Button100x25)){
					if(fileName.Length>0){
						FileChosen=true;
					}else{
						MessageManager.SendGUIMessage("Please select a game");		
					}
				}
				
				
				
				if(deleteOption && fileList.Length>0){
					if(GUI.Button(new Rect(x+100,y+sizeScroller,100,height),deleteContent,SuperStyle.Button100x25)){
						deleteFile=true;
					}
				}
				
				if(fileName.Length>0){
					GUI.Box(new Rect(x,y+sizeScroller+height,250,height),fileName+" selected");
				}else{
					GUI.Box(new Rect(x,y+sizeScroller+height,250,height),"Please select a game");						
				}
				
			}else{
				
				fileName=string.Empty;							
				GUI.Box(new Rect(x,y+sizeScroller+height,250,height),"No saved games available");
				
			}
			
		}else{ //save
	
			// In save mode, fileName can be typed, or filled by clicking a list entry to reuse an
			// existing name.
			fileName=GUIX.TextFieldWithEnter(new Rect(x,y+sizeScroller,175,20),fileName,40);
			
			//clear content
			if(GUI.Button(new Rect(x+175,y+sizeScroller-2,height,height),new GUIContent("X","Clear name"))){
				// Clears both the name and the selection, so the grid highlights nothing.
				fileName=string.Empty;
				fileSelected=-1;
			}
		
			if(GUI.Button(new Rect(x,y+sizeScroller+height,100,height),saveSameContent,SuperStyle.Button100x25)){
				if(fileName.Length>0){
					FileChosen=true;
				}else{
					MessageManager.SendGUIMessage("Enter file name");		
				}
			}
			
			if(deleteOption && fileList.Length>0){
				if(GUI.Button(new Rect(x+100,y+sizeScroller+height,100,height),deleteContent,SuperStyle.Button100x25)){
					deleteFile=true;
				}
			}
		}
		
	
		
	}
	
	//same but for editor
	public void SelectFromDirectoryEditor(float x,float y,ref int fileSelected,string textLabel,bool deleteOption,bool loadOrSave,bool showStamp){
		
		// Same layout and flow as SelectFromDirectory, except the grid uses SuperStyle.TextList,
		// the buttons use the default style, and the confirm button reads "Load".
		float sizeScroller=300;
		float heightScroller=300;
		bool shouldShowVert=true;
		
		float actualSize=fileList.Length*height;
		if(fileList.Length==0){ actualSize=75; }
		
		if(actualSize<sizeScroller){
			shouldShowVert=false;
		}else{
			heightScroller=actualSize;
		}		
		
		if(fileNameListWOExtTimeStamp.Length>0){
		
		GUI.Box(new Rect(x+5,y+2,width,height),textLabel);
		
		scrollPosition=GUIX.BeginScrollView(new Rect(x,y+height,width,sizeScroller-30),
											scrollPosition,
											new Rect(0,0,width,heightScroller), false, shouldShowVert
											);
		if(showStamp)fileSelected=GUI.SelectionGrid(new Rect(0,0,width,actualSize),fileSelected,fileNameListWOExtTimeStamp,1,SuperStyle.TextList);
		else fileSelected=GUI.SelectionGrid(new Rect(0,0,width,actualSize),fileSelected,fileNameListWOExt,1,SuperStyle.TextList);
		GUIX.EndScrollView();

		
	
		if(GUI.changed){
			if(fileSelected>-1){
				// Same name lookup as the main picker. The name has no extension, while deletion
				// below uses fileList at the same index.
				fileName=fileNameListWOExt[fileSelected];
			}
		}
		
		
		if(deleteFile){
			if(fileSelected>-1){
				if(!fileList[fileSelected].Contains("scn")){
					File.Delete(dirLocation+fileList[fileSelected]);
					LoadDirectory(dirLocation,searchPattern);
					deleteFile=false;
					fileSelected=-1;
					fileName=string.Empty;
				}else{
					MessageManager.SendGUIMessage("Can't delete scenarios from game.\nDelete from game folder."); 
					deleteFile=false;
				}
			}else{
				deleteFile=false;
			}
		}
		
		
		
		}else{
			
			GUI.Box(new Rect(x+5,y+2,width,20),"No files found");
			if(loadOrSave)fileName=string.Empty;	
			fileSelected=-1;
			// As in the main picker, load mode stops here when there are no files.
			if(loadOrSave)return;
		}

		
		if(loadOrSave){
			 //load
			if(fileNameListWOExt.Length>0){
			
			if(GUI.Button(new Rect(x,y+sizeScroller,100,height),"Load")){
				if(fileName.Length>0){
					FileChosen=true;
				}else{
					MessageManager.SendGUIMessage("Please select a game");		
				}
			}
			
			if(deleteOption && fileList.Length>0){
				if(GUI.Button(new Rect(x+100,y+sizeScroller,100,height),deleteContent)){
					deleteFile=true;
				}
			}
			
			if(fileName.Length>0){
				GUI.Box(new Rect(x,y+sizeScroller+height,250,height),fileName+" selected");
			}else{
				GUI.Box(new Rect(x,y+sizeScroller+height,250,height),"Please select a game");						
			}
				
			}else{
				fileName=string.Empty;							
				GUI.Box(new Rect(x,y+sizeScroller+height,250,height),"No saved games available");
			}
			
		}else{
	
			fileName=GUIX.TextFieldWithEnter(new Rect(x,y+sizeScroller,175,20),fileName,40);
			
			//clear
			if(GUI.Button(new Rect(x+175,y+sizeScroller-2,height,height),new GUIContent("X","Clear name"))){
				fileName=string.Empty;
				fileSelected=-1;
			}
			
			if(GUI.Button(new Rect(x,y+sizeScroller+height,100,height),saveSameContent)){
				if(fileName.Length>0){
					FileChosen=true;
				}else{
					MessageManager.SendGUIMessage("Enter file name");		
				}
			}
			if(deleteOption && fileList.Length>0){
				if(GUI.Button(new Rect(x+100,y+sizeScroller+height,100,height),deleteContent)){
					deleteFile=true;
				}
			}
		}
		
	
		
	}
	

	/////challenge
	public void SelectFromDirectoryCreateChallenge(float x,float y,ref int fileSelected,string textLabel, GUIStyle dirStyle){
		
		// Without a loaded directory, any name left over from earlier use is cleared and nothing is drawn.
		if(dirLocation.Length==0){ fileName=string.Empty; return; }
			
		// Always draws the grid without timestamps and has no buttons; fileName changes only
		// through the grid.
		float sizeScroller=300;
		float heightScroller=300;
		bool shouldShowVert=true;
		
		float actualSize=fileList.Length*height;
		if(fileList.Length==0){ actualSize=75; }
		
		if(actualSize<sizeScroller){
			shouldShowVert=false;
		}else{
			heightScroller=actualSize;
		}

			GUI.Box(new Rect(x+5,y+2,width,height),textLabel);
		
			scrollPosition=GUIX.BeginScrollView(new Rect(x,y+height,width,sizeScroller-30),
											scrollPosition,
											new Rect(0,0,width,heightScroller), false, shouldShowVert
											);
		
			fileSelected=GUI.SelectionGrid(new Rect(0,0,width,actualSize),fileSelected,fileNameListWOExt,1,dirStyle);
		
			GUIX.EndScrollView();
	
			if(GUI.changed){
				if(fileSelected>-1){
					fileName=fileNameListWOExt[fileSelected];
				}
			}
		
				// The empty message is drawn at y+25, inside the list area, instead of below it as
				// the other messages are.
				if(fileNameListWOExt.Length==0){
					
					GUI.Box(new Rect(x,y+height,250,height),"No files found");	

				}else if(fileName.Length>0){
				
					GUI.Box(new Rect(x,y+sizeScroller+height,250,height),fileName+" selected");
				
				}else{
					
					GUI.Box(new Rect(x,y+sizeScroller+height,250,height),"Please select a game");						
				}

		
	}
	////

	
	public void ShowDirectory(float x,float y, string textLabel, GUIStyle dirStyle){
		// A read-only listing with one 20-high box per name under a title twice the column width.
		// There is no scrolling, so a long list extends downward past y.
		float size=width;
		
		float heightList=20;

			GUI.Box(new Rect(x+10,y,size*2,20),textLabel);
		
			for(int i=0;i<fileNameListWOExt.Length;i++){
				GUI.Box(new Rect(x,y+(i+1)*heightList,size,heightList),fileNameListWOExt[i],dirStyle);	
			}
	}
	
	//Loads fileList and fileNameList with the given directory and search pattern
	public bool LoadDirectory(string filePath,string searchAndExtention){
			
		// Reloading clears FileChosen, so a choice made in an earlier listing is not acted on
		// after the list changes.
		FileChosen=false;
		
		dirLocation=filePath;
    
        if (!Directory.Exists(dirLocation))
        {
            // Creating a missing folder lets GetFiles return an empty listing, so the pickers show
            // "No files found".
            Directory.CreateDirectory(dirLocation);
        }


		searchPattern=searchAndExtention;
		
		// fileList and fileNameListWOExt come from two separate GetFiles calls with the same
		// arguments. The rest of the class assumes the same index names the same file in both, and
		// in fileNameListWOExtTimeStamp.
		fileList=Directory.GetFiles(dirLocation,searchPattern);
		fileNameListWOExtTimeStamp=new GUIContent[fileList.Length];
		fileNameListWOExt=Directory.GetFiles(dirLocation,searchPattern);
		
		for(int i=0;i<fileList.Length;i++){
			// Both arrays are cut down to bare names in place. Index i of fileList and
			// fileNameListWOExt describe the same file.
			fileList[i]=Path.GetFileName(fileList[i]); 
			fileNameListWOExt[i]=Path.GetFileNameWithoutExtension(fileNameListWOExt[i]);
			System.DateTime theDate=System.IO.File.GetLastWriteTime(dirLocation+"\\"+fileList[i]);

			// The tooltip shows the long date and long time of the last write, wrapped in square
			// brackets.
			fileNameListWOExtTimeStamp[i]=new GUIContent(fileNameListWOExt[i],Utility.String("[",theDate.ToLongDateString()," ",theDate.ToLongTimeString(),"]"));
		}
		

		
		// Returns true on every path that completes; failures of the Directory and File calls
		// propagate as exceptions.
		return true;
	}
	
	//checks if the file exists in the list
	public bool IsFileInDirectory(string fileName){
	
		// An exact, case-sensitive match against names without extension, so a caller passes
		// "save1", not "save1.dat".
		for(int i=0;i<fileNameListWOExt.Length;i++){
			if(fileName==fileNameListWOExt[i])return true;
		}
		return false;
	}

	
/////////////////////////////////////
	
	public void SaveData_UserSavedData(string fileName,System.Collections.Generic.List<int>scanData){

    	// FileMode.Create truncates an existing file. The format is raw four-byte ints with no
    	// count header, so the reader relies on the stream length.
    	using(BinaryWriter bw=new BinaryWriter(File.Open(Game.DefaultUserDataPath+fileName+".dat",FileMode.Create))){
		
			
			foreach(int i in scanData){
				bw.Write(i);
			}
		}
	}
	
	public System.Collections.Generic.List<int> LoadData_UserSavedData(string fileName){

		System.Collections.Generic.List<int>scanData=new System.Collections.Generic.List<int>();
		
		
		// A missing file yields an empty list. For example, a 12-byte file yields three ints in
		// write order.
		if(File.Exists(Game.DefaultUserDataPath+fileName+".dat")){
			using(BinaryReader br=new BinaryReader(File.Open(Game.DefaultUserDataPath+fileName+".dat",FileMode.Open))){
				
				while(br.BaseStream.Position!=br.BaseStream.Length){
					scanData.Add(br.ReadInt32());
				}
			}
		}
		
		return scanData;
	}
	
	
	
	
	
		
	
	public void SaveData_UserSavedLabelData(string fileName){

    	using(BinaryWriter bw=new BinaryWriter(File.Open(Game.DefaultUserDataPath+fileName+".dat",FileMode.Create))){
		// Layout: width, then height, then for each tile (i outer, j inner) an int textID followed
		// by a length-prefixed string.
		bw.Write(Game.M.map.GetLength(0)); //width
		bw.Write(Game.M.map.GetLength(1)); //height
		
		for(int i=0;i<Game.M.map.GetLength(0);i++){
			for(int j=0;j<Game.M.map.GetLength(1);j++){
				
				
				bw.Write(Game.M.map[i,j].mapLabel.textID);
				
				// Replacing a null text with a single space gives Write(string) a value. The
				// loader turns one-character texts back into null.
				if(Game.M.map[i,j].mapLabel.text==null){ Game.M.map[i,j].mapLabel.text=" "; } //a bug, seems to be where is not being sent properly, so we create this hack
				bw.Write(Game.M.map[i,j].mapLabel.text);
			}
		}
		
		
		}
	}
	
	
	//loads map labels from the given file, only if the saved map size matches the current map
	public bool LoadData_UserSavedLabelData(string fileName){

		// The header values are compared with mapWidth and mapHeight, while saving wrote
		// map.GetLength(0) and map.GetLength(1).
		int w,h;
		
		using(BinaryReader br=new BinaryReader(File.Open(Game.DefaultUserDataPath+fileName+".dat",FileMode.Open))){
		w=br.ReadInt32();
		h=br.ReadInt32();
		
		if(w==Game.M.mapWidth && h==Game.M.mapHeight){ //only just labels for same width/height map size
		
		for(int i=0;i<w;i++){
			for(int j=0;j<h;j++){
				// This break leaves only the inner loop. The outer loop continues and hits it
				// again on every later row.
				if(br.BaseStream.Position==br.BaseStream.Length)break;
				
				Game.M.map[i,j].mapLabel.textID=br.ReadInt32();
				Game.M.map[i,j].mapLabel.text=br.ReadString();
				// Every one-character text reads back as null, which matches the single space
				// written for a null label.
				if(Game.M.map[i,j].mapLabel.text.Length==1)Game.M.map[i,j].mapLabel.text=null;
				// Each tile is refreshed right after its label is set.
				Game.M.map[i,j].UpdateTileOn();
			}
		}
		
		}else{
			// A size mismatch returns false without touching any labels; the using block still
			// closes the file.
			return false;	
		}
		
		}
		
		return true; 
	}
	
	
	///
	
	
//saves unit names to unitNames.txt
	public void SaveUnitNames_UserSavedData(){
		
    	// Writes one comma-separated line per name: player index, then a second value, then the
    	// name. For stored names the second value is the j index; for units it is the kind. Both
    	// loops start at 1, so row 0 and column 0 are skipped.
    	using(StreamWriter sw=new StreamWriter(File.Open(Game.DefaultUserDataPath+"unitNames.txt",FileMode.Create))){
		
		for(int i=1;i<Game.M.unitNames.GetLength(0);i++){
			for(int j=1;j<Game.M.unitNames.GetLength(1);j++){
				foreach(string s in Game.M.unitNames[i,j]){
					sw.WriteLine(Utility.String(i.ToString(),",",j.ToString(),",",s));
				}
			}
			
			//save building names on land too, tho not in unitnames
			for(int a=0;a<Game.M.mapWidth;a++){
				for(int b=0;b<Game.M.mapHeight;b++){
					if(Game.M.map[a,b].HasLand){ if(Game.M.map[a,b].land.owner==i)sw.WriteLine(Utility.String(i.ToString(),",",Game.M.map[a,b].land.kind.ToString(),",",Game.M.map[a,b].land.name)); }
					if(Game.M.map[a,b].HasAir){	 if(Game.M.map[a,b].air.owner==i)sw.WriteLine(Utility.String(i.ToString(),",",Game.M.map[a,b].air.kind.ToString(),",",Game.M.map[a,b].air.name)); }
					foreach(Unit u in Game.M.map[a,b].naval.group){
						if(u.owner==i)sw.WriteLine(Utility.String(i.ToString(),",",u.kind.ToString(),",",u.name));
					}
				}
			}
			
			
			// The player's queued units are written after the map units, in queue order.
			foreach(Unit u in Game.M.buildQueue[i]){
				sw.WriteLine(Utility.String(i.ToString(),",",u.kind.ToString(),",",u.name));
			}
			
		}	
			
		}
	}
	
	

	public void CopyDirectoryForSteam(string sourceDirName,string destDirName,bool copySubDirs){
	
	    DirectoryInfo d=new DirectoryInfo(sourceDirName);
	    DirectoryInfo dest=new DirectoryInfo(destDirName);
	
		// Copies only when the source exists and the destination does not, so an existing
		// destination is never written into. Subdirectories recurse into new paths under it.
		if(!d.Exists || dest.Exists)return;
		
		
	    // Get the subdirectories for the specified directory.
	    DirectoryInfo[] dirs=d.GetDirectories();
	    // If the destination directory doesn't exist, create it.
	    if (!Directory.Exists(destDirName))
	    {
	        Directory.CreateDirectory(destDirName);
	    }

	    // Get the files in the directory and copy them to the new location.
	    FileInfo[] files=d.GetFiles();
	    foreach (FileInfo file in files)
	    {
	        string temppath=Path.Combine(destDirName,file.Name);
	        // Overwrite is set, which matters only for files already present in the destination.
	        file.CopyTo(temppath,true);
	    }

	    // If copying subdirectories, copy them and their contents to new location.
	    if (copySubDirs)
	    {
	        foreach(DirectoryInfo thedir in dirs)
	        {
	            string temppath=Path.Combine(destDirName,thedir.Name);
	            CopyDirectoryForSteam(thedir.FullName,temppath,copySubDirs);
	    }   }
	}
	
	
	
	public void CopyDirectoryForSteamUpdateCampaigns(string sourceDirName,string destDirName){
	
	    DirectoryInfo d=new DirectoryInfo(sourceDirName);
	    DirectoryInfo dest=new DirectoryInfo(destDirName);
	
		// Unlike CopyDirectoryForSteam, this requires the destination to exist already, and it
		// overwrites top-level files there.
		if(!d.Exists || !dest.Exists)return;
	
	    // Get the subdirectories for the specified directory.
	    DirectoryInfo[] dirs=d.GetDirectories();
	    // If the destination directory doesn't exist, create it.
	    if (!Directory.Exists(destDirName))
	    {
	        Directory.CreateDirectory(destDirName);
	    }

	    // Get the files in the directory and copy them to the new location.
	    FileInfo[] files=d.GetFiles();
	    foreach (FileInfo file in files)
	    {
	        string temppath=Path.Combine(destDirName,file.Name);
	        file.CopyTo(temppath,true);
	    }

	    // Copy subdirectories and their contents to new location.
	    foreach(DirectoryInfo thedir in dirs)
	    {
	        string temppath=Path.Combine(destDirName,thedir.Name);
	        // Subdirectories go through CopyDirectoryForSteam, which returns early when the target
	        // exists. For example, source/maps is skipped when dest/maps is already present, while
	        // source/a.txt overwrites dest/a.txt.
	        CopyDirectoryForSteam(thedir.FullName,temppath,true);
	    }
	}
	
	
}
