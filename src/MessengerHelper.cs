/*
 * Keeps its object across scene loads and cleans up Messenger when disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
	void Awake()
	{
        DontDestroyOnLoad(gameObject);
    }

	public void OnDisable()
	{
		Messenger.Cleanup();
	}
}
