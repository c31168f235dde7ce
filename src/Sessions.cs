/*
 * Wraps a gateway's hosted-payment-page session endpoints. Each posting call turns its request
 * into a URL-encoded form body, posts it with a timeout through Utility.HttpPost, and copies tags
 * from the reply text into a matching reply object. Endpoint bases, proxy choice and the debug
 * flag are read from the shared Parent through the accessors. Every posting call first checks the
 * transport-level response, and on anything but SUCCESS returns only the transport's own status
 * fields. Search and field lookups hand a raw XML block to a reply property whose setter splits it
 * into records, while ShowSessionURL and MultiSession only build URLs and post nothing.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace TaldeTo
{
    /// <summary>
    /// Client for the hosted-payment-page session calls. Every call posts through Utility.HttpPost
    /// and reads the reply by tag name with Utility.XMLExtract, not with an XML parser. All
    /// endpoints, proxy and debug settings live on Parent and are shared with anything else using
    /// the same TaldeTo.
    /// </summary>
    public class Sessions
    {
  		/// <summary>
  		/// Can be null until first use. Every accessor below creates a default TaldeTo on demand,
  		/// so settings written before Parent is assigned go to that instance, and assigning Parent
  		/// afterwards replaces them.
  		/// </summary>
  		public TaldeTo Parent;
		/// <summary>
		/// transURL is read only by SearchSessions; every other call and both URL builders start
		/// from statsURL, so the two bases can point at different hosts.
		/// </summary>
		public string transURL { get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.transURL; } set { if (Parent == null) { Parent = new TaldeTo(); } Parent.transURL = value; } }
		public string statsURL { get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.statsURL; } set { if (Parent == null) { Parent = new TaldeTo(); } Parent.statsURL = value; } }
		/// <summary>
		/// Proxy and UsePreconfigProxy are passed unchanged to every HttpPost call in this class;
		/// how the two combine is decided inside Utility.HttpPost.
		/// </summary>
		public IWebProxy Proxy { get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.Proxy; } set { if (Parent == null) { Parent = new TaldeTo(); } Parent.Proxy = value; } }
		public bool UsePreconfigProxy { get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.UsePreconfigProxy; } set { if (Parent == null) { Parent = new TaldeTo(); } Parent.UsePreconfigProxy = value; } }
		/// <summary>
		/// When debug is true, each posting call copies the raw request and reply text into its
		/// reply's senddata and recvdata, including when the transport fails; when false, those
		/// fields stay empty.
		/// </summary>
		public bool debug { get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.debug; } set { if (Parent == null) { Parent = new TaldeTo(); } Parent.debug = value; } }
        public Sessions() { }
		/// <summary>
		/// Setting debug goes through the accessor, so this creates a default TaldeTo and stores
		/// the flag there.
		/// </summary>
		public Sessions(bool Debug) { debug = Debug; }
		/// <summary>
		/// Both URLs are written to a freshly created default TaldeTo via the accessors.
		/// </summary>
		public Sessions(string transurl, string statsurl) { transURL = transurl; statsURL = statsurl; }
		public Sessions(string transurl, string statsurl, bool Debug) { transURL = transurl; statsURL = statsurl; debug = Debug; }
		/// <summary>
		/// Uses the given instance as is; passing null leaves Parent null until an accessor creates
		/// a default one.
		/// </summary>
		public Sessions(TaldeTo parent) { Parent = parent; }








        /// <summary>
        /// Fields for CreateSession. Every field is posted, empty strings included, and the three
        /// ids are sent as their decimal text, so an unset id goes out as 0.
        /// </summary>
        public class CreateSessionRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public int priceid;
            public string formname;
            public string transtype;
            public string amount;
            /// <summary>
            /// Each pair is appended as an extra form field, key and value URL-encoded.
            /// </summary>
            public Dictionary<string, string> userfields;
            /// <summary>
            /// Starting every string empty and userfields as an empty dictionary means
            /// CreateSession never encodes a null or enumerates a null dictionary unless a caller
            /// assigns one.
            /// </summary>
            public CreateSessionRequest()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                priceid = 0;
                formname = "";
                transtype = "";
                amount = "";
                userfields = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// wait and waitforcompleted are posted as given, even when empty; userfields pairs follow
        /// the fixed fields in the dictionary's enumeration order.
        /// </summary>
        public class CheckSessionRequest
        {
            public string username;
            public string password;
            public string wait;
            public string waitforcompleted;
            public string sessionid;
            public Dictionary<string, string> userfields;
            public CheckSessionRequest()
            {
                username = "";
                password = "";
                wait = "";
                waitforcompleted = "";
                sessionid = "";
                userfields = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// send_email and send_sms are the only fields SendSession leaves out of the post when
        /// empty; every other field is sent even when blank.
        /// </summary>
        public class SendSessionRequest
        {
            public string username;
            public string password;
            public string sessionid;
            public string message;
            public string phone;
            public string email;
            public string email_from;
            public string send_email;
            public string send_sms;
            public string send_html;
            public SendSessionRequest()
            {
                username = "";
                password = "";
                sessionid = "";
                message = "";
                phone = "";
                email = "";
                email_from = "";
                send_email = "";
                send_sms = "";
                send_html = "";
            }
        }
        /// <summary>
        /// clientid is text here, unlike the int in CreateSessionRequest, and is posted as typed,
        /// empty included.
        /// </summary>
        public class CancelSessionRequest
        {
            public string username;
            public string password;
            public string clientid;
            public string sessionid;
            public CancelSessionRequest()
            {
                username = "";
                password = "";
                clientid = "";
                sessionid = "";
            }
        }
        /// <summary>
        /// This is the only request that serializes itself; SearchSessions posts whatever Serialize
        /// returns.
        /// </summary>
        public class SearchSessionsRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public string startdate;
            public string enddate;
            public string sessionid;
            public string amount;
            public string approvedamt;
            public string transtype;
            public string cardpart;
            public string approved;
            public int gateid;
            public string completed;
            public string cancelled;
            public string reverseorder;
            /// <summary>
            /// The constructor delegates to Clear, so a new request and a reused one start from the
            /// same defaults.
            /// </summary>
            public SearchSessionsRequest() { Clear(); }
            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                // The invariant culture keeps the slashes whatever the machine's culture.
                startdate = DateTime.Today.ToString("MM/dd/yy", System.Globalization.CultureInfo.InvariantCulture);
                // Uses the same format as startdate: a two-digit month, day and year separated by
                // slashes, so a fresh request covers just today.
                enddate = DateTime.Today.ToString("MM/dd/yy", System.Globalization.CultureInfo.InvariantCulture);
                sessionid = "";
                amount = "";
                approvedamt = "";
                transtype = "";
                cardpart = "";
                approved = "";
                gateid = 0;
                completed = "";
                cancelled = "";
                reverseorder = "";
            }
            /// <summary>
            /// Builds a form body in which username, password, startdate and enddate are top-level
            /// fields. The searchxml field carries a search element holding the remaining criteria,
            /// and the whole XML is URL-encoded as one value. The int criteria go into Utility.xml
            /// as their decimal text, so an unset clientid, siteid or gateid is handed over as 0.
            /// </summary>
            public string Serialize()
            {
                return Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username))
                    + Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
                    + Utility.and(Utility.required("startdate", Utility.UrlEncode(startdate)))
                    + Utility.and(Utility.required("enddate", Utility.UrlEncode(enddate)))
                    + Utility.and(Utility.required("searchxml", Utility.UrlEncode(
                        Utility.xml("search",
                            Utility.xml("clientid", clientid.ToString(), true)
                            + Utility.xml("siteid", siteid.ToString(), true)
                            + Utility.xml("sessionid", sessionid, true)
                            + Utility.xml("amount", amount, true)
                            + Utility.xml("approvedamt", approvedamt, true)
                            + Utility.xml("transtype", transtype, true)
                            + Utility.xml("cardpart", cardpart, true)
                            + Utility.xml("approved", approved, true)
                            + Utility.xml("gateid", gateid.ToString(), true)
                            + Utility.xml("completed", completed, true)
                            + Utility.xml("cancelled", cancelled, true)
                            + Utility.xml("reverseorder", reverseorder, true)
                        , false))))
                    );
            }
        }
        public class GetSessionFieldsRequest
        {
            public string username;
            public string password;
            public string sessionid;
            public GetSessionFieldsRequest()
            {
                username = "";
                password = "";
                sessionid = "";
            }
        }
        /// <summary>
        /// Carries no credentials; SpawnSession posts only these two fields.
        /// </summary>
        public class SpawnSessionRequest
        {
            public string sessionid;
            public string amount;
            public SpawnSessionRequest()
            {
                sessionid = "";
                amount = "";
            }
        }
        /// <summary>
        /// Used only to build a URL; MultiSession posts nothing.
        /// </summary>
        public class MultiSessionRequest
        {
            public string sessionid;
            public string amount;
            public MultiSessionRequest()
            {
                sessionid = "";
                amount = "";
            }
        }
        /// <summary>
        /// Holds the same fields CancelSession sends, except clientid.
        /// </summary>
        public class DestroySessionRequest
        {
            public string username;
            public string password;
            public string sessionid;
            public DestroySessionRequest()
            {
                username = "";
                password = "";
                sessionid = "";
            }
        }



        /// <summary>
        /// response, responsecode, description and responseurl hold either the transport result
        /// from HttpPost or the matching tags of the gateway reply, depending on whether the post
        /// came back SUCCESS; sessionid is filled only in the second case.
        /// </summary>
        public class CreateSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string sessionid;
            public string senddata;
            public string recvdata;
            public CreateSessionReply() { Clear(); }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                sessionid = "";
                senddata = "";
                recvdata = "";
            }
        }
        /// <summary>
        /// The named fields mirror tags inside the reply's datablock; userfields receives whatever
        /// XMLExtractAll puts there from the same block.
        /// </summary>
        public class CheckSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string sessionid;
            public string completed;
            public string approved;
            public string declinecount;
            public string gateid;
            public string transtype;
            public string authcode;
            public string avsreply;
            public string cvv2reply;
            public string declinestr;
            public string cardtype;
            public string cardname;
            public string first6;
            public string last4;
            public string keyed;
            public string expmonth;
            public string expyear;
            public string approvedamt;
            public string tip;
            public string bal;
            public string invoiceno;
            public string corporatecardindicator;
            public string processor_token;
            public string surcharge;
            public Dictionary<string, string> userfields;
            public string senddata;
            public string recvdata;
            /// <summary>
            /// The dictionary must exist before Clear runs, because Clear empties it rather than
            /// replacing it; swapping these two lines would throw a NullReferenceException.
            /// </summary>
            public CheckSessionReply()
            {
                userfields = new Dictionary<string, string>();
                Clear();
            }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                sessionid = "";
                completed = "";
                approved = "";
                declinecount = "";
                gateid = "";
                transtype = "";
                authcode = "";
                avsreply = "";
                cvv2reply = "";
                declinestr = "";
                cardtype = "";
                cardname = "";
                first6 = "";
                last4 = "";
                keyed = "";
                expmonth = "";
                expyear = "";
                approvedamt = "";
                tip = "";
                bal = "";
                invoiceno = "";
                corporatecardindicator = "";
                processor_token = "";
                surcharge = "";
                // Empties the existing dictionary instead of allocating a new one, so a reference
                // taken earlier sees it emptied too.
                userfields.Clear();
                senddata = "";
                recvdata = "";
            }
        }
        /// <summary>
        /// Holds the status and info read from one of the reply's email_result or sms_result
        /// blocks.
        /// </summary>
        public class SendSessionResult
        {
            public string status;
            public string info;
            public SendSessionResult() { Clear(); }
            public void Clear()
            {
                status = "";
                info = "";
            }
        }
        public class SendSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public SendSessionResult email_result;
            public SendSessionResult sms_result;
            public string senddata;
            public string recvdata;
            public SendSessionReply() { Clear(); }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                // Both result objects are null right after construction, so these guards are what
                // let the constructor call Clear. SendSession creates them only after a successful
                // post, so they stay null on transport failure.
                if (email_result != null) { email_result.Clear(); }
                if (sms_result != null) { sms_result.Clear(); }
                senddata = "";
                recvdata = "";
            }
        }
        /// <summary>
        /// One record parsed from a search reply. clientid, siteid, priceid and gateid are read
        /// with XMLExtractI; the rest are read as text.
        /// </summary>
        public class Session
        {
            public string sessionid;
            public string date;
            public string formid;
            public string formname;
            public int clientid;
            public int siteid;
            public string sitename;
            public int priceid;
            public string transtype;
            public string first6;
            public string last4;
            public string approved;
            public string amount;
            public string approvedamt;
            public string reason;
            public int gateid;
            public string authcode;
            public string avsreply;
            public string cvv2reply;
            public string cancelled;
            public string completed;
            public string processortoken;
            public string decline_count;
            public string template_flag;
            public Session()
            {
                sessionid = "";
                date = "";
                formid = "";
                formname = "";
                clientid = 0;
                siteid = 0;
                sitename = "";
                priceid = 0;
                transtype = "";
                first6 = "";
                last4 = "";
                approved = "";
                amount = "";
                approvedamt = "";
                reason = "";
                gateid = 0;
                authcode = "";
                avsreply = "";
                cvv2reply = "";
                cancelled = "";
                completed = "";
                processortoken = "";
                decline_count = "";
                template_flag = "";
            }
        }
        /// <summary>
        /// _Sessions is public, but writing it directly leaves the sessions list untouched; only
        /// the Sessions setter rebuilds the list.
        /// </summary>
        public class SearchSessionsReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string _Sessions;
            public List<Session> sessions;
            public string senddata;
            public string recvdata;
            public SearchSessionsReply() { Clear(); }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                _Sessions = "";
                // Assigns a new list rather than clearing the old one, so a list handed out
                // earlier keeps its contents.
                sessions = new List<Session>();
                senddata = "";
                recvdata = "";
            }
            public string Sessions
            {
                get { return _Sessions; }
                set
                {
                    _Sessions = value;
                    // Each assignment discards the previous records, so the list reflects only the
                    // latest text.
                    sessions = new List<Session>();
                    // Any exception ends parsing quietly; sessions already added stay in the list
                    // and the rest are dropped.
                    try
                    {
                        // Searching happens in an upper-cased copy so the closing tag matches in
                        // any case, while record text is cut from the original copy to keep its
                        // case. Both copies are shortened by the same length on each pass so their
                        // indexes stay aligned.
                        var _SessionsUpper = (_Sessions ?? "").ToUpper();
                        var _SessionsOriginal = _Sessions ?? "";
                        while (_SessionsUpper.Contains("</SESSION>"))
                        {
                            // Takes everything up to and including the first closing tag by adding
                            // its 10 characters to its index; a closing tag starting at index 40
                            // yields a 50-character record. Text after the last closing tag never
                            // becomes a record.
                            var sessionstring = _SessionsOriginal.Substring(0, _SessionsUpper.IndexOf("</SESSION>") + 10);
                            _SessionsUpper = _SessionsUpper.Remove(0, sessionstring.Length);
                            _SessionsOriginal = _SessionsOriginal.Remove(0, sessionstring.Length);
                            var session = new Session();
                            // Each lookup searches only this record's text, so a tag from the next
                            // session cannot end up in this one.
                            session.sessionid = Utility.XMLExtract(sessionstring, "sessionid");
                            session.date = Utility.XMLExtract(sessionstring, "date");
                            session.formid = Utility.XMLExtract(sessionstring, "formid");
                            session.formname = Utility.XMLExtract(sessionstring, "formname");
                            // XMLExtractI supplies the four int fields; converting the tag text,
                            // and handling empty or non-numeric text, happen inside Utility.
                            session.clientid = Utility.XMLExtractI(sessionstring, "clientid");
                            session.siteid = Utility.XMLExtractI(sessionstring, "siteid");
                            session.sitename = Utility.XMLExtract(sessionstring, "sitename");
                            session.priceid = Utility.XMLExtractI(sessionstring, "priceid");
                            session.transtype = Utility.XMLExtract(sessionstring, "transtype");
                            session.first6 = Utility.XMLExtract(sessionstring, "first6");
                            session.last4 = Utility.XMLExtract(sessionstring, "last4");
                            session.approved = Utility.XMLExtract(sessionstring, "approved");
                            session.amount = Utility.XMLExtract(sessionstring, "amount");
                            session.approvedamt = Utility.XMLExtract(sessionstring, "approvedamt");
                            session.reason = Utility.XMLExtract(sessionstring, "reason");
                            session.gateid = Utility.XMLExtractI(sessionstring, "gateid");
                            session.authcode = Utility.XMLExtract(sessionstring, "authcode");
                            session.avsreply = Utility.XMLExtract(sessionstring, "avsreply");
                            session.cvv2reply = Utility.XMLExtract(sessionstring, "cvv2reply");
                            session.cancelled = Utility.XMLExtract(sessionstring, "cancelled");
                            session.completed = Utility.XMLExtract(sessionstring, "completed");
                            session.processortoken = Utility.XMLExtract(sessionstring, "processortoken");
                            session.decline_count = Utility.XMLExtract(sessionstring, "decline_count");
                            session.template_flag = Utility.XMLExtract(sessionstring, "template_flag");
                            sessions.Add(session);
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// datablock holds the raw inner text of that tag and is not parsed further here.
        /// </summary>
        public class CancelSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;
            public string senddata;
            public string recvdata;
            public CancelSessionReply() { Clear(); }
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
        /// <summary>
        /// Same shape as CancelSessionReply, filled by DestroySession.
        /// </summary>
        public class DestroySessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;
            public string senddata;
            public string recvdata;
            public DestroySessionReply() { Clear(); }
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
        /// <summary>
        /// As with SearchSessionsReply, only the Fields setter fills fields; writing _Fields
        /// directly does not.
        /// </summary>
        public class GetSessionFieldsReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string _Fields;
            public Dictionary<string, string> fields;
            public string senddata;
            public string recvdata;
            public GetSessionFieldsReply() { Clear(); }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                _Fields = "";
                fields = new Dictionary<string, string>();
                senddata = "";
                recvdata = "";
            }
            public string Fields
            {
                get { return _Fields; }
                set
                {
                    _Fields = value;
                    fields = new Dictionary<string, string>();
                    try
                    {
                        // Uses the same upper-case search and original-case cut as the Sessions
                        // setter, here on the 8-character closing field tag; a closing tag at
                        // index 20 gives a 28-character field block.
                        var _FieldsUpper = (_Fields ?? "").ToUpper();
                        var _FieldsOriginal = _Fields ?? "";
                        while (_FieldsUpper.Contains("</FIELD>"))
                        {
                            var fieldstring = _FieldsOriginal.Substring(0, _FieldsUpper.IndexOf("</FIELD>") + 8);
                            _FieldsUpper = _FieldsUpper.Remove(0, fieldstring.Length);
                            _FieldsOriginal = _FieldsOriginal.Remove(0, fieldstring.Length);
                            // Name and value are looked up only inside this field block, so each
                            // pair comes from a single field element.
                            var fieldname = Utility.XMLExtract(fieldstring, "fieldname");
                            var fieldvalue = Utility.XMLExtract(fieldstring, "fieldvalue");
                            // Dictionary.Add throws on a repeated field name, and the catch below
                            // then stops parsing, so fields after the first duplicate are lost
                            // while earlier ones remain.
                            fields.Add(fieldname, fieldvalue);
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// sessionid is read from the top level of the reply, as in CreateSessionReply.
        /// </summary>
        public class SpawnSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string sessionid;
            public string senddata;
            public string recvdata;
            public SpawnSessionReply() { Clear(); }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                sessionid = "";
                senddata = "";
                recvdata = "";
            }
        }






        /// <summary>
        /// Posts credentials, clientid and sessionid to the cancel endpoint under statsURL and
        /// fills the reply from the returned tags. Every posting method below follows the same
        /// sequence: build a URL-encoded body, replace a zero timeout with 60, post, optionally
        /// copy the raw text, then branch on the transport result.
        /// </summary>
        public CancelSessionReply CancelSession(CancelSessionRequest request, int timeout = 60)
        {
            var reply = new CancelSessionReply();
            string url = statsURL + "/soft/cancelsession.asp";
            string content = "";
            // The body is plain name=value pairs joined by &, each value URL-encoded, in the order
            // written here.
            content += "username=" + Utility.UrlEncode(request.username);
            content += "&clientid=" + Utility.UrlEncode(request.clientid);
            content += "&password=" + Utility.UrlEncode(request.password);
            content += "&sessionid=" + Utility.UrlEncode(request.sessionid);
            // Zero means use the default, so callers cannot hand HttpPost a zero timeout here;
            // negative values pass through unchanged.
            if (timeout == 0) { timeout = 60; }
            var httpreply = Utility.HttpPost(url, content, timeout, Proxy, UsePreconfigProxy);
            // This runs before the success check, so failed posts keep their raw text as well.
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            // Trim and ToUpper make the check tolerant of spacing and case. On any other result,
            // the transport's own fields are the whole answer and datablock keeps its empty
            // default.
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            // From here on, the four status fields are overwritten with the gateway's tags, so
            // response reports the gateway's verdict rather than the transport's.
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            reply.datablock = Utility.XMLExtract(xmlresponse, "datablock");
            return reply;
        }
        /// <summary>
        /// Follows the same sequence as CancelSession, without clientid.
        /// </summary>
        public DestroySessionReply DestroySession(DestroySessionRequest request, int timeout = 60)
        {
            var reply = new DestroySessionReply();
            string url = statsURL + "/soft/destroysession.asp";
            string content = "";
            content += "username=" + Utility.UrlEncode(request.username);
            content += "&password=" + Utility.UrlEncode(request.password);
            content += "&sessionid=" + Utility.UrlEncode(request.sessionid);
            if (timeout == 0) { timeout = 60; }
            var httpreply = Utility.HttpPost(url, content, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            reply.datablock = Utility.XMLExtract(xmlresponse, "datablock");
            return reply;
        }
        /// <summary>
        /// Posts the new session's form settings plus any caller-defined fields, then reads
        /// sessionid from the top level of the reply.
        /// </summary>
        public CreateSessionReply CreateSession(CreateSessionRequest request, int timeout = 60)
        {
            var reply = new CreateSessionReply();
            string url = statsURL + "/soft/createsession.asp";
            string content = "";
            content += "username=" + Utility.UrlEncode(request.username);
            content += "&password=" + Utility.UrlEncode(request.password);
            // The int ids are converted with ToString before encoding, so 0 is sent as the text 0
            // rather than omitted.
            content += "&clientid=" + Utility.UrlEncode(request.clientid.ToString());
            content += "&siteid=" + Utility.UrlEncode(request.siteid.ToString());
            content += "&priceid=" + Utility.UrlEncode(request.priceid.ToString());
            content += "&formname=" + Utility.UrlEncode(request.formname);
            content += "&transtype=" + Utility.UrlEncode(request.transtype);
            content += "&amount=" + Utility.UrlEncode(request.amount);
            // Same rule as CreateSessionRequest.userfields.
            foreach (KeyValuePair<string, string> kvp in request.userfields) { content += "&" + Utility.UrlEncode(kvp.Key) + "=" + Utility.UrlEncode(kvp.Value); }
            if (timeout == 0) { timeout = 60; }
            var httpreply = Utility.HttpPost(url, content, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            reply.sessionid = Utility.XMLExtract(xmlresponse, "sessionid");
            return reply;
        }
        /// <summary>
        /// Builds a GET URL and posts nothing. SessionId is appended as is, with no URL-encoding,
        /// so any reserved characters in it reach the query string unchanged; with the id abc, the
        /// result is statsURL followed by /soft/showsession.asp?sessionid=abc.
        /// </summary>
        public string ShowSessionURL(string SessionId)
        {
            return statsURL + "/soft/showsession.asp?sessionid=" + SessionId;
        }
        /// <summary>
        /// Follows the same post-and-branch sequence, with two differences. A timeout of 0 is
        /// passed to HttpPost unchanged, and the card and result fields are read from inside the
        /// datablock tag only when the gateway's own response tag says SUCCESS.
        /// </summary>
        public CheckSessionReply CheckSession(CheckSessionRequest request, int timeout = 60)
        {
            var reply = new CheckSessionReply();
            string url = statsURL + "/soft/checksession.asp";
            string content = "";
            content += "username=" + Utility.UrlEncode(request.username);
            content += "&password=" + Utility.UrlEncode(request.password);
            content += "&wait=" + Utility.UrlEncode(request.wait);
            content += "&waitforcompleted=" + Utility.UrlEncode(request.waitforcompleted);
            content += "&sessionid=" + Utility.UrlEncode(request.sessionid);
            foreach (KeyValuePair<string, string> kvp in request.userfields) { content += "&" + Utility.UrlEncode(kvp.Key) + "=" + Utility.UrlEncode(kvp.Value); }
            var httpreply = Utility.HttpPost(url, content, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            // Case is ignored here but whitespace is not. When this test fails, only the four
            // status fields are set and userfields stays empty.
            if (reply.response.ToUpper() == "SUCCESS")
            {
                // Field tags are looked up within the extracted datablock rather than the whole
                // reply, so a same-named tag outside the block is not picked up.
                var xmldata = Utility.XMLExtract(xmlresponse, "datablock");
                reply.sessionid = Utility.XMLExtract(xmldata, "sessionid");
                reply.completed = Utility.XMLExtract(xmldata, "completed");
                reply.approved = Utility.XMLExtract(xmldata, "approved");
                reply.declinecount = Utility.XMLExtract(xmldata, "declinecount");
                reply.gateid = Utility.XMLExtract(xmldata, "gateid");
                reply.transtype = Utility.XMLExtract(xmldata, "transtype");
                reply.authcode = Utility.XMLExtract(xmldata, "authcode");
                reply.avsreply = Utility.XMLExtract(xmldata, "avsreply");
                reply.cvv2reply = Utility.XMLExtract(xmldata, "cvv2reply");
                reply.declinestr = Utility.XMLExtract(xmldata, "declinestr");
                reply.cardtype = Utility.XMLExtract(xmldata, "cardtype");
                reply.cardname = Utility.XMLExtract(xmldata, "cardname");
                reply.first6 = Utility.XMLExtract(xmldata, "first6");
                reply.last4 = Utility.XMLExtract(xmldata, "last4");
                reply.keyed = Utility.XMLExtract(xmldata, "keyed");
                reply.expmonth = Utility.XMLExtract(xmldata, "expmonth");
                reply.expyear = Utility.XMLExtract(xmldata, "expyear");
                reply.invoiceno = Utility.XMLExtract(xmldata, "invoiceno");
                reply.approvedamt = Utility.XMLExtract(xmldata, "approvedamt");
                reply.tip = Utility.XMLExtract(xmldata, "tip");
                reply.bal = Utility.XMLExtract(xmldata, "bal");
                reply.corporatecardindicator = Utility.XMLExtract(xmldata, "corporatecardindicator");
                reply.processor_token = Utility.XMLExtract(xmldata, "processor_token");
                reply.surcharge = Utility.XMLExtract(xmldata, "surcharge");

                // The list holds, upper-cased, the same 24 tag names read into named fields above.
                // It goes with the datablock to XMLExtractAll, the only call here that fills
                // reply.userfields.
                var xmlKeys = new List<string>();
                xmlKeys.Add("sessionid".ToUpper());
                xmlKeys.Add("completed".ToUpper());
                xmlKeys.Add("approved".ToUpper());
                xmlKeys.Add("declinecount".ToUpper());
                xmlKeys.Add("gateid".ToUpper());
                xmlKeys.Add("transtype".ToUpper());
                xmlKeys.Add("authcode".ToUpper());
                xmlKeys.Add("avsreply".ToUpper());
                xmlKeys.Add("cvv2reply".ToUpper());
                xmlKeys.Add("declinestr".ToUpper());
                xmlKeys.Add("cardtype".ToUpper());
                xmlKeys.Add("cardname".ToUpper());
                xmlKeys.Add("first6".ToUpper());
                xmlKeys.Add("last4".ToUpper());
                xmlKeys.Add("keyed".ToUpper());
                xmlKeys.Add("expmonth".ToUpper());
                xmlKeys.Add("expyear".ToUpper());
                xmlKeys.Add("invoiceno".ToUpper());
                xmlKeys.Add("corporatecardindicator".ToUpper());
                xmlKeys.Add("processor_token".ToUpper());
                xmlKeys.Add("approvedamt".ToUpper());
                xmlKeys.Add("tip".ToUpper());
                xmlKeys.Add("bal".ToUpper());
                xmlKeys.Add("surcharge".ToUpper());
                Utility.XMLExtractAll(xmldata, reply.userfields, xmlKeys);
            }
            return reply;
        }
        /// <summary>
        /// Posts a message and its recipients for a session, then reads the email and SMS outcomes
        /// from their own reply blocks.
        /// </summary>
        public SendSessionReply SendSession(SendSessionRequest request, int timeout = 60)
        {
            var reply = new SendSessionReply();
            string url = statsURL + "/soft/sendsession.asp";
            string content = "";
            content += "username=" + Utility.UrlEncode(request.username);
            content += "&password=" + Utility.UrlEncode(request.password);
            content += "&sessionid=" + Utility.UrlEncode(request.sessionid);
            content += "&message=" + Utility.UrlEncode(request.message);
            content += "&phone=" + Utility.UrlEncode(request.phone);
            content += "&email=" + Utility.UrlEncode(request.email);
            content += "&email_from=" + Utility.UrlEncode(request.email_from);
            if (!String.IsNullOrEmpty(request.send_email)) { content += "&send_email=" + Utility.UrlEncode(request.send_email); }
            if (!String.IsNullOrEmpty(request.send_sms)) { content += "&send_sms=" + Utility.UrlEncode(request.send_sms); }
            content += "&send_html=" + Utility.UrlEncode(request.send_html);
            if (timeout == 0) { timeout = 60; }
            var httpreply = Utility.HttpPost(url, content, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            // The two blocks are pulled out first and each result is read from its own block, so
            // the status and info tags the two share cannot be confused.
            string xmlemail_result = Utility.XMLExtract(xmlresponse, "email_result");
            string xmlsms_result = Utility.XMLExtract(xmlresponse, "sms_result");
            // Both result objects are created whenever the post succeeds, even if the reply lacks
            // one of the blocks; status and info then come from XMLExtract on whatever text that
            // lookup returned.
            reply.email_result = new SendSessionResult();
            reply.email_result.status = Utility.XMLExtract(xmlemail_result, "status");
            reply.email_result.info = Utility.XMLExtract(xmlemail_result, "info");
            reply.sms_result = new SendSessionResult();
            reply.sms_result.status = Utility.XMLExtract(xmlsms_result, "status");
            reply.sms_result.info = Utility.XMLExtract(xmlsms_result, "info");
            return reply;
        }
        /// <summary>
        /// Posts the serialized criteria and hands the raw inner text of the Sessions tag to
        /// reply.Sessions, whose setter fills reply.sessions.
        /// </summary>
        public SearchSessionsReply SearchSessions(SearchSessionsRequest request, int timeout = 60)
        {
            var reply = new SearchSessionsReply();
            string posturl = transURL + "/wswebservices/sessions.asmx/SearchSessions";
            string postxml = request.Serialize();
            if (timeout == 0) { timeout = 60; }
            var httpreply = Utility.HttpPost(posturl, postxml, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            // Assigning through the property rather than _Sessions is what triggers parsing; the
            // tag name is looked up as written, with a capital S.
            reply.Sessions = Utility.XMLExtract(xmlresponse, "Sessions");
            return reply;
        }
        /// <summary>
        /// Posts credentials and sessionid to a web-service path under statsURL, then passes the
        /// fields tag text to the Fields setter, which fills reply.fields.
        /// </summary>
        public GetSessionFieldsReply GetSessionFields(GetSessionFieldsRequest request, int timeout = 60)
        {
            var reply = new GetSessionFieldsReply();
            string posturl = statsURL + "/wswebservices/sessions.asmx/GetSessionFields";
            string postxml = "";
            postxml += "username=" + Utility.UrlEncode(request.username);
            postxml += "&password=" + Utility.UrlEncode(request.password);
            postxml += "&sessionid=" + Utility.UrlEncode(request.sessionid);
            if (timeout == 0) { timeout = 60; }
            var httpreply = Utility.HttpPost(posturl, postxml, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            // Assigning the property rather than _Fields runs the parsing setter; here the tag is
            // looked up in lower case.
            reply.Fields = Utility.XMLExtract(xmlresponse, "fields");
            return reply;
        }
        /// <summary>
        /// Posts only sessionid and amount, with no credentials, and reads the new sessionid from
        /// the top level of the reply.
        /// </summary>
        public SpawnSessionReply SpawnSession(SpawnSessionRequest request, int timeout = 60)
        {
            var reply = new SpawnSessionReply();
            string url = statsURL + "/soft/spawnsession.asp";
            string content = "";
            content += "sessionid=" + Utility.UrlEncode(request.sessionid);
            content += "&amount=" + Utility.UrlEncode(request.amount);
            if (timeout == 0) { timeout = 60; }
            var httpreply = Utility.HttpPost(url, content, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response; reply.responsecode = httpreply.responsecode; reply.description = httpreply.description; reply.responseurl = httpreply.responseurl;
                return reply;
            }
            var xmlresponse = httpreply.recvdata;
            reply.response = Utility.XMLExtract(xmlresponse, "response");
            reply.responsecode = Utility.XMLExtract(xmlresponse, "responsecode");
            reply.description = Utility.XMLExtract(xmlresponse, "description");
            reply.responseurl = Utility.XMLExtract(xmlresponse, "responseurl");
            reply.sessionid = Utility.XMLExtract(xmlresponse, "sessionid");
            return reply;
        }
        /// <summary>
        /// Returns statsURL plus the multisession path, with sessionid and amount as an encoded
        /// query string; nothing is sent and no timeout applies.
        /// </summary>
        public string MultiSession(MultiSessionRequest request)
        {
            string url = statsURL + "/soft/multisession.asp";
            string content = "";
            content += "sessionid=" + Utility.UrlEncode(request.sessionid);
            content += "&amount=" + Utility.UrlEncode(request.amount);
            // With sessionid abc and amount 1.50, the result is statsURL followed by
            // /soft/multisession.asp?sessionid=abc&amount=1.50, after whatever encoding UrlEncode
            // applies to each value.
            return url + "?" + content;
        }
    }
}
