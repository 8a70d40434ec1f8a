using CynoVex.Mac;
using Xunit;

namespace Cynovex.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        [Fact]
        public void StartsOnTheLoginScreenWhenNobodyIsSignedIn()
        {
            Assert.IsType<LoginViewController>(TestEnvironment.FirstScreen);
            Assert.Equal(AppResources.Cynovex_Connect, TestEnvironment.Delegate._window.Title);
        }
    }
}
