/*
 * Base for store views that redraw themselves when UpdateUI is called.
 */
using UnityEngine;

public abstract class IAPStoreRenderer : MonoBehaviour
{
	public abstract void UpdateUI();
}
