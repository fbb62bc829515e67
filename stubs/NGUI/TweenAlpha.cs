// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from, to;

	// Nothing is drawn, so the alpha is not kept.
	protected override void Apply(float f)
	{
	}
}
