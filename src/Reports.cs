/*
 * Wraps a set of report calls to a remote web service. Each worker method serializes a nested
 * request object into a body, posts it through Utility.HttpPost to a fixed path under transURL or
 * statsURL, and maps the reply's XML into a nested reply object. Connection settings are not
 * stored on Reports. The base URLs, proxy, preconfigured-proxy flag and debug flag are read from
 * and written to a TaldeTo parent, which is created on first use if none was supplied, so Reports
 * objects built over the same parent share them. Reply classes that hold a record list expose a
 * string property whose setter splits the raw XML into records, so assigning that property is what
 * fills the list. Several numbered method names only forward to one worker and so reach the same
 * endpoint.
 */
using System;
using System.Collections.Generic;

namespace TaldeTo
{
	/// <summary>
	/// Each call waits for Utility.HttpPost to return and builds a fresh reply object. Nothing from
	/// an earlier call is cached or reused, apart from the settings held on Parent.
	/// </summary>
	public class Reports
    {
        /// <summary>
        /// Source of every connection setting. Only Reports(TaldeTo) sets it. Otherwise it stays
        /// null until the first property accessor runs, and that accessor fills it with a new
        /// default TaldeTo. Assigning one shared instance here makes several Reports objects use
        /// one configuration, and a change made through any of them is seen by all.
        /// </summary>
        public TaldeTo Parent = null;
		public string transURL
		{
            // Base address for the transaction-side calls; every worker method except
            // GetClosedBatchTransactions and GetOpenBatch appends its endpoint path to it. Both
            // accessors create a default parent when none exists, so even reading this value has
            // that side effect. The URL is built by plain concatenation, so a trailing slash here
            // yields a double slash before the path.
            get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.transURL; }
            set { if (Parent == null) { Parent = new TaldeTo(); } Parent.transURL = value; }
		}

