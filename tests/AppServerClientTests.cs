using ServiceClient;
using Xunit;

namespace ServiceClient.Tests
{
    public class AppServerClientTests
    {
        [Fact]
        public void Dispose_does_nothing_before_Set_Appserver()
        {
            new AppServerClient().Dispose();
        }
    }
}
