// Stand-in for SpriteStudio: SsSprite plays a blank animation of FrameCount frames at FrameRate; named parts.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SsPartRes
{
	public string Name;
}

[System.Serializable]
public class SsPart
{
	public SsPartRes _res;
	public Transform _transform;
	internal SsSprite _sprite;

	public SsPart(string name) { _res = new SsPartRes { Name = name }; }

	// A child transform named after the part under the sprite's transform.
	public void CreateTransform()
	{
		if (_transform != null || _sprite == null) return;
		_transform = new GameObject(_res.Name).transform;
		_transform.PlaceUnder(_sprite.transform);
	}
}

public class SsSprite : MonoBehaviour
{
	public delegate void AnimationCallback(SsSprite sprite);

	public int FrameCount = 10;
	public float FrameRate = 30f;
	public List<SsPart> Parts = new List<SsPart>();
	public AnimationCallback AnimationFinished;

	[SerializeField] int m_PlayCount = 1;
	[SerializeField] bool m_HFlip;
	float m_Frame;
	int m_Played;
	bool m_Playing = true;

	// 0 plays for ever.
	public int PlayCount { set { m_PlayCount = value; } }

	// Mirrors the created part transforms along x.
	public bool hFlip
	{
		set
		{
			if (value == m_HFlip) return;
			m_HFlip = value;
			foreach (SsPart p in Parts)
			{
				if (p._transform == null) continue;
				Vector3 lp = p._transform.localPosition;
				p._transform.localPosition = new Vector3(-lp.x, lp.y, lp.z);
			}
		}
	}

	void Awake()
	{
		// Each instance owns its parts (a clone must not share the prefab's part transforms).
		List<SsPart> own = new List<SsPart>();
		foreach (SsPart p in Parts) own.Add(new SsPart(p._res.Name));
		Parts = own;
	}

	public void Play() { m_Playing = true; }

	public void ResetAnimationStatus()
	{
		m_Frame = 0f;
		m_Played = 0;
	}

	public SsPart[] GetParts()
	{
		foreach (SsPart p in Parts) p._sprite = this;
		return Parts.ToArray();
	}

	public SsPart GetPart(int index)
	{
		if (index < 0 || index >= Parts.Count) return null;
		Parts[index]._sprite = this;
		return Parts[index];
	}

	void Update()
	{
		if (!m_Playing || FrameCount <= 0) return;
		m_Frame += Time.deltaTime * FrameRate;
		while (m_Playing && m_Frame >= FrameCount)
		{
			m_Frame -= FrameCount;
			m_Played++;
			if (m_PlayCount > 0 && m_Played >= m_PlayCount)
			{
				m_Playing = false;
				m_Frame = FrameCount - 1;
				if (AnimationFinished != null) AnimationFinished(this);
			}
		}
	}
}
