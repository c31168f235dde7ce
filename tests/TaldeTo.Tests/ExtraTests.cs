using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class ExtraTests : GatewayTest
    {
        /// <summary>
        /// Both calls use the same gateid and extrakey, so they address one stored record. Only the
        /// room value differs between them.
        /// </summary>
        Extra.SetExtraReply Set(Extra extra, string room)
        {
            var request = new Extra.SetExtraRequest { username = "merchant", password = "secret", gateid = 1001, extrakey = "hotel" };
            request.userfields.Add("room", room);
            request.userfields.Add("nights", "3");
            return extra.SetExtra(request);
        }

        [Fact]
        public void SetExtraKeepsOneIdPerKey()
        {
            var extra = new Extra(root.transURL, root.statsURL);

            var first = Set(extra, "204");
            var again = Set(extra, "205");

            Assert.Equal("Success", first.response);
            Assert.True(first.extraid > 0);
            // A second SetExtra under the same key must reuse the first extraid rather than issue
            // a new one.
            Assert.Equal(first.extraid, again.extraid);
        }

        [Fact]
        public void GetExtraReadsTheFieldsBack()
        {
            var extra = new Extra(root.transURL, root.statsURL);
            int extraid = Set(extra, "204").extraid;

            var reply = extra.GetExtra(new Extra.GetExtraRequest { username = "merchant", password = "secret", gateid = 1001, extrakey = "hotel" });

            Assert.Equal("Success", reply.response);
            Assert.Equal(extraid, reply.extraid);
            Assert.Equal("204", reply.userfields["room"]);
            Assert.Equal("3", reply.userfields["nights"]);
            // extraid comes back as its own reply field and must not also appear among the user
            // fields.
            Assert.False(reply.userfields.ContainsKey("extraid"));
        }
    }
}
