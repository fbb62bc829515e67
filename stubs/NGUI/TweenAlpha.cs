// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from, to;
	public float value;

	protected override void Apply(float f)
	{
		value = from + (to - from) * f;
	}
}
