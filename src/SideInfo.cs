/*
 * Draws a column of clickable 30x30 alert icons along the right edge of the map view, one for each
 * entry queued in Game.M.sideInfo. The static Add methods push a map coordinate together with a
 * code g. Codes 1..8 pick a prebuilt icon, and country alerts store a base of 100, 200 or 300 plus
 * the country index. Clicking an icon centers the camera on that hex, selects it, shows this
 * object's sprite over it and removes the entry. FixedUpdate hides the sprite again once the map
 * is closed or a unit is selected.
 */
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

	/// <summary>
	/// Base codes for country alerts: the stored code is the base plus the country index.
	/// </summary>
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
		// The array is sized 9 so that codes 1..8 can index it directly.
		infoContent = new GUIContent[9];
		infoContent[supplyNone] = new GUIContent(SupplyNone, "Unit is out of supply");
		infoContent[supplyLow] = new GUIContent(SupplyLow, "Unit has low supply");
		infoContent[supplyBasic] = new GUIContent(SupplyLow, "Unit has basic supply");
		infoContent[supplySourceNone] = new GUIContent(SupplySourceNone, "Unit has no supply source");
		infoContent[supplyInterdiction] = new GUIContent(SupplyInterdiction, "Port supply interdiction");
		infoContent[transportsNone] = new GUIContent(TransportsNone, "No supply transports");
		infoContent[partisan] = new GUIContent(Partisan, "Partisan activity");
		infoContent[deadGeneral] = new GUIContent(DeadGeneral, "General Killed");
	}

	private void OnGUI()
	{
		// The matrix is set before drawing and cleared at the end, whether or not anything was
		// drawn.
		UIMatrix uIMatrix = new UIMatrix();
		uIMatrix.SetGameMenu();
		if (!Game.IsAITurn() && GameMenu.IsMapOn())
		{
			// The icon column sits 40 units left of the scaled screen width.
			float num = (float)Screen.width / Options.MatrixScaler - 40f;
			int num2 = 0;
			// At most 20 icons are shown. Walking backwards lets RemoveAt drop the clicked entry
			// without shifting the entries still to be drawn. The last-added entry ends up on top
			// at y=60, and each one below is 30 lower.
			for (int num3 = Mathf.Min(Game.M.sideInfo.Count, 20) - 1; num3 > -1; num3--)
			{
				anyGC = InfoContent(num3);
				if (GUI.Button(new Rect(num, 60 + num2 * 30, 30f, 30f), anyGC, SuperStyle.Button30x30))
				{
					Mouse.MoveCameraTo(Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y);
					Selector.NewUpdate(Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y);
					GetComponent<SpriteRenderer>().enabled = true;
					// The marker is placed at the hex's world position with z=-15.
					base.transform.position = new Vector3(Game.M.hexMap[Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y].xPosition, Game.M.hexMap[Game.M.sideInfo[num3].x, Game.M.sideInfo[num3].y].yPosition, -15f);
					Game.M.sideInfo.RemoveAt(num3);
				}
				num2++;
			}
			// Only shows a tooltip while the pointer is over a button that supplies tooltip text
			// and tooltips are enabled in options.
			if (Options.ToolTips && GUI.tooltip.Length > 0)
			{
				anyGC = GUIX.ToolTip(GUI.tooltip, SuperStyle.ToolTipGen.GetPreferredWidth(GUI.tooltip, SuperStyle.ToolTipSettings), SuperStyle.ToolTipGen.GetPreferredHeight(GUI.tooltip, SuperStyle.ToolTipSettings));
			}
		}
		uIMatrix.Clear();
	}

	private void FixedUpdate()
	{
		if (!GameMenu.IsMapOn() || Selector.OnUnit)
		{
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	private GUIContent InfoContent(int index)
	{
		// The checks run from the highest base down, so a manpower code is never read as an oil
		// code. For example, g=305 gives country 5 with low manpower.
		if (Game.M.sideInfo[index].g > manpowerLow)
		{
			return new GUIContent(ManpowerLow, Utility.String(Game.M.country[Game.M.sideInfo[index].g - manpowerLow].name + " low manpower"));
		}
		if (Game.M.sideInfo[index].g > oilNone)
		{
			return new GUIContent(OilNoneImage, Utility.String(Game.M.country[Game.M.sideInfo[index].g - oilNone].name + " out of oil stockpile"));
		}
		if (Game.M.sideInfo[index].g > oilLow)
		{
			return new GUIContent(OilLowImage, Utility.String(Game.M.country[Game.M.sideInfo[index].g - oilLow].name + " low oil stockpile"));
		}
		// Plain codes 1..8 index the icons prebuilt in Start.
		return infoContent[Game.M.sideInfo[index].g];
	}

	public static void AddOilNone(int country)
	{
		// Country alerts are placed on that country's capital hex, so clicking one moves the view
		// there.
		Game.M.sideInfo.Add(Hex.ConvertMapXY(Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y, oilNone + country));
	}

	public static void AddOilLow(int country)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y, oilLow + country));
	}

	public static void AddManpowerLow(int country)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y, manpowerLow + country));
	}

	public static void AddSupplyNone(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, supplyNone));
	}

	public static void AddSupplyLow(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, supplyLow));
	}

	public static void AddSupplyBasic(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, supplyBasic));
	}

	public static void AddSupplySourceNone(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, supplySourceNone));
	}

	public static void AddSupplyinterdiction(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, supplyInterdiction));
	}

	public static void AddTransportsNone(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, transportsNone));
	}

	public static void AddPartisan(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, partisan));
	}

	public static void AddDeadGeneral(int x, int y)
	{
		Game.M.sideInfo.Add(Hex.ConvertMapXY(x, y, deadGeneral));
	}

	public static void Clear()
	{
		Game.M.sideInfo.Clear();
	}
}
