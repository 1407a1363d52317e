using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Clouds that cover the screen while the view changes between the city and the world map.
/// CoverCloud calls back once the screen is covered; PokeCloud parts the clouds and calls back once
/// they are gone.
/// </summary>
public class CloudScreen : MonoBehaviour
{
	public float coverTime = 0.5f;
	public float pokeTime = 0.5f;

	public void CoverCloud(Action onCovered)
	{
		gameObject.SetActive(true);
		StartCoroutine(Cover(onCovered));
	}

	public void PokeCloud(Action onPoked)
	{
		gameObject.SetActive(true);
		StartCoroutine(Poke(onPoked));
	}

	private IEnumerator Cover(Action onCovered)
	{
		yield return new WaitForSeconds(coverTime);
		if (onCovered != null)
		{
			onCovered();
		}
	}

	private IEnumerator Poke(Action onPoked)
	{
		yield return new WaitForSeconds(pokeTime);
		gameObject.SetActive(false);
		if (onPoked != null)
		{
			onPoked();
		}
	}
}
