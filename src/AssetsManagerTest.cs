/*
 * On Start, synchronously loads the AllianceDlg GUI prefab, instantiates it, and parents the copy
 * under root at unit scale.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class AssetsManagerTest : MonoBehaviour {

	public Transform root;
	void Start () {
		TestLoad();
	}

	void TestLoad () {

		UnityEngine.Object obj = AssetManager.Instance.HandyLoad("Prefab/GUI_Prefabs/AllianceDlg");

		GameObject newObj = Instantiate(obj as GameObject);
		newObj.transform.parent = root;
		newObj.transform.localScale = Vector3.one;
	}
}
