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

		// The guard sleeps at his post: killed so, he counts as dead once a hero comes within his range.
		Course.Kill(Level.unlockArea.enemies);
		Level.holmes.transform.position = Level.unlockArea.enemies[0].transform.position + Vector3.back * 3;
		Course.Until(() => Level.unlockArea.completed, 1f);
		Assert.True(Level.unlockArea.completed);
		Assert.Contains("They're all dead! Condition met.", Play.log);
	}
}
