/*
 * Defines six small settings records and the Extra client, which reads and writes keyed extra data
 * on the stats server. Each record keeps only string fields, and each can be reset to empty
 * strings, copied from another instance, or filled from an XML fragment by tag name. Extra keeps
 * no connection settings of its own: its URL, proxy and debug properties forward to a TaldeTo
 * parent. GetExtra and SetExtra each build a url-encoded form body from a request, post it with
 * Utility.HttpPost to a fixed path under statsURL, and turn the result into a reply object. A
 * failed post is copied into the reply as is; a successful one is parsed as XML, and the datablock
 * is read only when the server's own response is SUCCESS.
 */
using System;
using System.Collections.Generic;

namespace TaldeTo
{
    /// <summary>
    /// Each field holds the raw text taken from the XML, so flag-like values and
    /// swipe_dl_dob_prompt_floor are not converted to bool or number here; callers must parse them.
    /// </summary>
    public class cECC
    {
        public string active;
        public string date_of_birth_enabled;
        public string auth_only_enabled;
        public string phone10_enabled;
        public string service_type;
        public string imaging_check_reader;
        public string conversion_only;
        public string swipe_dl_dob_prompt_enabled;
        public string swipe_dl_dob_prompt_floor;
        public string certegy_merchant_id;

        /// <summary>
        /// Clear runs first, so with a null source every field is "" rather than null. With a
        /// source, each field is copied in turn. Strings are immutable, so later changes to either
        /// object never reach the other. A field the source holds as null is copied as null.
        /// </summary>
        public cECC(cECC source = null)
        {
            Clear();

            if (source != null)
            {
                active = source.active;
                date_of_birth_enabled = source.date_of_birth_enabled;
                auth_only_enabled = source.auth_only_enabled;
                phone10_enabled = source.phone10_enabled;
                service_type = source.service_type;
                imaging_check_reader = source.imaging_check_reader;
                conversion_only = source.conversion_only;
                swipe_dl_dob_prompt_enabled = source.swipe_dl_dob_prompt_enabled;
                swipe_dl_dob_prompt_floor = source.swipe_dl_dob_prompt_floor;
                certegy_merchant_id = source.certegy_merchant_id;
            }
        }

        /// <summary>
        /// Fields are reset to "" rather than null. Code that reads a cleared object can then call
        /// string methods on them without a null check.
        /// </summary>
        public void Clear()
        {
            active = "";
            date_of_birth_enabled = "";
            auth_only_enabled = "";
            phone10_enabled = "";
            service_type = "";
            imaging_check_reader = "";
            conversion_only = "";
            swipe_dl_dob_prompt_enabled = "";
            swipe_dl_dob_prompt_floor = "";
            certegy_merchant_id = "";
        }

        /// <summary>
        /// Each field is looked up by a tag name equal to its own name. Clear is not called first,
        /// but every field is reassigned, so nothing from an earlier fill survives.
        /// </summary>
        public void DeSerialize(string xml)
        {
            active = Utility.XMLExtract(xml, "active");
            date_of_birth_enabled = Utility.XMLExtract(xml, "date_of_birth_enabled");
            auth_only_enabled = Utility.XMLExtract(xml, "auth_only_enabled");
            phone10_enabled = Utility.XMLExtract(xml, "phone10_enabled");
            service_type = Utility.XMLExtract(xml, "service_type");
            imaging_check_reader = Utility.XMLExtract(xml, "imaging_check_reader");
            conversion_only = Utility.XMLExtract(xml, "conversion_only");
            swipe_dl_dob_prompt_enabled = Utility.XMLExtract(xml, "swipe_dl_dob_prompt_enabled");
            swipe_dl_dob_prompt_floor = Utility.XMLExtract(xml, "swipe_dl_dob_prompt_floor");
            certegy_merchant_id = Utility.XMLExtract(xml, "certegy_merchant_id");
        }
    }

    /// <summary>
    /// Follows the same clear, copy and deserialize pattern as cECC, with two fields read from the
    /// merchantid and transtype tags.
    /// </summary>
    public class cCER
    {
        public string merchantid;
        public string transtype;

        public cCER(cCER source = null)
        {
            Clear();

            if (source != null)
            {
                merchantid = source.merchantid;
                transtype = source.transtype;
            }
        }

        public void Clear()
        {
            merchantid = "";
            transtype = "";
        }

