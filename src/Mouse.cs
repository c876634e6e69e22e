/*
 * Tracks which map hex lies under the cursor and drives the game camera. Each frame Update turns
 * the screen mouse position into world coordinates, searches the hexes near the previous hit for
 * the nearest centre, and publishes the result through X and Y. The same Update then counts
 * clicks, sets the editor value modifier, pans by right-drag, arrow keys or screen edges, zooms,
 * applies any camera jump queued by MoveCameraTo or MoveCameraToFollow, and records whether the
 * cursor is over the top strip. Start seeds the search with a full-map scan, because Update only
 * looks around the last found hex. The static helpers answer input queries for GUI and game code.
 */
using System;
using UnityEngine;
public class Mouse : MonoBehaviour
{
	public static bool detectOnLeft = true;

	public static bool detectOnRight = true;

	public static int clicksLeft = 0;

	public static int clicksRight = 0;

	private const float delayLeft = 0.5f;

	private const float delayRight = 0.5f;

	private float mouseClickTimerLeft;

	private float mouseClickTimerRight;

	private static float defaultBottom;

	private static float defaultLeft = 1f;

	private static float mouseRangeTop;

	private static float mouseRangeBottom;

	private static float mouseRangeRight;

	private static float mouseRangeLeft;

	/// <summary>
	/// Half the screen height in pixels. Dividing orthographicSize, which is half the view height
	/// in world units, by this gives world units per pixel.
	/// </summary>
	private float cameraSize => (float)Screen.height * 0.5f;

	/// <summary>
	/// Best distance found so far in the current search. It is reset to a large value before each
	/// scan, so any hex within that distance replaces it.
	/// </summary>
	private float worldClosestCurrent = 500f;

	/// <summary>
	/// Map indices of the hex nearest the cursor, kept between frames as the centre of the next
	/// frame's search window.
	/// </summary>
	private static int currentXClosest;

	private static int currentYClosest;

	private float worldDistanceCalc1;

	private float xTotal;

	private float yTotal;

	private static float sceneX;

	private static float sceneY;

	private int loopXmin;

	private int loopXmax;

	private int loopYmin;

	private int loopYmax;

	private float viewRatio;

	public static int X => mouseMapX;

	public static int Y => mouseMapY;

	public static float WorldX => sceneX;

	public static float WorldY => sceneY;

	/// <summary>
	/// Bounds for orthographicSize; a smaller size shows fewer world units, so it is zoomed in
	/// further.
	/// </summary>
	private int zoomMin = 4;

	private int zoomMax = 40;

	private static int mouseMapX;

	private static int mouseMapY;

	private static int cameraX;

	private static int cameraY;

	/// <summary>
	/// Set by MoveCameraTo and MoveCameraToFollow and consumed once in Update, which then centres
	/// the camera on cameraX, cameraY.
	/// </summary>
	private static bool moveCamera;

	private static bool onMenu;

	/// <summary>
	/// This is 1 normally; in editor mode it is 10 while Control is held or 100 while Shift is
	/// held.
	/// </summary>
	private static int buttonValueModifier = 1;

	public static int ButtonValueModifier => buttonValueModifier;

	public static bool OnMenu => onMenu;

	private const float scrollBorder = 2f;

	public static float UIX => Input.mousePosition.x;

	/// <summary>
	/// Input.mousePosition counts y up from the bottom, while GUI coordinates count down from the
	/// top, so y is flipped against the screen height.
	/// </summary>
	public static float UIY => (float)Screen.height - Input.mousePosition.y;

	public static Vector2 UIPosition()
	{
		return new Vector2(Input.mousePosition.x, (float)Screen.height - Input.mousePosition.y);
	}

	private void Start()
	{
		GetComponent<Camera>().orthographicSize = 7f;
		worldClosestCurrent = 40000f;
		sceneX = Camera.main.transform.position.x - Camera.main.pixelWidth / 2 + Camera.main.orthographicSize / cameraSize * Input.mousePosition.x;
		sceneY = Camera.main.transform.position.y - Camera.main.pixelHeight / 2 + Camera.main.orthographicSize / cameraSize * Input.mousePosition.y;
		// Scans every hex once to find the nearest centre, which gives Update's windowed search
		// its starting point.
		for (int i = 0; i < Game.M.mapWidth; i++)
		{
			for (int j = 0; j < Game.M.mapHeight; j++)
			{
				xTotal = (sceneX - Game.M.hexMap[i, j].xPosition) * (sceneX - Game.M.hexMap[i, j].xPosition);
				yTotal = (sceneY - Game.M.hexMap[i, j].yPosition) * (sceneY - Game.M.hexMap[i, j].yPosition);
				worldDistanceCalc1 = Mathf.Sqrt(xTotal + yTotal);
				if (worldDistanceCalc1 < worldClosestCurrent)
				{
					worldClosestCurrent = worldDistanceCalc1;
					currentXClosest = i;
					currentYClosest = j;
				}
			}
		}
		mouseMapX = currentXClosest;
		mouseMapY = currentYClosest;
	}

