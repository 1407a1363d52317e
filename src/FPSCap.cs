/*
 * Kept across scene loads; each LateUpdate measures real time since the last frame against a
 * target of 1/frameRate seconds, 1/30 by default.
 */
using UnityEngine;

public class FPSCap : MonoBehaviour
{
	public int frameRate = 30;
	float oldTime;
	float theDeltaTime;

    float curTime;
    float timeTaken;

    void Start()
	{
		theDeltaTime = 1.0f / frameRate;
		oldTime = Time.realtimeSinceStartup;
        GameObject.DontDestroyOnLoad(this);
	}
	void LateUpdate()
	{
        
        curTime = Time.realtimeSinceStartup;
        timeTaken = curTime - oldTime;

		if (timeTaken < theDeltaTime)
        {
		}

		oldTime = Time.realtimeSinceStartup;
	}
}
