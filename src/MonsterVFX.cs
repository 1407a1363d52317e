/*
 * Hides the assigned Attack object when the component starts; Attack must be set in advance.
 */
using UnityEngine;

public class MonsterVFX : MonoBehaviour 
{
    public GameObject Attack;

    void Start()
    {
        Attack.SetActive(false);
    }
}
