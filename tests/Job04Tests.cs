using System.Linq;
using UnityEngine;
using Xunit;

public class Job04Tests
{
	static void Complete()
	{
		Play.Run("key Q down", "key L down", "frames 2", "key Q up", "key L up");
		Course.Until(() => Level.showResultsPhase.running, 12f);
		Play.Run("wait 1");
	}

	[Fact]
	public void TheResultsShowScoreAccuracyAndTotalAndSkipGoesToTheMenu()
	{
		Course.Play();
		// Four shots of Holmes of which three hit (75%), the last killing a wave's melee enemy (150).
		for (int i = 0; i < 4; i++)
			EventHandler.CharacterDoAttack(InteractorType.player, WeaponType.firearm);
		EventHandler.CharacterHit(InteractorType.player, InteractorType.enemy, WeaponType.firearm);
		EventHandler.CharacterHit(InteractorType.player, InteractorType.enemy, WeaponType.firearm);
		Course.Kill(Course.Spawned().Take(1));
		Complete();

		// The companion fights too, so the score is read back; the bonus is the score times the
		// accuracy in whole percent.
		int score = GameObject.FindWithTag("Scoring").GetComponent<Scoring>().score;
		Assert.True(score >= 150);
		int bonus = Mathf.RoundToInt(0.75f * score);
		Assert.Contains(GUI.record, d => d.text == "Level completed");
		Assert.Contains(GUI.record, d => d.text == score.ToString("#,#0"));
		Assert.Contains(GUI.record, d => d.text == bonus.ToString("#,#0") + " (75%)");
		Assert.Contains(GUI.record, d => d.text == "Total " + (score + bonus).ToString("#,#0"));

		Play.Click(Play.Drawn("Continue").rect);
		Play.Run("wait 1");
		Assert.Equal("1_MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SkipAfterTheForestGoesOnToLondon()
	{
		Course.Play(false);
		Complete();
		Assert.Contains(GUI.record, d => d.text == "Level completed");

		Play.Click(Play.Drawn("Continue").rect);
		Play.Run("wait 3");
		Assert.Equal(" Lv1 - London", Application.loadedLevelName);
	}
}
