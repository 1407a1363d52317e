/*
 * Holds tutorial progress as a string-to-string map that starts empty; DebugLog does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewTutorialRecord
{
    public Dictionary<string, string> currentProcess;

    public NewTutorialRecord() 
    {
        this.currentProcess = new Dictionary<string, string>();
    }

    public void DebugLog() 
    {
    }
}
