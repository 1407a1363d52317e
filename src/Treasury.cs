using System;
using UnityEngine;

/// <summary>
/// The vault model inside the vault building: its door animator, the coin and door effects, and
/// the coins the player taps to open the vault.
/// </summary>
public class Treasury : MonoBehaviour
{
	public Animator doorAnimator;
	public GameObject coinEffect;
	public GameObject doorEffect;

	public event Action onCoinClicked;

	/// <summary>Bound to the coins' tap.</summary>
	public void OnCoinClick()
	{
		if (onCoinClicked != null)
		{
			onCoinClicked();
		}
	}
}
