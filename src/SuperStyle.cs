/*
 * Builds the game's shared GUI styles in Awake from the textures, font and skin assigned to this
 * component. It stores them in static fields, so any GUI code can use SuperStyle.Button100x25 and
 * the others without holding a reference. Code that reads these statics must run after this Awake,
 * since until then they are null. Besides the GUIStyles, Awake prepares ToolTipSettings and a
 * TextGenerator using the skin's font, and Xcontent, an image with a "Close Panel" tooltip.
 */
using UnityEngine;

public class SuperStyle : MonoBehaviour
{
	public GUISkin gameSkin;

	/// <summary>
	/// Text colors shared by the button and toggle styles below; which state uses which color
	/// differs per style.
	/// </summary>
	private static Color ButtonNormalColor = new Color(0.9568f, 0.9254f, 0.8784f);

	private static Color ButtonNormalOtherColor = new Color(0.9647f, 0.9647f, 0.9647f);

	private static Color ButtonNormalOnColor = new Color(0.945f, 0.933f, 0.921f);

	public Texture2D bckgLight;

	public Texture2D textListHoverFocus;

	public Texture2D textListOn;

	public Texture2D textList;

	public Texture2D tooltip;

	public Texture2D X;

	public static GUIContent Xcontent;

	public Texture2D ToggleUnlitImage;

	public Texture2D Toggle1Image;

	public Texture2D Toggle1ImageHover;

	public Texture2D UnitHoverImageLand;

	public Texture2D UnitHoverImageAir;

	public Texture2D UnitHoverImageLandAir;

	public Texture2D PanelHelpImage;

	/// <summary>
	/// Awake indexes these arrays by state. toolbarImage needs at least six entries,
	/// button100x25Image five and button30x30Image three, or Awake throws before the later styles
	/// are set.
	/// </summary>
	public Texture2D[] toolbarImage;

	public Texture2D[] button100x25Image;

	public Texture2D[] button30x30Image;

	public static GUIStyle Events;

	public static GUIStyle TextList;

	public static GUIStyle ToolTip;

	public static GUIStyle Toolbar;

	public static GUIStyle Invisible;

	public static GUIStyle Button100x25;

	public static GUIStyle Button30x30;

	public static GUIStyle Typewriter;

	public static GUIStyle ToggleLit;

	public static GUIStyle ToggleUnlit;

	public static GUIStyle BlackText12;

	public static GUIStyle UnitHoverLand;

	public static GUIStyle UnitHoverAir;

	public static GUIStyle UnitHoverLandAir;

	public static GUIStyle PanelHelp;

	public static TextGenerationSettings ToolTipSettings;

	public static TextGenerator ToolTipGen;

	public Font typewriter;

