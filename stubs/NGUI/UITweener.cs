// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

// Base of the tweens: a factor from 0 to 1 over duration, in unscaled time (tweens run in pauses).
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	protected float factor;
	bool playing;

	public void ResetToBeginning()
	{
		factor = 0f;
		playing = false;
		Apply(0f);
	}

	public void PlayForward()
	{
		factor = 0f;
		playing = true;
	}

	protected void Update()
	{
		if (!playing) return;

		factor = duration > 0f ? factor + Time.unscaledDeltaTime / duration : 1f;
		if (factor >= 1f)
		{
			factor = 1f;
			playing = false;
		}
		Apply(factor);
	}

	// Sets the tweened value for factor f (0: from, 1: to).
	protected abstract void Apply(float f);
}
