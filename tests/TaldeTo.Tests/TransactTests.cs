/*
 * Runs transaction calls on root.Transact and checks how each reply maps the gateway's answer into
 * fields. Sale, Close, FreePort and the Visa, MasterCard and Discover numbers come from the
 * GatewayTest base. Some tests change root settings such as transURL or debug before calling.
 * approved tells three outcomes apart: Y on approval, N on a decline that still has a gateid, and
 * E on an error before any record or on a failed post.
 */
using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class TransactTests : GatewayTest
    {
        [Fact]
        public void ApprovedSaleReadsTheReplyFields()
        {
            // The constructor takes the username and password, and the other fields are set one by
            // one.
            var request = new Transact.ProcessTransactionRequest("merchant", "secret");
            request.amount = "12.50";
            request.cardnumber = Visa;
            request.expmonth = "04";
            request.expyear = "28";
            request.cvv2 = "123";
            request.firstname = "Ann";
            request.lastname = "Lee";
            request.gratuity = "2.00";

            var reply = root.Transact.ProcessTransaction(request);

            Assert.Equal("Success", reply.response);
            Assert.Equal("Y", reply.approved);
            Assert.NotEqual("", reply.gateid);
            // authcode must be exactly six digits.
            Assert.Matches("^[0-9]{6}$", reply.authcode);
            Assert.Equal("VISA", reply.cardtype);
            Assert.Equal("1111", reply.last4);
            Assert.Equal("04", reply.expmonth);
            Assert.Equal("Ann", reply.firstname);
            Assert.Equal("Lee", reply.lastname);
            Assert.Equal("12.50", reply.approvedamt);
            Assert.Equal("M", reply.cvv2reply);
            // The gratuity that was sent comes back as tip.
            Assert.Equal("2.00", reply.tip);
            Assert.False(reply.postfailed);
        }

        [Fact]
        public void DeclinedCardKeepsItsGateid()
        {
            // A decline is response Error with approved N, yet a gateid is still set.
            var reply = Sale("4111111111111112");
            Assert.Equal("Error", reply.response);
            Assert.Equal("DECLINED", reply.description);
            Assert.Equal("N", reply.approved);
            Assert.NotEqual("", reply.gateid);
        }

        [Fact]
        public void ErrorBeforeARecordIsApprovedE()
        {
            // An amount of 0 is refused before any record exists, so approved is E and gateid is
            // empty. postfailed stays false, which sets this case apart from FailedPostIsReported.
            var reply = Sale(Visa, "0");
            Assert.Equal("Error", reply.response);
            Assert.Equal("E", reply.approved);
            Assert.Equal("", reply.gateid);
            Assert.False(reply.postfailed);
        }

        [Fact]
        public void FailedPostIsReported()
        {
            // transURL points at the port from FreePort, so the post fails. The reply has
            // postfailed set and postexception filled in, and it reads as Error with approved E.
            root.transURL = "http://127.0.0.1:" + FreePort();
            var reply = Sale(Visa);
            Assert.True(reply.postfailed);
            Assert.NotEqual("", reply.postexception);
            Assert.Equal("Error", reply.response);
            Assert.Equal("E", reply.approved);
        }

        [Fact]
        public void CheckReplyFieldsLandInAdditionalFields()
        {
            // Routing, account and check numbers with no card number make a check transaction.
            var request = new Transact.ProcessTransactionRequest("merchant", "secret");
            request.amount = "40.00";
            request.routeno = "021000021";
            request.accountno = "123456789";
            request.checkno = "1001";

            var reply = root.Transact.ProcessTransaction(request);

            Assert.Equal("Y", reply.approved);
            // Check reply fields that have no property of their own are read through
            // GetAdditionalField. Here referencenumber equals gateid.
            Assert.Equal(reply.gateid, reply.GetAdditionalField("referencenumber"));
            Assert.NotEqual("", reply.GetAdditionalField("TRANSACTIONDATETIME"));
        }

        [Fact]
        public void DebugCopiesTheExchangeOnlyWhenOn()
        {
            // With debug off, senddata and recvdata stay empty strings.
            var quiet = Sale(Visa);
            Assert.Equal("", quiet.senddata);
            Assert.Equal("", quiet.recvdata);

            root.debug = true;
            var loud = Sale(Visa);
            // With debug on, senddata holds the form body (username, password, then XMLData) and
            // recvdata holds the reply XML containing the gateid tag.
            Assert.StartsWith("username=merchant&password=secret&XMLData=", loud.senddata);
            Assert.Contains("<gateid>" + loud.gateid + "</gateid>", loud.recvdata);
        }

        [Fact]
        public void CloseBatchClosesTheOpenTransactions()
        {
            Sale(Visa, "10.00");
            Sale(MasterCard, "5.25");

            // The two sales of 10.00 and 5.25 are closed together, so the datablock counts 2
            // records totalling 15.25.
            var reply = Close();

            Assert.Equal("Success", reply.response);
            Assert.Contains("<recordcount>2</recordcount>", reply.datablock);
            Assert.Contains("<amount>15.25</amount>", reply.datablock);
        }

        [Fact]
        public void CompletionIsKeptWithItsTransaction()
        {
            var sale = Sale(Visa);
            // gateid is an int on the completion request, so the sale's string gateid is parsed.
            var request = new Transact.ProcessTransactionCompletionRequest { username = "merchant", password = "secret", gateid = int.Parse(sale.gateid), emvtags = "9F2608ABCD" };

            var reply = root.Transact.ProcessTransactionCompletion(request);

            Assert.Equal("Success", reply.response);
            Assert.Equal("0", reply.responsecode);
        }

        [Fact]
        public void SurchargeIsQuoted()
        {
            var request = new Transact.GetSurchargeRequest { username = "merchant", cardnumber = Visa, amount = "100.00" };

            var reply = root.Transact.GetSurcharge(request);

            Assert.Equal("Success", reply.response);
            Assert.Equal("100.00", reply.amount);
            // 100.00 gives a surcharge of 3.00, and the message mentions 3%.
            Assert.Equal("3.00", reply.surcharge);
            Assert.Contains("3%", reply.surcharge_message);
        }

        [Fact]
        public void BINCountIsReadByKind()
        {
            // The MasterCard number sits between ';' and '=' in the trackdata. The reply counts
            // one record, as credit and not as debit.
            var request = new Transact.GetBINCountRequest { username = "merchant", trackdata = ";" + MasterCard + "=29121010000000000?" };

            var reply = root.Transact.GetBINCount(request);

            Assert.Equal(1, reply.NRecords);
            Assert.Equal(1, reply.CreditCount);
            Assert.Equal(0, reply.DebitCount);
        }

        [Fact]
        public void HealthCardIsTold()
        {
            // The Discover number reads as a health card and the Visa number does not.
            Assert.True(root.Transact.GetHealthCard(new Transact.GetHealthCardRequest { username = "merchant", cardnumber = Discover }).HealthCard);
            Assert.False(root.Transact.GetHealthCard(new Transact.GetHealthCardRequest { username = "merchant", cardnumber = Visa }).HealthCard);
        }
    }
}
