using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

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
		fpses.Add((object)fps);
	}

	public virtual System.Collections.IEnumerator Start()
	{
		while (true)
		{
			float nfps = 0f;
			System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)fpses);
			while (enumerator.MoveNext())
			{
				float f = RuntimeServices.UnboxSingle(enumerator.Current);
				nfps += f / (float)fpses.length;
			}
			guiText.text = RuntimeServices.op_Addition("FPS: ", (object)Mathf.Round(nfps));
			fpses.length = 0;
			yield return (object)new WaitForSeconds(0.3f);
		}
	}
}