		public string statsURL
		{
            // Base address used only by GetClosedBatchTransactions and GetOpenBatch, with the same
            // lazy parent creation as transURL. Both URLs need to be set before the full range of
            // reports can be called.
            get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.statsURL; }
            set { if (Parent == null) { Parent = new TaldeTo(); } Parent.statsURL = value; }
        }

		public System.Net.IWebProxy Proxy
		{
            // Passed unchanged to every HttpPost call, together with UsePreconfigProxy. How the
            // two settings combine is decided inside Utility.HttpPost, not here.
            get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.Proxy; }
            set { if (Parent == null) { Parent = new TaldeTo(); } Parent.Proxy = value; }
        }

		public bool UsePreconfigProxy
		{
            // Forwarded to the parent in the same way as the other settings; this class only
            // passes it through as the last HttpPost argument.
            get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.UsePreconfigProxy; }
            set { if (Parent == null) { Parent = new TaldeTo(); } Parent.UsePreconfigProxy = value; }
        }

        public bool debug
		{
            // When true, each worker copies the raw request body and raw response text into the
            // reply's senddata and recvdata. When false, those two fields keep the empty strings
            // assigned by the reply's Clear.
            get { if (Parent == null) { Parent = new TaldeTo(); } return Parent.debug; }
            set { if (Parent == null) { Parent = new TaldeTo(); } Parent.debug = value; }
        }

		// ------------------------------------------------------------
		//
		//    Constructors
		//
		// ------------------------------------------------------------

		public Reports() { }
		/// <summary>
		/// Assigning debug goes through the property, so this constructor already creates a default
		/// parent and stores the flag on it.
		/// </summary>
		public Reports(bool Debug) { debug = Debug; }
		/// <summary>
		/// Each assignment forwards to a parent that the first assignment creates, so the URLs end
		/// up on that new TaldeTo, not on this object.
		/// </summary>
		public Reports(string transurl, string statsurl) { this.transURL = transurl; this.statsURL = statsurl; }
		public Reports(string transurl, string statsurl, bool Debug) { this.transURL = transurl; this.statsURL = statsurl; this.debug = Debug; }
		/// <summary>
		/// Shares the given parent's settings. Passing null here is the same as using the
		/// parameterless constructor, because the first property access then creates a parent.
		/// </summary>
		public Reports(TaldeTo parent) { this.Parent = parent; }

		// ------------------------------------------------------------
		//
		//    Methods
		//
		// ------------------------------------------------------------

		public GetBatchHistoryReply GetBatchHistory(GetBatchHistoryRequest request, int timeout = 60)
		{
			// Worker for GetBatchHistory and GetBatchHistory2. The order of steps is: build the
			// URL, serialize the request, normalize the timeout, post, optionally keep the raw
			// traffic, then either copy the transport status or extract fields from the XML. The
			// other worker methods below follow the same sequence.
			GetBatchHistoryReply reply = new GetBatchHistoryReply();
			string url = transURL + "/wswebservices/reports.asmx/GetBatchHistory2";
			string postdata = request.Serialize();
			// A timeout of 0 is treated as the 60 default, so a caller passing 0 gets the same
			// result as one omitting the argument. Any other value, negative ones included, goes
			// to HttpPost unchanged.
			if (timeout == 0)
				timeout = 60;

			// The returned HttpPostReply carries a transport status (response, responsecode,
			// description, responseurl) and the raw exchanged text (senddata, recvdata); only
			// recvdata is parsed below.
			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			// Raw traffic is copied before the status check, so a failed call still carries it
			// back to the caller when debug is on.
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			// Anything other than SUCCESS means HttpPost reported a problem; the comparison trims
			// and upper-cases first, so " success " passes. In that case HttpPost's own status
			// fields are returned, no XML is parsed, and Batches and the batches list keep their
			// cleared values.
			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			// From here the four status fields come from elements inside the received XML and
			// replace the transport values. A caller must read reply.response again to learn the
			// service's own outcome, separate from whether the post itself succeeded.
			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			// Assigning the Batches property runs its setter, which splits the extracted text into
			// BatchRecord entries in reply.batches. Writing the public _Batches field instead
			// would leave the list empty.
			reply.Batches = Utility.XMLExtract(xmlreply, "Batches");
			return reply;
		}

		/// <summary>
		/// A second name for GetBatchHistory with identical arguments; it posts to the same
		/// GetBatchHistory2 path.
		/// </summary>
		public GetBatchHistoryReply GetBatchHistory2(GetBatchHistoryRequest request, int timeout = 60)
		{
			return GetBatchHistory(request, timeout);
		}

		public GetDailySummaryReply GetDailySummary(GetDailySummaryRequest request, int timeout = 60)
		{
			// Returns flat totals only. Every field is a string copied from the XML, and no record
			// list is built.
			GetDailySummaryReply reply = new GetDailySummaryReply();
			// Unlike the other workers, this one posts to an endpoint path with no numeric suffix.
			string url = transURL + "/wswebservices/reports.asmx/GetDailySummary";
			string postdata = request.Serialize();
			if (timeout == 0)
				timeout = 60;

			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			// Counts and amounts stay as text exactly as extracted. Nothing here converts, sums or
			// validates them against each other, such as netamount against salesamount and
			// creditamount.
			reply.totaltransactions = Utility.XMLExtract(xmlreply, "totaltransactions");
			reply.salesamount = Utility.XMLExtract(xmlreply, "salesamount");
			reply.creditamount = Utility.XMLExtract(xmlreply, "creditamount");
			reply.netamount = Utility.XMLExtract(xmlreply, "netamount");
			reply.netvisa = Utility.XMLExtract(xmlreply, "netvisa");
			reply.netmastercard = Utility.XMLExtract(xmlreply, "netmastercard");
			reply.netamex = Utility.XMLExtract(xmlreply, "netamex");
			reply.netdiscover = Utility.XMLExtract(xmlreply, "netdiscover");
			reply.netdiners = Utility.XMLExtract(xmlreply, "netdiners");
			reply.netjcb = Utility.XMLExtract(xmlreply, "netjcb");
			reply.netpindebit = Utility.XMLExtract(xmlreply, "netpindebit");
			reply.netpaperchecks = Utility.XMLExtract(xmlreply, "netpaperchecks");
			reply.netelectronicchecks = Utility.XMLExtract(xmlreply, "netelectronicchecks");
			reply.netgiftcards = Utility.XMLExtract(xmlreply, "netgiftcards");
			return reply;
		}

		public GetBatchSummaryReply GetBatchSummary(GetBatchSummaryRequest request, int timeout = 60)
		{
			GetBatchSummaryReply reply = new GetBatchSummaryReply();
			// Posts to GetBatchSummary2. Unlike GetBatchHistory, the batches element is kept as
			// raw text in a plain lower-case field, so no record list is produced.
			string url = transURL + "/wswebservices/reports.asmx/GetBatchSummary2";
			string postdata = request.Serialize();
			if (timeout == 0)
				timeout = 60;

			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			reply.batches = Utility.XMLExtract(xmlreply, "batches");
			reply.recordcount = Utility.XMLExtract(xmlreply, "recordcount");
			reply.amount = Utility.XMLExtract(xmlreply, "amount");
			return reply;
		}

		public GetBatchSummaryReply GetBatchSummary2(GetBatchSummaryRequest request, int timeout = 60)
		{
			return GetBatchSummary(request, timeout);
		}

		public SearchTransactionsReply SearchTransactions(SearchTransactionsRequest request, int timeout = 60)
		{
			SearchTransactionsReply reply = new SearchTransactionsReply();
			// Posts to SearchTransactions4. SearchTransactions2, SearchTransactions3 and
			// SearchTransactions4 all forward here, so every one of those names reaches this
			// single endpoint.
			string url = transURL + "/wswebservices/reports.asmx/SearchTransactions4";
			string postdata = request.Serialize();
			if (timeout == 0)
				timeout = 60;

			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			// Order matters here. Setting Transactions on the next line reassigns recordcount from
			// the Transactions text, so the value extracted on this line is replaced. If that text
			// carries its own recordcount element, the count is kept and no list is built.
			// Otherwise, recordcount becomes the number of records parsed.
			reply.recordcount = Utility.XMLExtract(xmlreply, "recordcount");
			reply.Transactions = Utility.XMLExtract(xmlreply, "Transactions");
			return reply;
		}

		/// <summary>
		/// Forwards with the same arguments; the numeric suffix does not select a different
		/// endpoint.
		/// </summary>
		public SearchTransactionsReply SearchTransactions4(SearchTransactionsRequest request, int timeout = 60)
		{
			return SearchTransactions(request, timeout);
		}

		/// <summary>
		/// Same forwarding as SearchTransactions4, so it reaches the same endpoint.
		/// </summary>
		public SearchTransactionsReply SearchTransactions3(SearchTransactionsRequest request, int timeout = 60)
		{
			return SearchTransactions(request, timeout);
		}

		/// <summary>
		/// Same forwarding as the other numbered search names.
		/// </summary>
		public SearchTransactionsReply SearchTransactions2(SearchTransactionsRequest request, int timeout = 60)
		{
			return SearchTransactions(request, timeout);
		}

		public GetTransactionDetailsReply GetTransactionDetails(GetTransactionDetailsRequest request, int timeout = 60)
		{
			GetTransactionDetailsReply reply = new GetTransactionDetailsReply();
			// Posts to GetTransactionDetails3. GetTransactionDetails2 and GetTransactionDetails3
			// both forward here, so both reach that endpoint.
			string url = transURL + "/wswebservices/reports.asmx/GetTransactionDetails3";
			string postdata = request.Serialize();
			if (timeout == 0)
				timeout = 60;

			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			// The Transaction setter fills every field of one Reports.Transaction from this text.
			// It always replaces reply.transaction with a new instance, even when the element is
			// absent from the reply.
			reply.Transaction = Utility.XMLExtract(xmlreply, "Transaction");
			return reply;
		}

		/// <summary>
		/// Forwarding name with identical behavior.
		/// </summary>
		public GetTransactionDetailsReply GetTransactionDetails3(GetTransactionDetailsRequest request, int timeout = 60)
		{
			return GetTransactionDetails(request, timeout);
		}

		public GetTransactionDetailsReply GetTransactionDetails2(GetTransactionDetailsRequest request, int timeout = 60)
		{
			return GetTransactionDetails(request, timeout);
		}

		/// <summary>
		/// Unlike most workers, timeout has no default here, so a direct caller must pass one.
		/// GetOpenAuths2 supplies 60, and passing 0 still falls back to 60.
		/// </summary>
		public GetOpenAuthsReply GetOpenAuths(GetOpenAuthsRequest request, int timeout)
		{
			GetOpenAuthsReply reply = new GetOpenAuthsReply();
			string url = transURL + "/wswebservices/reports.asmx/GetOpenAuths2";
			string postdata = request.Serialize();
			if (timeout == 0)
				timeout = 60;

			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			// The openauthreport element is stored in a property named OpenBatchReport. Its setter
			// fills reply.openauths with BatchTransaction records.
			reply.OpenBatchReport = Utility.XMLExtract(xmlreply, "openauthreport");
			return reply;
		}

		/// <summary>
		/// Adds the default timeout of 60 that the worker method lacks.
		/// </summary>
		public GetOpenAuthsReply GetOpenAuths2(GetOpenAuthsRequest request, int timeout = 60)
		{
			return GetOpenAuths(request, timeout);
		}

		public GetClosedBatchTransactionsReply GetClosedBatchTransactions(GetClosedBatchTransactionsRequest request, int timeout = 60)
		{
			GetClosedBatchTransactionsReply reply = new GetClosedBatchTransactionsReply();
			// The base URL here is statsURL rather than transURL; leaving statsURL unset affects
			// only this method and GetOpenBatch.
			string url = statsURL + "/wswebservices/reports.asmx/GetClosedBatchTransactions2";
			string postdata = request.Serialize();
			if (timeout == 0)
				timeout = 60;

			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			// The closebatchreport element goes into the Batches property, whose setter parses it
			// into BatchTransaction entries in reply.batches.
			reply.Batches = Utility.XMLExtract(xmlreply, "closebatchreport");
			return reply;
		}

		public GetClosedBatchTransactionsReply GetClosedBatchTransactions2(GetClosedBatchTransactionsRequest request, int timeout = 60)
		{
			return GetClosedBatchTransactions(request, timeout);
		}

		/// <summary>
		/// No default timeout, as with GetOpenAuths; GetOpenBatch2 supplies 60, and 0 still becomes
		/// 60 below.
		/// </summary>
		public GetOpenBatchReply GetOpenBatch(GetOpenBatchRequest request, int timeout)
		{
			GetOpenBatchReply reply = new GetOpenBatchReply();
			// Like GetClosedBatchTransactions, this method builds its URL from statsURL.
			string url = statsURL + "/wswebservices/reports.asmx/GetOpenBatch2";
			string postdata = request.Serialize();
			if (timeout == 0)
				timeout = 60;

			HttpPostReply http = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				reply.senddata = http.senddata;
				reply.recvdata = http.recvdata;
			}

			if (http.response.Trim().ToUpper() != "SUCCESS")
			{
				reply.response = http.response;
				reply.responsecode = http.responsecode;
				reply.description = http.description;
				reply.responseurl = http.responseurl;
				return reply;
			}

			string xmlreply = http.recvdata;
			reply.response = Utility.XMLExtract(xmlreply, "response");
			reply.responsecode = Utility.XMLExtract(xmlreply, "responsecode");
			reply.description = Utility.XMLExtract(xmlreply, "description");
			reply.responseurl = Utility.XMLExtract(xmlreply, "responseurl");
			// The openbatchreport text is parsed by the setter into reply.openbatchs.
			reply.OpenBatchReport = Utility.XMLExtract(xmlreply, "openbatchreport");
			return reply;
		}

		public GetOpenBatchReply GetOpenBatch2(GetOpenBatchRequest request, int timeout = 60)
		{
			return GetOpenBatch(request, timeout);
		}

		// ------------------------------------------------------------
		//
		//    Structures
		//
		// ------------------------------------------------------------

		public class BatchRecord
		{
			/// <summary>
			/// One entry of the batch history list. Every field is a string that starts empty. The
			/// GetBatchHistoryReply parser fills all of them except salescount, salesamount,
			/// refundcount and refundamount, which therefore stay empty after parsing.
			/// </summary>
			public string id;
			public string batchdate;
			public string merchantid;
			public string batchnumber;
			public string recordcount;
			public string amount;
			public string salescount;
			public string salesamount;
			public string refundcount;
			public string refundamount;
			public string responsecode;
			public string responsetext;
			public string errorcodes;
			public string errordata;

			/// <summary>
			/// The constructor defers to Clear, so no field is null after construction. Clear can
			/// also be called again to reuse an instance.
			/// </summary>
			public BatchRecord() { Clear(); }
			public void Clear()
			{
				id = "";
				batchdate = "";
				merchantid = "";
				batchnumber = "";
				recordcount = "";
				amount = "";
				salescount = "";
				salesamount = "";
				refundcount = "";
				refundamount = "";
				responsecode = "";
				responsetext = "";
				errorcodes = "";
				errordata = "";
			}
		}
		
		public class BatchTransaction
		{
			/// <summary>
			/// Row type shared by the open auths, closed batch and open batch replies. gateid and
			/// siteid are ints that reset to 0, and every other field is a string that resets to
			/// empty. Which fields get filled depends on the parser: the open batch parser leaves
			/// giftbalance and cashback empty.
			/// </summary>
			public int gateid;
			public string transactiondate;
			public string transtype;
			public string processor;
			public int siteid;
			public string approved;
			public string cardtype;
			public string cardid;
			public string cardnumber;
			public string amount;
			public string authcode;
			public string cvv2reply;
			public string avsreply;
			public string trackindicator;
			public string requestingip;
			public string firstname;
			public string lastname;
			public string address;
			public string city;
			public string state;
			public string zip;
			public string country;
			public string phone;
			public string email;
			public string clerkname;
			public string clienttransref;
			public string batchno;
			public string voided;
			public string po;
			public string salestax;
			public string salestaxtype;
			public string tip;
			public string giftbalance;
			public string cashback;

			public BatchTransaction() { Clear(); }
			public void Clear()
			{
				gateid = 0;
				transactiondate = "";
				transtype = "";
				processor = "";
				siteid = 0;
				approved = "";
				cardtype = "";
				cardid = "";
				cardnumber = "";
				amount = "";
				authcode = "";
				cvv2reply = "";
				avsreply = "";
				trackindicator = "";
				requestingip = "";
				firstname = "";
				lastname = "";
				address = "";
				city = "";
				state = "";
				zip = "";
				country = "";
				phone = "";
				email = "";
				clerkname = "";
				clienttransref = "";
				batchno = "";
				voided = "";
				po = "";
				salestax = "";
				salestaxtype = "";
				tip = "";
				giftbalance = "";
				cashback = "";
			}
		}
		
		public class Transaction
		{
			/// <summary>
			/// Wider row used by the search and detail replies. It adds check, card-present,
			/// processor-code, remote IP, surcharge and state-code fields that BatchTransaction
			/// lacks, and it holds them as auto-properties rather than plain fields.
			/// </summary>
			public int gateid { get; set; }
			public string transactiondate { get; set; }
			public string transtype { get; set; }
			public string processor { get; set; }
			public int siteid { get; set; }
			public string approved { get; set; }
			public string cardtype { get; set; }
			public string cardpresent { get; set; }
			public string proc_code { get; set; }
			public string cardid { get; set; }
			public string cardnumber { get; set; }
			public string amount { get; set; }
			public string authcode { get; set; }
			public string cvv2reply { get; set; }
			public string avsreply { get; set; }
			public string checkid { get; set; }
			public string checkno { get; set; }
			public string routeno { get; set; }
			public string accountnumber { get; set; }
			public string trackindicator { get; set; }
			public string voided { get; set; }
			public string requestingip { get; set; }
			public string remoteip { get; set; }
			public string firstname { get; set; }
			public string lastname { get; set; }
			public string address { get; set; }
			public string city { get; set; }
			public string state { get; set; }
			public string zip { get; set; }
			public string country { get; set; }
			public string phone { get; set; }
			public string email { get; set; }
			public string proc_response { get; set; }
			public string clerkname { get; set; }
			public string po { get; set; }
			public string salestax { get; set; }
			public string salestaxtype { get; set; }
			public string tip { get; set; }
			public string clienttransref { get; set; }
			public string giftbalance { get; set; }
			public string cashback { get; set; }
			public string surcharge { get; set; }
			public string checktype { get; set; }
			public string statecode { get; set; }

			/// <summary>
			/// As with the other row types, construction runs Clear, so ints start at 0 and strings
			/// start empty, never null.
			/// </summary>
			public Transaction() { Clear(); }
			public void Clear()
			{
				gateid = 0;
				transactiondate = "";
				transtype = "";
				processor = "";
				siteid = 0;
				approved = "";
				cardtype = "";
				cardpresent = "";
				proc_code = "";
				cardid = "";
				cardnumber = "";
				amount = "";
				authcode = "";
				cvv2reply = "";
				avsreply = "";
				checkid = "";
				checkno = "";
				routeno = "";
				accountnumber = "";
				trackindicator = "";
				voided = "";
				requestingip = "";
				remoteip = "";
				firstname = "";
				lastname = "";
				address = "";
				city = "";
				state = "";
				zip = "";
				country = "";
				phone = "";
				email = "";
				proc_response = "";
				clerkname = "";
				po = "";
				salestax = "";
				salestaxtype = "";
				tip = "";
				clienttransref = "";
				giftbalance = "";
				cashback = "";
				surcharge = "";
				checktype = "";
				statecode = "";
			}
		}

		public class GetBatchHistoryRequest
		{
			/// <summary>
			/// Credentials and a date range. The dates are sent exactly as given; nothing in this
			/// type checks or formats them.
			/// </summary>
			public string username;
			public string password;
			public int siteid;
			public string startdate;
			public string enddate;

			public GetBatchHistoryRequest() { Clear(); }
			/// <summary>
			/// Clear runs first, so any field not set afterwards keeps its cleared value. For this
			/// five-field type, every field is then overwritten, null arguments included.
			/// </summary>
			public GetBatchHistoryRequest(string Username, string Password, int SiteId, string StartDate, string EndDate) 
            {
                Clear();
                username = Username;
                password = Password;
                siteid = SiteId;
                startdate = StartDate;
                enddate = EndDate;
            }

			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
				startdate = "";
				enddate = "";
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				// The body is built from name/value pieces. The first piece is passed directly,
				// each later piece goes through Utility.and, and the concatenation is handed to
				// Utility.parameters. defaulted receives the value Clear assigns as its third
				// argument: "" for password and "0" for siteid. Text values are URL-encoded before
				// wrapping, while siteid becomes a plain decimal string, so 42 is passed as "42".
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.defaulted("siteid", siteid.ToString(), "0")) +
											Utility.and(Utility.required("startdate", Utility.UrlEncode(startdate))) +
											Utility.and(Utility.required("enddate", Utility.UrlEncode(enddate))) );
			}
		}
		
		public class GetBatchSummaryRequest
		{
			/// <summary>
			/// Same fields and body layout as GetBatchHistoryRequest. The two types differ only in
			/// which Reports method sends them, and therefore which endpoint receives them.
			/// </summary>
			public string username;
			public string password;
			public int siteid;
			public string startdate;
			public string enddate;

			public GetBatchSummaryRequest() { Clear(); }
			public GetBatchSummaryRequest(string Username, string Password, int SiteId, string StartDate, string EndDate) 
            {
                Clear();
                username = Username;
                password = Password;
                siteid = SiteId;
                startdate = StartDate;
                enddate = EndDate;
            }

			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
				startdate = "";
				enddate = "";
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.defaulted("siteid", siteid.ToString(), "0")) +
											Utility.and(Utility.required("startdate", Utility.UrlEncode(startdate))) +
											Utility.and(Utility.required("enddate", Utility.UrlEncode(enddate))) );
			}
		}
		
		public class GetDailySummaryRequest
		{
			public string username;
			public string password;
			/// <summary>
			/// Three integer identifiers besides siteid. All four are passed through defaulted with
			/// "0" as the third argument, matching the value Clear gives each of them.
			/// </summary>
			public int metabankid;
			public int bankid;
			public int clientid;
			public int siteid;
			public string startdate;
			public string enddate;

			public GetDailySummaryRequest() { Clear(); }
			public GetDailySummaryRequest(string Username, string Password, int MetaBankId, int BankId, int ClientId, int SiteId, string StartDate, string EndDate) 
            {
                // Clear runs before the assignments, although every field is then overwritten by
                // the eight arguments.
                Clear();
                username = Username;
                password = Password;
                metabankid = MetaBankId;
                bankid = BankId;
                clientid = ClientId;
                siteid = SiteId;
                startdate = StartDate;
                enddate = EndDate;
            }

			public void Clear()
			{
				username = "";
				password = "";
				metabankid = 0;
				bankid = 0;
				clientid = 0;
				siteid = 0;
				startdate = "";
				enddate = "";
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				// Parameters are assembled in this order: username, password, metabankid, bankid,
				// clientid, siteid, then the two dates.
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.defaulted("metabankid", metabankid.ToString(), "0")) +
											Utility.and(Utility.defaulted("bankid", bankid.ToString(), "0")) +
											Utility.and(Utility.defaulted("clientid", clientid.ToString(), "0")) +
											Utility.and(Utility.defaulted("siteid", siteid.ToString(), "0")) +
											Utility.and(Utility.required("startdate", Utility.UrlEncode(startdate))) +
											Utility.and(Utility.required("enddate", Utility.UrlEncode(enddate))) );
			}
		}
		
		public class GetTransactionDetailsRequest
		{
			public string username;
			public string password;
			/// <summary>
			/// Unlike siteid in most request types, gateid is passed to required rather than
			/// defaulted, so no default value accompanies it; a cleared request sends it as "0".
			/// </summary>
			public int gateid;

			public GetTransactionDetailsRequest() { Clear(); }
			public GetTransactionDetailsRequest(string Username, string Password, int GateId) 
            {
                Clear();
                username = Username;
                password = Password;
                gateid = GateId;
            }

			public void Clear()
			{
				username = "";
				password = "";
				gateid = 0;
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				// Only three pieces are sent. gateid is converted with ToString and is not
				// URL-encoded, which is unneeded for a decimal integer.
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.required("gateid", gateid.ToString())) );
			}
		}
		
		public class SearchTransactionsRequest
		{
			/// <summary>
			/// Credentials, dates, recordcountonly and maxrecords travel as separate top-level
			/// parameters. Every other criterion is placed inside one XML document carried in the
			/// searchxml parameter.
			/// </summary>
			public string username;
			public string password;
			public int clientid;
			public int siteid;
			public string startdate;
			public string enddate;
			public string firstname;
			public string lastname;
			public string city;
			public string state;
			public string zip;
			public string email;
			public string amount;
			public string clienttransref;
			public string transtype;
			public string cardnumber;
			public string cardid;
			public string cardpart;
			public string clerkname;
			public int gateid;
			/// <summary>
			/// Held as a string, not a number or bool. Clear sets it to "1", and it is written into
			/// the search XML as that text.
			/// </summary>
			public string reverseorder;
			/// <summary>
			/// Passed through required rather than defaulted, so its cleared value 0 goes out as
			/// "0" like any other number.
			/// </summary>
			public int maxrecords;
			/// <summary>
			/// Rendered as the literal strings "true" or "false", not through bool.ToString, which
			/// would give "True" or "False".
			/// </summary>
			public bool recordcountonly;
			public int recurid;
            public string paymenttype;
			public string approved;
			public string hide_voids;

			public SearchTransactionsRequest() { Clear(); }

			/// <summary>
			/// Resets the criteria to empty strings or zero. The dates are recomputed from
			/// DateTime.Today on every call, so they reflect the local day on which Clear last ran,
			/// not the day the request is sent.
			/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				clientid = 0;
				siteid = 0;
				// The date range defaults to today only, with slashes whatever the machine's culture.
				startdate = System.DateTime.Today.ToString("MM/dd/yy", System.Globalization.CultureInfo.InvariantCulture);
				enddate = System.DateTime.Today.ToString("MM/dd/yy", System.Globalization.CultureInfo.InvariantCulture);
				firstname = "";
				lastname = "";
				city = "";
				state = "";
				zip = "";
				email = "";
				amount = "";
				clienttransref = "";
				transtype = "";
				cardnumber = "";
				cardid = "";
				cardpart = "";
				clerkname = "";
				gateid = 0;
				// reverseorder is the only non-date string criterion with a non-empty default.
				reverseorder = "1";
				maxrecords = 0;
				recordcountonly = false;
				recurid = 0;
				paymenttype = "";
				approved = "";
				hide_voids = "";
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				// The search document is URL-encoded once, as a single value. The criteria inside
				// it are not URL-encoded individually, whereas username, password and the dates
				// are. clientid goes through optionalxml, while every other criterion uses xml
				// with true as its third argument. The clerkname field is written as an element
				// named server. Integer criteria such as siteid, gateid and recurid are converted
				// with ToString, so a cleared value of 0 appears as "0".
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.required("startdate", Utility.UrlEncode(startdate))) +
											Utility.and(Utility.required("enddate", Utility.UrlEncode(enddate))) +
											Utility.and(Utility.required("recordcountonly", recordcountonly ? "true" : "false")) +
											Utility.and(Utility.required("maxrecords", maxrecords.ToString())) +
											Utility.and(Utility.required("searchxml", Utility.UrlEncode("<search>" +
																					Utility.optionalxml("clientid", clientid.ToString()) +
																					Utility.xml("siteid", siteid.ToString(), true) +
																					Utility.xml("firstname", firstname, true) +
																					Utility.xml("lastname", lastname, true) +
																					Utility.xml("city", city, true) +
																					Utility.xml("state", state, true) +
																					Utility.xml("zip", zip, true) +
																					Utility.xml("email", email, true) +
																					Utility.xml("amount", amount, true) +
																					Utility.xml("clienttransref", clienttransref, true) +
																					Utility.xml("transtype", transtype, true) +
																					Utility.xml("cardnumber", cardnumber, true) +
																					Utility.xml("cardid", cardid, true) +
																					Utility.xml("cardpart", cardpart, true) +
																					Utility.xml("server", clerkname, true) +
																					Utility.xml("gateid", gateid.ToString(), true) +
																					Utility.xml("reverseorder", reverseorder, true) +
																					Utility.xml("recurid", recurid.ToString(), true) +
																					Utility.xml("paymenttype", paymenttype, true) +
																					Utility.xml("approved", approved, true) +
																					Utility.xml("hide_voids", hide_voids, true) +
																					"</search>")) ));
			}
		}
		
		public class GetOpenAuthsRequest
		{
			/// <summary>
			/// Same fields and body layout as GetBatchHistoryRequest. The difference is that Clear
			/// seeds both dates with today's date in MM/dd/yy form with invariant culture, instead
			/// of leaving them empty.
			/// </summary>
			public string username;
			public string password;
			public int siteid;
			public string startdate;
			public string enddate;

			public GetOpenAuthsRequest() { Clear(); }
			public GetOpenAuthsRequest(string Username, string Password, int SiteId, string StartDate, string EndDate) 
            {
                // Clear's date defaults are immediately replaced by the caller's values, so
                // passing null or empty dates here discards the today defaults.
                Clear();
                username = Username;
                password = Password;
                siteid = SiteId;
                startdate = StartDate;
                enddate = EndDate;
            }

			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
				startdate = System.DateTime.Today.ToString("MM/dd/yy", System.Globalization.CultureInfo.InvariantCulture);
				enddate = System.DateTime.Today.ToString("MM/dd/yy", System.Globalization.CultureInfo.InvariantCulture);
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.defaulted("siteid", siteid.ToString(), "0")) +
											Utility.and(Utility.required("startdate", Utility.UrlEncode(startdate))) +
											Utility.and(Utility.required("enddate", Utility.UrlEncode(enddate))) );
			}
		}
		
		public class GetClosedBatchTransactionsRequest
		{
			/// <summary>
			/// batchid, like siteid, is passed through defaulted with "0", the value Clear assigns
			/// to both.
			/// </summary>
			public string username;
			public string password;
			public int siteid;
			public int batchid;

			public GetClosedBatchTransactionsRequest() { Clear(); }
			public GetClosedBatchTransactionsRequest(string Username, string Password, int SiteId, int BatchId) 
            {
                Clear();
                username = Username;
                password = Password;
                siteid = SiteId;
                batchid = BatchId;
            }

			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
				batchid = 0;
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				// URL-encoding applies only to the two credential strings; the two ids are plain
				// decimal text.
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.defaulted("siteid", siteid.ToString(), "0")) +
											Utility.and(Utility.defaulted("batchid", batchid.ToString(), "0")) );
			}
		}
		
		public class GetOpenBatchRequest
		{
			/// <summary>
			/// Here siteid goes through required, whereas most other request types pass it through
			/// defaulted.
			/// </summary>
			public string username;
			public string password;
			public int siteid;

			public GetOpenBatchRequest() { Clear(); }
			public GetOpenBatchRequest(string Username, string Password, int SiteId)
            {
                Clear();
                username = Username;
                password = Password;
                siteid = SiteId;
            }

			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
			}

			// serialize this message for transmission on the wire
			public string Serialize()
			{
				return Utility.parameters(	Utility.required("username", Utility.UrlEncode(username)) +
											Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
											Utility.and(Utility.required("siteid", siteid.ToString())) );
			}
		}

		public class GetOpenAuthsReply
		{
			/// <summary>
			/// These status fields are filled either from HttpPost after a transport failure or
			/// from the XML body after success; see the Reports worker methods for which applies.
			/// </summary>
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
			/// <summary>
			/// This backing field is public, so writing it directly bypasses the parser and leaves
			/// openauths as it was.
			/// </summary>
			public string _OpenBatchReport = null;
			public string OpenBatchReport
			{
				get { return _OpenBatchReport; }
				set
				{
					// Stores the raw text, then rebuilds openauths from scratch, so each
					// assignment discards records from any earlier assignment.
					_OpenBatchReport = value;
					openauths = new List<BatchTransaction>();
					try
					{
                        // msg is an upper-cased copy used only to find closing tags regardless of
                        // case, and msgraw keeps the original text for extraction. Upper-casing
                        // keeps the length, so an index found in msg cuts msgraw at the same
                        // place. Null is treated as empty text, which gives an empty list.
                        string msg = (_OpenBatchReport ?? "").ToUpper();
						string msgraw = (_OpenBatchReport ?? "");
						while (msg.Contains("</BATCHTRANSACTION>"))
						{
							// Each chunk runs from the current start to just past the next
							// 19-character closing tag. Example: for
							// "<BatchTransaction><gateid>5</gateid></BatchTransaction>", the tag
							// starts at index 36, so the chunk is the first 55 characters, and
							// both copies drop them. Text before the first record or between
							// records stays at the front of the next chunk. Text after the last
							// closing tag is never parsed.
							string trans = msgraw.Substring(0, msg.IndexOf("</BATCHTRANSACTION>") + ("</BATCHTRANSACTION>").Length);
                            msg = msg.Remove(0, trans.Length);
                            msgraw = msgraw.Remove(0, trans.Length);
							Reports.BatchTransaction record = new Reports.BatchTransaction();
							// safe_str_to_int is given 0 as its second argument for both gateid
							// and siteid. The closed and open batch parsers use Convert.ToInt32
							// for the same two fields instead.
							record.gateid = Utility.safe_str_to_int(Utility.XMLExtract(trans, "gateid"), 0);
							record.transactiondate = Utility.XMLExtract(trans, "transactiondate");
							record.transtype = Utility.XMLExtract(trans, "transtype");
							record.processor = Utility.XMLExtract(trans, "processor");
							record.siteid = Utility.safe_str_to_int(Utility.XMLExtract(trans, "siteid"), 0);
							record.batchno = Utility.XMLExtract(trans, "batchno");
							record.approved = Utility.XMLExtract(trans, "approved");
							record.cardtype = Utility.XMLExtract(trans, "cardtype");
							record.cardid = Utility.XMLExtract(trans, "cardid");
							record.cardnumber = Utility.XMLExtract(trans, "cardnumber");
							record.amount = Utility.XMLExtract(trans, "amount");
							record.authcode = Utility.XMLExtract(trans, "authcode");
							record.cvv2reply = Utility.XMLExtract(trans, "cvv2reply");
							record.avsreply = Utility.XMLExtract(trans, "avsreply");
							record.trackindicator = Utility.XMLExtract(trans, "trackindicator");
							record.voided = Utility.XMLExtract(trans, "voided");
							record.requestingip = Utility.XMLExtract(trans, "requestingip");
							record.firstname = Utility.XMLExtract(trans, "firstname");
							record.lastname = Utility.XMLExtract(trans, "lastname");
							record.address = Utility.XMLExtract(trans, "address");
							record.city = Utility.XMLExtract(trans, "city");
							record.state = Utility.XMLExtract(trans, "state");
							record.zip = Utility.XMLExtract(trans, "zip");
							record.country = Utility.XMLExtract(trans, "country");
							record.phone = Utility.XMLExtract(trans, "phone");
							record.email = Utility.XMLExtract(trans, "email");
							record.clerkname = Utility.XMLExtract(trans, "clerkname");
							record.po = Utility.XMLExtract(trans, "po");
							record.salestax = Utility.XMLExtract(trans, "salestax");
							record.salestaxtype = Utility.XMLExtract(trans, "salestaxtype");
							record.tip = Utility.XMLExtract(trans, "tip");
							record.clienttransref = Utility.XMLExtract(trans, "clienttransref");
                            record.giftbalance = Utility.XMLExtract(trans, "giftbalance");
                            record.cashback = Utility.XMLExtract(trans, "cashback");
							// Add is the last step for each record, so a record interrupted by an
							// exception is never added. The empty catch keeps the records already
							// added and abandons the rest of the text.
							openauths.Add(record);
						}
					}
					catch { }
				}
			}
			/// <summary>
			/// Never null after construction or after any OpenBatchReport assignment, because both
			/// paths create a new list before parsing.
			/// </summary>
			public List<BatchTransaction> openauths;
			public string senddata;  // debug
			public string recvdata;

			public GetOpenAuthsReply() { Clear(); }
			/// <summary>
			/// Writes the backing field rather than the property, so clearing never runs the
			/// parser; the list is reset separately on its own line.
			/// </summary>
			public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				_OpenBatchReport = "";
                openauths = new List<BatchTransaction>();
				senddata = "";
				recvdata = "";
			}
		}
		
		public class SearchTransactionsReply
		{
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
		    /// <summary>
		    /// Public backing field. Writing it directly skips parsing, leaves the transactions
		    /// list and recordcount untouched, and changes only what the Transactions getter
		    /// returns.
		    /// </summary>
		    public string _Transactions = null;
		    public string Transactions
		    {
		        get { return _Transactions; }
		        set
		        {
		            // Stores the raw text and starts a new empty list, so records from an earlier
		            // assignment are dropped even if parsing below finds none.
		            _Transactions = value;
                    transactions = new List<Transaction>();
		            try
		            {
		                // The count is looked up inside the Transactions text itself, and the
		                // result replaces whatever recordcount held before, including the value
		                // SearchTransactions extracted from the outer reply.
		                this.recordcount = Utility.XMLExtract(_Transactions, "recordcount");
		                // Parsing happens only when that count is blank. Example: text holding
		                // three transaction elements and no count for which XMLExtract yields a
		                // blank value gives three records, and recordcount becomes "3". A
		                // non-blank count leaves the list empty.
		                if (string.IsNullOrWhiteSpace(this.recordcount))
		                {
		                    string msg = (_Transactions ?? "").ToUpper();
		                    string msgraw = (_Transactions ?? "");
		                    // The searched tag includes its closing ">", so a wrapper's
		                    // "</TRANSACTIONS>" does not match it. Chunks are cut with the
		                    // 14-character "</TRANSACTION>" tag, exactly as in the other parsers.
		                    while (msg.Contains("</TRANSACTION>"))
		                    {
		                        string trans = msgraw.Substring(0, msg.IndexOf("</TRANSACTION>") + ("</TRANSACTION>").Length);
		                        msg = msg.Remove(0, trans.Length);
		                        msgraw = msgraw.Remove(0, trans.Length);
		                        Reports.Transaction record = new Reports.Transaction();
		                        // XMLExtractI reads gateid and siteid as integers. If anything in
		                        // the loop throws, the catch keeps the earlier records, and
		                        // recordcount keeps its blank value because the count line below
		                        // is skipped.
		                        record.gateid = Utility.XMLExtractI(trans, "gateid");
		                        record.transactiondate = Utility.XMLExtract(trans, "transactiondate");
		                        record.transtype = Utility.XMLExtract(trans, "transtype");
		                        record.processor = Utility.XMLExtract(trans, "processor");
		                        record.siteid = Utility.XMLExtractI(trans, "siteid");
		                        record.approved = Utility.XMLExtract(trans, "approved");
		                        record.cardtype = Utility.XMLExtract(trans, "cardtype");
		                        record.cardpresent = Utility.XMLExtract(trans, "cardpresent");
		                        record.proc_code = Utility.XMLExtract(trans, "proc_code");
		                        record.cardid = Utility.XMLExtract(trans, "cardid");
		                        record.cardnumber = Utility.XMLExtract(trans, "cardnumber");
		                        record.amount = Utility.XMLExtract(trans, "amount");
		                        record.authcode = Utility.XMLExtract(trans, "authcode");
		                        record.cvv2reply = Utility.XMLExtract(trans, "cvv2reply");
		                        record.avsreply = Utility.XMLExtract(trans, "avsreply");
		                        record.checkid = Utility.XMLExtract(trans, "checkid");
		                        record.checkno = Utility.XMLExtract(trans, "checkno");
		                        record.routeno = Utility.XMLExtract(trans, "routeno");
		                        record.accountnumber = Utility.XMLExtract(trans, "accountnumber");
		                        record.trackindicator = Utility.XMLExtract(trans, "trackindicator");
		                        record.voided = Utility.XMLExtract(trans, "voided");
		                        record.requestingip = Utility.XMLExtract(trans, "requestingip");
		                        record.remoteip = Utility.XMLExtract(trans, "remoteip");
		                        record.firstname = Utility.XMLExtract(trans, "firstname");
		                        record.lastname = Utility.XMLExtract(trans, "lastname");
		                        record.address = Utility.XMLExtract(trans, "address");
		                        record.city = Utility.XMLExtract(trans, "city");
		                        record.state = Utility.XMLExtract(trans, "state");
		                        record.zip = Utility.XMLExtract(trans, "zip");
		                        record.country = Utility.XMLExtract(trans, "country");
		                        record.phone = Utility.XMLExtract(trans, "phone");
		                        record.email = Utility.XMLExtract(trans, "email");
		                        record.proc_response = Utility.XMLExtract(trans, "proc_response");
		                        record.clerkname = Utility.XMLExtract(trans, "clerkname");
		                        record.po = Utility.XMLExtract(trans, "po");
		                        record.salestax = Utility.XMLExtract(trans, "salestax");
		                        record.salestaxtype = Utility.XMLExtract(trans, "salestaxtype");
		                        record.tip = Utility.XMLExtract(trans, "tip");
		                        record.clienttransref = Utility.XMLExtract(trans, "clienttransref");
		                        record.giftbalance = Utility.XMLExtract(trans, "giftbalance");
		                        record.cashback = Utility.XMLExtract(trans, "cashback");
		                        record.surcharge = Utility.XMLExtract(trans, "surcharge");
		                        record.checktype = Utility.XMLExtract(trans, "checktype");
		                        record.statecode = Utility.XMLExtract(trans, "statecode");
		                        transactions.Add(record);
		                    }
		                    // The count is written only after the loop finishes without an
		                    // exception, and it reflects exactly the records in the list.
		                    this.recordcount = transactions.Count.ToString();
		                }
		            }
		            catch { }
		        }
		    }
            /// <summary>
            /// Never null after construction or after any Transactions assignment.
            /// </summary>
            public List<Reports.Transaction> transactions;
			public string senddata;  // debug
			public string recvdata;
            /// <summary>
            /// Written first by SearchTransactions and then overwritten by the Transactions setter;
            /// see the note on the setter for which value survives.
            /// </summary>
            public string recordcount { get; set; }

            public SearchTransactionsReply()
            {
                Clear();
            }

            /// <summary>
            /// Resets the backing field directly, so the parser does not run and recordcount is
            /// cleared on its own line.
            /// </summary>
            public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
			    _Transactions = "";
                transactions = new List<Transaction>();
				senddata = "";
				recvdata = "";
			    recordcount = "";
            }
		}
		
		public class GetTransactionDetailsReply
		{
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
			/// <summary>
			/// Public backing field. Writing it directly skips the setter, so the transaction
			/// object keeps its previous contents.
			/// </summary>
			public string _Transaction = null;
			public string Transaction
			{
				get { return _Transaction; }
				set
				{
					// Replaces transaction with a new instance on every assignment. It then fills
					// that instance from the whole text without chunking, because the text is
					// treated as a single record.
					_Transaction = value;
                    transaction = new Reports.Transaction();
                    try
                    {
                        // If an extraction throws, the fields assigned before it keep their
                        // extracted values. The remaining fields keep the defaults from the new
                        // Transaction's Clear: 0 for ints and empty for strings.
                        transaction.gateid = Utility.XMLExtractI(_Transaction, "gateid");
                        transaction.transactiondate = Utility.XMLExtract(_Transaction, "transactiondate");
                        transaction.transtype = Utility.XMLExtract(_Transaction, "transtype");
                        transaction.processor = Utility.XMLExtract(_Transaction, "processor");
                        transaction.siteid = Utility.XMLExtractI(_Transaction, "siteid");
                        transaction.approved = Utility.XMLExtract(_Transaction, "approved");
                        transaction.cardtype = Utility.XMLExtract(_Transaction, "cardtype");
                        transaction.cardpresent = Utility.XMLExtract(_Transaction, "cardpresent");
                        transaction.proc_code = Utility.XMLExtract(_Transaction, "proc_code");
                        transaction.cardid = Utility.XMLExtract(_Transaction, "cardid");
                        transaction.cardnumber = Utility.XMLExtract(_Transaction, "cardnumber");
                        transaction.amount = Utility.XMLExtract(_Transaction, "amount");
                        transaction.authcode = Utility.XMLExtract(_Transaction, "authcode");
                        transaction.cvv2reply = Utility.XMLExtract(_Transaction, "cvv2reply");
                        transaction.avsreply = Utility.XMLExtract(_Transaction, "avsreply");
                        transaction.checkid = Utility.XMLExtract(_Transaction, "checkid");
                        transaction.checkno = Utility.XMLExtract(_Transaction, "checkno");
                        transaction.routeno = Utility.XMLExtract(_Transaction, "routeno");
                        transaction.accountnumber = Utility.XMLExtract(_Transaction, "accountnumber");
                        transaction.trackindicator = Utility.XMLExtract(_Transaction, "trackindicator");
                        transaction.voided = Utility.XMLExtract(_Transaction, "voided");
                        transaction.requestingip = Utility.XMLExtract(_Transaction, "requestingip");
                        transaction.remoteip = Utility.XMLExtract(_Transaction, "remoteip");
                        transaction.firstname = Utility.XMLExtract(_Transaction, "firstname");
                        transaction.lastname = Utility.XMLExtract(_Transaction, "lastname");
                        transaction.address = Utility.XMLExtract(_Transaction, "address");
                        transaction.city = Utility.XMLExtract(_Transaction, "city");
                        transaction.state = Utility.XMLExtract(_Transaction, "state");
                        transaction.zip = Utility.XMLExtract(_Transaction, "zip");
                        transaction.country = Utility.XMLExtract(_Transaction, "country");
                        transaction.phone = Utility.XMLExtract(_Transaction, "phone");
                        transaction.email = Utility.XMLExtract(_Transaction, "email");
                        transaction.proc_response = Utility.XMLExtract(_Transaction, "proc_response");
                        transaction.clerkname = Utility.XMLExtract(_Transaction, "clerkname");
                        transaction.po = Utility.XMLExtract(_Transaction, "po");
                        transaction.salestax = Utility.XMLExtract(_Transaction, "salestax");
                        transaction.salestaxtype = Utility.XMLExtract(_Transaction, "salestaxtype");
                        transaction.tip = Utility.XMLExtract(_Transaction, "tip");
                        transaction.clienttransref = Utility.XMLExtract(_Transaction, "clienttransref");
                        transaction.giftbalance = Utility.XMLExtract(_Transaction, "giftbalance");
                        transaction.cashback = Utility.XMLExtract(_Transaction, "cashback");
                        transaction.surcharge = Utility.XMLExtract(_Transaction, "surcharge");
                        transaction.checktype = Utility.XMLExtract(_Transaction, "checktype");
                        transaction.statecode = Utility.XMLExtract(_Transaction, "statecode");
                    }
					catch { }
				}
			}
			/// <summary>
			/// Never null, because Clear and every assignment of Transaction create an instance.
			/// </summary>
			public Transaction transaction;
			public string senddata;  // debug
			public string recvdata;

			public GetTransactionDetailsReply() { Clear(); }
			public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				// Clear writes the backing field and builds a fresh Transaction directly, without
				// running the setter's extraction.
				_Transaction = "";
                transaction = new Transaction();
				senddata = "";
				recvdata = "";
			}
		}
		
		public class GetDailySummaryReply
		{
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
			/// <summary>
			/// Every total below is a string copied verbatim from the XML by GetDailySummary. They
			/// stay empty after a transport failure, because that path returns before extraction.
			/// </summary>
			public string totaltransactions;
			public string salesamount;
			public string creditamount;
			public string netamount;
			public string netvisa;
			public string netmastercard;
			public string netamex;
			public string netdiscover;
			public string netdiners;
			public string netjcb;
			public string netpindebit;
			public string netpaperchecks;
			public string netelectronicchecks;
			public string netgiftcards;
			public string senddata;  // debug
			public string recvdata;

			public GetDailySummaryReply() { Clear(); }
			public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				totaltransactions = "";
				salesamount = "";
				creditamount = "";
				netamount = "";
				netvisa = "";
				netmastercard = "";
				netamex = "";
				netdiscover = "";
				netdiners = "";
				netjcb = "";
				netpindebit = "";
				netpaperchecks = "";
				netelectronicchecks = "";
				netgiftcards = "";
				senddata = "";
				recvdata = "";
			}
		}
		
		public class GetBatchSummaryReply
		{
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
			/// <summary>
			/// Raw XML text, not a list; no parser runs on it, so callers must split it themselves
			/// if they need records.
			/// </summary>
			public string batches;
			public string recordcount;
			public string amount;
			public string senddata;  // debug
			public string recvdata;

			public GetBatchSummaryReply() { Clear(); }
			public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				batches = "";
				recordcount = "";
				amount = "";
				senddata = "";
				recvdata = "";
			}
		}
		
		public class GetBatchHistoryReply
		{
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
			/// <summary>
			/// Public backing field. Writing it directly leaves the batches list unchanged.
			/// </summary>
			public string _Batches = null;
			public string Batches
			{
				get { return _Batches; }
				set
				{
					// Stores the raw text and rebuilds the batches list from scratch, so each
					// assignment drops the records from earlier assignments.
					_Batches = value;
					batches = new List<BatchRecord>();
					try
					{
						// Same case-insensitive search on an upper-cased copy as the other
						// parsers. The raw copy is cut at the same index, and null becomes empty
						// text, which gives an empty list.
						string msg = (_Batches ?? "").ToUpper();
						string msgraw = (_Batches ?? "");
						while (msg.Contains("</BATCHRECORD>"))
						{
							// Chunks end just past the 14-character "</BatchRecord>" tag. Example:
							// "<BatchRecord><ID>7</ID></BatchRecord>" has its closing tag at index
							// 23, so the chunk is 37 characters, which is the whole string, and
							// the loop then stops.
							string batchrecord = msgraw.Substring(0, msg.IndexOf("</BATCHRECORD>") + ("</BATCHRECORD>").Length);
                            msg = msg.Remove(0, batchrecord.Length);
                            msgraw = msgraw.Remove(0, batchrecord.Length);
							Reports.BatchRecord record = new Reports.BatchRecord();
							// Tag names are passed in mixed case exactly as written here, unlike
							// the lower-case names used by the transaction parsers.
							record.id = Utility.XMLExtract(batchrecord, "ID");
							record.batchdate = Utility.XMLExtract(batchrecord, "BatchDate");
							record.merchantid = Utility.XMLExtract(batchrecord, "MerchantID");
							record.batchnumber = Utility.XMLExtract(batchrecord, "BatchNumber");
							record.recordcount = Utility.XMLExtract(batchrecord, "RecordCount");
							record.amount = Utility.XMLExtract(batchrecord, "Amount");
							record.responsecode = Utility.XMLExtract(batchrecord, "ResponseCode");
							record.responsetext = Utility.XMLExtract(batchrecord, "ResponseText");
							record.errorcodes = Utility.XMLExtract(batchrecord, "ErrorCodes");
							record.errordata = Utility.XMLExtract(batchrecord, "ErrorData");
							// Add comes last, so a record whose extraction throws is not added.
							// The empty catch keeps earlier records and stops parsing.
							batches.Add(record);
						}
					}
					catch { }
				}
			}
			/// <summary>
			/// Never null after construction or after any Batches assignment.
			/// </summary>
			public List<BatchRecord> batches;
			public string senddata;  // debug
			public string recvdata;

			public GetBatchHistoryReply() { Clear(); }
			public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				_Batches = "";
				batches = new List<BatchRecord>();
				senddata = "";
				recvdata = "";
			}
		}

		public class GetClosedBatchTransactionsReply
		{
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
			/// <summary>
			/// Public backing field. Writing it directly leaves the batches list unchanged.
			/// </summary>
			public string _Batches = null;
			public string Batches
			{
				get { return _Batches; }
				set
				{
					// Stores the raw text and starts a new list, then cuts 19-character
					// "</BatchTransaction>"-terminated chunks in the same way as the open auths
					// parser.
					_Batches = value;
					batches = new List<BatchTransaction>();
					try
					{
						string msg = (_Batches ?? "").ToUpper();
						string msgraw = (_Batches ?? "");
						while (msg.Contains("</BATCHTRANSACTION>"))
						{
							string trans = msgraw.Substring(0, msg.IndexOf("</BATCHTRANSACTION>") + ("</BATCHTRANSACTION>").Length);
                            msg = msg.Remove(0, trans.Length);
                            msgraw = msgraw.Remove(0, trans.Length);
							Reports.BatchTransaction record = new Reports.BatchTransaction();
							// Convert.ToInt32 returns 0 for a null string but throws on text that
							// is not a number, including an empty string. Such a throw ends
							// parsing through the catch, keeping the records already added and
							// dropping this one and all later ones.
							record.gateid = System.Convert.ToInt32(Utility.XMLExtract(trans, "gateid"));
							record.transactiondate = Utility.XMLExtract(trans, "transactiondate");
							record.transtype = Utility.XMLExtract(trans, "transtype");
							record.processor = Utility.XMLExtract(trans, "processor");
							record.siteid = System.Convert.ToInt32(Utility.XMLExtract(trans, "siteid"));
							record.batchno = Utility.XMLExtract(trans, "batchno");
							record.approved = Utility.XMLExtract(trans, "approved");
							record.cardtype = Utility.XMLExtract(trans, "cardtype");
							record.cardid = Utility.XMLExtract(trans, "cardid");
							record.cardnumber = Utility.XMLExtract(trans, "cardnumber");
							record.amount = Utility.XMLExtract(trans, "amount");
							record.authcode = Utility.XMLExtract(trans, "authcode");
							record.cvv2reply = Utility.XMLExtract(trans, "cvv2reply");
							record.avsreply = Utility.XMLExtract(trans, "avsreply");
							record.trackindicator = Utility.XMLExtract(trans, "trackindicator");
							record.voided = Utility.XMLExtract(trans, "voided");
							record.requestingip = Utility.XMLExtract(trans, "requestingip");
							record.firstname = Utility.XMLExtract(trans, "firstname");
							record.lastname = Utility.XMLExtract(trans, "lastname");
							record.address = Utility.XMLExtract(trans, "address");
							record.city = Utility.XMLExtract(trans, "city");
							record.state = Utility.XMLExtract(trans, "state");
							record.zip = Utility.XMLExtract(trans, "zip");
							record.country = Utility.XMLExtract(trans, "country");
							record.phone = Utility.XMLExtract(trans, "phone");
							record.email = Utility.XMLExtract(trans, "email");
							record.clerkname = Utility.XMLExtract(trans, "clerkname");
							record.po = Utility.XMLExtract(trans, "po");
							record.salestax = Utility.XMLExtract(trans, "salestax");
							record.salestaxtype = Utility.XMLExtract(trans, "salestaxtype");
							record.tip = Utility.XMLExtract(trans, "tip");
							record.clienttransref = Utility.XMLExtract(trans, "clienttransref");
                            record.giftbalance = Utility.XMLExtract(trans, "giftbalance");
                            record.cashback = Utility.XMLExtract(trans, "cashback");
							// Nothing is added for a chunk whose integer conversion failed,
							// because the exception leaves the loop before this line.
							batches.Add(record);
						}
					}
					catch { }
				}
			}
			/// <summary>
			/// Never null after construction or after any Batches assignment.
			/// </summary>
			public List<BatchTransaction> batches;
			public string senddata;  // debug
			public string recvdata;

			public GetClosedBatchTransactionsReply() { Clear(); }
			public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				_Batches = "";
				batches = new List<BatchTransaction>();
				senddata = "";
				recvdata = "";
			}
		}
		
		public class GetOpenBatchReply
		{
			public string response;
			public string responsecode;
			public string description;
			public string responseurl;
			/// <summary>
			/// Public backing field. Writing it directly leaves openbatchs unchanged.
			/// </summary>
			public string _OpenBatchReport = null;
			public string OpenBatchReport
			{
				get { return _OpenBatchReport; }
				set
				{
					// Stores the raw text and rebuilds openbatchs from scratch, using the same
					// upper-case search and raw-copy cutting as the other batch parsers.
					_OpenBatchReport = value;
					openbatchs = new List<BatchTransaction>();
					try
					{
						string msg = (_OpenBatchReport ?? "").ToUpper();
						string msgraw = (_OpenBatchReport ?? "");
						while (msg.Contains("</BATCHTRANSACTION>"))
						{
							string trans = msgraw.Substring(0, msg.IndexOf("</BATCHTRANSACTION>") + ("</BATCHTRANSACTION>").Length);
                            msg = msg.Remove(0, trans.Length);
                            msgraw = msgraw.Remove(0, trans.Length);
							Reports.BatchTransaction record = new Reports.BatchTransaction();
							// gateid and siteid use Convert.ToInt32, so non-numeric or empty text
							// throws and ends parsing with the earlier records kept.
							record.gateid = System.Convert.ToInt32(Utility.XMLExtract(trans, "gateid"));
							record.transactiondate = Utility.XMLExtract(trans, "transactiondate");
							record.transtype = Utility.XMLExtract(trans, "transtype");
							record.processor = Utility.XMLExtract(trans, "processor");
							record.siteid = System.Convert.ToInt32(Utility.XMLExtract(trans, "siteid"));
							record.batchno = Utility.XMLExtract(trans, "batchno");
							record.approved = Utility.XMLExtract(trans, "approved");
							record.cardtype = Utility.XMLExtract(trans, "cardtype");
							record.cardid = Utility.XMLExtract(trans, "cardid");
							record.cardnumber = Utility.XMLExtract(trans, "cardnumber");
							record.amount = Utility.XMLExtract(trans, "amount");
							record.authcode = Utility.XMLExtract(trans, "authcode");
							record.cvv2reply = Utility.XMLExtract(trans, "cvv2reply");
							record.avsreply = Utility.XMLExtract(trans, "avsreply");
							record.trackindicator = Utility.XMLExtract(trans, "trackindicator");
							record.voided = Utility.XMLExtract(trans, "voided");
							record.requestingip = Utility.XMLExtract(trans, "requestingip");
							record.firstname = Utility.XMLExtract(trans, "firstname");
							record.lastname = Utility.XMLExtract(trans, "lastname");
							record.address = Utility.XMLExtract(trans, "address");
							record.city = Utility.XMLExtract(trans, "city");
							record.state = Utility.XMLExtract(trans, "state");
							record.zip = Utility.XMLExtract(trans, "zip");
							record.country = Utility.XMLExtract(trans, "country");
							record.phone = Utility.XMLExtract(trans, "phone");
							record.email = Utility.XMLExtract(trans, "email");
							// clerkname is read from an element named Clerk here, while the other
							// batch parsers read an element named clerkname.
							record.clerkname = Utility.XMLExtract(trans, "Clerk");
							record.po = Utility.XMLExtract(trans, "po");
							record.salestax = Utility.XMLExtract(trans, "salestax");
							record.salestaxtype = Utility.XMLExtract(trans, "salestaxtype");
							record.tip = Utility.XMLExtract(trans, "tip");
							record.clienttransref = Utility.XMLExtract(trans, "clienttransref");
							// giftbalance and cashback are not read by this parser, so they stay
							// empty from the record's Clear.
							openbatchs.Add(record);
						}
					}
					catch { }
				}
			}
			/// <summary>
			/// Never null after construction or after any OpenBatchReport assignment.
			/// </summary>
			public List<BatchTransaction> openbatchs;
			public string senddata;  // debug
			public string recvdata;

			public GetOpenBatchReply() { Clear(); }
			/// <summary>
			/// Resets the backing field directly, so the parser does not run; the list is replaced
			/// on its own line.
			/// </summary>
			public void Clear()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				_OpenBatchReport = "";
				openbatchs = new List<BatchTransaction>();
				senddata = "";
				recvdata = "";
			}
		}
	}
}
