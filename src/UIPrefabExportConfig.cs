/*
 * Holds two inspector-set strings, an export path and an editor scene path.
 */
using UnityEngine;

public class UIPrefabExportConfig : MonoBehaviour {
    //导出配置元素
	public string exportPath = "Assets";
	public string editorScenePath = string.Empty;
}
