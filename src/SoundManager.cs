/*
 * Plays music and sound effects loaded by key from Resources/Sound, adding AudioSources to this
 * object as needed. Music uses one looping source per SOUND_KIND channel, and each effect key
 * keeps its own cached source. Timed volume changes are queued as Fade records that Update
 * advances each frame. Starting a fade, or replaying an effect, first drops any fade already
 * running on that source. A fade that ends at zero or below stops its source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BGM・SE の再生（音は Resources/Sound/キー名）
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// BGM のチャンネル
	/// </summary>
	public enum SOUND_KIND
	{
		BGM_00,
	}

	const string SOUND_PATH = "Sound/";

	[SerializeField]
	float m_BGMVolume = 1.0f;
	[SerializeField]
	float m_SEVolume = 1.0f;

	// 音量フェード
	class Fade
	{
		public AudioSource	Source;
		public float		From;
		public float		To;
		public float		Time;
		public float		Elapsed;
	}

	static readonly int BGM_CHANNEL_NUM = System.Enum.GetValues(typeof(SOUND_KIND)).Length;

	AudioSource[]	m_BGMSources = new AudioSource[BGM_CHANNEL_NUM];
	string[]		m_BGMKeys = new string[BGM_CHANNEL_NUM];		// 各チャンネルで再生中のキー
	Dictionary<string, AudioSource>	m_SESources = new Dictionary<string, AudioSource>();
	List<Fade>		m_Fades = new List<Fade>();

	public void PlayBGM(string key, float fadeTime, SOUND_KIND kind)
	{
		int channel = (int)kind;
		// Asking again for the key already on the channel leaves the music running without a
		// restart.
		if (m_BGMKeys[channel] == key)
		{
			return;
		}

		// A missing clip leaves the current music and its recorded key untouched.
		AudioClip clip = LoadClip(key);
		if (clip == null)
		{
			return;
		}

		if (m_BGMSources[channel] == null)
		{
			m_BGMSources[channel] = gameObject.AddComponent<AudioSource>();
			m_BGMSources[channel].loop = true;
		}
		AudioSource source = m_BGMSources[channel];
		m_BGMKeys[channel] = key;

		if (source.isPlaying)
		{
			source.Stop();
		}
		source.clip = clip;
		// New music starts silent and fades up to m_BGMVolume. With a fadeTime of zero, StartFade
		// sets the volume at once.
		source.volume = 0.0f;
		source.Play();
		StartFade(source, m_BGMVolume, fadeTime);
	}

	public void StopBGM(string key, float fadeTime, SOUND_KIND kind)
	{
		int channel = (int)kind;
		if (m_BGMKeys[channel] != key)
		{
			return;
		}
		// The key is cleared before the fade-out, so PlayBGM with the same key can restart the
		// music while it is still fading.
		m_BGMKeys[channel] = null;
		StartFade(m_BGMSources[channel], 0.0f, fadeTime);
	}

	/// <summary>
	/// SE 再生（volume が負なら既定の音量）
	/// </summary>
	public void PlaySE(string key, float volume, float delay, bool loop)
	{
		AudioSource source;
		if (m_SESources.TryGetValue(key, out source) == false)
		{
			AudioClip clip = LoadClip(key);
			if (clip == null)
			{
				return;
			}
			source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			m_SESources.Add(key, source);
		}

		// Cancels a fade-out still running on this source, which would otherwise stop the effect
		// just replayed.
		StopFade(source);
		source.volume = (volume < 0.0f) ? m_SEVolume : volume;
		source.loop = loop;
		if (delay > 0.0f)
		{
			StartCoroutine(PlayDelayed(source, delay));
		}
		else
		{
			source.Play();
		}
	}

	public void StopSE(string key, float fadeTime)
	{
		AudioSource source;
		if (m_SESources.TryGetValue(key, out source) && source.isPlaying)
		{
			StartFade(source, 0.0f, fadeTime);
		}
	}

	IEnumerator PlayDelayed(AudioSource source, float delay)
	{
		yield return new WaitForSeconds(delay);
		source.Play();
	}

	AudioClip LoadClip(string key)
	{
		AudioClip clip = Resources.Load(SOUND_PATH + key, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogWarning("Sound not found: " + key);
		}
		return clip;
	}

	// 音量を time 秒で to にする（0 になったら停止）
	void StartFade(AudioSource source, float to, float time)
	{
		StopFade(source);
		if (time > 0.0f)
		{
			// From is the current volume, so a fade that interrupts another continues from
			// wherever that one had reached.
			m_Fades.Add(new Fade { Source = source, From = source.volume, To = to, Time = time });
			return;
		}
		source.volume = to;
		if (to <= 0.0f)
		{
			source.Stop();
		}
	}

	void StopFade(AudioSource source)
	{
		m_Fades.RemoveAll(fade => fade.Source == source);
	}

	void Update()
	{
		// Iterating backwards lets RemoveAt drop finished fades without skipping the next entry.
		for (int i = m_Fades.Count - 1; i >= 0; --i)
		{
			Fade fade = m_Fades[i];
			fade.Elapsed += Time.deltaTime;
			// With Time 2 and Elapsed 0.5, t is 0.25, so a fade from 1 to 0 sets the volume to
			// 0.75.
			float t = Mathf.Clamp01(fade.Elapsed / fade.Time);
			fade.Source.volume = Mathf.Lerp(fade.From, fade.To, t);
			if (t >= 1.0f)
			{
				m_Fades.RemoveAt(i);
				if (fade.To <= 0.0f)
				{
					fade.Source.Stop();
				}
			}
		}
	}
}
