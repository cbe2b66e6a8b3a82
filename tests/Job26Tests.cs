using UnityEngine;
using Xunit;

public class Job26Tests
{
	[Fact]
	public void TheYardUnlocksOnceItsGuardIsDead()
	{
		Course.Play();
		Play.Run("wait 0.5");
		Assert.False(Level.unlockArea.completed);

		Course.Kill(Level.unlockArea.enemies);
		Course.Until(() => Level.unlockArea.completed, 1f);
		Assert.True(Level.unlockArea.completed);
		Assert.Contains("They're all dead! Condition met.", Play.log);
	}
}
