/*
 * Lazily creates one host object carrying this component and hands it out. HideAndDontSave keeps
 * that object hidden and out of scene saves.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CoroutineManager : MonoBehaviour
	{
        private static CoroutineManager mInstance;
		
		public static CoroutineManager pInstance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject go = new GameObject("GoogleTranslation");
                    go.hideFlags |= HideFlags.HideAndDontSave;
					mInstance = go.AddComponent<CoroutineManager>();
				}
				return mInstance;
			}
		}
	}
}
