/*
 * Chooses graphics quality settings from the device's hardware. A JSON asset is read into Settings
 * and sorted by descending rating. The first hardware tier whose minimums the device meets gives a
 * rating, with the last tier as fallback. That rating then selects the shader LOD and whether
 * environment effects are on. Initialize applies the environment choice only while the
 * "environment_init" flag is unset and always sets Shader.globalMaximumLOD; InitializeDefault does
 * all of this with the default asset, and only when the flag is unset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

public class PerformanceConfiguration
{
	#region JSONData
	private class Settings
	{
		/// <summary>
		/// Each inner list is a pair of minimum rating and LOD; after Sort, the pairs run from the
		/// highest minimum down.
		/// </summary>
		public List<List<int>> shaderLODs;
		/// <summary>
		/// The minimum rating at which environment effects count as on.
		/// </summary>
		public int environment;
		public List<Configuration> configs;

		public Settings() {}

		public void Sort()
		{
			// Both lists sort in descending order, so the first-match scans in GetConfiguration
			// and ShaderLOD try higher-rated entries first.
			configs.Sort(CompareConfig);
			shaderLODs.Sort(CompareShaderLOD);
		}

		public bool IsEnvironmentOn
		{
			get
			{
				Configuration config = GetConfiguration();
				if (config != null)
				{
					return config.rating >= environment;
				}
				return false;
			}
		}

		public int ShaderLOD
		{
			get
			{
				if (shaderLODs == null || shaderLODs.Count <= 0)
				{
					return DEFAULT_SHADER_LOD;
				}
				Configuration config = GetConfiguration();
				if (config == null)
				{
					return DEFAULT_SHADER_LOD;
				}
				// The last pair is the fallback and is never tested. Example: with pairs
				// [[3000,600],[2000,300],[0,200]], a rating of 2500 skips 3000, matches 2000 and
				// returns 300, while a rating of 1000 falls through to 200.
				int defaultIndex = shaderLODs.Count - 1;
				for (int i = 0; i < defaultIndex; ++i)
				{
					List<int> pair = shaderLODs[i];
					if (config.rating >= pair[0])
					{
						return pair[1];
					}
				}
				return shaderLODs[defaultIndex][1];
			}
		}

		public int Rating
		{
			get
			{
				Configuration config = GetConfiguration();
				if (config != null)
				{
					return config.rating;
				}
				// Fallback rating used when no tiers are loaded.
				return 2000;
			}
		}

		Configuration GetConfiguration()
		{
			if (configs == null || configs.Count <= 0)
			{
				return null;
			}
			// Every tier except the last must meet all four SystemInfo minimums; the last tier is
			// returned unchecked, so any non-empty list yields a configuration.
			int defaultIndex = configs.Count - 1;
			for (int i = 0; i < defaultIndex; ++i)
			{
				Configuration config = configs[i];
				if (SystemInfo.graphicsMemorySize >= config.graphicsMemorySize &&
				    SystemInfo.graphicsShaderLevel >= config.graphicsShaderLevel &&
				    SystemInfo.processorCount >= config.processorCount &&
				    SystemInfo.systemMemorySize >= config.systemMemorySize)
				{
					return config;
				}
			}
			return configs[defaultIndex];
		}

		static int CompareConfig(Configuration x, Configuration y)
		{
			// The reversed subtraction sorts by rating from high to low; CompareShaderLOD below
			// does the same for minimum ratings.
			return y.rating - x.rating;
		}

		static int CompareShaderLOD(List<int> x, List<int> y)
		{
			return y[0] - x[0];
		}
	}

	private class Configuration
	{
		public string name;
		public int rating;
		public int graphicsMemorySize;
		public int graphicsShaderLevel;
		public int processorCount;
		public int systemMemorySize;

		public Configuration() {}
	}
	#endregion

	/// <summary>
	/// The largest int value, so a shader is never excluded for its LOD when this is applied.
	/// </summary>
	public const int DEFAULT_SHADER_LOD = int.MaxValue;

	Settings m_Settings;
	
	static PerformanceConfiguration m_Instance;
	
	public PerformanceConfiguration()
	{
	}
	
	public static PerformanceConfiguration Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new PerformanceConfiguration();
			}
			return m_Instance;
		}
	}
	
	public void Initialize()
	{
		TextAsset textAsset = AssetManager.Instance.Load("TextAsset/Performance/Performance") as TextAsset;
		m_Settings = JsonReader.Deserialize<Settings>(textAsset.text);

		m_Settings.Sort();
		// control the environment stuff by performance config
		int inited = PlayerPrefsEx.GetInt("environment_init", 0);
		// The environment choice is applied only on the first run, so later calls leave
		// SettingManager's environment flag untouched.
		if (inited == 0)
		{
            SettingManager.Instance.IsEnvironmentOff = !PerformanceConfiguration.Instance.IsEnvironmentOn;
			PlayerPrefsEx.SetInt("environment_init", 1);
		}
		Shader.globalMaximumLOD = PerformanceConfiguration.Instance.ShaderLOD;
	}
	
	public void InitializeDefault()
	{
		// control the environment stuff by performance config
		int inited = PlayerPrefsEx.GetInt("environment_init", 0);
		if (inited == 0)
		{
			// The default asset is loaded only on this first run; on later runs, m_Settings stays
			// unset and the getters return their built-in defaults.
			TextAsset textAsset = AssetManager.Instance.Load("TextAsset/Performance/PerformanceDefault") as TextAsset;
			m_Settings = JsonReader.Deserialize<Settings>(textAsset.text);

			m_Settings.Sort();
            SettingManager.Instance.IsEnvironmentOff = !PerformanceConfiguration.Instance.IsEnvironmentOn;
			Shader.globalMaximumLOD = PerformanceConfiguration.Instance.ShaderLOD;

			PlayerPrefsEx.SetInt("environment_init", 1);
		}
	}

	public bool IsEnvironmentOn
	{
		get
		{
			// Without loaded settings, environment effects count as on, the LOD is uncapped and
			// the rating is 2000.
			if (m_Settings != null)
			{
				return m_Settings.IsEnvironmentOn;
			}
			return true;
		}
	}

	public int ShaderLOD
	{
		get
		{
			if (m_Settings != null)
			{
				return m_Settings.ShaderLOD;
			}
			return DEFAULT_SHADER_LOD;
		}
	}

	public int Rating
	{
		get
		{
			if (m_Settings != null)
			{
				return m_Settings.Rating;
			}
			return 2000;
		}
	}
}
