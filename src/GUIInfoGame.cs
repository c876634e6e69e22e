/*
 * Builds and shows a draggable info window describing the hex under the mouse. Update rebuilds the
 * window's multi-line rich-text string only when the mouse has moved or NewUpdate was called, and
 * caches it in total. OnGUI redraws that cached string every frame as the window title. The window
 * position lives in a static Rect, so Reset and drags made in OnGUI persist between frames.
 */
using UnityEngine;
using static Hex;

public class GUIInfoGame : MonoBehaviour
{
	// Can modify in inspector.
	public GUISkin gameSkin;

	/// <summary>
	/// Last hex the text was built for; -1 ensures the first frame always differs from any real
	/// coordinate.
	/// </summary>
	private int lastX = -1;
	private int lastY = -1;

	//Set up the GUI window.
    static Rect windowRect;
	/// <summary>
	/// Rich-text separator inserted between fields; it is public so other code may reuse the same
	/// separator.
	/// </summary>
	public static string Splitter = "<color=#E2BA1CFF> | </color>";

	//total is populated with data and changed when mouse his a new hex.
	private string total = string.Empty;

	/// <summary>
	/// Static so that any code can force a rebuild through NewUpdate without holding a reference to
	/// this component.
	/// </summary>
	private static bool newUpdate;

	/// <summary>
	/// Forces the next Update to rebuild the text even if the mouse has not moved, for example
	/// after hex data changes under a stationary cursor.
	/// </summary>
	public static void NewUpdate()
    {
		newUpdate = true;
	}

    private void Awake()
    {
		Reset();
    }

