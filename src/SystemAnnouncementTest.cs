/*
 * MonoBehaviour with one private text field and no behaviour.
 */
using UnityEngine;

public class SystemAnnouncementTest : MonoBehaviour {
	private string text = string.Empty;
}
