/*
 * Toggles a hidden debug panel flag when F2 is released and enables this object's BoxCollider to
 * match, so it takes clicks only while shown. Callback passes a server reply to DBManager first,
 * then hands its "data" part to the rally table.
 */
using UnityEngine;
using UI;
using DB;
using System.Collections;

public class DebugMenu2 : MonoBehaviour
{
	private float lastClickTime = 0;
    private bool _isDisplay = false;
    public DebugMenu2()
	{
	}

    protected enum DisplayType
    {
        NONE,
        StartRally,
        JoinRally,
        CancleRally,
        UnlockRally
    }

    private string services;
    private string command;
    private int paramCount = 0;
    private string[] labels = new string[8];
    private string[] strs = new string[8];

    void Start()
    {
    }
	
	private void Update()
	{
        if (Time.time - lastClickTime > 0.2f && Input.GetKeyUp(KeyCode.F2))
        {
            _isDisplay = !_isDisplay;
            GetComponent<BoxCollider>().enabled = _isDisplay;
        }
    }

    public void Callback(Hashtable data, Hashtable param)
    {
        DBManager.inst.UpdateDatas(data);
        DBManager.inst.DB_Rally.Update(data["data"]);
    }
}
