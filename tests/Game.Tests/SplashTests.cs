using Xunit;

public class SplashTests
{
    [Fact]
    public void SplashShowsTheLogoThenLoads()
    {
        string output = Play.Run(Play.Folder(), "Splash", "wait 1");
        Assert.DoesNotContain("scene Loading", output);
        output = Play.Run(Play.Folder(), "Splash", "wait 3");
        Assert.Contains("scene Loading", output);
    }
}
