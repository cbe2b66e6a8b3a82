/*
 * Checks startup: after 60 frames, the log holds the initializers' messages and the parameter
 * reply, and the menu scene is loaded.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void InitRunsItsInitializersGetsTheParametersAndLoadsTheMenu()
	{
		Play.Start();
		Play.Run("frames 60");

		Assert.Contains("No facebook! Break", Play.log);
		Assert.Contains("PARAMETER GETTER: Received parameters!", Play.log);
		Assert.Equal("1_MainMenu", Application.loadedLevelName);
		Assert.StartsWith("file:", Support.absoluteAddress);
		Assert.NotNull(GameObject.FindWithTag("ButtonManager"));
	}

	[Fact]
	public void ParametersThatNeverArriveEndTheWaitWithAnError()
	{
		Play.Start();
		// This external call never answers, so the wait for parameters times out.
		Host.externalCall = (function, args) => { };
		Play.Run("wait 3");

		Assert.Contains("[error] Unable to retrieve parameters - wait time expired.", Play.log);
	}
}
