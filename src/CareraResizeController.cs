/*
 * Keeps a single instance across scene loads: the first to wake is stored in Instance and kept,
 * later copies destroy their own GameObject.
 */
using System;
using UnityEngine;

public class CareraResizeController : MonoBehaviour
{
	private void Awake()
	{
		this.InstantiateController();
	}

	private void InstantiateController()
	{
		if (CareraResizeController.Instance == null)
		{
			CareraResizeController.Instance = this;
			UnityEngine.Object.DontDestroyOnLoad(this);
			return;
		}
		if (this != CareraResizeController.Instance)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public static CareraResizeController Instance;
}
