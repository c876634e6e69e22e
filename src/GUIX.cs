using UnityEngine;

/// <summary>
/// Used for Custom Windows, 
/// </summary>
public static class GUIX
{
    public static string ProdColor(string text) { return Utility.String("<color=#D5AA73FF>", text, "</color>"); }
    public static string OilColor(string text) { return Utility.String("<color=#A3A8EFFF>", text, "</color>"); }
    public static string ManPowerColor(string text) { return Utility.String("<color=#C071D0FF>", text, "</color>"); }
    public static string CombatColor(string text) { return Utility.String("<color=#FFA500FF>", text, "</color>"); }
    public static string AirUnitColor(string text) { return Utility.String("<color=#B4CED9FF>", text, "</color>"); }
    public static string AquaColor(string text) { return Utility.String("<color=aqua>", text, "</color>"); }
    public static string LimeColor(string text) { return Utility.String("<color=#1CE270FF>", text, "</color>"); }
    public static string NavalColor(string text) { return Utility.String("<color=#B4BAD9FF>", text, "</color>"); }
    public static string RedColor(string text) { return Utility.String("<color=red>", text, "</color>"); }
    public static string LightRedColor(string text) { return Utility.String("<color=#FF9999FF>", text, "</color>"); }
    public static string OrangeColor(string text) { return Utility.String("<color=orange>", text, "</color>"); }
    public static string YellowColor(string text) { return Utility.String("<color=yellow>", text, "</color>"); }
    public static string SupplyColor(string text) { return Utility.String("<color=#ADD8E6FF>", text, "</color>"); }
    public static string GoldColor(string text) { return Utility.String("<color=#E2BA1CFF>", text, "</color>"); }

    public static string ProdColor(int text) { return Utility.String("<color=#D5AA73FF>", text.ToString(), "</color>"); }
    public static string OilColor(int text) { return Utility.String("<color=#A3A8EFFF>", text.ToString(), "</color>"); }
    public static string ManpowerColor(int text) { return Utility.String("<color=green>", text.ToString(), "</color>"); }
    public static string LogisticsColor(int text) { return Utility.String("<color=#C071D0FF>", text.ToString(), "</color>"); }
    public static string OddsColor(int text) { return Utility.String("<color=#FFA500FF>", text.ToString(), "</color>"); }
    public static string AquaColor(int text) { return Utility.String("<color=aqua>", text.ToString(), "</color>"); }
    public static string LimeColor(int text) { return Utility.String("<color=#16b659FF>", text.ToString(), "</color>"); }
    public static string NavalColor(int text) { return Utility.String("<color=#B4BAD9FF>", text.ToString(), "</color>"); }
    public static string RedColor(int text) { return Utility.String("<color=red>", text.ToString(), "</color>"); }
    public static string LightRedColor(int text) { return Utility.String("<color=#FF9999FF>", text.ToString(), "</color>"); }
    public static string OrangeColor(int text) { return Utility.String("<color=orange>", text.ToString(), "</color>"); }
    public static string YellowColor(int text) { return Utility.String("<color=yellow>", text.ToString(), "</color>"); }
    public static string SupplyColor(int text) { return Utility.String("<color=#ADD8E6FF>", text.ToString(), "</color>"); }
    public static string GoldColor(int text) { return Utility.String("<color=#E2BA1CFF>", text.ToString(), "</color>"); }

    // Size
    public static string Size(int size, string text) { return Utility.String("<size=", size.ToString(), ">", text, "</size>"); }

    private static bool isScrollOn;                           // the result of the mouse over inside our scrollrect.
    public static bool IsScrollOn { get { return isScrollOn; } }

    public const int None = 0;
    public const int Yes = 1;
    public const int No = 2;
    public const int CancelOrSave = 3;

    public const int TopDecision = 1;
    public const int BottomDecision = 2;

    #region SCROLL BAR
    // these string tags affect the IsScrollOn status since the height shifts up causing possible deselection in the tags box
    static string plusText = "<b><size=15><color=green>+</color></size></b>";
    static string minusText = "<b><size=15><color=red>-</color></size></b>";