	private void Update()
	{
		// Because && binds tighter than ||, this is (not in main menu and not on a menu and X
		// changed) or Y changed or newUpdate. A change in Y or a NewUpdate request therefore
		// rebuilds even on a menu or in the main menu.
		if (!MenuMain.InMainMenu && (!Mouse.OnMenu && lastX != Mouse.X || lastY != Mouse.Y || newUpdate))
		{
			newUpdate = false;
			// Destroy is deferred to the end of the frame, so the text below is still built once
			// in this pass.
			if (MenuMain.InMainMenu)
			{
				Destroy(gameObject);
			}

            //Any country control data to pass to gui
            string passControl;
			// A control value of 0 is treated as no controlling country, so no name or separator
			// is shown.
			if (Game.M.map[Mouse.X, Mouse.Y].control > 0)
			{
				passControl = Utility.String(Splitter, Game.M.country[Game.M.map[Mouse.X, Mouse.Y].control].name);
			}
			else
			{
				passControl = string.Empty;
			}
			// Any hex label to pass to gui.
			string passLabel;
			// The label is followed by a separator, so it sits at the start of the second line,
			// before the terrain text.
			if (Game.M.map[Mouse.X, Mouse.Y].mapLabel.text.Length > 0)
			{
				passLabel = Utility.String(Game.M.map[Mouse.X, Mouse.Y].mapLabel.text, Splitter);
			}
			else
			{
				passLabel = string.Empty;
			}
			string passSupplyAmount = string.Empty;

            string line1 = Utility.String(Mouse.X.ToString(), ", ", Mouse.Y.ToString());
			// The port supply count is shown only for a port that is a port supply source, when it
			// is its controlling country's turn and gameOpponent differs from moveOrderTurn.
			if (Game.M.map[Mouse.X, Mouse.Y].IsPort() && Game.M.map[Mouse.X, Mouse.Y].supply.IsPortSupplySource() &&
				Game.M.country[Game.M.map[Mouse.X, Mouse.Y].control].IsItMyTurn() && Game.M.gameOpponent != Game.M.moveOrderTurn)
			{
				passSupplyAmount = Utility.String(": ", GUIX.SupplyColor(Game.M.map[Mouse.X, Mouse.Y].portSupply10), " of ", Game.M.map[Mouse.X, Mouse.Y].PortSupplyMax.ToString());
			}
			line1 = Utility.String(line1, passControl, Game.M.map[Mouse.X, Mouse.Y].supply.Name, passSupplyAmount);

			if (Game.M.map[Mouse.X, Mouse.Y].IsConvoy() && !Game.M.map[Mouse.X, Mouse.Y].IsInvisibleLogistics())
			{
				// Appends the convoy name and the resource count that GameCycle.ShippingConvoy
				// reports for this hex, unless the logistics are marked invisible.
				line1 = Utility.String(line1, " ", Game.M.map[Mouse.X, Mouse.Y].ConvoyName, Splitter, GameCycle.ShippingConvoy(Mouse.X, Mouse.Y).ToString(), " resources");
			}

			string line2 = Utility.String(Game.M.map[Mouse.X, Mouse.Y].TerrainName(), " (", Game.M.map[Mouse.X, Mouse.Y].weather.Name(), ")");
			string line3;
			// With no resource, line3 is just the line break, so the detection text still starts a
			// new line.
			if (Game.M.map[Mouse.X, Mouse.Y].ResourceName().Length > 0)
			{
				line3 = Utility.String(Splitter, Game.M.map[Mouse.X, Mouse.Y].ResourceName(), "\n");
			}
			else
			{
				line3 = "\n";
			}
			// detectionLevel is used directly as an index into Map.SearchNames.
			string line4 = Map.SearchNames[Game.M.map[Mouse.X, Mouse.Y].detectionLevel];
			string line5;
			// Port size, supply text, AA and the defence multiplier are laid out in fixed columns
			// at size 16, separated by runs of spaces; the production and oil values follow.
			line5 = Utility.String("<size=16>      ", Game.M.map[Mouse.X, Mouse.Y].portSize.ToString(), "          ");
			line5 = Utility.String(line5, Game.M.map[Mouse.X, Mouse.Y].SupplyText(), "           ");
			line5 = Utility.String(line5, Game.M.map[Mouse.X, Mouse.Y].aa.ToString(), "            ");
			line5 = Utility.String(line5, Game.M.map[Mouse.X, Mouse.Y].HexDefenseScoreText(), "x           ");
			int printCount = 0;
			if (Game.M.map[Mouse.X, Mouse.Y].ProductionUseValue > 0)
			{
				printCount++;
				// Damage is appended in red after a separator; for example, production 5 with 2
				// damaged shows the production value, then a separator, then a red 2.
				if (Game.M.map[Mouse.X, Mouse.Y].productionDamaged > 0)
				{
					line5 = Utility.String(line5, GUIX.ProdColor(Game.M.map[Mouse.X, Mouse.Y].ProductionUseValue), Splitter, GUIX.RedColor(Game.M.map[Mouse.X, Mouse.Y].productionDamaged), "  ");
				}
				else
				{
					line5 = Utility.String(line5, GUIX.ProdColor(Game.M.map[Mouse.X, Mouse.Y].ProductionUseValue), "  ");
				}
			}
			if (Game.M.map[Mouse.X, Mouse.Y].OilValue > 0)
			{
				printCount++;
				if (Game.M.map[Mouse.X, Mouse.Y].oilDamaged > 0)
				{
					line5 = Utility.String(line5, GUIX.OilColor(Game.M.map[Mouse.X, Mouse.Y].OilValue), Splitter, GUIX.RedColor(Game.M.map[Mouse.X, Mouse.Y].oilDamaged), "  ");
				}
				else
				{
					line5 = Utility.String(line5, GUIX.OilColor(Game.M.map[Mouse.X, Mouse.Y].OilValue));
				}
			}
			// If neither production nor oil is present, a literal 0 fills the last column. In
			// every case the size tag is closed here.
			if (printCount > 0)
			{
				line5 = Utility.String(line5, "</size>");
			}
			else
			{
				line5 = Utility.String(line5, "0</size>");
			}
			// Assembles the final text: coordinates, control, supply and convoy; then label,
			// terrain and weather, and resource; then detection; then the value row.
			total = Utility.String(line1, "\n", passLabel, line2, line3, line4, "\n", line5);
			// Records the hex so that later frames skip the rebuild until the mouse moves.
			lastX = Mouse.X;
			lastY = Mouse.Y;
		}
	}

	private void OnGUI()
    {
        GUI.skin = gameSkin;
        UIMatrix scaler = new UIMatrix();
        scaler.SetGameMenu();
        // Feeds the returned rect back into the static field so that a drag handled by DoMyWindow
        // is kept for the next frame; the cached text is used as the window title.
        windowRect = GUI.Window(0, windowRect, DoMyWindow, total);
		scaler.Clear();
    }

    void DoMyWindow(int windowID)
    {
        // With no argument, DragWindow makes the whole window area the drag handle.
        GUI.DragWindow();
    }

    public static void Reset()
    {
        // Places the window 15 units from the left and 100 units above the bottom of the scaled
        // screen. For example, Screen.height 1080 with MatrixScaler 1 gives y = 980, with a size
        // of 350 by 85.
        windowRect = new Rect(15, (Screen.height / Options.MatrixScaler) - 100, 350, 85); 
    }

}
