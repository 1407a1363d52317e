/*
 * One star slot whose light child marks it as lit; Show activates the slot and always starts it
 * unlit, and TakeOn lights it.
 */
using UnityEngine;

public class StartSlotItem : MonoBehaviour 
{
	public GameObject normal;
	public GameObject light;
	public void TakeOff()
	{
		NGUITools.SetActive (light, false);
	}
	public void TakeOn()
	{
		NGUITools.SetActive (light, true);
	}
	public void Hide()
	{
		NGUITools.SetActive (this.gameObject, false);
	}
	public void Show()
	{
		NGUITools.SetActive (this.gameObject, true);
		TakeOff ();
	}
}