    /// <summary>
    /// Begins the scroll view.
    /// </summary>
    /// <returns>The scroll view.</returns>
    /// <param name="position">Position.</param>
    /// <param name="scrollPosition">Scroll position.</param>
    /// <param name="contentRect">Content rect.</param>
    public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect contentRect, bool useHorizontal, bool useVertical,
        GUIStyle hStyle, GUIStyle vStyle)
    {
        // CalcSize of empty content gives each scrollbar's fixed thickness: the horizontal bar's
        // height lands in sizeOfScrollers.x and the vertical bar's width in sizeOfScrollers.y, so
        // the x/y names are crossed relative to the axes they are subtracted from.
        Vector2 sizeOfScrollers = new Vector2(hStyle.CalcSize(GUIContent.none).y, vStyle.CalcSize(GUIContent.none).x);
        Rect viewableWindowRect = position;
        if (useHorizontal) viewableWindowRect.height -= sizeOfScrollers.x;
        if (useVertical) viewableWindowRect.width -= sizeOfScrollers.y;

        // Adjust the scroll view based on the scrollbar values
        if (useHorizontal)
        {
            Rect horizontalRect = new Rect(position.x, position.y + viewableWindowRect.height, viewableWindowRect.width, sizeOfScrollers.x);
            scrollPosition.x = GUI.HorizontalScrollbar(horizontalRect, scrollPosition.x, viewableWindowRect.width, 0, contentRect.width);
        }

        if (useVertical)
        {
            Rect verticalRect = new Rect(position.x + viewableWindowRect.width, position.y, sizeOfScrollers.y, viewableWindowRect.height);
            // isScrollOn is only refreshed when a vertical bar is drawn, so with useVertical false
            // it keeps whatever the last vertical scroll view set.
            isScrollOn = viewableWindowRect.Contains(Event.current.mousePosition);
            // key function, we want to control the mouse wheel when it's over our scroll box, but when over other areas it should do other things.
            // ex mouse wheel on normal game should resize the map (zoom in/out) whereas the mouse wheel over the blueprint window should scroll up and down.
            if (Input.GetAxis("Mouse ScrollWheel") != 0 && isScrollOn)
            {
                // The wheel axis is scaled by 50 and negated, so rolling up scrolls toward the
                // top; an axis reading of 0.1 moves the view 5 units up.
                scrollPosition.y += -(Input.GetAxis("Mouse ScrollWheel") * 50);
            }
            // The scrollbar clamps the value to 0..(contentRect.height - visible height), which
            // also bounds any overshoot from the wheel step above.
            scrollPosition.y = GUI.VerticalScrollbar(verticalRect, scrollPosition.y, viewableWindowRect.height, 0, contentRect.height);
        }

        // Create the groups
        GUI.BeginGroup(viewableWindowRect);
        // The inner group is offset by the negative scroll position, so content drawn at (0,0)
        // inside it shifts up and left as the view scrolls.
        contentRect.x = -scrollPosition.x;
        contentRect.y = -scrollPosition.y;
        // Two groups are left open here; every BeginScrollView must be paired with EndScrollView
        // in the same OnGUI pass, or later GUI calls are drawn clipped and offset.
        GUI.BeginGroup(contentRect);
        return scrollPosition;
    }

    /// <summary>
    /// Begins the scroll view.
    /// </summary>
    /// <returns>The scroll view.</returns>
    /// <param name="position">Position.</param>
    /// <param name="scrollPosition">Scroll position.</param>
    /// <param name="contentRect">Content rect.</param>
    public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect contentRect, bool useHorizontal, bool useVertical)
    {
        return BeginScrollView(position, scrollPosition, contentRect, useHorizontal, useVertical,
            GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar);
    }

    public static void EndScrollView()
    {
        // End the groups
        GUI.EndGroup();
        // Closes the content group first and then the viewport group, matching the two BeginGroup
        // calls.
        GUI.EndGroup();
    }

    /// <summary>
    /// Sets howMuchScreenToShow to the full content height and reports whether scrolling is needed;
    /// 12 items of 20 give 240, which against a 200 area returns true. Equal heights also count as
    /// needing a scroll.
    /// </summary>
    public static bool ScrollViewAutoSize(ref float howMuchScreenToShow, float sizeOfVerticalShowArea, float heightOfSingleItem, int howManyItems)
    {
        howMuchScreenToShow = howManyItems * heightOfSingleItem;

        return howMuchScreenToShow >= sizeOfVerticalShowArea;
    }
    #endregion SCROLL BAR

    #region TABLE
    /// <summary>
    /// A simple 2D table with labels on the top and left.
    /// </summary>
    public static void Table2d(float x, float y, float labelWidth, float labelHeight,
        string[] column, string[] row, int[,] dataArray)
    {
        // Entries of column are stacked down the left edge and entries of row run across the top,
        // one label cell in from the corner; dataArray[i, j] is placed at row i + 1, column j + 1.
        for (int i = 0; i < column.Length; i++)
        {
            GUI.Box(new Rect(x, y + labelHeight * (i + 1), labelWidth, labelHeight), column[i]);
        }
        for (int i = 0; i < row.Length; i++)
        {
            GUI.Label(new Rect(x + labelWidth * (i + 1), y, labelWidth, labelHeight), row[i]);
        }
        for (int i = 0; i < dataArray.GetLength(0); i++)
        {
            for (int j = 0; j < dataArray.GetLength(1); j++)
            {
                // Concatenating with string.Empty converts the int to text for the label.
                GUI.Label(new Rect(x + labelWidth * (j + 1), y + labelHeight * (i + 1), labelWidth, labelHeight), string.Empty + dataArray[i, j]);
            }
        }
    }
    #endregion TABLE

    #region TEXTFIELD

    /// <summary>
    /// This adds an enter field to the textfield, works whenever you click enter you can do some logic with
    /// </summary>
    public static string TextFieldWithEnter(Rect location, string text, int fieldLength, GUIStyle textStyle)
    {
        bool activateEnterKey = false;

        // Gets the current event
        Event e = Event.current;

        // If enter key is pressed, leave the text as it is
        if (e.keyCode == KeyCode.Return)
        {
            activateEnterKey = true;
        }
        else if (!activateEnterKey)
        {
            text = GUI.TextField(location, text, fieldLength, textStyle);
        }

        return text;
    }

    public static string TextFieldWithEnter(Rect location, string text, int fieldLength)
    {
        bool activateEnterKey = false;

        // Gets the current event
        Event e = Event.current;

        // If enter key is pressed, leave the text as it is
        if (e.keyCode == KeyCode.Return)
        {
            activateEnterKey = true;
        }
        else if (!activateEnterKey)
        {
            text = GUI.TextField(location, text, fieldLength);
        }

        return text;
    }

    /// <summary>
    /// Special for the Tag window, gives two options for adding a tag; entered tells whether Ok or
    /// Enter was pressed.
    /// </summary>
    public static string TextFieldWithEnterAndButton(Rect loc, string text, int fieldLength, out bool entered)
    {
        // The Ok button sits 10 units right of the field, 30x30, top-aligned with it.
        Rect locationOk = new Rect(loc.x + 10 + loc.width, loc.y, 30, 30);

        bool activateEnterKey = false;

        // Gets the current event
        Event e = Event.current;

        // If enter key is pressed
        if (e.keyCode == KeyCode.Return)
        {
            activateEnterKey = true;
        }

        // OK Button
        if (GUI.Button(locationOk, "Ok"))
        {
            activateEnterKey = true;
        }
        else if (!activateEnterKey)
        {
            // else not pressed then update the textfield
            text = GUI.TextField(loc, text, fieldLength);
        }

        entered = activateEnterKey;
        return text;
    }
    #endregion TEXTFIELD

    #region PBEM Message
    public static string PBEMMessage(float x, float y, string text, int fieldLength)
    {
        Rect toolTip = new Rect(x, y, 600, 16);
        Rect textArea = new Rect(x, y + 25, 600, 96);
        Rect clearButton = new Rect(x, y + 25 + 96, 60, 25);

        // The count shown is the length before this pass's edit, so it lags one event behind
        // typing.
        GUI.Box(toolTip, "Send message to opponent limit " + fieldLength + " characters" + " - Count " + text.Length);
        text = GUI.TextArea(textArea, text, fieldLength);
        // TextArea's limit only stops new typing; text that already arrives longer than
        // fieldLength is cut here, e.g. 130 characters with a limit of 120 keeps the first 120.
        if (text.Length > fieldLength) text = text.Substring(0, fieldLength);
        // Clear is checked after the truncation, so a click always returns an empty string.
        if (GUI.Button(clearButton, "Clear")) text = string.Empty;

        return text;
    }
    #endregion PBEM Message

    #region BACKGROUND WITH TITLE
    /// <summary>
    /// Add a background with a title at (x,y)
    /// </summary>
    public static void BackgroundWithTitle(Rect bkgd, string textInput, int fontSize)
    {
        GUI.Label(bkgd, "<size=" + fontSize + ">" + textInput + "</size>");
    }

    public static void BackgroundWithTitle(Rect bkgd, string textInput, int fontSize, GUIStyle style)
    {
        // The leading newline drops the title one line below the top of the styled label.
        GUI.Label(bkgd, "\n<size=" + fontSize + ">" + textInput + "</size>", style);
    }
    #endregion BACKGROUND WITH TITLE

    #region CLOSE BUTTON
    public static bool CloseButton(float x, float y, ref int menuControl)
    {
        // menuControl is set to -1 only when the button is clicked; otherwise it is left as passed
        // in.
        if (GUI.Button(new Rect(x, y, 25, 25), SuperStyle.Xcontent)) { menuControl = -1; return true; }

        return false;
    }

    public static bool CloseButton(float x, float y)
    {
        if (GUI.Button(new Rect(x, y, 25, 25), SuperStyle.Xcontent)) { return true; }

        return false;
    }
    #endregion CLOSE BUTTON

    #region BUTTON DECISIONS
    /// <summary>
    /// A simple decision for certain actions with Yes or No, returns 1 = Yes, 2 = No, 3 = SAVE
    /// </summary>
    public static int ButtonDecisionYesNoSave(Texture2D background, string actionText)
    {
        // Screen size is divided by MatrixScaler because GUI coordinates are in scaled space; a
        // 1920-wide screen at scaler 1.5 gives a centre of 640.
        float halfScreenX = (Screen.width * 0.5f) / Options.MatrixScaler;
        float halfScreenY = (Screen.height * 0.5f) / Options.MatrixScaler;

        // A background to fade out the current window we're stacking it ontop of.
        GUI.DrawTexture(new Rect(halfScreenX - (background.width * 0.5f) - 5, halfScreenY - background.height - 5,
            background.width, background.height), background);
        // The prompt always ends in ", are you sure?", so actionText should be a short phrase
        // without its own question mark.
        GUI.Label(new Rect(halfScreenX - (background.width * 0.5f), halfScreenY - background.height + 5,
            background.width, 20), actionText + ", are you sure?");

        // The three 100-wide buttons sit edge to edge from centre - 155 to centre + 145. Buttons
        // are tested in order, and a click returns at once, so later buttons are not drawn for
        // that event.
        if (GUI.Button(new Rect(halfScreenX - 155, halfScreenY - (background.height * 0.5f) - 10, 100, 25), "Yes", SuperStyle.Button100x25))
        {
            return GUIX.Yes;
        }

        if (GUI.Button(new Rect(halfScreenX - 55, halfScreenY - (background.height * 0.5f) - 10, 100, 25), "No", SuperStyle.Button100x25))
        {
            return GUIX.No;
        }

        if (GUI.Button(new Rect(halfScreenX + 45, halfScreenY - (background.height * 0.5f) - 10, 100, 25), "Save", SuperStyle.Button100x25))
        {
            return GUIX.CancelOrSave;
        }

        // None means no choice yet, so the caller must keep calling this every OnGUI pass until a
        // non-zero result comes back.
        return GUIX.None;
    }

    /// <summary>
    /// A simple decision for certain actions with Yes or No, returns 1 = Yes, 2 = No
    /// </summary>
    public static int ButtonDecisionYesNo(Texture2D background, string actionText)
    {
        float halfScreenX = (Screen.width * 0.5f) / Options.MatrixScaler;
        float halfScreenY = (Screen.height * 0.5f) / Options.MatrixScaler;

        GUI.DrawTexture(new Rect(halfScreenX - (background.width * 0.5f) - 5, halfScreenY - background.height - 5,
            background.width, background.height), background);
        GUI.Label(new Rect(halfScreenX - (background.width * 0.5f), halfScreenY - background.height + 5,
            background.width, 20), actionText + ", are you sure?");

        // The two buttons span centre - 105 to centre + 95, edge to edge.
        if (GUI.Button(new Rect(halfScreenX - 105, halfScreenY - (background.height * 0.5f) - 10, 100, 25), "Yes", SuperStyle.Button100x25))
        {
            return GUIX.Yes;
        }

        if (GUI.Button(new Rect(halfScreenX - 5, halfScreenY - (background.height * 0.5f) - 10, 100, 25), "No", SuperStyle.Button100x25))
        {
            return GUIX.No;
        }

        return GUIX.None;
    }
    #endregion BUTTON DECISIONS

    #region PLUS MINUS BUTTONS
    /// <summary>
    /// Increases value by plus (+) XX increment.  Clamp (capped) the values between the least and a maximum.
    /// </summary>
    public static int ButtonIncDec(int value, float x, float y, bool HorV, int clampLeast, int clampMost)
    {
        float size = 20;

        // With HorV true, minus sits on the left and plus to its right; otherwise plus is on top
        // with minus below it.
        if (HorV)
        {
            if (GUI.Button(new Rect(x + size, y, size, size), plusText)) value += Mouse.ButtonValueModifier;
            if (GUI.Button(new Rect(x, y, size, size), minusText)) value -= Mouse.ButtonValueModifier;
        }
        else
        {
            if (GUI.Button(new Rect(x, y, size, size), plusText)) value += Mouse.ButtonValueModifier;
            if (GUI.Button(new Rect(x, y + size, size, size), minusText)) value -= Mouse.ButtonValueModifier;
        }

        // The clamp runs even without a click, so a value passed in outside clampLeast..clampMost
        // comes back clamped.
        value = Mathf.Clamp(value, clampLeast, clampMost);

        return value;
    }

    public static int ButtonIncDec(int value, float x, float y, bool HorV, int clampLeast, int clampMost, int increment)
    {
        float size = 20;

        if (HorV)
        {
            if (GUI.Button(new Rect(x + size, y, size, size), plusText)) value += increment;
            if (GUI.Button(new Rect(x, y, size, size), minusText)) value -= increment;
        }
        else
        {
            if (GUI.Button(new Rect(x, y, size, size), plusText)) value += increment;
            if (GUI.Button(new Rect(x, y + size, size, size), minusText)) value -= increment;
        }

        // Clamp runs every call, so an increment larger than the range just pins the value to an
        // end.
        value = Mathf.Clamp(value, clampLeast, clampMost);

        return value;
    }

    public static float ButtonIncDecScaler(float value, float x, float y)
    {
        float size = 20;

        if (GUI.Button(new Rect(x + size, y, size, size), plusText)) value += 0.25f;
        if (GUI.Button(new Rect(x, y, size, size), minusText)) value -= 0.25f;


        // Steps of 0.25 between 0.75 and 2.0 allow six values: 0.75, 1.0, 1.25, 1.5, 1.75 and 2.0.
        value = Mathf.Clamp(value, 0.75f, 2.0f);

        return value;
    }

    public static int ButtonIncDecSplit(int value, float x, float y, int clampLeast, int clampMost)
    {
        float size = 20;

        if (GUI.Button(new Rect(x, y, size, size), plusText)) value += Mouse.ButtonValueModifier;
        // The label is drawn between the buttons and shows the value after a plus click but before
        // a minus click in the same event.
        GUI.Label(new Rect(x + size, y + 2, 30, size), value.ToString());
        if (GUI.Button(new Rect(x + size + 30, y, size, size), minusText)) value -= Mouse.ButtonValueModifier;


        value = Mathf.Clamp(value, clampLeast, clampMost);

        return value;
    }
    #endregion PLUS MINUS BUTTONS


    #region STYLES
    /// <summary>
    /// Makes a box style that has the text aligned upper right instead of in the center.
    /// </summary>
    public static GUIStyle StyleAlignBoxRight(int fontSize = 0)
    {
        // GUIStyle("box") copies the style from the current skin, so these helpers need to run
        // where GUI.skin is valid, such as inside OnGUI. A fontSize of 0 or below keeps the skin's
        // size.
        GUIStyle currentStyle = new GUIStyle("box");
        currentStyle.alignment = TextAnchor.UpperRight;
        if (fontSize > 0) currentStyle.fontSize = fontSize;
        return currentStyle;
    }

    /// <summary>
    /// Makes a box style that has the text aligned upper center.
    /// </summary>
    public static GUIStyle StyleAlignBoxCenter(int fontSize)
    {
        GUIStyle currentStyle = new GUIStyle("box");
        currentStyle.alignment = TextAnchor.UpperCenter;
        if (fontSize > 0) currentStyle.fontSize = fontSize;
        return currentStyle;
    }

    /// <summary>
    /// Makes a box style that is aligned MIDDLE CENTER
    /// </summary>
    public static GUIStyle StyleAlignBoxMiddleCenter(int fontSize)
    {
        GUIStyle currentStyle = new GUIStyle("box");
        currentStyle.alignment = TextAnchor.MiddleCenter;
        if (fontSize > 0) currentStyle.fontSize = fontSize;
        return currentStyle;
    }

    /// <summary>
    /// Makes a box style that has the text aligned upper left instead of in the center.
    /// </summary>
    public static GUIStyle StyleAlignBoxLeft(int fontSize)
    {
        GUIStyle currentStyle = new GUIStyle("box");
        currentStyle.alignment = TextAnchor.UpperLeft;
        if (fontSize > 0) currentStyle.fontSize = fontSize;
        return currentStyle;
    }

    /// <summary>
    /// Receives any GUIStyle and a texture2D and creates a style with that texture as the background image
    /// UI flag should be Off.
    /// </summary>
    public static GUIStyle BackGroundImage(GUIStyle style, Texture2D image)
    {
        GUIStyle currentStyle;

        // The copy leaves the passed style unchanged; only normal.background is replaced.
        currentStyle = new GUIStyle(style);
        currentStyle.normal.background = image;

        return currentStyle;
    }

    public static GUIStyle BackGroundImage(Texture2D image)
    {
        // An empty GUIStyle has no padding, border or font settings, so only the image shows.
        GUIStyle currentStyle = new GUIStyle();
        currentStyle.normal.background = image;

        return currentStyle;
    }
    #endregion

    #region TOGGLE WITH TEXT
    /// <summary>
    /// A true/false button with custom text options.
    /// </summary>
    public static bool ToggleWithText(Rect locXY, ref bool flag, string textTrue, string textFalse)
    {
        string text = (flag) ? textTrue : textFalse;

        // The caption is chosen from the state before the click, and the flag flips only on the
        // event the button reports a click.
        if (GUI.Button(new Rect(locXY), text))
        {
            flag = !flag;
            return true;
        }

        return false;
    }

    public static bool ToggleWithText(Rect locXY, ref bool flag, GUIContent textTrue, GUIContent textFalse)
    {
        GUIContent text = (flag) ? textTrue : textFalse;

        if (GUI.Button(new Rect(locXY), text))
        {
            flag = !flag;
            return true;
        }

        return false;
    }

    public static bool ToggleWithText(Rect locXY, ref bool flag, GUIContent textTrue, GUIContent textFalse, GUIStyle style)
    {
        GUIContent text = (flag) ? textTrue : textFalse;

        if (GUI.Button(new Rect(locXY), text, style))
        {
            flag = !flag;
            return true;
        }

        return false;
    }
    #endregion TOGGLE WITH TEXT

    #region TOGGLE - set with button
    public static bool ToggleButton(Rect locXY, ref bool flag, GUIContent textTrue, GUIContent textFalse)
    {
        GUIContent text = (flag) ? textTrue : textFalse;
        bool oldFlag = flag;

        // GUI.Toggle returns the new state; comparing it with the saved state makes the method
        // report true only on the pass where it changed.
        flag = GUI.Toggle(locXY, flag, text);

        if (flag != oldFlag) return true;

        return false;
    }

    public static bool ToggleButton(Rect locXY, ref bool flag, GUIContent textTrue, GUIContent textFalse, GUIStyle style)
    {
        GUIContent text = (flag) ? textTrue : textFalse;
        bool oldFlag = flag;

        flag = GUI.Toggle(locXY, flag, text, style);

        if (flag != oldFlag) return true;

        return false;
    }

    public static bool ToggleButton(Rect locXY, ref bool flag, string textTrue, string textFalse)
    {
        string text = (flag) ? textTrue : textFalse;
        bool oldFlag = flag;

        flag = GUI.Toggle(locXY, flag, text);

        if (flag != oldFlag) return true;

        return false;
    }

    public static bool ToggleButton(Rect locXY, ref bool flag, string textTrue, string textFalse, GUIStyle style)
    {
        string text = (flag) ? textTrue : textFalse;
        bool oldFlag = flag;

        flag = GUI.Toggle(locXY, flag, text, style);

        if (flag != oldFlag) { return true; }

        return false;
    }

    public static bool ToggleButtonImage(Rect locXY, ref bool flag, Texture2D image, GUIStyle style)
    {
        bool oldFlag = flag;

        flag = GUI.Toggle(locXY, flag, image, style);

        if (flag != oldFlag) return true;

        return false;
    }

    public static bool ToggleButtonGUIContent(Rect locXY, ref bool flag, GUIContent guiContent)
    {
        bool oldFlag = flag;

        flag = GUI.Toggle(locXY, flag, guiContent);

        if (flag != oldFlag) { return true; }

        return false;
    }

    #endregion

    #region DRAW TEXTURE TERRAIN
    /// <summary>
    /// A revised function of DrawTexture, change u and v in order to get better sizing
    /// after calling this function to use make sure the rect start assumes 0,0 THEN scale to
    /// 1) MenuClick (absolute to menu - slightly bigger than screen) and 2) MonoX screencoords
    /// 
    /// set u and v up as negatives, since you can click (1,2) or (-1,2) but you can't do (-1,-2).
    /// </summary>
    public static void DrawTextureWithTexCoords(Rect location, Texture image, int u, int v, int tileWidth, int tileHeight)
    {
        // Integer division drops partial tiles at the right or bottom edge of the sheet.
        int tilesX = image.width / tileWidth;	// how many tiles across
        int tilesY = image.height / tileHeight;	// how many TILES down
        float texCoordsX, texCoordsY;
        float heightScaler = 1.0f / tilesY;
        float widthScaler = 1.0f / tilesX;

        // What tile should we draw, save it as texCoord, 
        texCoordsX = (u) / (float)tilesX;
        // Texture coordinates start at the bottom-left, so v counts rows down from the top with v
        // = 1 as the top row. On a 256x128 sheet of 32x32 tiles, u = 2 and v = 1 give (0.25, 0.75)
        // with size 0.125 x 0.25, the third tile of the top row; v = 0 would start at 1.0, past
        // the top edge.
        texCoordsY = (tilesY - v) / (float)tilesY;

        GUI.DrawTextureWithTexCoords(location, image, new Rect(texCoordsX, texCoordsY, widthScaler, heightScaler));
    }
    #endregion DRAW TEXTURE TERRAIN

    #region ESCAPE KEY
    /// <summary>
    /// Detects an escape key, to use for closing an window.
    /// </summary>
    public static bool EscapeKey()
    {
        // GetKeyUp is true for the whole frame of the release, and OnGUI can run several times in
        // that frame, so callers may see true more than once.
        if (Input.GetKeyUp("escape")) return true;
        else return false;
    }
    #endregion ESCAPE KEY

    #region TOOL TIP
    /// <summary>
    /// Makes a tooltip based on Mouse.UIX - evaluates if off board then adjust to fit
    /// </summary>
    public static GUIContent ToolTip(string text, float hSize, float vSize)
    {
        // GUI.tooltip is filled only by controls drawn earlier in this pass, so this must be
        // called after the controls whose tooltips it shows.
        if (GUI.tooltip.Length > 0)
        {
            float mouseXCoord = Mouse.UIX; // no more scalers since we are interacting with the matrix.

            // if near West edge - overwrite with original x coord
            if (Mouse.UIX < 50) mouseXCoord = 50;
            // if near East edge
            if (Mouse.UIX > Screen.width - 75) { mouseXCoord = Screen.width - 60 - hSize; }

            mouseXCoord /= Options.MatrixScaler;

            // tool tip rect
            GUI.Box(new Rect(Mathf.Max(0.0f, mouseXCoord + 15), (Mouse.UIY - (vSize * 0.5f)) / Options.MatrixScaler, hSize, 25), text, SuperStyle.ToolTip);
        }

        // The return value is always a new, empty GUIContent.
        return new GUIContent();
    }
    #endregion TOOL TIP
}
