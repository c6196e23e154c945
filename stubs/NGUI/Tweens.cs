// Stand-in for the NGUI UI library (2.x): tweens; written for this project.
// A tween moves a value from "from" to "to" over duration seconds of Time.deltaTime, after delay
// seconds, while it is enabled. Play(true) runs it forward, Play(false) backward; Reset puts it back
// at its start. A Once tween that reaches its end disables itself and sends callWhenFinished to
// eventReceiver with the tween as the argument.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float m_factor = 0f;		// 0 at "from", 1 at "to"
	float m_direction = 1f;		// 1 forward, -1 backward
	bool m_started = false;
	float m_delay_left = 0f;

	/// <summary>
	/// Runs the tween forward or backward from where it is, starting with the next frame.
	/// </summary>
	public void Play(bool forward)
	{
		m_direction = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Puts the tween back at the start of its direction, and makes it wait its delay again.
	/// </summary>
	public void Reset()
	{
		m_started = false;
		m_factor = (m_direction > 0f) ? 0f : 1f;
		Sample(m_factor);
	}

	// Called by the engine each frame while the tween is enabled.
	void Update()
	{
		float dt = Time.deltaTime;

		if (!m_started)
		{
			m_started = true;
			m_delay_left = delay;
		}
		if (m_delay_left > 0f)
		{
			m_delay_left -= dt;
			if (m_delay_left > 0f) return;
			dt = -m_delay_left;
		}

		m_factor += (duration > 0f) ? m_direction * dt / duration : m_direction;

		if (style == Style.Loop)
		{
			if (m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
			else if (m_factor < 0f) m_factor += Mathf.Ceil(-m_factor);
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f)
			{
				m_factor = Mathf.Max(0f, 2f - m_factor);
				m_direction = -m_direction;
			}
			else if (m_factor < 0f)
			{
				m_factor = Mathf.Min(1f, -m_factor);
				m_direction = -m_direction;
			}
		}

		bool at_end = (m_direction > 0f) ? m_factor >= 1f : m_factor <= 0f;
		if (style == Style.Once && at_end)
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor);
			enabled = false;

			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}

		Sample(m_factor);
	}

	void Sample(float factor)
	{
		OnUpdate(Ease(factor));
	}

	float Ease(float f)
	{
		switch (method)
		{
			case Method.EaseIn:
				return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
			case Method.EaseOut:
				return Mathf.Sin(f * Mathf.PI * 0.5f);
			case Method.EaseInOut:
				return 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
			default:
				return f;
		}
	}

	/// <summary>
	/// Applies the eased factor (0 = from, 1 = to) to the tweened value.
	/// </summary>
	protected abstract void OnUpdate(float factor);
}

/// <summary>
/// Moves the object's local position.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

/// <summary>
/// Scales the object; scale is its local scale.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor)
	{
		scale = from * (1f - factor) + to * factor;
	}
}
