// Stand-in for Unity's device classes: SystemInfo (this machine's values where .NET has them; no
// graphics device), Shader's global settings, LayerMask and Handheld (no film is played).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		/// <summary>Megabytes of memory, read from /proc/meminfo where there is one.</summary>
		public static int systemMemorySize
		{
			get
			{
				if (File.Exists("/proc/meminfo"))
				{
					foreach (string line in File.ReadAllLines("/proc/meminfo"))
					{
						if (line.StartsWith("MemTotal:", StringComparison.Ordinal))
							return (int)(long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
					}
				}
				return 0;
			}
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}

		public static int graphicsShaderLevel
		{
			get { return 0; }
		}

		/// <summary>Stable for this machine and user.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (SHA1 sha = SHA1.Create())
				{
					byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
				}
			}
		}
	}

	public sealed class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;

		/// <summary>No shaders are compiled here: every name gives a shader that keeps the name.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	/// <summary>The project's sorting layers are project settings that are not here: only Unity's "Default" (id 0) is known.</summary>
	public struct SortingLayer
	{
		public static string IDToName(int id)
		{
			return id == 0 ? "Default" : "<unknown layer>";
		}

		public static int NameToID(string name)
		{
			return name == "Default" ? 0 : -1;
		}
	}

	public struct LayerMask
	{
		static readonly string[] builtInLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public int value;

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}

		/// <summary>The project's own layers are project settings that are not here: only Unity's built-in ones are known.</summary>
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(builtInLayers, layerName);
		}
	}

	public enum FullScreenMovieControlMode
	{
		Full,
		Minimal,
		CancelOnInput,
		Hidden
	}

	public enum FullScreenMovieScalingMode
	{
		None,
		AspectFit,
		AspectFill,
		Fill
	}

	public static class Handheld
	{
		/// <summary>Plays nothing: returns at once, as when the film has ended.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie " + path);
			return true;
		}
	}
}

namespace UnityEngine
{
	/// <summary>The screen of a phone held upright; nothing is shown on it.</summary>
	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;

		/// <summary>Changes the size the game draws at; there is no window to resize.</summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}
}