        public void DeSerialize(string xml)
        {
            merchantid = Utility.XMLExtract(xml, "merchantid");
            transtype = Utility.XMLExtract(xml, "transtype");
        }
    }

    /// <summary>
    /// Has the same four fields and tag names as cCGW, so one XML fragment fills either class with
    /// identical values.
    /// </summary>
    public class cGTI
    {
        public string seccodes;
        public string defaultseccode;
        public string defaulttranstype;
        public string popverificationonly;

        public cGTI(cGTI source = null)
        {
            Clear();

            if (source != null)
            {
                seccodes = source.seccodes;
                defaultseccode = source.defaultseccode;
                defaulttranstype = source.defaulttranstype;
                popverificationonly = source.popverificationonly;
            }
        }

        public void Clear()
        {
            seccodes = "";
            defaultseccode = "";
            defaulttranstype = "";
            popverificationonly = "";
        }

        public void DeSerialize(string xml)
        {
            seccodes = Utility.XMLExtract(xml, "seccodes");
            defaultseccode = Utility.XMLExtract(xml, "defaultseccode");
            defaulttranstype = Utility.XMLExtract(xml, "defaulttranstype");
            popverificationonly = Utility.XMLExtract(xml, "popverificationonly");
        }
    }

    public class cCGW
    {
        public string seccodes;
        public string defaultseccode;
        public string defaulttranstype;
        public string popverificationonly;

        public cCGW(cCGW source = null)
        {
            Clear();

            if (source != null)
            {
                seccodes = source.seccodes;
                defaultseccode = source.defaultseccode;
                defaulttranstype = source.defaulttranstype;
                popverificationonly = source.popverificationonly;
            }
        }

        public void Clear()
        {
            seccodes = "";
            defaultseccode = "";
            defaulttranstype = "";
            popverificationonly = "";
        }

        public void DeSerialize(string xml)
        {
            seccodes = Utility.XMLExtract(xml, "seccodes");
            defaultseccode = Utility.XMLExtract(xml, "defaultseccode");
            defaulttranstype = Utility.XMLExtract(xml, "defaulttranstype");
            popverificationonly = Utility.XMLExtract(xml, "popverificationonly");
        }
    }

    /// <summary>
    /// Has the same two fields and tags as cVER and follows the cECC pattern for clearing, copying
    /// and filling.
    /// </summary>
    public class cGMS
    {
        public string seccodes;
        public string defaultseccode;

        public cGMS(cGMS source = null)
        {
            Clear();

            if (source != null)
            {
                seccodes = source.seccodes;
                defaultseccode = source.defaultseccode;
            }
        }

        public void Clear()
        {
            seccodes = "";
            defaultseccode = "";
        }

        public void DeSerialize(string xml)
        {
            seccodes = Utility.XMLExtract(xml, "seccodes");
            defaultseccode = Utility.XMLExtract(xml, "defaultseccode");
        }
    }

    public class cVER
    {
        public string seccodes;
        public string defaultseccode;

        public cVER(cVER source = null)
        {
            Clear();

            if (source != null)
            {
                seccodes = source.seccodes;
                defaultseccode = source.defaultseccode;
            }
        }

        public void Clear()
        {
            seccodes = "";
            defaultseccode = "";
        }

        public void DeSerialize(string xml)
        {
            seccodes = Utility.XMLExtract(xml, "seccodes");
            defaultseccode = Utility.XMLExtract(xml, "defaultseccode");
        }
    }


    public class Extra
    {
        /// <summary>
        /// A caller can assign an existing TaldeTo here to share its URLs, proxy and flags.
        /// Otherwise it stays null until any settings property is first read or written.
        /// </summary>
        public TaldeTo Parent;

        public string transURL
        {
            get
            {
                // Every settings property creates a TaldeTo on first access, so reading or writing
                // any one of them on a parentless Extra attaches a fresh default parent; all later
                // settings then go to that same object.
                if (Parent == null)
                    Parent = new TaldeTo();

                // The TaldeTo getter returns default_transURL when its stored value is blank.
                return Parent.transURL;
            }
            set
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                // In the TaldeTo setter, a blank value is replaced by default_transURL before it
                // is stored.
                Parent.transURL = value;
            }
        }

