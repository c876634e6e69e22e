/*
 * Holds the single shared game state in the static field M and moves it to and from disk.
 * Campaigns and saved games are whole Data objects written and read with BinaryFormatter, and
 * play-by-email turns are a saved game file that is compressed and turned into a Base64 string.
 * CreateDataStructure builds a fresh Data from comma-separated text files and scanned map images
 * in the user data folder. The Load*Name and LoadAdvancementData methods reload single files into
 * the current M and return a status text with Unity rich-text colour tags. The static gameMode and
 * M.gameOpponent values drive the mode and opponent queries at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public static class Game {

	/// <summary>
	/// Root folder under the user's Documents folder, built by plain string joining with backslash
	/// separators.
	/// </summary>
	public static string MyGames = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\My Games\WarPlan" + @"\";
	/// <summary>
	/// These folder and extension fields start as null and are joined straight onto file names, so
	/// a folder value must end with its separator before any load or save.
	/// </summary>
	public static string DefaultSaveGamePath;
	public static string DefaultCampaignPath;
	public static string DefaultUserDataPath;
	public static string SaveGameExt;
	public static string CampaignExt;
	public static string CampaignFileName;

	/// <summary>
	/// The campaign folder name is the current CampaignFileName plus a backslash, so it changes
	/// whenever LoadCampaign, SaveCampaign or LoadGame sets that field.
	/// </summary>
	public static string CampaignFileDirectory{ get { return CampaignFileName + @"\";} }
	public static string CampaignCurrentFileDirectory{ get { return DefaultCampaignPath + CampaignFileDirectory + @"\";} }
	/// <summary>
	/// Uses originalCampaignName stored inside M, so it follows the loaded campaign data rather
	/// than CampaignFileName, which LoadGame sets to the save file name.
	/// </summary>
	public static string CustomImageLoadDirectory{ get { return DefaultCampaignPath + M.originalCampaignName + @"\";} }
	/// <summary>
	/// gameMode codes are 0 for the editor, 1 for the game and 2 for the main menu, and only the
	/// Set*Mode methods near the end change them.
	/// </summary>
	public static bool IsGameMode { get { return gameMode == 1;}}
	public static bool IsEditorMode { get { return gameMode == 0; }}
	public static bool IsMainMenu { get { return gameMode == 2;}}

	/// <summary>
	/// The one shared Data instance. The load and create methods replace it with a new object, so
	/// code holding an old reference keeps the old data.
	/// </summary>
	public static Data M = new Data();

	static int gameMode = 2;
	public static bool WatchMode = false;

	/// <summary>
	/// Reads the whole file at DefaultSaveGamePath + filename + SaveGameExt, compresses it with
	/// SimpleZip and Base64-encodes the bytes, giving a text string for play by email.
	/// </summary>
	public static string ConvertBinarySavedGameFileToString(string filename)
	{
		//here we compress the saved game file into the string used for play by email
		var zipped = Assets.SimpleZip.Zip.Compress(File.ReadAllBytes(String.Format("{0}{1}{2}",DefaultSaveGamePath,filename,SaveGameExt)));
		return Convert.ToBase64String(zipped);
	}
	
	/// <summary>
	/// Reverses ConvertBinarySavedGameFileToString by turning the string back into file bytes and
	/// writing them as that saved game file; File.Delete does nothing when the file is absent.
	/// </summary>
	public static void ConvertStringToBinarySaveGameFile(string filename, string pbemString)
	{
		//here we uncompress the saved string back into a bin file
		var unzipped = Assets.SimpleZip.Zip.DecompressToBytes(pbemString);
		//here we delete old file
		File.Delete(String.Format("{0}{1}{2}",DefaultSaveGamePath,filename,SaveGameExt));
		File.WriteAllBytes(String.Format("{0}{1}{2}",DefaultSaveGamePath,filename,SaveGameExt),unzipped);
	}

	/// <summary>
	/// Replaces M with the campaign deserialized from DefaultCampaignPath + fileName + CampaignExt,
	/// then records fileName in both originalCampaignName and CampaignFileName. It returns true
	/// whenever it finishes, and a missing file throws from FileStream instead.
	/// </summary>
	public static bool LoadCampaign(string fileName)
	{
		M = new Data();
		IFormatter formatter = new BinaryFormatter();
		using (Stream stream = new FileStream(String.Format("{0}{1}{2}",DefaultCampaignPath, fileName, CampaignExt), FileMode.Open, FileAccess.Read, FileShare.Read)) {
			M = (Data)formatter.Deserialize(stream);
			stream.Close();
		}
		M.originalCampaignName = fileName;
		CampaignFileName = fileName;
		// Clears old reports before this campaign's intro lines are added.
		ReportManager.GlobalClearAll();
		
		// CampaignFileName has just been set, so this path points at the folder for fileName; each
		// line of the optional scenarioGamePlay.txt becomes one intro entry.
		if(File.Exists(DefaultCampaignPath + CampaignFileDirectory + @"\scenarioGamePlay.txt")){
			string[] in1 = File.ReadAllLines(DefaultCampaignPath + CampaignFileDirectory + @"\scenarioGamePlay.txt");
			foreach(string hold in in1){
				ReportManager.GlobalAddIntro(hold);
			}
		}
		
		return true;
	}

	/// <summary>
	/// Deserializes the whole campaign into a local copy only to read moveOrderTurn, so M is left
	/// untouched.
	/// </summary>
	public static int LoadCampaignWhoMovesFirst(string fileName)
	{
		Data mTemp;
		IFormatter formatter = new BinaryFormatter();
		using (Stream stream = new FileStream(String.Format("{0}{1}{2}",DefaultCampaignPath, fileName, CampaignExt), FileMode.Open, FileAccess.Read, FileShare.Read)) {
			mTemp = (Data)formatter.Deserialize(stream);
			stream.Close();
		}
		
		return mTemp.moveOrderTurn;
	}

	public static bool LoadGame(string fileName)
	{
		M = new Data();
		IFormatter formatter = new BinaryFormatter();
		// Unlike LoadCampaign, the formatter gets a SaveGameBinder, which takes part in resolving
		// the type names stored in the file.
		formatter.Binder = new SaveGameBinder();
		using (Stream stream = new FileStream(String.Format("{0}{1}{2}",DefaultSaveGamePath, fileName, SaveGameExt), FileMode.Open, FileAccess.Read, FileShare.Read)) {
			M = (Data)formatter.Deserialize(stream);
			stream.Close();
		}
		// CampaignFileName becomes the save name, so CampaignFileDirectory now refers to a folder
		// named after the save.
		CampaignFileName = fileName;

		return true;
	}

	public static void SaveCampaign(string fileName)
	{
		// Sets CampaignFileName and makes sure the campaign folder exists. The Data file itself is
		// written to DefaultCampaignPath + fileName + CampaignExt, beside that folder, and
		// FileMode.Create overwrites an existing file.
		CampaignFileName = fileName;
		if(!Directory.Exists(DefaultCampaignPath + CampaignFileDirectory)){
			Directory.CreateDirectory(DefaultCampaignPath + CampaignFileDirectory);
		}
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new FileStream(DefaultCampaignPath + fileName + CampaignExt, 
		                               FileMode.Create, 
		                               FileAccess.Write, FileShare.None);
		formatter.Serialize(stream, M);
		stream.Close();
	}

	public static void SaveGame(string fileName)
	{
		// Writes M to DefaultSaveGamePath + fileName + SaveGameExt, overwriting any existing file;
		// LoadGame and the PBEM conversion read this same path.
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new FileStream(DefaultSaveGamePath + fileName + SaveGameExt, 
		                               FileMode.Create, 
		                               FileAccess.Write, FileShare.None);
		formatter.Serialize(stream, M);
		stream.Close();
	}

	public static void SaveGameBetaTest(string fileName)
	{
		// Works the same as SaveGame but writes into the user data folder and adds no extension,
		// so fileName must carry its own.
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new FileStream(DefaultUserDataPath + fileName, 
		                               FileMode.Create, 
		                               FileAccess.Write, FileShare.None);
		formatter.Serialize(stream, M);
		stream.Close();
	}
	
	public static void SetMapSize(int mapSizeX, int mapSizeY){
		// Only the stored dimensions change; the map arrays keep their size until InitMaps
		// allocates new ones.
		M.mapWidth = mapSizeX;
		M.mapHeight = mapSizeY;
	}

	public static bool CreateDataStructure(int width, int height)
	{
		// Discards M and builds a new game: map arrays, per-country arrays sized by maxCountries,
		// map scan data, then tables from text files in DefaultUserDataPath. Any missing text file
		// makes File.ReadAllLines throw, leaving M partly filled; otherwise the method returns
		// true.
		M = new Data();

		InitMaps(width,height);
		M.general = Utility.Create1DArray<List<General>>(M.maxCountries);
		M.country = Utility.Create1DArray<Country>(M.maxCountries);
		M.research = Utility.Create1DArray<Research>(M.maxMajors + 1);
		M.unitNames = Utility.Create2DArray<List<string>>(M.maxCountries,M.kind.specs.GetLength(1));
		M.victory = Utility.Create1DArray<Victory>(M.maxMajors + 1);
		M.buildQueue = Utility.Create1DArray<List<Unit>>(M.maxCountries);
		// Sized by allianceNames as the new Data holds it, because allianceNames.txt is only read
		// further down.
		M.globalReports = Utility.Create1DArray<List<string>>(M.allianceNames.Length);
		M.strategy = Utility.Create1DArray<Strategy>(M.maxCountries);

		// The return values of these scans are ignored, so a failed scan leaves that ID array as
		// the new Data left it.
		LoadTileSideData();
		LoadTilePropertyData();
		LoadRiverPropertyData();
		LoadBorderPropertyData();
		LoadLogisticsPropertyData();
		LoadTerrainSideData();
		LoadTileFillSideData();
		
		// Lines that are empty or start with '/' are skipped. Each other line fills the next row q
		// of defaultSpecs, one column per comma value; for example, the third data line "5,2" sets
		// defaultSpecs[2,0]=5 and defaultSpecs[2,1]=2.
		string[] inputDefaultSpecs = File.ReadAllLines(DefaultUserDataPath + "kindDefaultData.txt");
		string[] in1;
		int q=0;
		for(int i1=0;i1<inputDefaultSpecs.Length;i1++){
			if(inputDefaultSpecs[i1].Length>0 && inputDefaultSpecs[i1].Substring(0,1)!="/"){
				in1 = inputDefaultSpecs[i1].Split(new char[] { ',' });
				for(int j1=0;j1<in1.Length;j1++){
					M.kind.defaultSpecs[q,j1] = System.Convert.ToInt32(in1[j1]);
				}
				q++;
			}
		}
		//add unit names
		string []input = File.ReadAllLines(DefaultUserDataPath + "unitNames.txt");
		// No lines are skipped here: every line must be "countryIndex,kindIndex,name" with numeric
		// first fields, and the name is appended to that pair's list.
		for(int i1=0;i1<input.Length;i1++){
			in1 = input[i1].Split(new char[] { ',' });
			M.unitNames[ System.Convert.ToInt32(in1[0]), System.Convert.ToInt32(in1[1]) ].Add(in1[2]);
		}

		//get generals
		string[] input1 = File.ReadAllLines(DefaultUserDataPath + "generals.txt");
		string check;

		// The format is "countryIndex,name,combat,mobility,tenacity". Lines starting with '/' are
		// skipped, but Substring(0,1) is taken first, so the file must contain no empty lines.
		for(int i1=0;i1<input1.Length;i1++){
			check = input1[i1].Substring(0,1);
			if(check!="/"){
				in1 = input1[i1].Split(new char[] { ',' });
				General aGeneral = new General();
				aGeneral.name = in1[1];
				aGeneral.combat = System.Convert.ToInt32(in1[2]);
				aGeneral.mobility = System.Convert.ToInt32(in1[3]);
				aGeneral.tenacity = System.Convert.ToInt32(in1[4]);
				aGeneral.available=true;
				M.general[ System.Convert.ToInt32(in1[0])].Add(aGeneral);
			}
		}
		
		//general none at least for the AI because some may not have -1
		for(int i1=1;i1<M.general.Length;i1++){
			if(M.general[i1].Count == 0)
				M.general[i1].Add(General.Default());
		}
		
		M.TLS = new int[17,7,14];
		string[] in2 = File.ReadAllLines(DefaultUserDataPath + "advancementData.txt");
		int counter = 0;
		int k=0;
		string []in3;
		for(int i1=0;i1<in2.Length;i1++){
			check = in2[i1].Length>0 ? in2[i1].Substring(0,1) : String.Empty;
			if(check!="/" && check.Length>0){
				in3 = in2[i1].Split(new char[] { ',' });
				for(int j1=0;j1<in3.Length;j1++){
					M.TLS[counter,k,j1] = System.Convert.ToInt32(in3[j1]);
				}
				k++;
			}
			// The check runs after every line, including skipped ones, but k only changes on data
			// lines, so the wrap happens right after the seventh data row.
			if(k==7){ k=0; counter++; }
		}

		// The k-th data line (counting from 1) fills row 0 of strategy[k].kindTech. The defense
		// file below fills row 1 the same way, so both files list strategies in the same order
		// starting at 1.
		in2 = File.ReadAllLines(DefaultUserDataPath + "advancementAIOffense.txt");
		k=1;
		for(int i1=0;i1<in2.Length;i1++){
			if(in2[i1].Length>0 && in2[i1].Substring(0,1)!="/"){
				in3 = in2[i1].Split(new char[] { ',' });
				for(int j1=0;j1<in3.Length;j1++){
					M.strategy[k].kindTech[0,j1] = System.Convert.ToInt32(in3[j1]);
				}
				k++;
			}
		}

		in2 = File.ReadAllLines(DefaultUserDataPath + "advancementAIDefense.txt");
		k=1;
		for(int i1=0;i1<in2.Length;i1++){
			if(in2[i1].Length>0 && in2[i1].Substring(0,1)!="/"){
				in3 = in2[i1].Split(new char[] { ',' });
				for(int j1=0;j1<in3.Length;j1++){
					M.strategy[k].kindTech[1,j1] = System.Convert.ToInt32(in3[j1]);
				}
				k++;
			}
		}

		M.logisticsNames = File.ReadAllLines(DefaultUserDataPath + "logisticsNames.txt");

		string[] input2 = File.ReadAllLines(DefaultUserDataPath + "countryNames.txt");

		M.resourceNames = File.ReadAllLines(DefaultUserDataPath + "resourceNames.txt");
		M.terrainNames = File.ReadAllLines(DefaultUserDataPath + "terrainNames.txt");
		M.weatherZoneNames = File.ReadAllLines(DefaultUserDataPath + "weatherZoneNames.txt");
		M.allianceNames = File.ReadAllLines(DefaultUserDataPath + "allianceNames.txt");
		M.kind.Name = File.ReadAllLines(DefaultUserDataPath + "kindNames.txt");
		M.researchNames = File.ReadAllLines(DefaultUserDataPath + "advancementNames.txt");
		M.kind.statName = File.ReadAllLines(DefaultUserDataPath + "unitStatName.txt");

		string []escortA = File.ReadAllLines(DefaultUserDataPath + "escortZone.txt");
		M.escortArea = new List<EscortArea>();
		foreach(string hold in escortA){
			EscortArea holdE = new EscortArea();
			holdE.name = hold;
			M.escortArea.Add(holdE);
		}
		
		// Every entry of the first specs dimension gets the same values, so specs[i,j,s] equals
		// defaultSpecs[j,s] for each i.
		for(int i = 0;i<M.kind.specs.GetLength(0);i++){
			for(int j = 0;j<M.kind.specs.GetLength(1);j++){
				for(int s = 0;s<M.kind.specs.GetLength(2);s++){
					M.kind.specs[i,j,s] = M.kind.defaultSpecs[j,s];
				}
			}
		}

		// Country 0 is kept inactive and nameless, with alliance -1.
		M.country[0].active = false;
		M.country[0].politics.alliance = -1;
		M.country[0].name = String.Empty;

		// Every other country starts inactive with industrial modifier 50, training 40 in each
		// branch, no capital, majorControl 0 and unit image 21.
		for(int i = 1;i<M.maxCountries;i++){
			M.country[i].Capitol = Hex.Null;
			M.country[i].scortchedEarth = false;
			
			M.country[i].name = input2[i];
			M.country[i].active = false;
			M.country[i].industrialModifier = 50;
			//for minors 0 to 24 campaines. By default control falls to that country
			M.country[i].politics.majorControl = 0;
			M.country[i].unitImage = 21;
			
			M.country[i].landTraining = 40;
			M.country[i].airTraining = 40;
			M.country[i].navalTraining = 40;
		}
		// Countries 1 to 8 are then marked as majors that control themselves and use their own
		// index as unit image, overriding the defaults above.
		for(int i = 1;i<9;i++){
			M.country[i].politics.majorOrMinor = true;//major
			M.country[i].politics.majorControl = i;
			M.country[i].unitImage = i;
		}
		
		M.trade = new List<Trade>();

		return true;
	}

	public static string LoadAdvancementData()
	{
		// Reimports only the three advancement files into the current M, with the same parsing as
		// CreateDataStructure. A missing file leaves that part unchanged and adds a yellow
		// "missing" line to the returned report.
		string verify = String.Empty;
		if(File.Exists(DefaultUserDataPath + "advancementData.txt"))
		{
			verify = "Imported advancementData.txt";
			M.TLS = new int[17,7,14];
			string check;
			string[] in2 = File.ReadAllLines(DefaultUserDataPath + "advancementData.txt");
			int counter = 0;
			int j=0;
			string []in3;
			for(int i1=0;i1<in2.Length;i1++){
				check = in2[i1].Length>0 ? in2[i1].Substring(0,1) : String.Empty;
				if(check!="/" && check.Length>0){
					in3 = in2[i1].Split(new char[] { ',' });
					for(int j1=0;j1<in3.Length;j1++){
						M.TLS[counter,j,j1] = System.Convert.ToInt32(in3[j1]);
					}
					j++;
				}
				if(j==7){ j=0; counter++; }
			}
		} else {
			// Uses += with a leading newline, so when this first file is missing the report begins
			// with a line break.
			verify += "\nadvancementData.txt <color=yellow>missing</color>";
		}

		if(File.Exists(DefaultUserDataPath + "advancementAIOffense.txt"))
		{
			verify += "\nImported advancementAIOffense.txt";
			string []in3;
			string[] in2 = File.ReadAllLines(DefaultUserDataPath + "advancementAIOffense.txt");
			int i=1;
			for(int i1=0;i1<in2.Length;i1++){
				if(in2[i1].Length>0 && in2[i1].Substring(0,1)!="/"){
					in3 = in2[i1].Split(new char[] { ',' });
					for(int j1=0;j1<in3.Length;j1++){
						M.strategy[i].kindTech[0,j1] = System.Convert.ToInt32(in3[j1]);
					}
					i++;
				}
			}
		} else {
			verify += "\nadvancementAIOffense.txt <color=yellow>missing</color>";
		}
		
		if(File.Exists(DefaultUserDataPath + "advancementAIDefense.txt"))
		{
			verify += "\nImported advancementAIDefense.txt";
			string []in3;
			string[] in2 = File.ReadAllLines(DefaultUserDataPath + "advancementAIDefense.txt");
			int i=1;
			for(int i1=0;i1<in2.Length;i1++){
				if(in2[i1].Length>0 && in2[i1].Substring(0,1)!="/"){
					in3 = in2[i1].Split(new char[] { ',' });
					for(int j1=0;j1<in3.Length;j1++){
						M.strategy[i].kindTech[1,j1] = System.Convert.ToInt32(in3[j1]);
					}
					i++;
				}
			}
		} else {
			verify += "\nadvancementAIDefense.txt <color=yellow>missing</color>";
		}

		return verify;
	}

	public static string LoadUnitStatName()
	{
		// Returns "Complete" when the file was read; otherwise it returns the coloured missing
		// message and M keeps its old stat names.
		string verify = "unitStatName.txt <color=yellow>missing</color>";
		if(File.Exists(DefaultUserDataPath + "unitStatName.txt"))
		{
			M.kind.statName = File.ReadAllLines(DefaultUserDataPath + "unitStatName.txt");
			verify = "Complete";
		}
		
		return verify;
	}

	public static string LoadAdvancementNames()
	{
		string verify = "advancementNames.txt <color=yellow>missing</color>";
		if(File.Exists(DefaultUserDataPath + "advancementNames.txt"))
		{
			M.researchNames = File.ReadAllLines(DefaultUserDataPath + "advancementNames.txt");
			verify = "Complete";
		}
		return verify;
	}
	
	public static string LoadTerrainName()
	{
		string verify = "terrainNames.txt <color=yellow>missing</color>";
		if(File.Exists(DefaultUserDataPath + "terrainNames.txt")){
			verify = "Complete";
			M.terrainNames = File.ReadAllLines(DefaultUserDataPath + "terrainNames.txt");
			//if more terrain names than stored modifiers
			if( M.terrainNames.Length > M.terrainModifer.Length){
				int[] hold = new int[M.terrainNames.Length];
				Array.Copy( M.terrainModifer, hold, M.terrainModifer.Length);
				M.terrainModifer = new int[hold.Length];//establish new entries zeroed out
				Array.Copy( hold, M.terrainModifer, M.terrainNames.Length);//fill previous values at their index
			}
		}
		return verify;
	}

	public static string LoadResourceName()
	{
		string verify = "resourceNames.txt <color=yellow>missing</color>";
		if(File.Exists(DefaultUserDataPath + "resourceNames.txt")){
			M.resourceNames = new string[120];
			// The array read from the file replaces the one just made, so the name count follows
			// the file's line count.
			M.resourceNames = File.ReadAllLines(DefaultUserDataPath + "resourceNames.txt");
			verify = "Complete";
		}
		
		return verify;
	}
	
	public static string LoadAllianceName()
	{
		string verify = "allianceNames.txt <color=yellow>missing</color>";
		if(File.Exists(DefaultUserDataPath + "allianceNames.txt")){
			M.allianceNames = new string[3];
			// As in LoadResourceName, the file's line count decides how many alliance names there
			// are.
			M.allianceNames = File.ReadAllLines(DefaultUserDataPath + "allianceNames.txt");
			verify = "Complete";
		}
		
		return verify;
	}

	public static string LoadWeatherName()
	{
		string verify = "weatherZoneNames <color=yellow>missing</color>";
		if(File.Exists(DefaultUserDataPath + "weatherZoneNames.txt")){
			M.weatherZoneNames = File.ReadAllLines(DefaultUserDataPath + "weatherZoneNames.txt");
			verify = "Complete";
		}
		
		return verify;
	}

	public static string LoadLogisticsName()
	{
		// Reloads logistics names and escort zones independently: each found file adds an
		// "imported" line and each absent one adds a yellow missing line. A GUI message is sent
		// only when the logistics file is found.
		string verify = String.Empty;
		if(File.Exists(DefaultUserDataPath + "logisticsNames.txt")){
			M.logisticsNames = File.ReadAllLines(DefaultUserDataPath + "logisticsNames.txt");
			MessageManager.SendGUIMessage("Complete");
			verify = "logisticsNames imported";
		}else{
			verify = "logisticsNames <color=yellow>missing</color>";
		}
		if(File.Exists(DefaultUserDataPath + "escortZone.txt")){
			string[] escortA = File.ReadAllLines(DefaultUserDataPath + "escortZone.txt");
			// Replaces the whole escort list with one EscortArea per line, each with only its name
			// set.
			M.escortArea = new List<EscortArea>();
			foreach(string hold in escortA){
				EscortArea holdE = new EscortArea();
				holdE.name = hold;
				M.escortArea.Add(holdE);
			}
			verify += "\nescortZone imported";
		}else{
			verify += "\nescortZone <color=yellow>missing</color>";
		}

		return verify;
	}

	public static string LoadUnitNames()
	{
		// Every unit-name list is emptied first so reloading does not duplicate names; the lists
		// must already exist, as CreateDataStructure makes them.
		string verify = "Complete";
		if(File.Exists(DefaultUserDataPath + "unitNames.txt"))
		{
			for(int i1=0;i1<M.unitNames.GetLength(0);i1++){
				for(int j1=0;j1<M.unitNames.GetLength(1);j1++){
					M.unitNames[i1,j1].Clear();
				}
			}
			//add unit names
			string []input = File.ReadAllLines(DefaultUserDataPath + "unitNames.txt");
			string []in1;
			for(int i1=0;i1<input.Length;i1++){
				in1 = input[i1].Split(new char[] { ',' });
				M.unitNames[ System.Convert.ToInt32(in1[0]), System.Convert.ToInt32(in1[1]) ].Add(in1[2]);
			}
		} else {
			verify = "unitNames.txt <color=yellow>missing</color>";
		}
		
		return verify;
	}

	public static void InitMaps(int width,int height)
	{
		// Sets the dimensions and allocates both map grids. Every cell starts with no land or air
		// entry and an empty Fleet, and each hexMap cell is given its own coordinates.
		M.mapWidth = width;
		M.mapHeight = height;

		M.map = Utility.Create2DArray<Map>(width,height);

		M.hexMap = Utility.Create2DArray<HexMapPos>(width,height);

		for(int i =0;i<width;i++)
		{
			for(int j=0;j<height;j++)
			{
				M.hexMap[i,j].InitMap(i,j);
				M.map[i,j].land = null;
				M.map[i,j].air = null;
				M.map[i,j].naval = new Fleet();
			}
		}
	}

	static public bool LoadTileSideData()
	{
		// Each Load*Data method here scans the image file that MapManager names and stores the IDs
		// in one array of M. On failure it returns false and leaves that array unchanged; only the
		// file name and the target array differ between them.
		bool loadok = true;
		
		List<uint> idList = new List<uint>();
		ImageScanner scanner = new ImageScanner();
		
		bool openedOK = true;
		idList = scanner.LoadScanData(MapManager.TileMapFileName, ref openedOK);
		
		if(openedOK)
			M.tileID = idList.ToArray();
		else
			loadok = false;
		
		return loadok;
	}

	static public bool LoadTilePropertyData()
	{
		bool loadok = true;
		
		List<uint> idList = new List<uint>();
		ImageScanner scanner = new ImageScanner();
		
		bool openedOK = true;
		idList = scanner.LoadScanData(MapManager.TilePropFileName, ref openedOK);
		
		if(openedOK)
			M.tileProp = idList.ToArray();
		else
			loadok = false;
		
		return loadok;
	}

	static public bool LoadRiverPropertyData()
	{
		bool loadok = true;
		
		List<uint> idList = new List<uint>();
		ImageScanner scanner = new ImageScanner();
		
		bool openedOK = true;
		idList = scanner.LoadScanData(MapManager.RiverMapFileName, ref openedOK);
		
		if(openedOK)
			M.riverID = idList.ToArray();
		else
			loadok = false;
		
		return loadok;
	}

	static public bool LoadBorderPropertyData()
	{
		bool loadok = true;
		
		List<uint> idList = new List<uint>();
		ImageScanner scanner = new ImageScanner();
		
		bool openedOK = true;
		idList = scanner.LoadScanData(MapManager.BorderMapFileName, ref openedOK);
		
		if(openedOK)
			M.borderID = idList.ToArray();
		else
			loadok = false;
		
		return loadok;
	}

	static public bool LoadLogisticsPropertyData()
	{
		bool loadok = true;
		
		List<uint> idList = new List<uint>();
		ImageScanner scanner = new ImageScanner();
		
		bool openedOK = true;
		idList = scanner.LoadScanData(MapManager.LogisticsMapFileName, ref openedOK);
		
		if(openedOK)
			M.logisticsID = idList.ToArray();
		else
			loadok = false;
		
		return loadok;
	}

	static public bool LoadTerrainSideData()
	{
		bool loadok = true;
		
		List<uint> idList = new List<uint>();
		ImageScanner scanner = new ImageScanner();
		
		bool openedOK = true;
		idList = scanner.LoadScanData(MapManager.TerrainMapFileName, ref openedOK);
		
		if(openedOK)
			M.terrainID = idList.ToArray();
		else
			loadok = false;
		
		return loadok;
	}

	static public bool LoadTileFillSideData()
	{
		bool loadok = true;
		
		List<uint> idList = new List<uint>();
		ImageScanner scanner = new ImageScanner();
		
		bool openedOK = true;
		idList = scanner.LoadScanData(MapManager.TileFillMapFileName, ref openedOK);
		
		if(openedOK)
			M.tileFillID = idList.ToArray();
		else
			loadok = false;
		
		return loadok;
	}

	public static void ResetGame()
	{
		// Clears combat, mouse position, undo history and battle reports, and flags a new game for
		// GameCycle; M itself is not touched.
		Combat.Reset();
		Mouse.ResetMouseTo0x0();
		UndoMove.Clear();
		GameCycle.NewGame = true;
		ReportManager.ClearBattleShowAndAddTitle();
	}

	public static bool IsMapValidSize()
	{
		// Both sides must be at least 10, so a 10 by 9 map returns false.
		if(M.mapWidth < 10 || M.mapHeight < 10)
			return false;
		else
			return true;
	}

	public static bool IsTestMode()
	{
		return M.gameOpponent == opponentTest;
	}

	//there is no test against human b/c this is code for the AI
	public static bool IsVsAI()
	{
		// Opponent codes 1 to 3 count as AI, which includes opponentTest (3) but not PBEM (0) or
		// hot seat (4).
		return (M.gameOpponent > 0 && M.gameOpponent < 4);
	}

	public static bool IsHotSeat()
	{
		return (M.gameOpponent == opponentHotSeat);
	}
	
	public static bool IsTestGameWithAIMovingThisTurn(int side)
	{
		// True only in test mode when the given side is the one whose turn moveOrderTurn records.
		return ((M.gameOpponent == opponentTest) && (side == M.moveOrderTurn));
	}

	public static bool IsTestGame()
	{
		return (M.gameOpponent == opponentTest);
	}
	
	public static bool IsAITurn()
	{
		// Compares the opponent code directly with the side to move, so an AI opponent code must
		// equal that side's moveOrderTurn value.
		return M.gameOpponent == M.moveOrderTurn;
	}

	public static bool IsHumanInAIGame(int owner)
	{
		// A country counts as human when its loyalty differs from the opponent code and the game
		// is against the AI.
		return (M.country[owner].politics.loyalty != M.gameOpponent && IsVsAI());
	}

	public static bool IsHumanTurnInHotseatOrPBEM(int owner)
	{
		// Uses the same loyalty test for games not against the AI, such as PBEM and hot seat, and
		// only when IsItMyTurn reports it is that country's turn.
		return (M.country[owner].politics.loyalty != M.gameOpponent && !IsVsAI() && M.country[owner].IsItMyTurn());
	}

	public static bool IsOpponentAI(int alliance)
	{
		return (M.gameOpponent == alliance);
	}

	public static void SetNewPBEM()
	{
		M.gameOpponent = opponentPBEM;
	}

	public static bool IsPBEM()
	{
		return (M.gameOpponent == opponentPBEM);
	}

	public static void SetGameMode()
	{
		gameMode = 1;
	}

	public static void SetEditorMode()
	{
		gameMode = 0;
	}

	public static void SetMainMenuMode()
	{
		gameMode = 2;
	}

	/// <summary>
	/// These are the values stored in M.gameOpponent; the AI codes 1 and 2 are also compared with
	/// loyalty and moveOrderTurn above.
	/// </summary>
	public const int opponentPBEM = 0;
	public const int opponentAIAxis = 1;
	public const int opponentAIAllies = 2;
	public const int opponentTest = 3;
	public const int opponentHotSeat = 4;

}
