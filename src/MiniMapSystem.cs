using System.Collections.Generic;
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

    private readonly List<GameObject> _allianceWarEnemyFlags = new List<GameObject>();

    /// <summary>
    /// Marks on the mini map the members and the fortress of the alliance tracked in the alliance
    /// war, replacing the marks shown before.
    /// </summary>
    public void ShowAllianceWarEnemy()
    {
        for (int i = 0; i < _allianceWarEnemyFlags.Count; i++)
            Destroy(_allianceWarEnemyFlags[i]);
        _allianceWarEnemyFlags.Clear();
        AllianceWarTrackData track = AllianceWarPayload.Instance.TrackData;
        if (track == null)
            return;
        List<AllianceWarTrackData.TrackMemberData> members = track.MemberDataList;
        for (int i = 0; i < members.Count; i++)
        {
            Coordinate location = members[i].Location;
            if (location.X >= 0 && location.Y >= 0)
                AddFlag(MiniMapFlag.Enemy, location);
        }
        Coordinate fortress = track.TrackedFortressLocation;
        if (fortress.X >= 0 && fortress.Y >= 0)
            AddFlag(MiniMapFlag.EnemyFortress, fortress);
    }

    /// <summary>
    /// A mark at the place of the tile on the mini map picture (tile (0, 0) at its top left).
    /// </summary>
    private void AddFlag(MiniMapFlag flag, Coordinate location)
    {
        GameObject go = new GameObject(flag.ToString());
        go.transform.parent = transform;
        float x = (location.X / (float)MiniMapCamera.KINGDOM_WIDTH - 0.5f) * TheCamera.mapWidth;
        float y = (0.5f - location.Y / (float)MiniMapCamera.KINGDOM_HEIGHT) * TheCamera.mapHeight;
        go.transform.localPosition = new Vector3(x, y, 0f);
        _allianceWarEnemyFlags.Add(go);
    }

    private void Awake()
    {
        GameObject cameraObject = new GameObject("MiniMapCamera");
        cameraObject.transform.parent = transform;
        cameraObject.AddComponent<Camera>();
        TheCamera = cameraObject.AddComponent<MiniMapCamera>();
    }
}
