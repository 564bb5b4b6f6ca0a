/*
 * Waits destroyTime seconds after starting, then loads the scene named by lvlname.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WaitLoadLevel : MonoBehaviour
{
    public float destroyTime = 2.0f;
    public string lvlname = "Startup";

    public IEnumerator Start()
    {
        yield return new WaitForSeconds(destroyTime);
        Application.LoadLevel(lvlname);
    }
}