        /// <summary>
        /// Base url used for the extra data http post calls
        /// </summary>
        public string statsURL
        {
            get
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                // GetExtra and SetExtra build their request URLs from this value. TaldeTo returns
                // default_statsURL when the stored value is blank.
                return Parent.statsURL;
            }
            set
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                Parent.statsURL = value;
            }
        }

        /// <summary>
        /// Proxy is only used when making a Web call
        /// </summary>
        public System.Net.IWebProxy Proxy
        {
            get
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                return Parent.Proxy;
            }
            set
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                // This writes TaldeTo's _Proxy field. TaldeTo hands that value to a service such
                // as Login only when it first creates the service.
                Parent.Proxy = value;
            }
        }

        /// <summary>
        /// Setting UsePreconfigProxy to true will instruct the module to use any pre-configured proxy infomation that may be set in an .ini or .config file.
        /// </summary>
        public bool UsePreconfigProxy
        {
            get
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                return Parent.UsePreconfigProxy;
            }
            set
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                // TaldeTo's setter returns early if the value is unchanged. Otherwise it pushes
                // the new value to each of its services that already exists.
                Parent.UsePreconfigProxy = value;
            }
        }

        /// <summary>
        /// When debug is turned on this class will record the send/recv data in the relevant reply classes
        /// </summary>
        public bool debug
        {
            get
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                return Parent.debug;
            }
            set
            {
                if (Parent == null)
                    Parent = new TaldeTo();

                Parent.debug = value;
            }
        }

        /// <summary>
        /// Nothing is created here; the parent appears on the first property access.
        /// </summary>
        public Extra()
        {
        }

        public Extra(bool Debug)
        {
            // Setting debug through the property creates the parent, so this constructor always
            // ends with one attached.
            debug = Debug;
        }

        /// <summary>
        /// The first of these two assignments creates the parent, and the second reuses it. A blank
        /// argument is stored as the matching TaldeTo default.
        /// </summary>
        public Extra(string transurl, string statsurl)
        {
            transURL = transurl;
            statsURL = statsurl;
        }

        /// <summary>
        /// Zero ids and empty strings are the defaults. A field left unset is still posted, for
        /// example as "clientid=0" or "extrakey=".
        /// </summary>
        public class GetExtraRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public int gateid;
            public string extrakey;

            public GetExtraRequest()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                gateid = 0;

                extrakey = "";
            }
        }

        public class SetExtraRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public int gateid;
            public string extrakey;

            /// <summary>
            /// Each pair is posted as an extra form field after the six fixed ones. A key equal to
            /// a fixed name such as "username" therefore appears twice in the body.
            /// </summary>
            public Dictionary<string, string> userfields;

            public SetExtraRequest()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                gateid = 0;

                extrakey = "";
                userfields = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// The constructor calls Clear, so a new reply has "" strings, zero ids and an empty
        /// userfields. senddata and recvdata stay empty unless debug is on.
        /// </summary>
        public class GetExtraReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public int gateid;

            public int extraid;
            public string extrakey;
            public Dictionary<string, string> userfields;

            public string senddata;
            public string recvdata;

            public GetExtraReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                gateid = 0;

                extraid = 0;
                extrakey = "";
                // A new dictionary replaces the old one rather than being emptied. A dictionary
                // taken from this reply earlier keeps its entries.
                userfields = new Dictionary<string, string>();

                senddata = "";
                recvdata = "";
            }
        }

        /// <summary>
        /// Like GetExtraReply, but the server returns only extraid here, with no user fields.
        /// </summary>
        public class SetExtraReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;

            public int extraid;

            public string senddata;
            public string recvdata;

            public SetExtraReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";

                extraid = 0;

                senddata = "";
                recvdata = "";
            }
        }

        /// <summary>
        /// The timeout is passed unchanged to Utility.HttpPost. The reply's fields come either from
        /// the transport result or from the server's XML, never a mix of the two.
        /// </summary>
        public Extra.GetExtraReply GetExtra(Extra.GetExtraRequest request, int timeout = 60)
        {
            Extra.GetExtraReply reply = new Extra.GetExtraReply();
            string url = statsURL + "/wswebservices/getextra.asp";

            string senddata = "";

            // Every value is url-encoded, so a "&" or "=" inside the password cannot split or add
            // fields. Ids are turned to text first; a clientid of 12 is sent as "&clientid=12".
            senddata = senddata + "username=" + Utility.UrlEncode(request.username);
            senddata = senddata + "&password=" + Utility.UrlEncode(request.password);
            senddata = senddata + "&clientid=" + Utility.UrlEncode(request.clientid.ToString());
            senddata = senddata + "&siteid=" + Utility.UrlEncode(request.siteid.ToString());
            senddata = senddata + "&gateid=" + Utility.UrlEncode(request.gateid.ToString());
            senddata = senddata + "&extrakey=" + Utility.UrlEncode(request.extrakey);

            HttpPostReply recv = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
            
            // Only with debug on are the raw exchanges copied. senddata is the whole posted body,
            // password included.
            if (debug)
            {
                reply.senddata = recv.senddata;
                reply.recvdata = recv.recvdata;
            }

            // The transport status is trimmed and upper-cased before comparison, so " success "
            // passes. On failure the transport's fields fill the reply, extraid stays 0,
            // userfields stays empty, and the body is never parsed.
            if (recv.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = recv.response;
                reply.responsecode = recv.responsecode;
                reply.description = recv.description;
                reply.responseurl = recv.responseurl;

                return reply;
            }

            string xml = recv.recvdata;

            reply.response = Utility.XMLExtract(xml, "response");
            reply.responsecode = Utility.XMLExtract(xml, "responsecode");
            reply.description = Utility.XMLExtract(xml, "description");
            reply.responseurl = Utility.XMLExtract(xml, "responseurl");

            // The server's own answer is compared case-insensitively but is not trimmed. If it is
            // anything other than SUCCESS, the reply carries only the four status fields.
            if (reply.response.ToUpper() == "SUCCESS")
            {
                // extraid is read as an integer from inside the datablock element, not from the
                // top level of the reply.
                string xml2 = Utility.XMLExtract(xml, "datablock");
                reply.extraid = Utility.XMLExtractI(xml2, "extraid");

                // extraid already has its own field. It is named in the skip list in upper case
                // and passed to XMLExtractAll, which fills reply.userfields from the datablock.
                var skips = new List<string>();
                skips.Add("extraid".ToUpper());

                Utility.XMLExtractAll(xml2, reply.userfields, skips);
            }

            return reply;
        }

        /// <summary>
        /// Same flow as GetExtra, except that the request's userfields are added to the posted body
        /// and only extraid is read back.
        /// </summary>
        public Extra.SetExtraReply SetExtra(Extra.SetExtraRequest request, int timeout = 60)
        {
            Extra.SetExtraReply reply = new Extra.SetExtraReply();
            string url = statsURL + "/wswebservices/setextra.asp";

            string senddata = "";

            senddata = senddata + "username=" + Utility.UrlEncode(request.username);
            senddata = senddata + "&password=" + Utility.UrlEncode(request.password);
            senddata = senddata + "&clientid=" + Utility.UrlEncode(request.clientid.ToString());
            senddata = senddata + "&siteid=" + Utility.UrlEncode(request.siteid.ToString());
            senddata = senddata + "&gateid=" + Utility.UrlEncode(request.gateid.ToString());
            senddata = senddata + "&extrakey=" + Utility.UrlEncode(request.extrakey);

            // Keys and values are both url-encoded. Dictionary enumeration order is not
            // guaranteed, so the order of these fields in the body can differ from the order they
            // were added.
            foreach (KeyValuePair<string, string> pair in request.userfields)
            {
                senddata = senddata + "&" + Utility.UrlEncode(pair.Key) + "=" + Utility.UrlEncode(pair.Value);
            }

            HttpPostReply recv = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                reply.senddata = recv.senddata;
                reply.recvdata = recv.recvdata;
            }

            // A transport failure returns at once with extraid left at 0 and no XML parsed.
            if (recv.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = recv.response;
                reply.responsecode = recv.responsecode;
                reply.description = recv.description;
                reply.responseurl = recv.responseurl;

                return reply;
            }

            string xml = recv.recvdata;

            reply.response = Utility.XMLExtract(xml, "response");
            reply.responsecode = Utility.XMLExtract(xml, "responsecode");
            reply.description = Utility.XMLExtract(xml, "description");
            reply.responseurl = Utility.XMLExtract(xml, "responseurl");

            // Only extraid is taken from the datablock; anything else in it is ignored.
            if (reply.response.ToUpper() == "SUCCESS")
            {
                string xml2 = Utility.XMLExtract(xml, "datablock");
                reply.extraid = Utility.XMLExtractI(xml2, "extraid");
            }

            return reply;
        }
    }
}
