using UnityEngine;

/// <summary>
/// The kingdom mini map. TheCamera is the camera that looks at it.
/// </summary>
public class MiniMapSystem : MonoBehaviour
{
    private static MiniMapSystem _instance;

    public static MiniMapSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MiniMapSystem");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MiniMapSystem>();
            }
            return _instance;
        }
    }

    public MiniMapCamera TheCamera;

    private void Awake()
    {
        GameObject cameraObject = new GameObject("MiniMapCamera");
        cameraObject.transform.parent = transform;
        cameraObject.AddComponent<Camera>();
        TheCamera = cameraObject.AddComponent<MiniMapCamera>();
    }
}
