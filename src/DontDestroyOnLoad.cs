using System;
using UnityEngine;

[Serializable]
public class DontDestroyOnLoad : MonoBehaviour
{
	public DontDestroyOnLoad()
	{
	}

	public virtual void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object)gameObject);
	}
}
