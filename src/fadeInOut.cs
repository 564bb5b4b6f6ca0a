/*
 * Fades the GUITexture's alpha over fadeSpeed seconds, either up from 0 to 0.5 or, when fadeOut is
 * set, down from 0.5 to 0, and then disables the texture.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fadeInOut : MonoBehaviour
{
    public float fadeSpeed = 1;
    public GUITexture myGui;
    private float t;

    public bool fadeOut = true;

    public IEnumerator Start()
    {
        if (!fadeOut)
        {
            t = 0;
            // fadeSpeed is a duration, not a rate; at 1 and 60 frames per second alpha moves by
            // about 0.0083 per frame, and at 0 the loop never runs.
            while (t < fadeSpeed)
            {
                float a = Mathf.Lerp(0f, 0.5f, t / fadeSpeed);
                Color x = myGui.color;
                x.a = a;
                myGui.color = x;
                yield return null;
                // t grows only after the yield, so the first frame sets alpha to exactly the start
                // value.
                t += Time.deltaTime;
            }
        }
        else
        {
            t = 0;
            while (t < fadeSpeed)
            {
                float a = Mathf.Lerp(0.5f, 0f, t / fadeSpeed);
                Color x = myGui.color;
                x.a = a;
                myGui.color = x;
                yield return null;
                t += Time.deltaTime;
            }
            myGui.enabled = false;
        }
    }
}
