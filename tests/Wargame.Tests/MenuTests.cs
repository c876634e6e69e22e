using Xunit;

public class MenuTests
{
	[Fact]
	public void StartSaysBetaExpiredAndQuits()
	{
		string shown = Play.Menu("frames 2", "screen", "wait 6");
		Assert.Contains("Beta has expired", shown);
		Assert.DoesNotContain("New Game", shown);
		Assert.EndsWith("<ended>", shown.Trim());
	}
}
