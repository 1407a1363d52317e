/*
 * Static hook that receives the locale confirmed in the language popup.
 */
using UnityEngine;

public class ModController
{
    public static System.Action<string> OnLanguageSelect;
}
