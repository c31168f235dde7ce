using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class ReportsTests : GatewayTest
    {
        [Fact]
        public void TransactionDetailsAreReadBack()
        {
            var sale = Sale(MasterCard, "22.00", lastname: "Jones");
            var request = new Reports.GetTransactionDetailsRequest("merchant", "secret", int.Parse(sale.gateid));

            var reply = root.Reports.GetTransactionDetails(request);

            Assert.Equal("Success", reply.response);
            Assert.Equal(int.Parse(sale.gateid), reply.transaction.gateid);
            Assert.Equal(5, reply.transaction.siteid);
            Assert.Equal("SALE", reply.transaction.transtype);
            Assert.Equal("MC", reply.transaction.cardtype);
            Assert.Equal("22.00", reply.transaction.amount);
            Assert.Equal("Jones", reply.transaction.lastname);
            Assert.Equal("Bo", reply.transaction.clerkname);
            Assert.Equal("no", reply.transaction.voided);
            // GetTransactionDetails3 takes the same request and is expected to find the same
            // transaction.
            Assert.Equal(reply.transaction.gateid, root.Reports.GetTransactionDetails3(request).transaction.gateid);
        }

        [Fact]
        public void SearchFindsRecordsOrCountsThem()
        {
            Sale(Visa, "10.00", lastname: "Smith", email: "ann@example.com");
            Sale(Visa, "20.00", lastname: "Jones", email: "bo+shop@example.com");
            Sale(MasterCard, "30.00", lastname: "Smith");
            var request = new Reports.SearchTransactionsRequest { username = "merchant", lastname = "smith" };

            // Two of the three sales have the last name Smith. Searching for smith in lower case
            // is expected to find both, newest first, so 30.00 comes before 10.00.
            var reply = root.Reports.SearchTransactions(request);

            Assert.Equal("2", reply.recordcount);
            Assert.Equal(new[] { "30.00", "10.00" }, new[] { reply.transactions[0].amount, reply.transactions[1].amount });
            Assert.Equal("Bo", reply.transactions[0].clerkname);

            request.recordcountonly = true;
            // With recordcountonly set, only the count is expected, and the transaction list comes
            // back empty.
            var count = root.Reports.SearchTransactions4(request);
            Assert.Equal("2", count.recordcount);
            Assert.Empty(count.transactions);

            // The plus sign is expected to reach the gateway intact. An unescaped plus in a form
            // post reads as a space, and then the search would not match the second sale.
            var byEmail = root.Reports.SearchTransactions(new Reports.SearchTransactionsRequest { username = "merchant", email = "bo+shop@example.com" });
            Assert.Equal("20.00", byEmail.transactions[0].amount);
            Assert.Single(byEmail.transactions);
        }

        [Fact]
        public void OpenAuthsListsApprovedAuthsOnly()
        {
            var auth = Sale(Visa, "50.00", "AUTH");
            Sale(Visa, "10.00");

            // Of an AUTH and a SALE made today, only the AUTH is expected to be listed as open.
            var reply = root.Reports.GetOpenAuths2(new Reports.GetOpenAuthsRequest("merchant", "secret", 5, Today, Today));

            Assert.Single(reply.openauths);
            Assert.Equal(int.Parse(auth.gateid), reply.openauths[0].gateid);
            Assert.Equal("AUTH", reply.openauths[0].transtype);
        }

        [Fact]
        public void OpenBatchListsWhatIsNotClosed()
        {
            var sale = Sale(Visa);

            var reply = root.Reports.GetOpenBatch(new Reports.GetOpenBatchRequest("merchant", "secret", 5), 0);

            Assert.Single(reply.openbatchs);
            Assert.Equal(int.Parse(sale.gateid), reply.openbatchs[0].gateid);
            Assert.Equal("Bo", reply.openbatchs[0].clerkname);
        }

        [Fact]
        public void ClosedBatchTransactionsAreListed()
        {
            Sale(Visa);
            Sale(MasterCard);
            Close("31");
            // The batch id for the closed-batch call is read from today's batch history, which
            // holds the single batch closed above as 31.
            int batchid = int.Parse(root.Reports.GetBatchHistory(new Reports.GetBatchHistoryRequest("merchant", "secret", 5, Today, Today)).batches[0].id);

            var reply = root.Reports.GetClosedBatchTransactions(new Reports.GetClosedBatchTransactionsRequest("merchant", "secret", 5, batchid));

            Assert.Equal(2, reply.batches.Count);
            Assert.Equal("31", reply.batches[1].batchno);
            // Rows are expected in sale order, so the second row is the MasterCard sale.
            Assert.Equal("MC", reply.batches[1].cardtype);
        }

        [Fact]
        public void BatchHistoryListsClosedBatches()
        {
            Sale(Visa, "10.00");
            Close("77");

            var reply = root.Reports.GetBatchHistory2(new Reports.GetBatchHistoryRequest("merchant", "secret", 5, Today, Today));

            Assert.Single(reply.batches);
            Assert.Equal("77", reply.batches[0].batchnumber);
            Assert.Equal("1", reply.batches[0].recordcount);
            Assert.Equal("10.00", reply.batches[0].amount);
        }

        [Fact]
        public void BatchSummaryAddsUpTheBatches()
        {
            Sale(Visa, "10.00");
            // The first batch holds the 10.00 sale and the second holds the 4.00 and 1.00 sales.
            // That gives 2 batches, 3 records and 10.00 + 4.00 + 1.00 = 15.00.
            Close();
            Sale(Visa, "4.00");
            Sale(Visa, "1.00");
            Close();

            var reply = root.Reports.GetBatchSummary(new Reports.GetBatchSummaryRequest("merchant", "secret", 5, Today, Today));

            Assert.Equal("2", reply.batches);
            Assert.Equal("3", reply.recordcount);
            Assert.Equal("15.00", reply.amount);
        }

        [Fact]
        public void DailySummaryNetsSalesAndCredits()
        {
            Sale(Visa, "10.00");
            Sale(MasterCard, "5.00");
            Sale(Visa, "2.00", "RETURN");
            // This card number differs from the Visa one in its last digit. The expected totals
            // count it among the four transactions but leave its 7.00 out of every amount.
            Sale("4111111111111112", "7.00");

            var reply = root.Reports.GetDailySummary(new Reports.GetDailySummaryRequest("merchant", "secret", 0, 0, 0, 5, Today, Today));

            Assert.Equal("4", reply.totaltransactions);
            Assert.Equal("15.00", reply.salesamount);
            Assert.Equal("2.00", reply.creditamount);
            // Net is sales less credits: 15.00 - 2.00 = 13.00. For Visa it is 10.00 - 2.00 = 8.00,
            // and MasterCard has only its 5.00 sale.
            Assert.Equal("13.00", reply.netamount);
            Assert.Equal("8.00", reply.netvisa);
            Assert.Equal("5.00", reply.netmastercard);
            Assert.Equal("0.00", reply.netamex);
        }
    }
}