	private void Awake()
	{
		// Starts from default values; only the anchor, color, font, size and style are set here.
		ToolTipSettings = default(TextGenerationSettings);
		ToolTipGen = new TextGenerator();
		ToolTipSettings.textAnchor = TextAnchor.MiddleLeft;
		ToolTipSettings.color = Color.black;
		ToolTipSettings.font = gameSkin.font;
		ToolTipSettings.fontSize = 12;
		ToolTipSettings.fontStyle = FontStyle.Normal;
		// Every style starts from a blank GUIStyle rather than a skin style, so only the
		// properties set below apply. Any state left unset draws no background.
		TextList = new GUIStyle();
		ToolTip = new GUIStyle();
		Toolbar = new GUIStyle();
		Events = new GUIStyle();
		Invisible = new GUIStyle();
		Button100x25 = new GUIStyle();
		Button30x30 = new GUIStyle();
		Typewriter = new GUIStyle();
		ToggleLit = new GUIStyle();
		ToggleUnlit = new GUIStyle();
		BlackText12 = new GUIStyle();
		UnitHoverLand = new GUIStyle();
		UnitHoverAir = new GUIStyle();
		UnitHoverLandAir = new GUIStyle();
		PanelHelp = new GUIStyle();
		// Events has no background: black, word-wrapped text from the top-left corner.
		Events.normal.textColor = Color.black;
		Events.alignment = TextAnchor.UpperLeft;
		Events.wordWrap = true;
		TextList.normal.textColor = Color.black;
		TextList.alignment = TextAnchor.MiddleLeft;
		TextList.padding.left = 5;
		TextList.fontSize = 12;
		// onNormal is the on state, such as the chosen cell of a toggle or selection grid.
		TextList.normal.background = textList;
		TextList.hover.background = textListHoverFocus;
		TextList.hover.textColor = Color.black;
		TextList.onNormal.background = textListOn;
		TextList.onNormal.textColor = Color.black;
		ToolTip.normal.background = tooltip;
		ToolTip.fontSize = 12;
		ToolTip.normal.textColor = Color.black;
		ToolTip.alignment = TextAnchor.MiddleCenter;
		Toolbar.normal.textColor = Color.white;
		Toolbar.alignment = TextAnchor.MiddleCenter;
		// Images 0 to 5 map in order to normal, hover, onNormal, onHover, active and onActive.
		Toolbar.normal.background = toolbarImage[0];
		Toolbar.hover.background = toolbarImage[1];
		Toolbar.onNormal.background = toolbarImage[2];
		Toolbar.onHover.background = toolbarImage[3];
		Toolbar.active.background = toolbarImage[4];
		Toolbar.onActive.background = toolbarImage[5];
		// Five images are used; onActive gets no background, so that state draws none.
		Button100x25.normal.background = button100x25Image[0];
		Button100x25.normal.textColor = ButtonNormalColor;
		Button100x25.hover.background = button100x25Image[1];
		Button100x25.hover.textColor = ButtonNormalOtherColor;
		Button100x25.active.background = button100x25Image[2];
		Button100x25.active.textColor = ButtonNormalColor;
		Button100x25.onNormal.background = button100x25Image[3];
		Button100x25.onNormal.textColor = ButtonNormalOnColor;
		Button100x25.onHover.background = button100x25Image[4];
		Button100x25.onHover.textColor = ButtonNormalOnColor;
		Button100x25.fontSize = 14;
		Button100x25.richText = true;
		Button100x25.alignment = TextAnchor.MiddleCenter;
		// No on states are set, so when used as a toggle its on states draw no background.
		Button30x30.normal.background = button30x30Image[0];
		Button30x30.normal.textColor = ButtonNormalColor;
		Button30x30.hover.background = button30x30Image[1];
		Button30x30.hover.textColor = ButtonNormalOtherColor;
		Button30x30.active.background = button30x30Image[2];
		Button30x30.active.textColor = ButtonNormalOtherColor;
		Button30x30.fontSize = 14;
		Button30x30.richText = true;
		Button30x30.alignment = TextAnchor.MiddleCenter;
		Typewriter.alignment = TextAnchor.UpperLeft;
		Typewriter.fontSize = 16;
		// No background, so only white text in the typewriter font is drawn.
		Typewriter.normal.background = null;
		Typewriter.font = typewriter;
		Typewriter.normal.textColor = Color.white;
		Xcontent = new GUIContent(X, "Close Panel");
		// ToggleLit uses the same image for on and off and changes only on hover. ToggleUnlit
		// below uses one image in every state, so only its text color varies.
		ToggleLit.normal.background = Toggle1Image;
		ToggleLit.normal.textColor = ButtonNormalColor;
		ToggleLit.onNormal.background = Toggle1Image;
		ToggleLit.onNormal.textColor = ButtonNormalOnColor;
		ToggleLit.hover.background = Toggle1ImageHover;
		ToggleLit.hover.textColor = ButtonNormalOtherColor;
		ToggleLit.onHover.background = Toggle1ImageHover;
		ToggleLit.onHover.textColor = ButtonNormalOtherColor;
		ToggleLit.fontSize = 14;
		ToggleLit.richText = true;
		ToggleLit.alignment = TextAnchor.MiddleCenter;
		ToggleUnlit.normal.background = ToggleUnlitImage;
		ToggleUnlit.normal.textColor = ButtonNormalColor;
		ToggleUnlit.onNormal.background = ToggleUnlitImage;
		ToggleUnlit.onNormal.textColor = ButtonNormalOnColor;
		ToggleUnlit.hover.background = ToggleUnlitImage;
		ToggleUnlit.hover.textColor = ButtonNormalOtherColor;
		ToggleUnlit.onHover.background = ToggleUnlitImage;
		ToggleUnlit.onHover.textColor = ButtonNormalOtherColor;
		ToggleUnlit.fontSize = 14;
		ToggleUnlit.richText = true;
		ToggleUnlit.alignment = TextAnchor.MiddleCenter;
		// Same text settings as TextList, but without any backgrounds.
		BlackText12.normal.textColor = Color.black;
		BlackText12.alignment = TextAnchor.MiddleLeft;
		BlackText12.padding.left = 5;
		BlackText12.fontSize = 12;
		// The three unit hover styles differ only in their background image.
		UnitHoverLand.normal.textColor = new Color(0.945f, 0.9333f, 0.921f);
		UnitHoverLand.alignment = TextAnchor.MiddleLeft;
		UnitHoverLand.padding.left = 5;
		UnitHoverLand.fontSize = 14;
		UnitHoverLand.normal.background = UnitHoverImageLand;
		UnitHoverAir.normal.textColor = new Color(0.945f, 0.9333f, 0.921f);
		UnitHoverAir.alignment = TextAnchor.MiddleLeft;
		UnitHoverAir.padding.left = 5;
		UnitHoverAir.fontSize = 14;
		UnitHoverAir.normal.background = UnitHoverImageAir;
		UnitHoverLandAir.normal.textColor = new Color(0.945f, 0.9333f, 0.921f);
		UnitHoverLandAir.alignment = TextAnchor.MiddleLeft;
		UnitHoverLandAir.padding.left = 5;
		UnitHoverLandAir.fontSize = 14;
		UnitHoverLandAir.normal.background = UnitHoverImageLandAir;
		PanelHelp.normal.background = PanelHelpImage;
		PanelHelp.normal.textColor = Color.white;
		PanelHelp.fontSize = 11;
		PanelHelp.richText = true;
		PanelHelp.alignment = TextAnchor.UpperLeft;
		PanelHelp.wordWrap = true;
		PanelHelp.padding.left = 6;
		PanelHelp.padding.right = 6;
		PanelHelp.padding.top = 2;
	}
}
