/*
 * MonoBehaviour with one private text field and no behaviour.
 */
using UnityEngine;

public class SystemMegaphoneTest : MonoBehaviour {
	private string text = string.Empty;
}
