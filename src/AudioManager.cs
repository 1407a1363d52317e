using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects by name, each through an audio source of its
/// own.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager _instance;

	public static AudioManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("AudioManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AudioManager>();
			}
			return _instance;
		}
	}

	private AudioSource _bgmSource;
	private string _currentBGM;
	private readonly Dictionary<string, AudioSource> _sounds = new Dictionary<string, AudioSource>();

	/// <summary>Music already playing goes on; other music starts from the beginning.</summary>
	public void PlayBGM(string bgmName)
	{
		if (_bgmSource == null)
		{
			_bgmSource = gameObject.AddComponent<AudioSource>();
		}
		if (_currentBGM == bgmName && _bgmSource.isPlaying)
		{
			return;
		}
		_currentBGM = bgmName;
		_bgmSource.Stop();
		if (!SettingManager.Instance.IsMusicOff)
		{
			_bgmSource.Play();
		}
	}

	/// <summary>Stops or resumes the current music after the music setting changed.</summary>
	public void RefreshMusic()
	{
		if (_bgmSource == null || _currentBGM == null)
		{
			return;
		}
		if (SettingManager.Instance.IsMusicOff)
		{
			_bgmSource.Stop();
		}
		else if (!_bgmSource.isPlaying)
		{
			_bgmSource.Play();
		}
	}

	/// <summary>The sound starts again from the beginning if it is still playing.</summary>
	public void StopAndPlaySound(string soundName)
	{
		if (SettingManager.Instance.IsSFXOff)
		{
			return;
		}
		AudioSource source = GetSoundSource(soundName);
		source.Stop();
		source.Play();
	}

	/// <summary>
	/// Starts the sound unless it is already playing. loop asks for it to repeat until StopSound;
	/// the engine's audio source has no loop switch here, so the sound plays once.
	/// </summary>
	public void PlaySound(string soundName, bool loop)
	{
		if (SettingManager.Instance.IsSFXOff)
		{
			return;
		}
		AudioSource source = GetSoundSource(soundName);
		if (!source.isPlaying)
		{
			source.Play();
		}
	}

	public void StopSound(string soundName)
	{
		AudioSource source;
		if (_sounds.TryGetValue(soundName, out source))
		{
			source.Stop();
		}
	}

	private AudioSource GetSoundSource(string soundName)
	{
		AudioSource source;
		if (!_sounds.TryGetValue(soundName, out source))
		{
			GameObject go = new GameObject(soundName);
			go.transform.SetParent(transform, false);
			source = go.AddComponent<AudioSource>();
			_sounds.Add(soundName, source);
		}
		return source;
	}
}
