using Xunit;

public class BootTests : SceneTest
{
    [Fact]
    public void FirstLaunchAsksForTheLanguage()
    {
        Assert.Contains("FTUE Lang Setting", GeneralManager.gManager.fc_mainStory.executedBlocks);
    }
}