	private void Update()
	{
		// While the main menu is shown, no tracking, clicking, panning or zooming happens.
		if (MenuMain.InMainMenu)
		{
			return;
		}
		worldClosestCurrent = 40000f;
		// Only hexes near the previous hit are checked. A previous hit at (10, 5) scans columns 7
		// to 12 and rows 2 to 7, because the upper bounds are exclusive. A cursor that jumps far
		// away is reached over several frames.
		loopXmin = currentXClosest - 3;
		loopXmax = currentXClosest + 3;
		loopYmin = currentYClosest - 3;
		loopYmax = currentYClosest + 3;
		if (loopXmin < 0)
		{
			loopXmin = 0;
		}
		// The upper bounds are clamped to the size itself rather than size - 1, because the loops
		// stop before them.
		if (loopXmax > Game.M.mapWidth)
		{
			loopXmax = Game.M.mapWidth;
		}
		if (loopYmin < 0)
		{
			loopYmin = 0;
		}
		if (loopYmax > Game.M.mapHeight)
		{
			loopYmax = Game.M.mapHeight;
		}
		// World units per pixel. For example, size 7 on a 1000-pixel-high screen gives 7 / 500 =
		// 0.014. With the camera at x 20, a 1600-pixel-wide view and the cursor at pixel 800,
		// sceneX = 20 - 11.2 + 11.2 = 20.
		viewRatio = Camera.main.orthographicSize / cameraSize;
		sceneX = Camera.main.transform.position.x - (float)Camera.main.pixelWidth * viewRatio / 2f + Input.mousePosition.x * viewRatio;
		sceneY = Camera.main.transform.position.y - (float)Camera.main.pixelHeight * viewRatio / 2f + Input.mousePosition.y * viewRatio;
		for (int i = loopXmin; i < loopXmax; i++)
		{
			for (int j = loopYmin; j < loopYmax; j++)
			{
				xTotal = (sceneX - Game.M.hexMap[i, j].xPosition) * (sceneX - Game.M.hexMap[i, j].xPosition);
				yTotal = (sceneY - Game.M.hexMap[i, j].yPosition) * (sceneY - Game.M.hexMap[i, j].yPosition);
				worldDistanceCalc1 = Mathf.Sqrt(xTotal + yTotal);
				if (worldDistanceCalc1 < worldClosestCurrent)
				{
					worldClosestCurrent = worldDistanceCalc1;
					currentXClosest = i;
					currentYClosest = j;
				}
			}
		}
		// Keeps X and Y inside the map's index range.
		mouseMapX = Mathf.Clamp(currentXClosest, 0, Game.M.mapWidth - 1);
		mouseMapY = Mathf.Clamp(currentYClosest, 0, Game.M.mapHeight - 1);
		if (detectOnLeft)
		{
			ClicksLeft();
		}
		if (detectOnRight)
		{
			ClicksRight();
		}
		// Reset every frame, so the modifier lasts only while the key is held. Shift is tested
		// last, so holding both keys gives 100.
		buttonValueModifier = 1;
		if (Game.IsEditorMode)
		{
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			{
				buttonValueModifier = 10;
			}
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				buttonValueModifier = 100;
			}
		}
		// Right-drag pans only while GUIX.IsScrollOn is false and Selector.OnNone is true. The
		// step scales with the square of ScrollSpeed, so a speed of 2 gives 16 world units per
		// unit of mouse axis. It is negated so the camera moves opposite the mouse and the map
		// follows the cursor.
		if (!GUIX.IsScrollOn && Selector.OnNone && Input.GetMouseButton(1))
		{
			float dragX = Options.ScrollSpeed * Options.ScrollSpeed * 4f * (0f - Input.GetAxis("Mouse X"));
			float dragY = Options.ScrollSpeed * Options.ScrollSpeed * 4f * (0f - Input.GetAxis("Mouse Y"));
			base.transform.Translate(dragX, dragY, 0f);
		}
		// Scrolls up on the arrow key, or with edge scrolling when the cursor is within 2 pixels
		// of the top edge or up to 30 above it. Past the top row's height, the return ends the
		// whole Update for this frame, which also skips zoom, queued camera moves and the onMenu
		// update.
		if (Input.GetKey(KeyCode.UpArrow) || (Options.MouseScreenScroll && Input.mousePosition.y >= (float)Screen.height - scrollBorder && Input.mousePosition.y <= (float)Screen.height + 30f))
		{
			if (base.transform.position.y > Game.M.hexMap[0, Game.M.mapHeight - 1].yPosition)
			{
				return;
			}
			base.transform.Translate(0f, Time.deltaTime * Options.ScrollSpeed * 100f, 0f);
		}
		// Bottom and left edge scrolling are suppressed on frames where a mouse button goes down.
		// The top and right checks do not use this flag.
		bool flag = Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
		if (Input.GetKey(KeyCode.DownArrow) || (Options.MouseScreenScroll && !flag && Input.mousePosition.y <= scrollBorder && Input.mousePosition.y >= -30f))
		{
			if (base.transform.position.y < Game.M.hexMap[0, 0].yPosition)
			{
				return;
			}
			base.transform.Translate(0f, (0f - Time.deltaTime) * Options.ScrollSpeed * 100f, 0f);
		}
		if (Input.GetKey(KeyCode.LeftArrow) || (Options.MouseScreenScroll && !flag && Input.mousePosition.x <= scrollBorder && Input.mousePosition.x >= -30f))
		{
			if (base.transform.position.x < Game.M.hexMap[0, 0].xPosition)
			{
				return;
			}
			base.transform.Translate((0f - Time.deltaTime) * Options.ScrollSpeed * 100f, 0f, 0f);
		}
		if (Input.GetKey(KeyCode.RightArrow) || (Options.MouseScreenScroll && Input.mousePosition.x >= (float)Screen.width - scrollBorder && Input.mousePosition.x <= (float)Screen.width + 30f))
		{
			if (base.transform.position.x > Game.M.hexMap[Game.M.mapWidth - 1, 0].xPosition)
			{
				return;
			}
			base.transform.Translate(Time.deltaTime * Options.ScrollSpeed * 100f, 0f, 0f);
		}
		if (Input.GetAxis("Mouse ScrollWheel") != 0f && !GUIX.IsScrollOn)
		{
			// Wheel up shrinks orthographicSize to zoom in. The axis value is multiplied by 32 and
			// the result is clamped to zoomMin..zoomMax.
			Camera.main.orthographicSize += 0f - Input.GetAxis("Mouse ScrollWheel") * 32f;
			if (Camera.main.orthographicSize < (float)zoomMin)
			{
				Camera.main.orthographicSize = zoomMin;
			}
			if (Camera.main.orthographicSize > (float)zoomMax)
			{
				Camera.main.orthographicSize = zoomMax;
			}
		}
		// Keyboard zoom moves in steps of 4 within the same limits.
		if (Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			Camera.main.orthographicSize -= 4f;
			if (Camera.main.orthographicSize < (float)zoomMin)
			{
				Camera.main.orthographicSize = zoomMin;
			}
		}
		if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			Camera.main.orthographicSize += 4f;
			if (Camera.main.orthographicSize > (float)zoomMax)
			{
				Camera.main.orthographicSize = zoomMax;
			}
		}
		if (moveCamera)
		{
			moveCamera = false;
			// Keeps the current z, so the camera stays at its depth.
			base.transform.position = new Vector3(Game.M.hexMap[cameraX, cameraY].xPosition, Game.M.hexMap[cameraX, cameraY].yPosition, base.transform.position.z);
		}
		// True while the cursor is within 55 pixels of the top of the screen.
		onMenu = Input.mousePosition.y > (float)Screen.height - 55f;
	}

	/// <summary>
	/// The count grows on each press and drops to 0 once delayLeft (0.5 s) passes with no new
	/// press, so a value of 2 within that time means a double click.
	/// </summary>
	public void ClicksLeft()
	{
		if (Input.GetMouseButtonDown(0))
		{
			clicksLeft++;
			mouseClickTimerLeft = Time.time;
		}
		if (Time.time - mouseClickTimerLeft > delayLeft)
		{
			clicksLeft = 0;
		}
	}

	/// <summary>
	/// Same counting as ClicksLeft, applied to the right button.
	/// </summary>
	public void ClicksRight()
	{
		if (Input.GetMouseButtonDown(1))
		{
			clicksRight++;
			mouseClickTimerRight = Time.time;
		}
		if (Time.time - mouseClickTimerRight > delayRight)
		{
			clicksRight = 0;
		}
	}

	/// <summary>
	/// Also returns GameMenu.ShiftKey when neither Shift key is down.
	/// </summary>
	public static bool ShiftHeld()
	{
		if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
		{
			return GameMenu.ShiftKey;
		}
		return true;
	}

	/// <summary>
	/// Unlike ShiftHeld and ControlHeld, this has no GameMenu fallback.
	/// </summary>
	public static bool AltHeld()
	{
		if (!Input.GetKey(KeyCode.LeftAlt))
		{
			return Input.GetKey(KeyCode.RightAlt);
		}
		return true;
	}

	public static bool ControlHeld()
	{
		if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
		{
			return GameMenu.ControlKey;
		}
		return true;
	}

	public static void ResetClicks()
	{
		clicksLeft = 0;
		clicksRight = 0;
	}

	/// <summary>
	/// Tests the cursor against the rectangle set by ChangeBorders or ResetBorder, in bottom-up
	/// screen pixels. All comparisons are strict, so the edges count as outside.
	/// </summary>
	public static bool WithinBorderEditor()
	{
		if (Input.mousePosition.x < mouseRangeRight && Input.mousePosition.y > mouseRangeBottom && Input.mousePosition.y < mouseRangeTop && Input.mousePosition.x > mouseRangeLeft)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same strict test against a caller's rectangle. Whatever the parameter names suggest, the y
	/// pair is the bottom then the top in bottom-up pixels.
	/// </summary>
	public static bool WithinArea(float xLeftSide, float ySmallerSize, float xRightSide, float yGreaterSize)
	{
		if (Input.mousePosition.x < xRightSide && Input.mousePosition.y > ySmallerSize && Input.mousePosition.y < yGreaterSize && Input.mousePosition.x > xLeftSide)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clamps each edge to the screen before storing it; values already inside pass through
	/// unchanged.
	/// </summary>
	public static void ChangeBorders(float l, float r, float t, float b)
	{
		if (t > (float)Screen.height)
		{
			t = Screen.height;
		}
		if (b < 0f)
		{
			b = 0f;
		}
		if (l < 0f)
		{
			l = 0f;
		}
		if (r > (float)Screen.width)
		{
			r = Screen.width;
		}
		mouseRangeTop = t;
		mouseRangeBottom = b;
		mouseRangeLeft = l;
		mouseRangeRight = r;
	}

	public static void ResetBorder()
	{
		// Leaves a 90-pixel band at the top outside the area.
		mouseRangeTop = (float)Screen.height - 90f;
		mouseRangeBottom = defaultBottom;
		mouseRangeRight = Screen.width;
		mouseRangeLeft = defaultLeft;
	}

	/// <summary>
	/// Also resets the search centre, so the next Update window starts at the map corner.
	/// </summary>
	public static void ResetMouseTo0x0()
	{
		mouseMapX = 0;
		mouseMapY = 0;
		currentXClosest = 0;
		currentYClosest = 0;
	}

	/// <summary>
	/// Requests a move only when camera follow is on and the target is farther from the last
	/// requested hex than the truncated orthographic size; size 7.5 gives a threshold of 7. cameraX
	/// and cameraY hold the last request, not the camera's present position.
	/// </summary>
	public static void MoveCameraToFollow(int x, int y)
	{
		if (Options.CameraFollow && Hex.EucDistance(cameraX, cameraY, x, y) > (int)Camera.main.orthographicSize)
		{
			cameraX = x;
			cameraY = y;
			moveCamera = true;
		}
	}

	/// <summary>
	/// Unconditional version; the jump happens in the next Update.
	/// </summary>
	public static void MoveCameraTo(int x, int y)
	{
		cameraX = x;
		cameraY = y;
		moveCamera = true;
	}

	/// <summary>
	/// When the current hex differs, copies it into x and y and returns true. A caller can keep its
	/// own last-seen position this way and react once per change.
	/// </summary>
	public static bool Moved(ref int x, ref int y)
	{
		if (mouseMapX != x || y != mouseMapY)
		{
			x = mouseMapX;
			y = mouseMapY;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Read-only check: true if the current hex differs from (x, y).
	/// </summary>
	public static bool Moved(int x, int y)
	{
		if (mouseMapX == x)
		{
			return mouseMapY != y;
		}
		return true;
	}

	public static bool OnSelector()
	{
		if (mouseMapX == Selector.X)
		{
			return mouseMapY == Selector.Y;
		}
		return false;
	}

	/// <summary>
	/// Reads Event.current, so it must be called during OnGUI. isMouse is true for any mouse event
	/// type, so presses, releases and drags all count.
	/// </summary>
	public static bool GUILeftClick()
	{
		Event current = Event.current;
		if (current.button == 0 && current.isMouse)
		{
			return true;
		}
		return false;
	}

	public static bool GUIRightClick()
	{
		Event current = Event.current;
		if (current.button == 1 && current.isMouse)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks only the key code, not whether the event is a key press.
	/// </summary>
	public static bool KeyCodeEnterOrReturn()
	{
		Event current = Event.current;
		if (current.keyCode != KeyCode.Return)
		{
			return current.keyCode == KeyCode.KeypadEnter;
		}
		return true;
	}
}
