using System;
using UnityEngine;

/// <summary>
/// The full screen loading view for a change of scene (entering Merlin's tower...), shown with the
/// splash screen's progress bar and message. Show starts it with a progress source (0 to 1) and
/// what to do once loaded; SetTip puts the message; MarkHide lets it close as soon as the progress
/// reaches 1, which runs the finish callback.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    private static LoadingScreen _instance;

    public static LoadingScreen Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                UnityEngine.Object.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// The kind of loading the caller asked for (the scene being entered).
    /// </summary>
    public int LoadingType { get; private set; }

    public bool IsShowing { get; private set; }

    private Func<float> _progress;
    private Action _onFinished;
    private bool _hideMarked;

    public void Show(int loadingType, Func<float> progress, Action onFinished)
    {
        LoadingType = loadingType;
        _progress = progress;
        _onFinished = onFinished;
        _hideMarked = false;
        IsShowing = true;
        UI.UIManager.inst.splashScreen.Show();
        UI.UIManager.inst.splashScreen.SetValue(0f);
    }

    public void SetTip(string tip)
    {
        UI.UIManager.inst.splashScreen.SetMessage(tip);
    }

    public void MarkHide()
    {
        _hideMarked = true;
    }

    private void Update()
    {
        if (!IsShowing)
            return;
        float value = _progress != null ? Mathf.Clamp01(_progress()) : 1f;
        UI.UIManager.inst.splashScreen.SetValue(value);
        if (value >= 1f && _hideMarked)
        {
            IsShowing = false;
            UI.UIManager.inst.splashScreen.Hide();
            Action onFinished = _onFinished;
            _onFinished = null;
            _progress = null;
            if (onFinished != null)
                onFinished();
        }
    }
}
