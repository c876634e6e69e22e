/*
 * Shows or hides the control-map layer as the current turn's control-map flag changes, and dresses
 * it with one of two materials picked by Options.CountryOrAlliance; LoadAltControl builds a
 * texture from an image file.
 */
using UnityEngine;

public class ControlToggle : MonoBehaviour
{
    /// <summary>
    /// Needs two entries: index 0 is used when CountryOrAlliance is true, index 1 otherwise.
    /// </summary>
    public Material[] controlImage;
    private bool controlToggle = false;

    void Start()
    {
        if (ImageManager.Control2 != null)
        {
            controlImage[1].mainTexture = ImageManager.Control2;
        }

        var rend = GetComponent<Renderer>();
        // True means hidden and waiting to be shown, so each FixedUpdate branch fires once per
        // flag change.
        controlToggle = !Game.M.toggleControlMap[Game.M.moveOrderTurn];

        if (!Game.M.toggleControlMap[Game.M.moveOrderTurn]) rend.enabled = false;
        if (Options.CountryOrAlliance) rend.material = controlImage[0];
        else rend.material = controlImage[1];
    }

    void FixedUpdate()
    {
        if (Game.M.toggleControlMap[Game.M.moveOrderTurn] && controlToggle)
        {
            var rend = GetComponent<Renderer>();
            rend.enabled = true;
            // The material is picked again on each show, so a changed option applies the next time
            // the layer appears.
            if (Options.CountryOrAlliance) rend.material = controlImage[0];
            else rend.material = controlImage[1];
            controlToggle = !controlToggle;
        }
        if (!Game.M.toggleControlMap[Game.M.moveOrderTurn] && !controlToggle)
        {
            var rend = GetComponent<Renderer>();
            rend.enabled = false;
            controlToggle = !controlToggle;
        }
    }

    public static Texture2D LoadAltControl(string filePath)
    {
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);

        // A missing file leaves the 2x2 starting texture in place.
        if (System.IO.File.Exists(filePath))
        {
            byte[] fileData = System.IO.File.ReadAllBytes(filePath);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }
        tex.filterMode = FilterMode.Point;
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.EncodeToPNG();
        return tex;
    }
}
