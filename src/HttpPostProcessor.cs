/*
 * Posts a form to a URL from a coroutine on its own GameObject, retrying on error or timeout. It
 * hands the parsed JSON reply, or a failure, to one callback and then destroys the host object.
 * DoPost needs an active object, since it starts the coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class HttpPostProcessor : MonoBehaviour {

    public delegate void PostResultCallback(bool result, Hashtable data, Hashtable userData);

    private string _url;
    private Hashtable _postData;
    private Hashtable _userData;
    private PostResultCallback _callback;

    public HttpPostProcessor() {
    }

    public void DoPost(string url, Hashtable postData, Hashtable userData, PostResultCallback callback ) {
        _url = url;
        _postData = postData;
        _userData = userData;
        _callback = callback;
        StartCoroutine(PostCoroutine());
    }

    /// <summary>
    /// Makes up to three attempts of at most 20 seconds each, measured in wall-clock time and
    /// checked once per frame. For example, if the first two attempts time out and the third
    /// errors, leftRetryTime goes 2, 1, 0 and the callback gets false. A reply that is not a JSON
    /// object reaches the callback as true with null data.
    /// </summary>
    public IEnumerator PostCoroutine() {
        int max_retry_time = 3;
        float time_out_time = 20;

        // The form is built once and reused for every retry.
        WWWForm form = new WWWForm();
        foreach (string key in _postData.Keys) {
            form.AddField(key, _postData[key].ToString());
        }

        int leftRetryTime = max_retry_time;
        while (true) {
            WWW www = new WWW(_url, form);
            DateTime startTime = DateTime.Now;
            while (!www.isDone) {
                // check time out
                TimeSpan costTime = DateTime.Now - startTime;
                if (costTime.TotalSeconds >= time_out_time) {
                    break;
                }
                yield return null;
            }

            if (www.isDone == true && string.IsNullOrEmpty(www.error)) {
                if (_callback != null) {
                    Hashtable receipt = Utils.Json2Object(www.text, true) as Hashtable;
                    _callback(true, receipt, _userData);
                }
                www.Dispose();
                break;
            }
            else {
                www.Dispose();
                if (--leftRetryTime <= 0) { // processing process may be failed, but keep it working
                    if (_callback != null) {
                        _callback(false, null, _userData);
                    }
                    break;
                }
            }
        }
        // Destroys the whole host GameObject after the callback has run, on success and on final
        // failure alike.
        Destroy(this.gameObject);
    }
}
