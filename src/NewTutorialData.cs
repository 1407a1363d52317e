/*
 * Plain data holders for a tutorial: TutorialData stores one step's settings, TutorialSequence
 * keeps a named, ordered list of steps, and TutorialSource holds every sequence plus a pipeline
 * map from a string key to a list of strings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 新手引导 数据
/// </summary>
public class TutorialData  {

	public string name;
    public string parent;
    public int mode;
    public int npcmode;
    public string npcText;
    public int npcindex;
    public string npcImage;
    public bool isMiniMapCamera = false;
    public Vector3 cameraPos;
    public Vector3 ctPos;
    public Vector3 arrowPos;
    public Quaternion arrowRot;
    public float smoothTime = 0.5f;
    public bool ignoreCamera = true;
    public Vector2 ctSize = new Vector2(200, 200);
    public Vector3 arrowScale = new Vector3(2.4f, 2.4f, 1);
    public Vector2 maskSize = new Vector2(200, 200);
    public float cityCameraZoom = 800;
}

public class TutorialSequence
{
    public string name;
    public List<TutorialData> tData;
    /// <summary>
    /// Each constructor creates its collections, so a new object never starts with null lists or
    /// maps.
    /// </summary>
    public TutorialSequence()
    {
        this.tData = new List<TutorialData>();
    }
}

public class TutorialSource
{
    public List<TutorialSequence> seqData;
    public Dictionary<string, List<string>> pipeline;

    public TutorialSource()
    {
        this.seqData = new List<TutorialSequence>();
        this.pipeline = new Dictionary<string, List<string>>();
        // The pipeline always starts with one "test" entry, so calling Add with that key again
        // throws ArgumentException.
        this.pipeline.Add("test", new List<string>() { "testi" });
    }
}
