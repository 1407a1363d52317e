using UnityEngine;

public class ExtendUIInput : UIInput {
    public delegate void KeyboardAreaChange(Rect area);
    public event KeyboardAreaChange OnKeayboardAreaChange;

    public delegate void OnExtendUIInputDeselect();
    public event OnExtendUIInputDeselect OnExtendUIInputDeselectEvent;

    private bool beginCheckingKeyboardArea = false;
    private Rect currentKeyboardArea = new Rect(0, 0, 0, 0);

    protected override void OnSelect(bool isSelected)
    {
        base.OnSelect(isSelected);
        beginCheckingKeyboardArea = true;
        if (!isSelected && OnExtendUIInputDeselectEvent != null)
        {
            OnExtendUIInputDeselectEvent();   
        }
    }

    protected override void Update()
    {
        base.Update();
        Rect keyboardArea = TouchScreenKeyboard.area;
        if (beginCheckingKeyboardArea && OnKeayboardAreaChange != null)
        {
            if (keyboardArea != currentKeyboardArea)
            {
                beginCheckingKeyboardArea = false;
                currentKeyboardArea = keyboardArea;
                OnKeayboardAreaChange(currentKeyboardArea);
            }
        }
    }

    public int GetKeyboardSize()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject view = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
            using (AndroidJavaObject rect = new AndroidJavaObject("android.graphics.Rect"))
            {
                view.Call("getWindowVisibleDisplayFrame", rect);
                return Screen.height - rect.Call<int>("height");
            }
        }
#else
        return 0;
#endif
    }
}
