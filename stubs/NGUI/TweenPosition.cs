// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Apply(float f)
	{
		transform.localPosition = from + (to - from) * f;
	}
}
