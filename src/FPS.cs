/*
 * Shows the average frame rate in guiText every 0.3 seconds. Update records 1 / smoothDeltaTime
 * each frame, and the Start loop averages those samples and clears them.
 */
using System;
using UnityEngine;

[Serializable]
public class FPS : MonoBehaviour
{

	public float fps;

	public UnityScript.Lang.Array fpses;

	public FPS()
	{
		fpses = new UnityScript.Lang.Array();
	}

	public virtual void Update()
	{
		fps = 1 / Time.smoothDeltaTime;
		fpses.Add(fps);
	}

	public virtual System.Collections.IEnumerator Start()
	{
		while (true)
		{
			float nfps = 0f;
			System.Collections.IEnumerator enumerator = fpses.GetEnumerator();
			while (enumerator.MoveNext())
			{
				float f = (float)enumerator.Current;
				// Each sample is divided by the count before summing; 60 and 30 give 45. With no
				// samples the loop is skipped and 0 is shown.
				nfps += f / fpses.length;
			}
			guiText.text = "FPS: " + Mathf.Round(nfps);
			fpses.length = 0;
			yield return new WaitForSeconds(0.3f);
		}
	}
}
