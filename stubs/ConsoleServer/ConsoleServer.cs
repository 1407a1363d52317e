// Stand-in for the remote console's web server, the scene component that serves the game's
// [ConsoleRoute] methods (ConsoleRoutes) over HTTP. It listens on 127.0.0.1 at Port (the scene's
// setting; here the CONSOLE_PORT environment variable, else 55055) and hands each request to the
// first route whose path and method patterns match it; a request no route takes gets 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public class ConsoleServer : MonoBehaviour
{
	public int Port = 55055;

	private HttpListener _listener;
	private readonly List<ConsoleRouteAttribute> _routes = new List<ConsoleRouteAttribute>();

	private void Awake()
	{
		string port = Environment.GetEnvironmentVariable("CONSOLE_PORT");
		if (!string.IsNullOrEmpty(port))
			Port = int.Parse(port);
	}

	private void Start()
	{
		foreach (Type type in typeof(ConsoleRouteAttribute).Assembly.GetTypes())
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				foreach (ConsoleRouteAttribute route in method.GetCustomAttributes(typeof(ConsoleRouteAttribute), false))
				{
					if (method.GetParameters().Length == 1)
					{
						ConsoleRouteAttribute.CallbackSimple simple = (ConsoleRouteAttribute.CallbackSimple)Delegate.CreateDelegate(typeof(ConsoleRouteAttribute.CallbackSimple), method);
						route.m_callback = (context, match) => simple(context);
					}
					else
					{
						route.m_callback = (ConsoleRouteAttribute.Callback)Delegate.CreateDelegate(typeof(ConsoleRouteAttribute.Callback), method);
					}
					_routes.Add(route);
				}
			}
		}
		_listener = new HttpListener();
		_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		try
		{
			_listener.Start();
		}
		catch (HttpListenerException e)
		{
			Debug.LogWarning("ConsoleServer: can not listen on port " + Port + ": " + e.Message);
			_listener = null;
			return;
		}
		Debug.Log("ConsoleServer: listening on http://127.0.0.1:" + Port + "/");
		new Thread(Serve) { IsBackground = true }.Start();
	}

	private void Serve()
	{
		HttpListener listener = _listener;
		while (listener != null && listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				if (!Route(context))
					context.Response.StatusCode = (int)HttpStatusCode.NotFound;
			}
			catch (Exception e)
			{
				context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
				Debug.LogWarning("ConsoleServer: " + context.Request.Url + ": " + e.Message);
			}
			context.Response.OutputStream.Close();
		}
	}

	private bool Route(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		foreach (ConsoleRouteAttribute route in _routes)
		{
			Match match = route.m_route.Match(path);
			if (match.Success && (route.m_methods == null || route.m_methods.IsMatch(context.Request.HttpMethod)) && route.m_callback(context, match))
				return true;
		}
		return false;
	}

	private void OnDestroy()
	{
		if (_listener != null)
			_listener.Close();
		_listener = null;
	}
}
