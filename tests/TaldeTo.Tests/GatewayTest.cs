using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Stubs;
using TaldeTo;

namespace TaldeToTests
{
    /// <summary>
    /// Each test gets its own gateway stand-in on a free port and a TaldeTo pointed at it.
    /// </summary>
    public abstract class GatewayTest : IDisposable
    {
        protected const string Visa = "4111111111111111";
        protected const string MasterCard = "5555555555554444";
        protected const string Discover = "6011111111111117";
        /// <summary>
        /// Read once, when the class is first used, in the MM/dd/yyyy form the report requests take
        /// for their date ranges.
        /// </summary>
        protected static readonly string Today = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

        protected readonly Gateway gateway;
        protected readonly TaldeTo.TaldeTo root = new TaldeTo.TaldeTo();

        protected GatewayTest()
        {
            int port = FreePort();
            gateway = new Gateway(port);
            root.transURL = "http://127.0.0.1:" + port;
            root.statsURL = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            gateway.Dispose();
        }

        protected static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Site 5, expiry 12/29, first name Ann and clerk Bo are fixed here, which is why report
        /// tests expect siteid 5 and clerkname Bo.
        /// </summary>
        protected Transact.ProcessTransactionReply Sale(string cardnumber, string amount = "10.00", string transtype = "SALE", string lastname = "Smith", string email = "")
        {
            var request = new Transact.ProcessTransactionRequest("merchant", "secret");
            request.siteid = 5;
            request.transtype = transtype;
            request.amount = amount;
            request.cardnumber = cardnumber;
            request.expmonth = "12";
            request.expyear = "29";
            request.firstname = "Ann";
            request.lastname = lastname;
            request.clerkname = "Bo";
            request.email = email;
            return root.Transact.ProcessTransaction(request);
        }

        protected Transact.CloseBatchReply Close(string batchnumber = "")
        {
            return root.Transact.CloseBatch(new Transact.CloseBatchRequest("merchant", "secret", 5, batchnumber));
        }
    }
}
