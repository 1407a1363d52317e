/*
 * Marks a method as a console command and stores its name, its help text, and whether it runs on
 * the main thread, which defaults to true.
 */
using UnityEngine;
using System;

/// <summary>
///   <para>Attribute class for console commands.</para>
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ConsoleCommandAttribute : Attribute
{
    public string m_command;
    public string m_help;

    public bool m_runOnMainThread;

    public ConsoleCommandAttribute(string cmd, string help, bool runOnMainThread = true)
    {
        m_command = cmd;
        m_help = help;
        m_runOnMainThread = runOnMainThread;
    }
}
