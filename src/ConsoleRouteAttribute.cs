/*
 * Marks a method as an HTTP route. It holds a case-insensitive regex for the path and a regex for
 * the allowed HTTP methods, which defaults to GET or HEAD.
 */
using UnityEngine;
using System;
using System.Net;
using System.Text.RegularExpressions;

/// <summary>
///   <para>Attribute class for HTTP routes (for simple REST API).</para>
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ConsoleRouteAttribute : Attribute
{
    public delegate bool CallbackSimple(HttpListenerContext context);

    public delegate bool Callback(HttpListenerContext context, Match match);

    public Regex m_route;

    public Regex m_methods;

    public Callback m_callback;

    public ConsoleRouteAttribute(string route, string methods = "(GET|HEAD)")
    {
        m_route = new Regex(route, RegexOptions.IgnoreCase);

        // Passing null for methods leaves m_methods null.
        if (methods != null)
        {
            m_methods = new Regex(methods);
        }
    }
}
