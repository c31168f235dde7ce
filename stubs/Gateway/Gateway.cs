// A stand-in for the payment gateway's web services, which can't be had here. It serves the tests
// and the example: an HttpListener on http://127.0.0.1:PORT/ that keeps everything in memory and
// answers each path the library posts to in the gateway's reply form,
//   <reply><response>Success|Error</response><responsecode>0|1|2</responsecode>
//   <description>...</description><responseurl></responseurl>...</reply>
// with 0 for success, 1 for an error in the request and 2 for a decline. Every answer is computed
// from the requests it was sent. Its rules:
// - a posted username that is empty is an Error; there are no other checks on the caller;
// - a sale's amount must be a positive number; a card is approved when its number passes the
//   Luhn check, a check (routeno and accountno, no card) when its routeno has 9 digits;
// - the surcharge is 3% of the amount of a card SALE, 0.00 for anything else;
// - a card number of 6 digits or more is one BIN record: a health card when it begins with 6,
//   credit when it begins with 3, 4 or 5, debit otherwise.
// - an unknown gateid or sessionid is an Error; on the paths that answer plain text or an image,
//   every refusal is an HTTP 404 with a short text instead;
// - a message channel (email, SMS, copy) asked for with 1 or a word beginning with Y or T is sent
//   when its address is given, and is an error when it is empty.
// The session, image, receipt and extra-data paths are in SessionsAndImages.cs.
// Usage: mono Gateway.exe [port]   (port 8123 when none is given)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Stubs
{
    public partial class Gateway : IDisposable
    {
        /// <summary>
        /// A request's form fields or a block's elements, names matched ignoring case.
        /// </summary>
        public class Fields : Dictionary<string, string>
        {
            public Fields() : base(StringComparer.OrdinalIgnoreCase) { }
            public string Get(string name) { string value; return TryGetValue(name, out value) ? value : ""; }
        }

        /// <summary>
        /// Thrown by a path to refuse a request; it is answered as an Error reply.
        /// </summary>
        public class Refusal : Exception
        {
            public Refusal(string why) : base(why) { }
        }

        public class Transaction
        {
            public int gateid;
            public DateTime date;
            public int siteid;
            public string transtype;
            public decimal amount;
            public bool approved;
            public bool voided;
            public int batchid;
            public string cardtype;
            public string emvtags = "";
            /// <summary>
            /// Uploaded images by kind (Check, Signature, Receipt): the file type and the bytes.
            /// </summary>
            public Dictionary<string, KeyValuePair<string, byte[]>> images = new Dictionary<string, KeyValuePair<string, byte[]>>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// The tags of a report row that do not change after the sale, in order.
            /// </summary>
            public Fields tags = new Fields();
        }

        public class Batch
        {
            public int id;
            public string number;
            public DateTime date;
            public List<Transaction> transactions;
        }

        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Fields, object>> paths;
        readonly List<Transaction> transactions = new List<Transaction>();
        readonly List<Batch> batches = new List<Batch>();
        int lastgateid = 1000;
        int lastbatchnumber = 0;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Int32.Parse(args[0]) : 8123;
            using (new Gateway(port))
            {
                Console.WriteLine("Gateway stand-in listening on http://127.0.0.1:" + port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public Gateway(int port)
        {
            paths = new Dictionary<string, Func<Fields, object>>(StringComparer.OrdinalIgnoreCase)
            {
                { "/wswebservices/transact.asmx/ProcessTransaction", ProcessTransaction },
                { "/wswebservices/transact.asmx/CloseBatch", CloseBatch },
                { "/soft/ProcessTransactionCompletion.asp", ProcessTransactionCompletion },
                { "/soft/getsurcharge.asp", GetSurcharge },
                { "/soft/getbincount.asp", GetBINCount },
                { "/soft/gethealthcard.asp", GetHealthCard },
                { "/wswebservices/reports.asmx/GetTransactionDetails3", GetTransactionDetails },
                { "/wswebservices/reports.asmx/SearchTransactions4", SearchTransactions },
                { "/wswebservices/reports.asmx/GetOpenAuths2", GetOpenAuths },
                { "/wswebservices/reports.asmx/GetBatchHistory2", GetBatchHistory },
                { "/wswebservices/reports.asmx/GetBatchSummary2", GetBatchSummary },
                { "/wswebservices/reports.asmx/GetDailySummary", GetDailySummary },
                { "/wswebservices/reports.asmx/GetOpenBatch2", GetOpenBatch },
                { "/wswebservices/reports.asmx/GetClosedBatchTransactions2", GetClosedBatchTransactions },
                { "/soft/createsession.asp", CreateSession },
                { "/soft/checksession.asp", CheckSession },
                { "/soft/sendsession.asp", SendSession },
                { "/wswebservices/sessions.asmx/SearchSessions", SearchSessions },
                { "/wswebservices/sessions.asmx/GetSessionFields", GetSessionFields },
                { "/soft/spawnsession.asp", SpawnSession },
                { "/soft/cancelsession.asp", CancelSession },
                { "/soft/destroysession.asp", DestroySession },
                { "/wswebservices/images.asmx/UploadCheck", form => Upload(form, "Check") },
                { "/wswebservices/images.asmx/UploadSignature", form => Upload(form, "Signature") },
                { "/wswebservices/images.asmx/UploadReceipt", form => Upload(form, "Receipt") },
                { "/wswebservices/images.asmx/DownloadCheck", form => Download(form, "Check") },
                { "/wswebservices/images.asmx/DownloadSignature", form => Download(form, "Signature") },
                { "/wswebservices/images.asmx/DownloadReceipt", form => Download(form, "Receipt") },
                { "/wswebservices/GetSignatureImage.ashx", GetSignatureImage },
                { "/wswebservices/getreceipt.asp", GetReceipt },
                { "/wswebservices/GetEMVReceiptData.asp", GetEMVReceiptData },
                { "/wswebservices/sendreceipt.asp", SendReceipt },
                { "/wswebservices/setextra.asp", SetExtra },
                { "/wswebservices/getextra.asp", GetExtra },
            };
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            Fields form = Form(body);
            Func<Fields, object> path;
            object answer;
            int status = 200;
            if (!paths.TryGetValue(context.Request.Url.AbsolutePath, out path))
            {
                status = 404;
                answer = "No such page: " + context.Request.Url.AbsolutePath;
            }
            else
            {
                try
                {
                    if (form.ContainsKey("username") && form.Get("username").Trim() == "") throw new Refusal("username is required");
                    answer = path(form);
                }
                catch (Refusal refusal) when (Plain(context.Request.Url.AbsolutePath, form))
                {
                    status = 404;
                    answer = refusal.Message;
                }
                catch (Refusal refusal)
                {
                    answer = Reply("Error", 1, refusal.Message, "");
                }
            }
            byte[] data = answer as byte[] ?? Encoding.UTF8.GetBytes((string)answer);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.OutputStream.Close();
        }

        // ---------------------------------------------------------------- reading and writing

        static Fields Form(string body)
        {
            var form = new Fields();
            foreach (string pair in body.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0) form[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
            }
            return form;
        }

        /// <summary>
        /// The top-level elements of an XML fragment, by name.
        /// </summary>
        static Fields Elements(string xml)
        {
            var elements = new Fields();
            foreach (Match match in Regex.Matches(xml, @"<([\w.-]+)>(.*?)</\1>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                elements[match.Groups[1].Value] = match.Groups[2].Value;
            return elements;
        }

        static string X(string tag, object value)
        {
            return "<" + tag + ">" + value + "</" + tag + ">";
        }

        static string Reply(string response, int responsecode, string description, string more)
        {
            return "<reply>" + X("response", response) + X("responsecode", responsecode) + X("description", description) + X("responseurl", "") + more + "</reply>";
        }

        static string Success(string more)
        {
            return Reply("Success", 0, "Success", more);
        }

        static string Money(decimal amount)
        {
            return amount.ToString("0.00", Invariant);
        }

        static decimal Number(string text)
        {
            decimal value;
            return Decimal.TryParse(text, NumberStyles.Number, Invariant, out value) ? value : 0;
        }

        static int Int(string text)
        {
            int value;
            return Int32.TryParse(text, out value) ? value : 0;
        }

        static DateTime Date(string text, DateTime otherwise)
        {
            DateTime value;
            return DateTime.TryParseExact(text, new[] { "MM/dd/yy", "MM/dd/yyyy" }, Invariant, DateTimeStyles.None, out value) ? value : otherwise;
        }

        /// <summary>
        /// Whether a date falls within the form's startdate and enddate, both days included.
        /// </summary>
        static bool Within(Fields form, DateTime date)
        {
            return date.Date >= Date(form.Get("startdate"), DateTime.MinValue) && date.Date <= Date(form.Get("enddate"), DateTime.MaxValue);
        }

        static string Last4(string number)
        {
            return number.Length > 4 ? number.Substring(number.Length - 4) : number;
        }

        /// <summary>
        /// cardnumber, or the number inside trackdata.
        /// </summary>
        static string CardNumber(Fields fields)
        {
            if (fields.Get("cardnumber") != "") return Regex.Replace(fields.Get("cardnumber"), @"\D", "");
            return Regex.Match(fields.Get("trackdata"), @"(?<=^%?B|^;)\d+").Value;
        }

        static bool Luhn(string number)
        {
            if (!Regex.IsMatch(number, @"^\d{12,19}$")) return false;
            int sum = 0;
            for (int i = 0; i < number.Length; i++)
            {
                int digit = number[number.Length - 1 - i] - '0';
                if (i % 2 == 1) digit = digit * 2 > 9 ? digit * 2 - 9 : digit * 2;
                sum += digit;
            }
            return sum % 10 == 0;
        }

        static string CardType(string number)
        {
            if (number.StartsWith("4")) return "VISA";
            if (number.StartsWith("5")) return "MC";
            if (number.StartsWith("34") || number.StartsWith("37")) return "AMEX";
            if (number.StartsWith("6")) return "DISC";
            return "";
        }

        /// <summary>
        /// 1 or a word beginning with Y or T.
        /// </summary>
        static bool Yes(string text)
        {
            string upper = text.Trim().ToUpper();
            return upper == "1" || upper.StartsWith("Y") || upper.StartsWith("T");
        }

        static string TransType(Fields fields)
        {
            string transtype = fields.Get("transtype").Trim().ToUpper();
            return transtype == "" ? "SALE" : transtype;
        }

        Transaction Find(int gateid)
        {
            Transaction found = transactions.FirstOrDefault(t => t.gateid == gateid);
            if (found == null) throw new Refusal("Unknown gateid " + gateid);
            return found;
        }

        /// <summary>
        /// What a transaction adds to a batch's amount: nothing when declined or voided, less for
        /// a return or credit.
        /// </summary>
        static decimal Net(Transaction transaction)
        {
            if (!transaction.approved || transaction.voided) return 0;
            return transaction.transtype == "RETURN" || transaction.transtype == "CREDIT" ? -transaction.amount : transaction.amount;
        }

        string Row(Transaction transaction, string clerktag = "clerkname")
        {
            Batch batch = batches.FirstOrDefault(b => b.id == transaction.batchid);
            var row = new StringBuilder();
            foreach (var tag in transaction.tags) row.Append(X(tag.Key == "clerkname" ? clerktag : tag.Key, tag.Value));
            return row.Append(X("voided", transaction.voided ? "yes" : "no")).Append(X("batchno", batch == null ? "" : batch.number)).ToString();
        }

        string Rows(string tag, IEnumerable<Transaction> rows, string clerktag = "clerkname")
        {
            return String.Concat(rows.Select(t => X(tag, Row(t, clerktag))));
        }

        static bool OfSite(Fields form, int siteid)
        {
            int asked = Int(form.Get("siteid"));
            return asked == 0 || asked == siteid;
        }

        // ---------------------------------------------------------------- transactions

        object ProcessTransaction(Fields form)
        {
            Fields request = Elements(Elements(form.Get("XMLData")).Get("request"));
            string transtype = TransType(request);
            int gateid = Int(request.Get("gateid"));
            if (transtype == "VOID" && gateid > 0)
            {
                Find(gateid).voided = true;
                return Success(X("gateid", gateid) + X("approved", "Y"));
            }
            decimal amount;
            if (!Decimal.TryParse(request.Get("amount"), NumberStyles.Number, Invariant, out amount) || amount <= 0)
                throw new Refusal("The amount must be a positive number");

            var transaction = new Transaction { gateid = ++lastgateid, date = DateTime.Now, siteid = Int(request.Get("siteid")), transtype = transtype, amount = amount };
            string card = CardNumber(request);
            bool check = card == "" && request.Get("routeno") != "" && request.Get("accountno") != "";
            transaction.approved = check ? Regex.IsMatch(request.Get("routeno"), @"^\d{9}$") : Luhn(card);
            transaction.cardtype = check ? "CHECK" : CardType(card);
            // The authcode is computed from gateid and amount rather than issued by a card network
            // as a real authorization code is: gateid 1001 and 10.00 give (1001*7919 + 1000) %
            // 1000000 = 927919.
            string authcode = transaction.approved ? ((transaction.gateid * 7919 + (int)(amount * 100)) % 1000000).ToString("D6") : "";
            string last4 = Last4(check ? request.Get("accountno") : card);
            string cvv2reply = request.Get("cvv2") == "" ? null : Regex.IsMatch(request.Get("cvv2"), @"^\d{3,4}$") ? "M" : "N";
            string avsreply = request.Get("zip") == "" ? null : Regex.IsMatch(request.Get("zip"), @"^\d{5}(\d{4})?$") ? "Y" : "N";

            Fields tags = transaction.tags;
            tags["gateid"] = transaction.gateid.ToString();
            tags["transactiondate"] = transaction.date.ToString("MM/dd/yyyy HH:mm:ss", Invariant);
            tags["transtype"] = transtype;
            tags["siteid"] = transaction.siteid.ToString();
            tags["approved"] = transaction.approved ? "Y" : "N";
            tags["cardtype"] = transaction.cardtype;
            tags["cardnumber"] = new string('X', card.Length - Last4(card).Length) + Last4(card);
            tags["last4"] = last4;
            tags["amount"] = Money(amount);
            tags["authcode"] = authcode;
            tags["cvv2reply"] = cvv2reply ?? "";
            tags["avsreply"] = avsreply ?? "";
            tags["firstname"] = request.Get("first_name");
            tags["lastname"] = request.Get("last_name");
            foreach (string name in new[] { "address", "city", "state", "zip", "country", "phone", "email", "clerkname", "po", "salestax", "salestaxtype", "cashback", "surcharge", "routeno", "checkno", "checktype", "statecode" })
                tags[name] = request.Get(name);
            tags["tip"] = request.Get("gratuity");
            tags["clienttransref"] = request.Get("client_transref");
            tags["accountnumber"] = check ? "XXXX" + last4 : "";
            tags["requestingip"] = request.Get("clientip");
            transactions.Add(transaction);

            string more = X("gateid", transaction.gateid) + X("approved", tags["approved"]) + X("authcode", authcode)
                + X("cardtype", transaction.cardtype) + X("last4", last4) + X("expmonth", request.Get("expmonth")) + X("expyear", request.Get("expyear"))
                + X("firstname", tags["firstname"]) + X("lastname", tags["lastname"]) + X("approvedamt", Money(transaction.approved ? amount : 0));
            if (cvv2reply != null) more += X("cvv2reply", cvv2reply);
            if (avsreply != null) more += X("avsreply", avsreply);
            if (check) more += X("ECCresponse", X("referencenumber", transaction.gateid) + X("transactiondatetime", tags["transactiondate"]));
            return transaction.approved ? Success(more) : Reply("Error", 2, "DECLINED", more);
        }

        object CloseBatch(Fields form)
        {
            List<Transaction> open = transactions.Where(t => t.batchid == 0 && t.approved && OfSite(form, t.siteid)).ToList();
            if (open.Count == 0) throw new Refusal("There are no open transactions to close");
            int number;
            if (Int32.TryParse(form.Get("batchnumber"), out number)) lastbatchnumber = number;
            else lastbatchnumber++;
            var batch = new Batch { id = batches.Count + 1, number = form.Get("batchnumber") != "" ? form.Get("batchnumber") : lastbatchnumber.ToString(), date = DateTime.Now, transactions = open };
            batches.Add(batch);
            foreach (Transaction transaction in open) transaction.batchid = batch.id;
            return Success(X("datablock", X("batchno", batch.number) + X("recordcount", open.Count) + X("amount", Money(open.Sum(Net)))));
        }

        object ProcessTransactionCompletion(Fields form)
        {
            Transaction transaction = Find(Int(form.Get("gateid")));
            transaction.emvtags = form.Get("emvtags");
            return Success(X("gateid", transaction.gateid));
        }

        object GetSurcharge(Fields form)
        {
            decimal amount = Number(form.Get("amount"));
            bool cardsale = CardNumber(form) != "" && TransType(form) == "SALE";
            decimal surcharge = cardsale ? Math.Round(amount * 0.03m, 2, MidpointRounding.AwayFromZero) : 0;
            string message = cardsale ? "A surcharge of 3% applies to this card sale" : "No surcharge: the 3% rate applies to card sales only";
            return Success(X("amount", Money(amount)) + X("surcharge", Money(surcharge)) + X("surcharge_message", message));
        }

        object GetBINCount(Fields form)
        {
            string card = CardNumber(form);
            bool found = card.Length >= 6;
            bool health = found && card.StartsWith("6");
            bool credit = found && "345".IndexOf(card[0]) >= 0;
            return Success(X("NRecords", found ? 1 : 0) + X("CreditCount", credit ? 1 : 0) + X("HealthCount", health ? 1 : 0) + X("DebitCount", found && !health && !credit ? 1 : 0));
        }

        object GetHealthCard(Fields form)
        {
            string card = CardNumber(form);
            bool found = card.Length >= 6;
            return Success(X("NRecords", found ? 1 : 0) + X("HealthCard", found && card.StartsWith("6") ? "true" : "false"));
        }

        // ---------------------------------------------------------------- reports

        object GetTransactionDetails(Fields form)
        {
            return Success(X("Transaction", Row(Find(Int(form.Get("gateid"))))));
        }

        object SearchTransactions(Fields form)
        {
            Fields search = Elements(Elements(form.Get("searchxml")).Get("search"));
            IEnumerable<Transaction> found = transactions.Where(t => Within(form, t.date) && Matches(search, TransactionFilters, filter => t.tags.Get(filter == "server" ? "clerkname" : filter == "cardpart" ? "last4" : filter)));
            found = search.Get("reverseorder") == "1" ? found.OrderByDescending(t => t.gateid) : found.OrderBy(t => t.gateid);
            int maxrecords = Int(form.Get("maxrecords"));
            if (maxrecords > 0) found = found.Take(maxrecords);
            if (form.Get("recordcountonly") == "true") return Success(X("Transactions", X("recordcount", found.Count())));
            return Success(X("Transactions", Rows("Transaction", found)));
        }

        static readonly string[] TransactionFilters = { "gateid", "firstname", "lastname", "amount", "cardpart", "email", "transtype", "clienttransref", "server", "approved", "siteid" };

        /// <summary>
        /// Whether what have gives for each filter of a search that is neither empty nor 0 is the
        /// same: amounts as numbers, everything else as text ignoring case.
        /// </summary>
        static bool Matches(Fields search, string[] filters, Func<string, string> have)
        {
            foreach (string filter in filters)
            {
                string wanted = search.Get(filter).Trim();
                if (wanted == "" || wanted == "0") continue;
                bool same = filter == "amount" ? Number(wanted) == Number(have(filter)) : String.Equals(wanted, have(filter), StringComparison.OrdinalIgnoreCase);
                if (!same) return false;
            }
            return true;
        }

        object GetOpenAuths(Fields form)
        {
            var auths = transactions.Where(t => t.approved && !t.voided && t.transtype == "AUTH" && OfSite(form, t.siteid) && Within(form, t.date));
            return Success(X("openauthreport", Rows("BatchTransaction", auths)));
        }

        object GetOpenBatch(Fields form)
        {
            var open = transactions.Where(t => t.batchid == 0 && t.approved && OfSite(form, t.siteid));
            return Success(X("openbatchreport", Rows("BatchTransaction", open, "Clerk")));
        }

        object GetClosedBatchTransactions(Fields form)
        {
            int batchid = Int(form.Get("batchid"));
            return Success(X("closebatchreport", Rows("BatchTransaction", transactions.Where(t => t.batchid != 0 && t.batchid == batchid))));
        }

        object GetBatchHistory(Fields form)
        {
            var records = batches.Where(b => Within(form, b.date)).Select(b => X("BatchRecord",
                X("ID", b.id) + X("BatchDate", b.date.ToString("MM/dd/yyyy HH:mm:ss", Invariant)) + X("BatchNumber", b.number)
                + X("RecordCount", b.transactions.Count) + X("Amount", Money(b.transactions.Sum(Net))) + X("ResponseCode", 0) + X("ResponseText", "CLOSED")));
            return Success(X("Batches", String.Concat(records)));
        }

        object GetBatchSummary(Fields form)
        {
            List<Batch> closed = batches.Where(b => Within(form, b.date)).ToList();
            return Success(X("batches", closed.Count) + X("recordcount", closed.Sum(b => b.transactions.Count)) + X("amount", Money(closed.Sum(b => b.transactions.Sum(Net)))));
        }

        object GetDailySummary(Fields form)
        {
            List<Transaction> day = transactions.Where(t => Within(form, t.date)).ToList();
            decimal sales = day.Where(t => new[] { "SALE", "AUTH", "FORCE" }.Contains(t.transtype)).Sum(Net);
            decimal credits = -day.Where(t => t.transtype == "RETURN" || t.transtype == "CREDIT").Sum(Net);
            string more = X("totaltransactions", day.Count) + X("salesamount", Money(sales)) + X("creditamount", Money(credits)) + X("netamount", Money(sales - credits));
            foreach (var net in new[] { "VISA:netvisa", "MC:netmastercard", "AMEX:netamex", "DISC:netdiscover" })
                more += X(net.Split(':')[1], Money(day.Where(t => t.cardtype == net.Split(':')[0]).Sum(Net)));
            foreach (string other in new[] { "netdiners", "netjcb", "netpindebit", "netpaperchecks", "netelectronicchecks", "netgiftcards" })
                more += X(other, Money(0));
            return Success(more);
        }
    }
}
