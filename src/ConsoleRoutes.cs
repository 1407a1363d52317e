/*
 * HTTP handlers for a web console, plus response helpers. Each handler is bound by ConsoleRoute to
 * an anchored path, reads its query-string parameters, calls Console, and returns true.
 * WriteString and WriteFile set status 200 before writing the body.
 */
using System;
using System.Net;
using System.Threading;

public static class ResponseExtension
{
	public static void WriteString(this HttpListenerResponse response, string input, string type = "text/plain")
	{
		response.StatusCode = (int)System.Net.HttpStatusCode.OK;
		response.StatusDescription = "OK";
        
		// Null or empty input still yields 200, but with no body, length or content type.
		if (input != null && !string.IsNullOrEmpty(input))
		{
			var buffer = System.Text.Encoding.UTF8.GetBytes(input);
			response.ContentLength64 = buffer.Length;
			response.ContentType = type;
			response.OutputStream.Write(buffer, 0, buffer.Length);
		}
	}

	public static void WriteFile(this HttpListenerResponse response, string path, string type = "application/octet-stream", bool download = false)
	{
		using (var input = System.IO.File.OpenRead(path))
		{
			response.StatusCode = (int)System.Net.HttpStatusCode.OK;
			response.StatusDescription = "OK";
			response.ContentLength64 = input.Length;
			response.ContentType = type;
			if (download)
			{
				// With download set, this header asks the client to save the file under its own
				// name.
				response.AddHeader("Content-disposition", string.Format("attachment; filename={0}", System.IO.Path.GetFileName(path)));
			}

			// Copies the file in 65536-byte chunks (1 << 16). Sleep(0) yields the thread between
			// chunks.
			var buffer = new byte[(1 << 16)];
			int bytesRead;
			while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				System.Threading.Thread.Sleep(0);
				response.OutputStream.Write(buffer, 0, bytesRead);
			}
		}
	}
}

internal static class ConsoleRoutes
{
	[ConsoleRoute(@"^/console/out$", "(GET|HEAD)")]
	public static bool Output(HttpListenerContext context)
	{
		context.Response.WriteString(Console.Output());
		return true;
	}

	[ConsoleRoute(@"^/console/run$", "(GET|HEAD)")]
	public static bool Run(HttpListenerContext context)
	{
		var command = context.Request.QueryString.Get("command");
		if (!string.IsNullOrEmpty(command))
		{
			Console.Run(command);
		}
		// Only a status is sent here, with no body; the command's output is read from
		// /console/out.
		context.Response.StatusCode = (int)System.Net.HttpStatusCode.OK;
		context.Response.StatusDescription = "OK";
		return true;
	}

	[ConsoleRoute(@"^/console/commandHistory$", "(GET|HEAD)")]
	public static bool History(HttpListenerContext context)
	{
		var index = context.Request.QueryString.Get("index");
		string response = null;
		if (!string.IsNullOrEmpty(index))
		{
			// int.Parse throws on a non-numeric index. A missing index leaves response null, which
			// gives an empty 200.
			response = Console.PreviousCommand(int.Parse(index));
		}

		context.Response.WriteString(response);
		return true;
	}

	[ConsoleRoute(@"^/console/complete$", "(GET|HEAD)")]
	public static bool Complete(HttpListenerContext context)
	{
		var command = context.Request.QueryString.Get("command");
		string response = null;
		// Unlike Run, an empty command string is still passed to Console.Complete; only a missing
		// one is skipped.
		if (command != null)
		{
			response = Console.Complete(command);
		}

		context.Response.WriteString(response);
		return true;
	}
}
