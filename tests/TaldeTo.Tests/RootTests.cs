using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class RootTests
    {
        [Fact]
        public void ServicesAreMadeOnFirstUseAndShareTheRootSettings()
        {
            var root = new TaldeTo.TaldeTo();
            Transact transact = root.Transact;
            Assert.Same(transact, root.Transact);

            root.transURL = "http://127.0.0.1:1";
            root.debug = true;
            Assert.Equal("http://127.0.0.1:1", transact.transURL);
            Assert.True(root.Reports.debug);

            // Setting it on the root after a service was made must return, and the service sees it.
            root.UsePreconfigProxy = true;
            Assert.True(transact.UsePreconfigProxy);
            Assert.True(root.Sessions.UsePreconfigProxy);

            root.transURL = "  ";
            Assert.Equal(TaldeTo.TaldeTo.default_transURL, transact.transURL);
        }
    }
}
