/*
 * Acts as a client for a payment gateway's HTTP endpoints. Each of the six call methods serializes
 * a request object to a form body, posts it with Utility.HttpPost to a path appended to transURL,
 * and copies values out of the returned body by tag name into a typed reply object, unless a
 * status check sends it down an early error path. Connection settings (URLs, proxy, debug) are
 * read through properties that forward to a TaldeTo parent, created lazily, so every call uses the
 * settings current at the moment it runs. The nested request classes reset themselves through
 * Clear and build their wire string through Serialize; ProcessTransactionRequest can also
 * round-trip through ToXML and FromXML. The raw sent and received text is kept on a reply only
 * when debug is on.
 */
namespace TaldeTo
{
    using System;
    using System.Collections.Generic;
    using System.Net;

    /// <summary>
    /// Holds no state of its own other than Parent. The call methods only read settings and build
    /// new reply objects, so one instance can be reused for any sequence of calls, and the calls
    /// need no particular order.
    /// </summary>
    public class Transact
    {
        // settings
        public TaldeTo Parent = null;
        /// <summary>
        /// Each setting forwards to Parent and creates a default TaldeTo on first touch when none
        /// is set. Two Transact objects built on the same parent therefore share URLs, proxy and
        /// debug, and a change through one is seen by the other.
        /// </summary>
        public string transURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.transURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.transURL = value; } }
        /// <summary>
        /// Reads go through the same null check as writes, so even reading a setting on an instance
        /// with no parent creates a default TaldeTo as a side effect.
        /// </summary>
        public string statsURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.statsURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.statsURL = value; } }
        /// <summary>
        /// Proxy and UsePreconfigProxy are both handed to Utility.HttpPost by every call method and
        /// are read fresh on each call, so a change made between two calls takes effect on the next
        /// post.
        /// </summary>
        public IWebProxy Proxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.Proxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.Proxy = value; } }
        public bool UsePreconfigProxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.UsePreconfigProxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.UsePreconfigProxy = value; } }
        /// <summary>
        /// When true, each call method copies senddata and recvdata from the HTTP result onto its
        /// reply. When false, those reply fields keep whatever Clear or the field defaults left,
        /// but the body is still parsed the same way.
        /// </summary>
        public bool debug { get { if (Parent == null) Parent = new TaldeTo(); return Parent.debug; } set { if (Parent == null) Parent = new TaldeTo(); Parent.debug = value; } }
        /// <summary>
        /// Leaves Parent null. The first touch of any setting, including the transURL read at the
        /// start of every call, then creates a default TaldeTo.
        /// </summary>
        public Transact()
        {

        }
        public Transact(bool Debug)
        {
            // Assigning debug goes through the forwarding setter, so this constructor already
            // creates the default parent.
            debug = Debug;
        }
        /// <summary>
        /// Each property assignment creates the parent if needed, so the URLs end up in a freshly
        /// created TaldeTo.
        /// </summary>
        public Transact(string transurl, string statsurl)
        {
            // The first assignment creates the parent and the second reuses it, so both URLs land
            // on the same TaldeTo.
            transURL = transurl;
            statsURL = statsurl;
        }
        public Transact(string transurl, string statsurl, bool Debug)
        {
            // Three assignments share one parent: the first creates it and the next two write into
            // the same instance.
            transURL = transurl;
            statsURL = statsurl;
            debug = Debug;
        }
        public Transact(TaldeTo parent)
        {
            // Shares the given TaldeTo by reference, so later changes made to it elsewhere are
            // seen here. Passing null just falls back to lazy creation on first use.
            Parent = parent;
        }
        // calls
        #region ProcessTransaction
        public ProcessTransactionReply ProcessTransaction(ProcessTransactionRequest request, int timeout = 90)
        {
            // The reply constructor runs Clear, so on the error branch every field not copied from
            // the HTTP result stays an empty string, and only approved is set.
            ProcessTransactionReply reply = new ProcessTransactionReply();
            // The path is appended to transURL with no separator handling, so a transURL ending in
            // a slash yields a doubled slash before wswebservices.
            string url = transURL + "/wswebservices/transact.asmx/ProcessTransaction";
            // Builds the form body with username, password and the URL-encoded XMLData block; see
            // ProcessTransactionRequest.Serialize for the tag names actually sent.
            string postdata = request.Serialize();
            // Zero maps to 60, not to this method's default of 90. Any other value, negative ones
            // included, is passed through unchanged; the same rule applies in every call method.
            if (timeout == 0) timeout = 60;
            // The result carries the transport-level status (response, responsecode, description,
            // responseurl, postfailed, postexception) and the raw body in recvdata, which is what
            // the tag extraction below reads.
            HttpPostReply postreply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
            // recvdata is parsed below whether or not debug is on; debug only decides whether the
            // raw strings are also kept on the reply for inspection.
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            // These six status fields always come from the HTTP result, on both branches.
            // CloseBatch and ProcessTransactionCompletion instead replace them with the body's own
            // tags on success.
            reply.response = postreply.response;
            reply.responsecode = postreply.responsecode;
            reply.description = postreply.description;
            reply.responseurl = postreply.responseurl;
            reply.postfailed = postreply.postfailed;
            reply.postexception = postreply.postexception;
            // Treated as a hard error only when the status reads ERROR, with case and surrounding
            // spaces ignored, and the body has no gateid tag. An ERROR status whose body still
            // carries a gateid falls into the parsing branch, so its tagged fields are kept.
            if (postreply.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(postreply.recvdata, "gateid") == "")
            {
                // E is set locally rather than parsed. On the other branch approved is copied as
                // it appears in the body.
                reply.approved = "E";
            }
            else
            {
                // Every field below is pulled by tag name from this same raw body, one XMLExtract
                // call per tag.
                string data = postreply.recvdata;
                reply.authcode = Utility.XMLExtract(data, "authcode");
                reply.approved = Utility.XMLExtract(data, "approved");
                reply.cvv2reply = Utility.XMLExtract(data, "cvv2reply");
                reply.avsreply = Utility.XMLExtract(data, "avsreply");
                // gateid stays a string here, while every request class holds gateid as an int, so
                // it must be converted before being reused in a follow-up request.
                reply.gateid = Utility.XMLExtract(data, "gateid");
                reply.bankid = Utility.XMLExtract(data, "bankid");
                reply.corporatecardindicator = Utility.XMLExtract(data, "corporatecardindicator");
                reply.invoiceno = Utility.XMLExtract(data, "invoiceno");
                reply.firstname = Utility.XMLExtract(data, "firstname");
                reply.lastname = Utility.XMLExtract(data, "lastname");
                reply.cardtype = Utility.XMLExtract(data, "cardtype");
                reply.last4 = Utility.XMLExtract(data, "last4");
                reply.expmonth = Utility.XMLExtract(data, "expmonth");
                reply.expyear = Utility.XMLExtract(data, "expyear");
                reply.processor_token = Utility.XMLExtract(data, "processor_token");
                reply.approvedhsaamt = Utility.XMLExtract(data, "approvedhsaamt");
                reply.approvedamt = Utility.XMLExtract(data, "approvedamt");
                reply.bal = Utility.XMLExtract(data, "bal");
                // Falls back to the balance tag when bal is missing or blank. When bal has a
                // non-blank value, a balance tag is ignored.
                if (String.IsNullOrWhiteSpace(reply.bal)) reply.bal = Utility.XMLExtract(data, "balance");
                reply.emvreplytags = Utility.XMLExtract(data, "emvreplytags");
                reply.returncheckservicecharge = Utility.XMLExtract(data, "returncheckservicecharge");
                // tip and cashback are echoed from the request rather than read from the body, so
                // they show what was sent, not a value returned by the gateway.
                reply.tip = request.gratuity;
                reply.cashback = request.cashback;
                // ECCresponse holds a nested block. The tags below are read from that extracted
                // text rather than from the whole body.
                string eccresponse = Utility.XMLExtract(data, "ECCresponse");
                // When the block is missing or blank, this is skipped and additionalfields stays
                // empty.
                if (!String.IsNullOrWhiteSpace(eccresponse))
                {
                    // Each call stores its tag under the upper-case name and only when the value
                    // is non-blank. For example, financialinstitution ends up under
                    // FINANCIALINSTITUTION and can be read back with GetAdditionalField in any
                    // letter case.
                    reply.AddAdditionalField(eccresponse, "financialinstitution");
                    reply.AddAdditionalField(eccresponse, "referencenumber");
                    reply.AddAdditionalField(eccresponse, "addlreceiptinfo");
                    reply.AddAdditionalField(eccresponse, "transactiondatetime");
                    reply.AddAdditionalField(eccresponse, "lanenumber");
                    reply.AddAdditionalField(eccresponse, "message1");
                    reply.AddAdditionalField(eccresponse, "message2");
                    reply.AddAdditionalField(eccresponse, "message3");
                    reply.AddAdditionalField(eccresponse, "printreceipt");
                    // returncheckservicecharge is read twice: from the top level into its own
                    // field above, and from the nested block into additionalfields here. The two
                    // copies are kept apart.
                    reply.AddAdditionalField(eccresponse, "returncheckservicecharge");
                    reply.AddAdditionalField(eccresponse, "authorizationcode");
                    // A responsecode inside the nested block goes only to additionalfields;
                    // reply.responsecode keeps the HTTP-level value set earlier.
                    reply.AddAdditionalField(eccresponse, "responsecode");
                    reply.AddAdditionalField(eccresponse, "thirdpartyref");
                }
            }
            return reply;
        }
        #endregion
        #region CloseBatch
        /// <summary>
        /// Posts to the CloseBatch service. The default timeout is 600, and as in every call, 0
        /// becomes 60.
        /// </summary>
        public CloseBatchReply CloseBatch(CloseBatchRequest request, int timeout = 600)
        {
            CloseBatchReply reply = new CloseBatchReply();
            string url = transURL + "/wswebservices/transact.asmx/CloseBatch";
            string postdata = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Uses the same proxy settings as every other call, read at this moment through the
            // forwarding properties.
            HttpPostReply postreply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            // Any status other than SUCCESS (case and surrounding spaces ignored) returns early
            // with only the four HTTP-level status fields. datablock stays empty, and this reply
            // type has no fields for postfailed or postexception.
            if (postreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = postreply.response;
                reply.responsecode = postreply.responsecode;
                reply.description = postreply.description;
                reply.responseurl = postreply.responseurl;
                return reply;
            }
            // On success the status fields come from the body's own response, responsecode,
            // description and responseurl tags. A failure the gateway reports inside a successful
            // post therefore shows up there.
            string data = postreply.recvdata;
            reply.response = Utility.XMLExtract(data, "response");
            reply.responsecode = Utility.XMLExtract(data, "responsecode");
            reply.description = Utility.XMLExtract(data, "description");
            reply.responseurl = Utility.XMLExtract(data, "responseurl");
            // datablock is stored as extracted text; nothing here parses it further.
            reply.datablock = Utility.XMLExtract(data, "datablock");
            return reply;
        }
        #endregion
        #region ProcessTransactionCompletion
        /// <summary>
        /// Posts to an ASP page under /soft instead of the asmx service, but follows the CloseBatch
        /// pattern: HTTP status on failure, body status on success.
        /// </summary>
        public ProcessTransactionCompletionReply ProcessTransactionCompletion(ProcessTransactionCompletionRequest request, int timeout = 600)
        {
            // This reply type has no constructor that calls Clear, so fields left unassigned, such
            // as senddata and recvdata when debug is off, remain null.
            ProcessTransactionCompletionReply reply = new ProcessTransactionCompletionReply();
            string url = transURL + "/soft/ProcessTransactionCompletion.asp";
            string postdata = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            // A status other than SUCCESS returns early with only the HTTP-level fields, as in
            // CloseBatch.
            if (postreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = postreply.response;
                reply.responsecode = postreply.responsecode;
                reply.description = postreply.description;
                reply.responseurl = postreply.responseurl;
                return reply;
            }
            // On success all four status fields are replaced by the body's tags; this reply has no
            // other payload.
            string data = postreply.recvdata;
            reply.response = Utility.XMLExtract(data, "response");
            reply.responsecode = Utility.XMLExtract(data, "responsecode");
            reply.description = Utility.XMLExtract(data, "description");
            reply.responseurl = Utility.XMLExtract(data, "responseurl");
            return reply;
        }
        #endregion
        #region GetSurcharge
        /// <summary>
        /// Unlike CloseBatch, this method has no status check. Every field is read from recvdata,
        /// so on a failed post the reply holds whatever XMLExtract yields for that body, and the
        /// HTTP-level response and description are not copied.
        /// </summary>
        public GetSurchargeReply GetSurcharge(GetSurchargeRequest request, int timeout = 600)
        {
            // Like ProcessTransactionCompletionReply, this reply is not cleared on construction;
            // debug-only fields stay null when debug is off.
            GetSurchargeReply reply = new GetSurchargeReply();
            string url = transURL + "/soft/getsurcharge.asp";
            string postdata = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            string data = postreply.recvdata;
            reply.response = Utility.XMLExtract(data, "response");
            reply.responsecode = Utility.XMLExtract(data, "responsecode");
            reply.description = Utility.XMLExtract(data, "description");
            reply.responseurl = Utility.XMLExtract(data, "responseurl");
            // amount, surcharge and surcharge_message are kept as the body's text; no numeric
            // parsing is done, so any arithmetic is left to the caller.
            reply.amount = Utility.XMLExtract(data, "amount");
            reply.surcharge = Utility.XMLExtract(data, "surcharge");
            reply.surcharge_message = Utility.XMLExtract(data, "surcharge_message");
            return reply;
        }
        #endregion
        #region GetBINCount
        /// <summary>
        /// Like GetSurcharge, this reads every field from the body without checking the post
        /// status.
        /// </summary>
        public GetBINCountReply GetBINCount(GetBINCountRequest request, int timeout = 600)
        {
            GetBINCountReply reply = new GetBINCountReply();
            string url = transURL + "/soft/getbincount.asp";
            string postdata = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            string data = postreply.recvdata;
            reply.response = Utility.XMLExtract(data, "response");
            reply.responsecode = Utility.XMLExtract(data, "responsecode");
            reply.description = Utility.XMLExtract(data, "description");
            reply.responseurl = Utility.XMLExtract(data, "responseurl");
            reply.message = Utility.XMLExtract(data, "message");
            // Each count is parsed through safe_str_to_int with 0 as the fallback argument, the
            // same value Clear would set. NRecords is read independently of the per-type counts,
            // and nothing here checks that they agree.
            reply.NRecords = Utility.safe_str_to_int(Utility.XMLExtract(data, "NRecords"), 0);
            reply.DebitCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "DebitCount"), 0);
            reply.CheckCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "CheckCount"), 0);
            reply.CreditCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "CreditCount"), 0);
            reply.PrepaidCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "PrepaidCount"), 0);
            reply.BusinessCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "BusinessCount"), 0);
            reply.InternationalCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "InternationalCount"), 0);
            reply.GiftCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "GiftCount"), 0);
            reply.EBTCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "EBTCount"), 0);
            reply.HealthCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "HealthCount"), 0);
            reply.WICCount = Utility.safe_str_to_int(Utility.XMLExtract(data, "WICCount"), 0);
            return reply;
        }
        #endregion
        #region GetHealthCard
        /// <summary>
        /// Same body-only parsing as GetBINCount, with a NRecords count and a single bool.
        /// </summary>
        public GetHealthCardReply GetHealthCard(GetHealthCardRequest request, int timeout = 600)
        {
            GetHealthCardReply reply = new GetHealthCardReply();
            string url = transURL + "/soft/gethealthcard.asp";
            string postdata = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            string data = postreply.recvdata;
            reply.response = Utility.XMLExtract(data, "response");
            reply.responsecode = Utility.XMLExtract(data, "responsecode");
            reply.description = Utility.XMLExtract(data, "description");
            reply.responseurl = Utility.XMLExtract(data, "responseurl");
            reply.message = Utility.XMLExtract(data, "message");
            reply.NRecords = Utility.safe_str_to_int(Utility.XMLExtract(data, "NRecords"), 0);
            // HealthCard is parsed through safe_str_to_bool with false as the fallback argument.
            reply.HealthCard = Utility.safe_str_to_bool(Utility.XMLExtract(data, "HealthCard"), false);
            return reply;
        }
        #endregion
        // requests
        #region ProcessTransactionRequest
        public class ProcessTransactionRequest
        {
            /// <summary>
            /// username and password go out as separate form parameters in Serialize; every other
            /// field travels inside the XMLData block.
            /// </summary>
            public string username { get; set; }
            public string password { get; set; }
            /// <summary>
            /// clientid, siteid, priceid and gateid are ints. Serialize and ToXML always write
            /// their decimal text, so 0 is passed on as the string 0.
            /// </summary>
            public int clientid { get; set; }
            public int siteid { get; set; }
            public int priceid { get; set; }
            public string key { get; set; }
            public string product { get; set; }
            /// <summary>
            /// Sent under the tag ver by Serialize but under version by ToXML and FromXML.
            /// </summary>
            public string version { get; set; }
            public string postype { get; set; }
            /// <summary>
            /// kiosk, readerpresent, pinpadpresent and chipreaderpresent pass through
            /// Utility.optionalyesno before serialization; contactlessreader does not and is sent
            /// as it stands.
            /// </summary>
            public string kiosk { get; set; }
            public string readerpresent { get; set; }
            public string pinpadpresent { get; set; }
            public string contactlessreader { get; set; }
            public string chipreaderpresent { get; set; }
            public string encryption_device { get; set; }
            public string encryption_type { get; set; }
            public string encryption_key { get; set; }
            public string deviceid { get; set; }
            /// <summary>
            /// Serialized as first_name, and lastname as last_name; ToXML and FromXML keep the
            /// property names.
            /// </summary>
            public string firstname { get; set; }
            public string lastname { get; set; }
            public string address { get; set; }
            public string city { get; set; }
            public string state { get; set; }
            public string zip { get; set; }
            public string country { get; set; }
            public string phone { get; set; }
            public string email { get; set; }
            public string birthdate { get; set; }
            public string driverlic { get; set; }
            public string ssn { get; set; }
            public string customerid { get; set; }
            public int gateid { get; set; }
            public string usepooled { get; set; }
            public string processor_token { get; set; }
            public string temporary_token { get; set; }
            public string cardtype { get; set; }
            public string corporatecard { get; set; }
            public string trackdata { get; set; }
            public string cardnumber { get; set; }
            public string expmonth { get; set; }
            public string expyear { get; set; }
            public string cvv2 { get; set; }
            public string pinblockdata { get; set; }
            public string pinblock { get; set; }
            public string ksn { get; set; }
            public string checks { get; set; }
            public string micrreader { get; set; }
            public string accttype { get; set; }
            public string checktype { get; set; }
            public string routeno { get; set; }
            public string accountno { get; set; }
            public string checkno { get; set; }
            public string fullmicr { get; set; }
            public string serialno { get; set; }
            public string statecode { get; set; }
            public string achcode { get; set; }
            public string transtype { get; set; }
            public string amount { get; set; }
            /// <summary>
            /// Sent as client_transref by Serialize.
            /// </summary>
            public string clienttransref { get; set; }
            public string po { get; set; }
            public string salestax { get; set; }
            public string salestaxtype { get; set; }
            public string authcode { get; set; }
            /// <summary>
            /// Copied into ProcessTransactionReply.cashback after the call, since the reply never
            /// reads cashback from the body.
            /// </summary>
            public string cashback { get; set; }
            public string surcharge { get; set; }
            /// <summary>
            /// Copied into ProcessTransactionReply.tip after the call, for the same reason.
            /// </summary>
            public string gratuity { get; set; }
            public string allow_partial { get; set; }
            public string allow_duplicates { get; set; }
            public string blind_credit { get; set; }
            public string extra_credit { get; set; }
            public string recurring { get; set; }
            public string installmentcount { get; set; }
            public string installmentseqno { get; set; }
            public string billpayment { get; set; }
            public string debtindicator { get; set; }
            /// <summary>
            /// Filled by Clear with the first IPv4 address of the local host when one is found. To
            /// send a different address, assign it after construction or after any later Clear.
            /// </summary>
            public string clientip { get; set; }
            public string clerkname { get; set; }
            public string cardpresent { get; set; }
            public string contactless { get; set; }
            public string deferred_authorization { get; set; }
            /// <summary>
            /// send_email, send_cc and send_sms also pass through Utility.optionalyesno in
            /// Serialize; cc_email is sent as it stands.
            /// </summary>
            public string send_email { get; set; }
            public string send_cc { get; set; }
            public string send_sms { get; set; }
            public string cc_email { get; set; }
            public string devicemake { get; set; }
            public string devicemodel { get; set; }
            public string deviceserialno { get; set; }
            public string emvkernel { get; set; }
            public string emvtags { get; set; }
            public string emvmode { get; set; }
            public string dllversion { get; set; }
            /// <summary>
            /// Holds free-form extra fields. Serialize writes each key as its own element inside
            /// the request, after all fixed fields, while ToXML packs the whole dictionary into one
            /// pipe-delimited industry_specifics element.
            /// </summary>
            public Dictionary<string, string> industry_specifics { get; set; }
            public ProcessTransactionRequest()
            {
                // The dictionary has to exist before Clear runs, because Clear empties it.
                industry_specifics = new Dictionary<string, string>();
                Clear();
            }
            public ProcessTransactionRequest(string Username, string Password)
            {
                industry_specifics = new Dictionary<string, string>();
                // Clear runs before the credentials are assigned; in the other order it would
                // blank them.
                Clear();
                username = Username;
                password = Password;
            }
            /// <summary>
            /// Resets every string to empty and every int to 0, empties industry_specifics, then
            /// looks up this machine's address for clientip. That DNS lookup runs on every Clear,
            /// including the ones inside both constructors and at the start of FromXML.
            /// </summary>
            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                priceid = 0;
                key = "";
                product = "";
                version = "";
                postype = "";
                kiosk = "";
                readerpresent = "";
                pinpadpresent = "";
                contactlessreader = "";
                chipreaderpresent = "";
                encryption_device = "";
                encryption_type = "";
                encryption_key = "";
                deviceid = "";
                firstname = "";
                lastname = "";
                address = "";
                city = "";
                state = "";
                zip = "";
                country = "";
                phone = "";
                email = "";
                birthdate = "";
                driverlic = "";
                ssn = "";
                customerid = "";
                gateid = 0;
                usepooled = "";
                processor_token = "";
                temporary_token = "";
                cardtype = "";
                corporatecard = "";
                trackdata = "";
                cardnumber = "";
                expmonth = "";
                expyear = "";
                cvv2 = "";
                pinblockdata = "";
                pinblock = "";
                ksn = "";
                checks = "";
                micrreader = "";
                accttype = "";
                checktype = "";
                routeno = "";
                accountno = "";
                checkno = "";
                fullmicr = "";
                serialno = "";
                statecode = "";
                achcode = "";
                transtype = "";
                amount = "";
                clienttransref = "";
                po = "";
                salestax = "";
                salestaxtype = "";
                authcode = "";
                cashback = "";
                surcharge = "";
                gratuity = "";
                allow_partial = "";
                allow_duplicates = "";
                blind_credit = "";
                extra_credit = "";
                recurring = "";
                installmentcount = "";
                installmentseqno = "";
                billpayment = "";
                debtindicator = "";
                clientip = "";
                clerkname = "";
                cardpresent = "";
                contactless = "";
                send_email = "";
                send_cc = "";
                send_sms = "";
                cc_email = "";
                devicemake = "";
                devicemodel = "";
                deviceserialno = "";
                emvkernel = "";
                emvtags = "";
                emvmode = "";
                dllversion = "";
                deferred_authorization = "";
                // The dictionary is emptied in place rather than replaced, so other references to
                // it see it become empty.
                industry_specifics.Clear();
                // Always true at this point because clientip was just reset above, so the lookup
                // runs on every call to Clear.
                if (clientip == "")
                {
                    // Resolves the local host name. If the resolution throws, the exception leaves
                    // Clear and whichever constructor or FromXML call invoked it.
                    var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                    if (host != null)
                    {
                        if (host.AddressList != null)
                        {
                            foreach (var ip in host.AddressList)
                            {
                                // Only IPv4 entries qualify, and the first one in AddressList
                                // order wins. If the list holds only IPv6 addresses, or is empty,
                                // clientip stays empty.
                                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                {
                                    clientip = ip.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Writes every property as a child element using the property names themselves, not
            /// the wire names Serialize uses, then wraps the result in a ProcessTransactionRequest
            /// element. FromXML reads the same names back, so the two form a round trip.
            /// </summary>
            public string ToXML()
            {
                string xmlstring =
                    Utility.xml("username", this.username, true) +
                    Utility.xml("password", this.password, true) +
                    Utility.xml("clientid", this.clientid.ToString(), true) +
                    Utility.xml("siteid", this.siteid.ToString(), true) +
                    Utility.xml("priceid", this.priceid.ToString(), true) +
                    Utility.xml("key", this.key, true) +
                    Utility.xml("product", this.product, true) +
                    Utility.xml("version", this.version, true) +
                    Utility.xml("postype", this.postype, true) +
                    Utility.xml("kiosk", this.kiosk, true) +
                    Utility.xml("readerpresent", this.readerpresent, true) +
                    Utility.xml("pinpadpresent", this.pinpadpresent, true) +
                    Utility.xml("contactlessreader", this.contactlessreader, true) +
                    Utility.xml("chipreaderpresent", this.chipreaderpresent, true) +
                    Utility.xml("encryption_device", this.encryption_device, true) +
                    Utility.xml("encryption_type", this.encryption_type, true) +
                    Utility.xml("encryption_key", this.encryption_key, true) +
                    Utility.xml("deviceid", this.deviceid, true) +
                    Utility.xml("firstname", this.firstname, true) +
                    Utility.xml("lastname", this.lastname, true) +
                    Utility.xml("address", this.address, true) +
                    Utility.xml("city", this.city, true) +
                    Utility.xml("state", this.state, true) +
                    Utility.xml("zip", this.zip, true) +
                    Utility.xml("country", this.country, true) +
                    Utility.xml("phone", this.phone, true) +
                    Utility.xml("email", this.email, true) +
                    Utility.xml("birthdate", this.birthdate, true) +
                    Utility.xml("driverlic", this.driverlic, true) +
                    Utility.xml("ssn", this.ssn, true) +
                    Utility.xml("customerid", this.customerid, true) +
                    Utility.xml("gateid", this.gateid.ToString(), true) +
                    Utility.xml("usepooled", this.usepooled, true) +
                    Utility.xml("processor_token", this.processor_token, true) +
                    Utility.xml("temporary_token", this.temporary_token, true) +
                    Utility.xml("cardtype", this.cardtype, true) +
                    Utility.xml("corporatecard", this.corporatecard, true) +
                    Utility.xml("trackdata", this.trackdata, true) +
                    Utility.xml("cardnumber", this.cardnumber, true) +
                    Utility.xml("expmonth", this.expmonth, true) +
                    Utility.xml("expyear", this.expyear, true) +
                    Utility.xml("cvv2", this.cvv2, true) +
                    Utility.xml("pinblockdata", this.pinblockdata, true) +
                    Utility.xml("pinblock", this.pinblock, true) +
                    Utility.xml("ksn", this.ksn, true) +
                    Utility.xml("checks", this.checks, true) +
                    Utility.xml("micrreader", this.micrreader, true) +
                    Utility.xml("accttype", this.accttype, true) +
                    Utility.xml("checktype", this.checktype, true) +
                    Utility.xml("routeno", this.routeno, true) +
                    Utility.xml("accountno", this.accountno, true) +
                    Utility.xml("checkno", this.checkno, true) +
                    Utility.xml("fullmicr", this.fullmicr, true) +
                    Utility.xml("serialno", this.serialno, true) +
                    Utility.xml("statecode", this.statecode, true) +
                    Utility.xml("achcode", this.achcode, true) +
                    Utility.xml("transtype", this.transtype, true) +
                    Utility.xml("amount", this.amount, true) +
                    Utility.xml("clienttransref", this.clienttransref, true) +
                    Utility.xml("po", this.po, true) +
                    Utility.xml("salestax", this.salestax, true) +
                    Utility.xml("salestaxtype", this.salestaxtype, true) +
                    Utility.xml("authcode", this.authcode, true) +
                    Utility.xml("cashback", this.cashback, true) +
                    Utility.xml("surcharge", this.surcharge, true) +
                    Utility.xml("gratuity", this.gratuity, true) +
                    Utility.xml("allow_partial", this.allow_partial, true) +
                    Utility.xml("allow_duplicates", this.allow_duplicates, true) +
                    Utility.xml("blind_credit", this.blind_credit, true) +
                    Utility.xml("extra_credit", this.extra_credit, true) +
                    Utility.xml("recurring", this.recurring, true) +
                    Utility.xml("installmentcount", this.installmentcount, true) +
                    Utility.xml("installmentseqno", this.installmentseqno, true) +
                    Utility.xml("billpayment", this.billpayment, true) +
                    Utility.xml("debtindicator", this.debtindicator, true) +
                    Utility.xml("clientip", this.clientip, true) +
                    Utility.xml("clerkname", this.clerkname, true) +
                    Utility.xml("cardpresent", this.cardpresent, true) +
                    Utility.xml("contactless", this.contactless, true) +
                    Utility.xml("send_email", this.send_email, true) +
                    Utility.xml("send_cc", this.send_cc, true) +
                    Utility.xml("send_sms", this.send_sms, true) +
                    Utility.xml("cc_email", this.cc_email, true) +
                    Utility.xml("devicemake", this.devicemake, true) +
                    Utility.xml("devicemodel", this.devicemodel, true) +
                    Utility.xml("deviceserialno", this.deviceserialno, true) +
                    Utility.xml("emvkernel", this.emvkernel, true) +
                    Utility.xml("emvtags", this.emvtags, true) +
                    Utility.xml("emvmode", this.emvmode, true) +
                    Utility.xml("dllversion", this.dllversion, true) +
                    Utility.xml("deferred_authorization", this.deferred_authorization, true) +
                    Utility.xml("industry_specifics", Utility.Dictionary2PipeDelimitedMatchedPairs(this.industry_specifics), true);
                // The wrap is applied after all children are concatenated, so the whole child
                // string becomes the body of the outer element.
                xmlstring = Utility.xml("ProcessTransactionRequest", xmlstring, true);
                return xmlstring;
            }
            /// <summary>
            /// Starts from Clear, so fields absent from the XML are reset rather than kept from
            /// earlier use. The clientip detected by Clear is then replaced by whatever is
            /// extracted for the clientip tag.
            /// </summary>
            public void FromXML(string xml)
            {
                Clear();
                username = Utility.XMLExtract(xml, "username");
                password = Utility.XMLExtract(xml, "password");
                // The int fields (clientid, siteid, priceid and gateid) are read with XMLExtractI;
                // every other field is read as a plain string.
                clientid = Utility.XMLExtractI(xml, "clientid");
                siteid = Utility.XMLExtractI(xml, "siteid");
                priceid = Utility.XMLExtractI(xml, "priceid");
                key = Utility.XMLExtract(xml, "key");
                product = Utility.XMLExtract(xml, "product");
                version = Utility.XMLExtract(xml, "version");
                postype = Utility.XMLExtract(xml, "postype");
                kiosk = Utility.XMLExtract(xml, "kiosk");
                readerpresent = Utility.XMLExtract(xml, "readerpresent");
                pinpadpresent = Utility.XMLExtract(xml, "pinpadpresent");
                contactlessreader = Utility.XMLExtract(xml, "contactlessreader");
                chipreaderpresent = Utility.XMLExtract(xml, "chipreaderpresent");
                encryption_device = Utility.XMLExtract(xml, "encryption_device");
                encryption_type = Utility.XMLExtract(xml, "encryption_type");
                encryption_key = Utility.XMLExtract(xml, "encryption_key");
                deviceid = Utility.XMLExtract(xml, "deviceid");
                firstname = Utility.XMLExtract(xml, "firstname");
                lastname = Utility.XMLExtract(xml, "lastname");
                address = Utility.XMLExtract(xml, "address");
                city = Utility.XMLExtract(xml, "city");
                state = Utility.XMLExtract(xml, "state");
                zip = Utility.XMLExtract(xml, "zip");
                country = Utility.XMLExtract(xml, "country");
                phone = Utility.XMLExtract(xml, "phone");
                email = Utility.XMLExtract(xml, "email");
                birthdate = Utility.XMLExtract(xml, "birthdate");
                driverlic = Utility.XMLExtract(xml, "driverlic");
                ssn = Utility.XMLExtract(xml, "ssn");
                customerid = Utility.XMLExtract(xml, "customerid");
                gateid = Utility.XMLExtractI(xml, "gateid");
                usepooled = Utility.XMLExtract(xml, "usepooled");
                processor_token = Utility.XMLExtract(xml, "processor_token");
                temporary_token = Utility.XMLExtract(xml, "temporary_token");
                cardtype = Utility.XMLExtract(xml, "cardtype");
                corporatecard = Utility.XMLExtract(xml, "corporatecard");
                trackdata = Utility.XMLExtract(xml, "trackdata");
                cardnumber = Utility.XMLExtract(xml, "cardnumber");
                expmonth = Utility.XMLExtract(xml, "expmonth");
                expyear = Utility.XMLExtract(xml, "expyear");
                cvv2 = Utility.XMLExtract(xml, "cvv2");
                pinblockdata = Utility.XMLExtract(xml, "pinblockdata");
                pinblock = Utility.XMLExtract(xml, "pinblock");
                ksn = Utility.XMLExtract(xml, "ksn");
                checks = Utility.XMLExtract(xml, "checks");
                micrreader = Utility.XMLExtract(xml, "micrreader");
                accttype = Utility.XMLExtract(xml, "accttype");
                checktype = Utility.XMLExtract(xml, "checktype");
                routeno = Utility.XMLExtract(xml, "routeno");
                accountno = Utility.XMLExtract(xml, "accountno");
                checkno = Utility.XMLExtract(xml, "checkno");
                fullmicr = Utility.XMLExtract(xml, "fullmicr");
                serialno = Utility.XMLExtract(xml, "serialno");
                statecode = Utility.XMLExtract(xml, "statecode");
                achcode = Utility.XMLExtract(xml, "achcode");
                transtype = Utility.XMLExtract(xml, "transtype");
                amount = Utility.XMLExtract(xml, "amount");
                clienttransref = Utility.XMLExtract(xml, "clienttransref");
                po = Utility.XMLExtract(xml, "po");
                salestax = Utility.XMLExtract(xml, "salestax");
                salestaxtype = Utility.XMLExtract(xml, "salestaxtype");
                authcode = Utility.XMLExtract(xml, "authcode");
                cashback = Utility.XMLExtract(xml, "cashback");
                surcharge = Utility.XMLExtract(xml, "surcharge");
                gratuity = Utility.XMLExtract(xml, "gratuity");
                allow_partial = Utility.XMLExtract(xml, "allow_partial");
                allow_duplicates = Utility.XMLExtract(xml, "allow_duplicates");
                blind_credit = Utility.XMLExtract(xml, "blind_credit");
                extra_credit = Utility.XMLExtract(xml, "extra_credit");
                recurring = Utility.XMLExtract(xml, "recurring");
                installmentcount = Utility.XMLExtract(xml, "installmentcount");
                installmentseqno = Utility.XMLExtract(xml, "installmentseqno");
                billpayment = Utility.XMLExtract(xml, "billpayment");
                debtindicator = Utility.XMLExtract(xml, "debtindicator");
                // This overwrites the address Clear just looked up, so a round trip through ToXML
                // and FromXML keeps the originally sent address.
                clientip = Utility.XMLExtract(xml, "clientip");
                clerkname = Utility.XMLExtract(xml, "clerkname");
                cardpresent = Utility.XMLExtract(xml, "cardpresent");
                contactless = Utility.XMLExtract(xml, "contactless");
                send_email = Utility.XMLExtract(xml, "send_email");
                send_cc = Utility.XMLExtract(xml, "send_cc");
                send_sms = Utility.XMLExtract(xml, "send_sms");
                cc_email = Utility.XMLExtract(xml, "cc_email");
                devicemake = Utility.XMLExtract(xml, "devicemake");
                devicemodel = Utility.XMLExtract(xml, "devicemodel");
                deviceserialno = Utility.XMLExtract(xml, "deviceserialno");
                emvkernel = Utility.XMLExtract(xml, "emvkernel");
                emvtags = Utility.XMLExtract(xml, "emvtags");
                emvmode = Utility.XMLExtract(xml, "emvmode");
                dllversion = Utility.XMLExtract(xml, "dllversion");
                deferred_authorization = Utility.XMLExtract(xml, "deferred_authorization");
                // The packed pairs string is unpacked into a new dictionary that replaces the one
                // Clear emptied, so references taken to the old dictionary no longer track this
                // request.
                string industryspecifics = Utility.XMLExtract(xml, "industry_specifics");
                industry_specifics = Utility.PipeDelimitedMatchedPairs2Dictionary(industryspecifics);
            }
            /// <summary>
            /// Produces the form body for ProcessTransaction: username and password as top-level
            /// parameters, plus XMLData holding a request element that is URL-encoded as a whole.
            /// Null strings are coalesced to empty before use, so a field set to null serializes
            /// like an empty one.
            /// </summary>
            public string Serialize()
            {
                // Built first so the extra tags can be appended at the end of the request element,
                // after every fixed field.
                string industrystr = "";
                foreach (string key in industry_specifics.Keys)
                {
                    string itemvalue = industry_specifics[key];
                    // A null value becomes an empty string and the key is used as the element
                    // name. Tags come out in the dictionary's enumeration order.
                    industrystr += Utility.optionalxml(key, itemvalue ?? "");
                }
                // Only username and XMLData go through required; password goes through defaulted
                // with an empty default.
                return
                    Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username ?? ""))
                    + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password ?? ""), ""))
                        + Utility.and(Utility.required("XMLData",
                            Utility.UrlEncode("<request>" +
                                Utility.optionalxml("clientid", this.clientid.ToString())
                                + Utility.optionalxml("siteid", this.siteid.ToString())
                                + Utility.optionalxml("priceid", this.priceid.ToString())
                                + Utility.optionalxml("ver", this.version ?? "")
                                + Utility.optionalxml("product", this.product ?? "")
                                + Utility.optionalxml("key", this.key ?? "")
                                + Utility.optionalxml("postype", this.postype ?? "")
                                + Utility.optionalxml("kiosk", Utility.optionalyesno(this.kiosk ?? ""))
                                + Utility.optionalxml("readerpresent", Utility.optionalyesno(this.readerpresent ?? ""))
                                + Utility.optionalxml("pinpadpresent", Utility.optionalyesno(this.pinpadpresent ?? ""))
                                + Utility.optionalxml("contactlessreader", this.contactlessreader ?? "")
                                + Utility.optionalxml("chipreaderpresent", Utility.optionalyesno(this.chipreaderpresent ?? ""))
                                + Utility.optionalxml("encryption_device", this.encryption_device ?? "")
                                + Utility.optionalxml("encryption_type", this.encryption_type ?? "")
                                + Utility.optionalxml("encryption_key", this.encryption_key ?? "")
                                + Utility.optionalxml("deviceid", this.deviceid ?? "")
                                + Utility.optionalxml("first_name", this.firstname ?? "")
                                + Utility.optionalxml("last_name", this.lastname ?? "")
                                + Utility.optionalxml("address", this.address ?? "")
                                + Utility.optionalxml("city", this.city ?? "")
                                + Utility.optionalxml("state", this.state ?? "")
                                + Utility.optionalxml("zip", this.zip ?? "")
                                + Utility.optionalxml("country", this.country ?? "")
                                + Utility.optionalxml("phone", this.phone ?? "")
                                + Utility.optionalxml("email", this.email ?? "")
                                + Utility.optionalxml("birthdate", this.birthdate ?? "")
                                + Utility.optionalxml("driverlic", this.driverlic ?? "")
                                + Utility.optionalxml("ssn", this.ssn ?? "")
                                + Utility.optionalxml("customerid", this.customerid ?? "")
                                + Utility.optionalxml("gateid", this.gateid.ToString())
                                + Utility.optionalxml("usepooled", this.usepooled ?? "")
                                + Utility.optionalxml("processor_token", this.processor_token ?? "")
                                + Utility.optionalxml("temporary_token", this.temporary_token ?? "")
                                + Utility.optionalxml("cardtype", this.cardtype ?? "")
                                + Utility.optionalxml("corporatecard", this.corporatecard ?? "")
                                + Utility.optionalxml("trackdata", this.trackdata ?? "")
                                + Utility.optionalxml("cardnumber", this.cardnumber ?? "")
                                + Utility.optionalxml("expmonth", this.expmonth ?? "")
                                + Utility.optionalxml("expyear", this.expyear ?? "")
                                + Utility.optionalxml("cvv2", this.cvv2 ?? "")
                                + Utility.optionalxml("pinblockdata", this.pinblockdata ?? "")
                                + Utility.optionalxml("pinblock", this.pinblock ?? "")
                                + Utility.optionalxml("ksn", this.ksn ?? "")
                                + Utility.optionalxml("checks", this.checks ?? "")
                                + Utility.optionalxml("micrreader", this.micrreader ?? "")
                                + Utility.optionalxml("accttype", this.accttype ?? "")
                                + Utility.optionalxml("checktype", this.checktype ?? "")
                                + Utility.optionalxml("routeno", this.routeno ?? "")
                                + Utility.optionalxml("accountno", this.accountno ?? "")
                                + Utility.optionalxml("checkno", this.checkno ?? "")
                                + Utility.optionalxml("fullmicr", this.fullmicr ?? "")
                                + Utility.optionalxml("serialno", this.serialno ?? "")
                                + Utility.optionalxml("statecode", this.statecode ?? "")
                                + Utility.optionalxml("achcode", this.achcode ?? "")
                                + Utility.optionalxml("transtype", this.transtype ?? "")
                                + Utility.optionalxml("amount", this.amount ?? "")
                                + Utility.optionalxml("client_transref", this.clienttransref ?? "")
                                + Utility.optionalxml("po", this.po ?? "")
                                + Utility.optionalxml("salestax", this.salestax ?? "")
                                + Utility.optionalxml("salestaxtype", this.salestaxtype ?? "")
                                + Utility.optionalxml("authcode", this.authcode ?? "")
                                + Utility.optionalxml("cashback", this.cashback ?? "")
                                + Utility.optionalxml("surcharge", this.surcharge ?? "")
                                + Utility.optionalxml("gratuity", this.gratuity ?? "")
                                + Utility.optionalxml("allow_partial", this.allow_partial ?? "")
                                + Utility.optionalxml("allow_duplicates", this.allow_duplicates ?? "")
                                + Utility.optionalxml("blind_credit", this.blind_credit ?? "")
                                + Utility.optionalxml("extra_credit", this.extra_credit ?? "")
                                + Utility.optionalxml("recurring", this.recurring ?? "")
                                + Utility.optionalxml("installmentcount", this.installmentcount ?? "")
                                + Utility.optionalxml("installmentseqno", this.installmentseqno ?? "")
                                + Utility.optionalxml("billpayment", this.billpayment ?? "")
                                + Utility.optionalxml("debtindicator", this.debtindicator ?? "")
                                + Utility.optionalxml("clientip", this.clientip ?? "")
                                + Utility.optionalxml("clerkname", this.clerkname ?? "")
                                + Utility.optionalxml("cardpresent", this.cardpresent ?? "")
                                + Utility.optionalxml("contactless", this.contactless ?? "")
                                + Utility.optionalxml("send_email", Utility.optionalyesno(this.send_email ?? ""))
                                + Utility.optionalxml("send_cc", Utility.optionalyesno(this.send_cc ?? ""))
                                + Utility.optionalxml("send_sms", Utility.optionalyesno(this.send_sms ?? ""))
                                + Utility.optionalxml("cc_email", this.cc_email ?? "")
                                + Utility.optionalxml("devicemake", this.devicemake ?? "")
                                + Utility.optionalxml("devicemodel", this.devicemodel ?? "")
                                + Utility.optionalxml("deviceserialno", this.deviceserialno ?? "")
                                + Utility.optionalxml("emvkernel", this.emvkernel ?? "")
                                + Utility.optionalxml("emvtags", this.emvtags ?? "")
                                + Utility.optionalxml("emvmode", this.emvmode ?? "")
                                + Utility.optionalxml("dllversion", this.dllversion ?? "")
                                + Utility.optionalxml("deferred_authorization", this.deferred_authorization ?? "")
                                + industrystr
                                + "</request>"
                            )
                        ))
                    );
            }
        }
        #endregion
        #region CloseBatchRequest
        /// <summary>
        /// A four-field request sent as plain form parameters, with no XML block.
        /// </summary>
        public class CloseBatchRequest
        {
            public string username;
            public string password;
            public int siteid;
            public string batchnumber;
            public CloseBatchRequest()
            {
                Clear();
            }
            /// <summary>
            /// Clear runs first, then all four values come from the caller.
            /// </summary>
            public CloseBatchRequest(string Username, string Password, int SiteId, string BatchNumber)
            {
                Clear();
                username = Username;
                password = Password;
                siteid = SiteId;
                batchnumber = BatchNumber;
            }
            public void Clear()
            {
                username = "";
                password = "";
                siteid = 0;
                batchnumber = "";
            }
            public string Serialize()
            {
                // siteid goes through required as the decimal text of the int, so 0 is sent as 0.
                // password and batchnumber use defaulted with an empty default.
                return
                    Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username))
                    + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), ""))
                    + Utility.and(Utility.required("siteid", Utility.UrlEncode(this.siteid.ToString())))
                    + Utility.and(Utility.defaulted("batchnumber", Utility.UrlEncode(this.batchnumber), "")));
            }
        }
        #endregion
        #region ProcessTransactionCompletionRequest
        /// <summary>
        /// Carries an int gateid together with EMV tag text for a completion posted after an
        /// earlier transaction.
        /// </summary>
        public class ProcessTransactionCompletionRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int gateid { get; set; }
            public string emvtags { get; set; }
            /// <summary>
            /// Only a parameterless constructor exists; credentials and gateid are set through the
            /// properties afterwards.
            /// </summary>
            public ProcessTransactionCompletionRequest()
            {
                Clear();
            }
            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                emvtags = "";
            }
            public string Serialize()
            {
                // gateid goes through required as the decimal text of the int; emvtags uses
                // defaulted with an empty default.
                return
                    Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username))
                    + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), ""))
                    + Utility.and(Utility.required("gateid", Utility.UrlEncode(this.gateid.ToString())))
                    + Utility.and(Utility.defaulted("emvtags", Utility.UrlEncode(this.emvtags), "")));
            }
        }
        #endregion
        #region GetSurchargeRequest
        /// <summary>
        /// Carries card data in any of three forms (cardnumber, trackdata or emvtags) plus a
        /// transaction type and amount for a surcharge lookup.
        /// </summary>
        public class GetSurchargeRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int clientid { get; set; }
            public int siteid { get; set; }
            public string cardnumber { get; set; }
            public string trackdata { get; set; }
            public string emvtags { get; set; }
            public int gateid { get; set; }
            public string encryption_type { get; set; }
            public string transtype { get; set; }
            public string amount { get; set; }
            public GetSurchargeRequest()
            {
                Clear();
            }
            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                cardnumber = "";
                trackdata = "";
                emvtags = "";
                gateid = 0;
                encryption_type = "";
                // transtype defaults to SALE and amount to 0.00, not to empty as in the other
                // request classes.
                transtype = "SALE";
                amount = "0.00";
            }
            public string Serialize()
            {
                // clientid and siteid pass 0 as their default, matching what Clear sets; every
                // string field passes an empty default, including transtype and amount.
                return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username))
                    + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), ""))
                    + Utility.and(Utility.defaulted("clientid", Utility.UrlEncode(this.clientid.ToString()), "0"))
                    + Utility.and(Utility.defaulted("siteid", Utility.UrlEncode(this.siteid.ToString()), "0"))
                    + Utility.and(Utility.defaulted("cardnumber", Utility.UrlEncode(this.cardnumber), ""))
                    + Utility.and(Utility.defaulted("trackdata", Utility.UrlEncode(this.trackdata), ""))
                    + Utility.and(Utility.defaulted("emvtags", Utility.UrlEncode(this.emvtags), ""))
                    + Utility.and(Utility.defaulted("encryption_type", Utility.UrlEncode(this.encryption_type), ""))
                    + Utility.and(Utility.defaulted("transtype", Utility.UrlEncode(this.transtype), ""))
                    + Utility.and(Utility.defaulted("amount", Utility.UrlEncode(this.amount), "")));
            }
        }
        #endregion
        #region GetBINCountRequest
        /// <summary>
        /// Same card and site fields as GetSurchargeRequest, without transtype and amount.
        /// </summary>
        public class GetBINCountRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int clientid { get; set; }
            public int siteid { get; set; }
            public string cardnumber { get; set; }
            public string trackdata { get; set; }
            public string emvtags { get; set; }
            public int gateid { get; set; }
            public string encryption_type { get; set; }
            public GetBINCountRequest()
            {
                Clear();
            }
            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                cardnumber = "";
                trackdata = "";
                emvtags = "";
                gateid = 0;
                encryption_type = "";
            }
            public string Serialize()
            {
                // The parameter list matches GetSurchargeRequest.Serialize up to encryption_type
                // and stops there.
                return
                    Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username))
                    + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), ""))
                    + Utility.and(Utility.defaulted("clientid", Utility.UrlEncode(this.clientid.ToString()), "0"))
                    + Utility.and(Utility.defaulted("siteid", Utility.UrlEncode(this.siteid.ToString()), "0"))
                    + Utility.and(Utility.defaulted("cardnumber", Utility.UrlEncode(this.cardnumber), ""))
                    + Utility.and(Utility.defaulted("trackdata", Utility.UrlEncode(this.trackdata), ""))
                    + Utility.and(Utility.defaulted("emvtags", Utility.UrlEncode(this.emvtags), ""))
                    + Utility.and(Utility.defaulted("encryption_type", Utility.UrlEncode(this.encryption_type), "")));
            }
        }
        #endregion
        #region GetHealthCardRequest
        /// <summary>
        /// Same fields as GetBINCountRequest; its Serialize differs in that it also sends gateid.
        /// </summary>
        public class GetHealthCardRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int clientid { get; set; }
            public int siteid { get; set; }
            public string cardnumber { get; set; }
            public string trackdata { get; set; }
            public string emvtags { get; set; }
            public int gateid { get; set; }
            public string encryption_type { get; set; }
            public GetHealthCardRequest()
            {
                Clear();
            }
            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                cardnumber = "";
                trackdata = "";
                emvtags = "";
                gateid = 0;
                encryption_type = "";
            }
            public string Serialize()
            {
                // gateid is placed after siteid, with 0 as its default like the other int fields.
                return
                    Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username))
                    + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), ""))
                    + Utility.and(Utility.defaulted("clientid", Utility.UrlEncode(this.clientid.ToString()), "0"))
                    + Utility.and(Utility.defaulted("siteid", Utility.UrlEncode(this.siteid.ToString()), "0"))
                    + Utility.and(Utility.defaulted("gateid", Utility.UrlEncode(this.gateid.ToString()), "0"))
                    + Utility.and(Utility.defaulted("cardnumber", Utility.UrlEncode(this.cardnumber), ""))
                    + Utility.and(Utility.defaulted("trackdata", Utility.UrlEncode(this.trackdata), ""))
                    + Utility.and(Utility.defaulted("emvtags", Utility.UrlEncode(this.emvtags), ""))
                    + Utility.and(Utility.defaulted("encryption_type", Utility.UrlEncode(this.encryption_type), "")));
            }
        }
        #endregion
        // replies
        #region ProcessTransactionReply
        public class ProcessTransactionReply
        {
            /// <summary>
            /// response, responsecode, description and responseurl hold the HTTP-level status
            /// copied by ProcessTransaction on both of its branches.
            /// </summary>
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string authcode;
            /// <summary>
            /// Taken as it appears in the body, or set to E by ProcessTransaction when the post
            /// reported ERROR and the body had no gateid.
            /// </summary>
            public string approved;
            public string cvv2reply;
            public string avsreply;
            /// <summary>
            /// A string here, unlike the int gateid the request classes use.
            /// </summary>
            public string gateid;
            public string bankid;
            public string corporatecardindicator;
            public string invoiceno;
            public string firstname;
            public string lastname;
            public string cardtype;
            public string last4;
            public string expmonth;
            public string expyear;
            public string processor_token;
            public string approvedhsaamt;
            public string approvedamt;
            /// <summary>
            /// Comes from the bal tag, or from the balance tag when bal is blank.
            /// </summary>
            public string bal;
            /// <summary>
            /// Copied from the request's gratuity, not from the body.
            /// </summary>
            public string tip;
            public string cashback;
            public string returncheckservicecharge;
            /// <summary>
            /// senddata and recvdata are filled only when debug is on; otherwise they stay empty
            /// from Clear.
            /// </summary>
            public string senddata;
            public string recvdata;
            public string emvreplytags;
            /// <summary>
            /// postfailed and postexception are copied from the HTTP result on both branches of
            /// ProcessTransaction.
            /// </summary>
            public bool postfailed;
            public string postexception = "";
            /// <summary>
            /// Keyed by upper-case tag name. It holds only the non-blank values that
            /// AddAdditionalField found inside the ECCresponse block.
            /// </summary>
            public Dictionary<string, string> additionalfields;
            public ProcessTransactionReply()
            {
                // Created before Clear because Clear calls additionalfields.Clear and would
                // otherwise hit a null reference.
                additionalfields = new Dictionary<string, string>();
                Clear();
            }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                authcode = "";
                approved = "";
                cvv2reply = "";
                avsreply = "";
                gateid = "";
                bankid = "";
                corporatecardindicator = "";
                invoiceno = "";
                firstname = "";
                lastname = "";
                cardtype = "";
                last4 = "";
                expmonth = "";
                expyear = "";
                processor_token = "";
                approvedhsaamt = "";
                approvedamt = "";
                bal = "";
                tip = "";
                cashback = "";
                returncheckservicecharge = "";
                senddata = "";
                recvdata = "";
                emvreplytags = "";
                postfailed = false;
                postexception = "";
                // Emptied in place, so a caller holding a reference to the dictionary sees it
                // become empty.
                additionalfields.Clear();
            }
            /// <summary>
            /// Extracts tag from source. A blank value is ignored, so an entry that already exists
            /// is left untouched; a non-blank value adds or overwrites the entry under
            /// tag.ToUpper(). Example: tag message1 with value X stores MESSAGE1 = X, and a second
            /// call with a new value replaces it.
            /// </summary>
            public void AddAdditionalField(string source, string tag)
            {
                string value = Utility.XMLExtract(source, tag);
                if (!String.IsNullOrWhiteSpace(value))
                {
                    if (!additionalfields.ContainsKey(tag.ToUpper())) additionalfields.Add(tag.ToUpper(), value);
                    else additionalfields[tag.ToUpper()] = value;
                }
            }
            /// <summary>
            /// Matches in any letter case by upper-casing the lookup tag, the same way the stored
            /// keys were made. A missing key returns an empty string instead of throwing.
            /// </summary>
            public string GetAdditionalField(string tag)
            {
                if (additionalfields.ContainsKey(tag.ToUpper())) return additionalfields[tag.ToUpper()];
                return "";
            }
        }
        #endregion
        #region CloseBatchReply
        /// <summary>
        /// Returned by CloseBatch. Its constructor calls Clear, so every string starts empty.
        /// </summary>
        public class CloseBatchReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            /// <summary>
            /// Filled only on the SUCCESS path of CloseBatch.
            /// </summary>
            public string datablock;
            public string senddata;
            public string recvdata;
            public CloseBatchReply()
            {
                Clear();
            }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                datablock = "";
                senddata = "";
                recvdata = "";
            }
        }
        #endregion
        #region ProcessTransactionCompletionReply
        /// <summary>
        /// Has no constructor, so its strings start null until ProcessTransactionCompletion assigns
        /// them or Clear is called.
        /// </summary>
        public class ProcessTransactionCompletionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
            }
        }
        #endregion
        #region GetSurchargeReply
        /// <summary>
        /// Also has no constructor. Its amount and surcharge hold the body's text as returned by
        /// GetSurcharge.
        /// </summary>
        public class GetSurchargeReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public string amount;
            public string surcharge;
            public string surcharge_message;
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
                amount = "";
                surcharge = "";
                surcharge_message = "";
            }
        }
        #endregion
        #region GetBINCountReply
        /// <summary>
        /// Its counts are ints filled by GetBINCount with 0 as the parsing fallback. Without a
        /// constructor, its strings start null until assigned.
        /// </summary>
        public class GetBINCountReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public string message;
            public int NRecords;
            public int DebitCount;
            public int CheckCount;
            public int CreditCount;
            public int PrepaidCount;
            public int BusinessCount;
            public int InternationalCount;
            public int GiftCount;
            public int EBTCount;
            public int HealthCount;
            public int WICCount;
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
                message = "";
                NRecords = 0;
                DebitCount = 0;
                CheckCount = 0;
                CreditCount = 0;
                PrepaidCount = 0;
                BusinessCount = 0;
                InternationalCount = 0;
                GiftCount = 0;
                EBTCount = 0;
                HealthCount = 0;
                WICCount = 0;
            }
        }
        #endregion
        #region GetHealthCardReply
        /// <summary>
        /// HealthCard is the only bool among the reply fields; GetHealthCard fills it through
        /// safe_str_to_bool with false as the fallback.
        /// </summary>
        public class GetHealthCardReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public string message;
            public int NRecords;
            public bool HealthCard;
            /// <summary>
            /// Resets every string to empty, NRecords to 0 and HealthCard to false; nothing in this
            /// class calls it automatically.
            /// </summary>
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
                message = "";
                NRecords = 0;
                HealthCard = false;
            }
        }
        #endregion
    }
}
