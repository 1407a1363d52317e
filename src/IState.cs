/*
 * State with a string Key, Hashtable data, and enter, process, exit and dispose hooks.
 */
using System.Collections;

public interface IState
{
    string Key { get; }

    Hashtable Data { get; set; }

    void OnEnter();

    void OnProcess();

    void OnExit();

    void Dispose();
}
