using System;
using TaldeTo;

namespace Example
{
    /// <summary>
    /// Runs a sale against the gateway at the given base URL, reads it back and closes the batch.
    /// Usage: mono Example.exe [base URL]   (http://127.0.0.1:8123 when none is given)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string baseurl = args.Length > 0 ? args[0] : "http://127.0.0.1:8123";
            var gateway = new TaldeTo.TaldeTo();
            gateway.transURL = baseurl;
            gateway.statsURL = baseurl;

            var sale = new Transact.ProcessTransactionRequest("merchant", "secret");
            sale.siteid = 1;
            sale.transtype = "SALE";
            sale.amount = "25.00";
            sale.cardnumber = "4111111111111111";
            sale.expmonth = "12";
            sale.expyear = "29";
            sale.firstname = "Ann";
            sale.lastname = "Lee";
            var sold = gateway.Transact.ProcessTransaction(sale);
            Console.WriteLine("Sale: " + sold.response + ", approved " + sold.approved + ", gateid " + sold.gateid + ", authcode " + sold.authcode);
            // Any approved value other than exactly "Y" ends the run with 1, before the gateid is
            // parsed below.
            if (sold.approved != "Y") return 1;

            var details = gateway.Reports.GetTransactionDetails(new Reports.GetTransactionDetailsRequest("merchant", "secret", int.Parse(sold.gateid)));
            Console.WriteLine("Details: " + details.transaction.transtype + " " + details.transaction.amount + " on " + details.transaction.cardtype + " " + details.transaction.cardnumber + " for " + details.transaction.firstname + " " + details.transaction.lastname);

            var closed = gateway.Transact.CloseBatch(new Transact.CloseBatchRequest("merchant", "secret", 1, ""));
            Console.WriteLine("Close batch: " + closed.response + " " + closed.datablock);
            // The comparison is exact and case-sensitive, so a reply of "success" still gives exit
            // code 1.
            return closed.response == "Success" ? 0 : 1;
        }
    }
}
