/*
 * Calls static methods by name, either with arguments and no result, or with none and a T result.
 */
namespace Facebook.Unity.Mobile.Android
{
    using UnityEngine;

    internal interface IAndroidJavaClass
    {
        void CallStatic(string methodName, params object[] args);

        T CallStatic<T>(string methodName);
    }
}
