using Xunit;

public class BuildTests
{
    [Fact]
    public void GameAssemblyLoads()
    {
        Assert.Equal("Game", typeof(SaConst).Assembly.GetName().Name);
    }
}
