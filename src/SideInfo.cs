using UnityEngine;

public class SideInfo : MonoBehaviour
{
	private const int supplyNone = 1;

	private const int supplyLow = 2;

	private const int supplyBasic = 3;

	private const int supplySourceNone = 4;

	private const int supplyInterdiction = 5;

	private const int transportsNone = 6;

	private const int partisan = 7;

	private const int deadGeneral = 8;

	private const int manpowerLow = 300;

	private const int oilNone = 200;

	private const int oilLow = 100;

	private GUIContent anyGC;

	public Texture2D OilNoneImage;

	public Texture2D OilLowImage;

	public Texture2D SupplyNone;

	public Texture2D SupplyLow;

	public Texture2D SupplySourceNone;

	public Texture2D SupplyInterdiction;

	public Texture2D TransportsNone;

	public Texture2D Partisan;

	public Texture2D ManpowerLow;

	public Texture2D DeadGeneral;

	private GUIContent[] infoContent;

	private void Start()
	{
		infoContent = new GUIContent[9];
		infoContent[1] = new GUIContent(SupplyNone, "Unit is out of supply");
		infoContent[2] = new GUIContent(SupplyLow, "Unit has low supply");
		infoContent[3] = new GUIContent(SupplyLow, "Unit has basic supply");
		infoContent[4] = new GUIContent(SupplySourceNone, "Unit has no supply source");
		infoContent[5] = new GUIContent(SupplyInterdiction, "Port supply interdiction");
		infoContent[6] = new GUIContent(TransportsNone, "No supply transports");
		infoContent[7] = new GUIContent(Partisan, "Partisan activity");
		infoContent[8] = new GUIContent(DeadGeneral, "General Killed");
	}

	/// <summary>
	/// The UIMatrix is set before drawing and cleared after, so the scaling stays limited to this
	/// window.
	/// </summary>
	private void OnGUI()
	{
		UIMatrix uIMatrix = new UIMatrix();
		uIMatrix.SetGameMenu();
		if (!Game.IsAITurn() && GameMenu.IsMapOn())
		{
			float num = (float)Screen.width / Options.MatrixScaler - 40f;
			int num2 = 0;
			// Shows at most the first 20 alerts, with the highest index drawn at the top.
			// Iterating downward means RemoveAt only shifts entries that have already been drawn.
			for (int num3 = Mathf.Min(Game.M.sideInfo.Count, 20) - 1; num3 > -1; num3--)
			{
				anyGC = InfoContent(num3);
				if (GUI.Button(new Rect(num, 60 + num2 * 30, 30f, 30f), anyGC, SuperStyle.Button30x30))
				{
					Mouse.MoveCameraTo(Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y);
					Selector.NewUpdate(Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y);
					SpriteRenderer component = GetComponent<SpriteRenderer>();
					component.enabled = true;
					base.transform.position = new Vector3(Game.M.hexMap[Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y].xPosition, Game.M.hexMap[Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y].yPosition, -15f);
					Game.M.sideInfo.RemoveAt(num3);
				}
				num2++;
			}
			if (Options.ToolTips && GUI.tooltip.Length > 0)
			{
				anyGC = GUIX.ToolTip(GUI.tooltip, SuperStyle.ToolTipGen.GetPreferredWidth(GUI.tooltip, SuperStyle.ToolTipSettings), SuperStyle.ToolTipGen.GetPreferredHeight(GUI.tooltip, SuperStyle.ToolTipSettings));
			}
		}
		uIMatrix.Clear();
	}

	/// <summary>
	/// Hides the marker once the map closes or a unit is selected.
	/// </summary>
	private void FixedUpdate()
	{
		if (!GameMenu.IsMapOn() || Selector.OnUnit)
		{
			SpriteRenderer component = GetComponent<SpriteRenderer>();
			component.enabled = false;
		}
	}

	/// <summary>
	/// The g code packs the alert kind. Values 1 to 8 index infoContent, while 100, 200 and 300
	/// plus a country index mean low oil, no oil and low manpower. The tests run from the highest
	/// band down because the bands overlap in a plain greater-than test.
	/// </summary>
	private GUIContent InfoContent(int index)
	{
		if (Game.M.sideInfo[index].g > 300)
		{
			return new GUIContent(ManpowerLow, Utility.String(Game.M.country[Game.M.sideInfo[index].g - 300].name + " low manpower"));
		}
		if (Game.M.sideInfo[index].g > 200)
		{
			return new GUIContent(OilNoneImage, Utility.String(Game.M.country[Game.M.sideInfo[index].g - 200].name + " out of oil stockpile"));
		}
		if (Game.M.sideInfo[index].g > 100)
		{
			return new GUIContent(OilLowImage, Utility.String(Game.M.country[Game.M.sideInfo[index].g - 100].name + " low oil stockpile"));
		}
		return infoContent[Game.M.sideInfo[index].g];
	}

	/// <summary>
	/// Country-wide alerts are placed on the capital hex and carry the country in the code.
	/// </summary>
	public static void AddOilNone(int country)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y, 200 + country));
	}

	public static void AddOilLow(int country)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y, 100 + country));
	}

	public static void AddManpowerLow(int country)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y, 300 + country));
	}

	public static void AddSupplyNone(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 1));
	}

	public static void AddSupplyLow(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 2));
	}

	public static void AddSupplyBasic(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 3));
	}

	public static void AddSupplySourceNone(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 4));
	}

	public static void AddSupplyinterdiction(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 5));
	}

	public static void AddTransportsNone(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 6));
	}

	public static void AddPartisan(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 7));
	}

	public static void AddDeadGeneral(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, 8));
	}

	/// <summary>
	/// Drops every pending alert, including any not yet clicked.
	/// </summary>
	public static void Clear()
	{
		Game.M.sideInfo.Clear();
	}
}
