using UnityEngine;
using Xunit;

public class HeroTests
{
	[Fact]
	public void ButtonSpeedRampsUpAndDropsToZeroOnReversing()
	{
		PlayerMobileInput input = new PlayerMobileInput { isRight = 1 };
		for (int i = 0; i < 7; i++) input.PressingButton();
		Assert.Equal(0.7f, input.velocity, 3);
		for (int i = 0; i < 10; i++) input.PressingButton();
		Assert.Equal(1f, input.velocity, 3);
		input.isRight = -1;
		Assert.Equal(-0.1f, input.PressingButton(), 3);
	}
}
