/*
 * Rescales the attached GUITexture inset or GUIText font once at start against a 480x320 layout,
 * with justHeight choosing what is scaled.
 */
using UnityEngine;

[System.Serializable]
public class guiTextureFontFix : MonoBehaviour
{
    float widthScale = Screen.width / 480f;
    float heightScale = Screen.height / 320f;
    public int justHeight = 0;

    public void Start()
    {
        // Mode 1 scales the size by height only, keeping its shape; mode 0 scales width and height
        // apart, so a 100x50 inset on a 960x480 screen becomes 200x75. Any value other than 0 to 3
        // changes nothing.
        if (justHeight == 1)
        {
            Rect inset = guiTexture.pixelInset;
            inset.width *= heightScale;
            inset.height *= heightScale;
            guiTexture.pixelInset = inset;
        }
        if (justHeight == 0)
        {
            Rect inset = guiTexture.pixelInset;
            inset.width *= widthScale;
            inset.height *= heightScale;
            guiTexture.pixelInset = inset;
        }
        if (justHeight == 2)
        {
            guiText.fontSize = (int)(guiText.fontSize * heightScale);
        }
        if (justHeight == 3)
        {
            Rect inset = guiTexture.pixelInset;
            inset.x *= heightScale;
            inset.y *= heightScale;
            guiTexture.pixelInset = inset;
        }
    }
}
