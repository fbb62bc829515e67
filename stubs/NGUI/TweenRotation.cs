// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	public Vector3 value;

	protected override void Apply(float f)
	{
		value = from + (to - from) * f;
	}
}
