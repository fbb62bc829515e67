// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	// Nothing is drawn, so the rotation is not kept.
	protected override void Apply(float f)
	{
	}
}
