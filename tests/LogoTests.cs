using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LogoTests
{
	[Fact]
	public void LogoInvokeLoadsTheNamedSceneAfterItsTime()
	{
		Host.Reset();
		bool built = false;
		Host.RegisterScene("logo", () => { var l = new GameObject("logo").AddComponent<logo>(); l.time = 1f; l.scene = "next"; });
		Host.RegisterScene("next", () => built = true);
		Host.LoadScene("logo");
		Host.Run(0.5f);
		Assert.Equal("logo", Application.loadedLevelName);
		Host.Run(0.6f);
		Assert.True(built);
		Assert.Equal("next", Application.loadedLevelName);
		Assert.Null(Object.FindObjectOfType<logo>());
	}
}
