/*
 * Checks the parsing and form-building rules on reply and request objects without calling the
 * gateway. Assigning the Batches or Transaction string fills typed records, and Serialize writes
 * the url-encoded form body.
 */
using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    /// <summary>
    /// The reading and form-building rules that the calls rest on.
    /// </summary>
    public class UtilityRulesTests
    {
        [Fact]
        public void TagNamesMatchIgnoringCase()
        {
            var reply = new Reports.GetBatchHistoryReply();
            reply.Batches = "<batchrecord><id>4</id><batchdate>12/13/26</batchdate><batchnumber>9</batchnumber></batchrecord>";
            Assert.Single(reply.batches);
            Assert.Equal("4", reply.batches[0].id);
            Assert.Equal("12/13/26", reply.batches[0].batchdate);
            Assert.Equal("9", reply.batches[0].batchnumber);
        }

        [Fact]
        public void MissingTagReadsAsEmptyOrZero()
        {
            var reply = new Reports.GetTransactionDetailsReply();
            // siteid x is not a number and reads as 0, the same as the missing gateid. The missing
            // amount reads as an empty string.
            reply.Transaction = "<transtype>SALE</transtype><siteid>x</siteid>";
            Assert.Equal("SALE", reply.transaction.transtype);
            Assert.Equal("", reply.transaction.amount);
            Assert.Equal(0, reply.transaction.gateid);
            Assert.Equal(0, reply.transaction.siteid);
        }

        [Fact]
        public void DefaultedFieldsAreLeftOutOfTheBody()
        {
            // Empty password and batchnumber are left out. The password p w& encodes as p+w%26,
            // with the space becoming a plus and the ampersand becoming %26.
            Assert.Equal("username=u&siteid=3", new Transact.CloseBatchRequest("u", "", 3, "").Serialize());
            Assert.Equal("username=u&password=p+w%26&siteid=3&batchnumber=9", new Transact.CloseBatchRequest("u", "p w&", 3, "9").Serialize());
            // A defaulted field at the front leaves no leading '&'.
            Assert.Equal("username=u&siteid=1", new Transact.GetSurchargeRequest { username = "u", siteid = 1, transtype = "", amount = "" }.Serialize());
        }
    }
}
