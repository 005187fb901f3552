// Stand-in for NGUI: UITweener (the tween factor runs 0→1 or back over duration) and two concrete tweens.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public float duration = 1f;
	public OnFinished onFinished;

	float m_Factor;
	float m_Direction = 1f;

	protected abstract void Sample(float factor);

	public void Play(bool forward)
	{
		m_Direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void Reset()
	{
		m_Factor = 0f;
		Sample(m_Factor);
	}

	/// <summary>
	/// This stub plays only once in each direction and has no start delay, unlike NGUI's UITweener,
	/// which also offers Loop and PingPong styles and a delay.
	/// </summary>
	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		m_Factor = System.MathF.Max(0f, System.MathF.Min(1f, m_Factor + m_Direction * step));
		Sample(m_Factor);
		if ((m_Direction > 0f && m_Factor >= 1f) || (m_Direction < 0f && m_Factor <= 0f))
		{
			enabled = false;
			if (onFinished != null) onFinished(this);
		}
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float f) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample(float f)
	{
		foreach (UIWidget w in GetComponents<UIWidget>()) w.alpha = from + (to - from) * f;
	}
}
