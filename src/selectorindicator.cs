/*
 * Draws a sprite and move-count text over the hovered hex to show what a move there would do.
 * Callers set shared static flags through UpdateHex or Clear, and the indicator's next Update
 * consumes them once, either repainting through ChangeImage or parking it far off-screen; the
 * flags and text are shared by every instance.
 */
using UnityEngine;

public class SelectorIndicator : MonoBehaviour
{

    public Sprite clearImage, moveUnit, moveUnitNight, paraDrop, strategicMove, combine, swapUnit;
    Sprite spriteImage;
    /// <summary>
    /// Needs at least two TextMesh children; [0] shows the move number and [1] is only ever
    /// blanked.
    /// </summary>
    TextMesh[] moveText;
    static bool updateHex = false, clearIndicator = false;
    static string displayText;

    void Awake()
    {
        moveText = this.GetComponentsInChildren<TextMesh>();
        transform.position = new Vector3(-1000f, -1000f, transform.position.z);
    }

    void Update()
    {
        if (updateHex)
        {
            if (MenuMain.InMainMenu)
                Destroy(this.gameObject);
            // Hovering the selector itself forces the clear branch.
            if (Mouse.OnSelector()) clearIndicator = true;
            ChangeImage();
            updateHex = false;
        }
    }

    void ChangeImage()
    {
        if (!clearIndicator)
        {
            // If no branch matches, spriteImage keeps whatever sprite was set last.
            if (Selector.OnNaval && Selector.ValidMovePath)
            {
                if (Selector.CheckNightMission()) spriteImage = moveUnitNight;
                else spriteImage = moveUnit;
                moveText[0].text = displayText;
                moveText[1].text = string.Empty;
            }

            // Later checks override earlier ones: paradrop beats a plain move, a strategic rail
            // move beats paradrop, and combine or swap beats all.
            if (Selector.OnLand)
            {
                moveText[1].text = string.Empty;
                if (Selector.ValidMovePath)
                {
                    spriteImage = moveUnit;
                    moveText[0].text = displayText;
                }
                if (Selector.ParaDropCapable)
                {
                    spriteImage = paraDrop;
                    moveText[0].color = Color.black;
                    moveText[0].text = string.Empty;
                }
                if (SpecialOperations.StrategicRailMove)
                {
                    spriteImage = strategicMove;
                    moveText[0].color = Color.black;
                    moveText[0].text = string.Empty;
                }
                if (Selector.CombineUnit)
                {
                    spriteImage = combine;
                    moveText[0].text = string.Empty;
                }
                else if (Selector.SwapUnit)
                {
                    spriteImage = swapUnit;
                    moveText[0].text = string.Empty;
                }
            }

            if (Selector.OnAir && Selector.ValidMovePath)
            {
                spriteImage = moveUnit;
                moveText[0].text = displayText;
                moveText[1].text = string.Empty;
            }
            // Follows the hovered hex given by Mouse.X and Mouse.Y.
            transform.position = new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition, Game.M.hexMap[Mouse.X, Mouse.Y].yPosition, transform.position.z);
        }
        else
        {
            clearIndicator = false;
            spriteImage = clearImage;
            moveText[0].text = string.Empty;
            moveText[1].text = string.Empty;
            transform.position = new Vector3(-1000f, -1000f, transform.position.z);
        }
        GetComponent<SpriteRenderer>().sprite = spriteImage;
    }

    public static void UpdateHex(int numberToDisplay)
    {
        // Stored for the next repaint; the parameterless UpdateHex reuses the last number.
        displayText = numberToDisplay.ToString();
        updateHex = true;
    }

    public static void UpdateHex()
    {
        updateHex = true;
    }

    public static void Clear()
    {
        updateHex = true;
        // ChangeImage resets clearIndicator once the clear has run.
        clearIndicator = true;
    }
}
