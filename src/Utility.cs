using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;

namespace TaldeTo
{
    /// <summary>
    /// Result of Utility.HttpPost. The status fields come from the reply's own tags when a body
    /// came back, and describe the failure when the post itself failed.
    /// </summary>
    public class HttpPostReply
    {
        public string response;
        public string responsecode;
        public string description;
        public string responseurl;
        public string senddata;
        public string recvdata;
        public bool postfailed;
        public string postexception;

        public HttpPostReply()
        {
            Clear();
        }

        public void Clear()
        {
            response = "";
            responsecode = "";
            description = "";
            responseurl = "";
            senddata = "";
            recvdata = "";
            postfailed = false;
            postexception = "";
        }
    }

    /// <summary>
    /// Result of Utility.HttpPostText: datablock is the reply body as text.
    /// </summary>
    public class HttpPostReplyText
    {
        public string response;
        public int responsecode;
        public string description;
        public string responseurl;
        public string senddata;
        public string recvdata;
        public string datablock;

        public HttpPostReplyText()
        {
            Clear();
        }

        public void Clear()
        {
            response = "";
            responsecode = 0;
            description = "";
            responseurl = "";
            senddata = "";
            recvdata = "";
            datablock = "";
        }
    }

    /// <summary>
    /// Result of Utility.HttpPostImage: datablock is the image read from the reply body, or null
    /// when none could be read.
    /// </summary>
    public class HttpPostReplyImage
    {
        public string response;
        public int responsecode;
        public string description;
        public string responseurl;
        public string senddata;
        public string recvdata;
        public Image datablock;

        public HttpPostReplyImage()
        {
            Clear();
        }

        public void Clear()
        {
            response = "";
            responsecode = 0;
            description = "";
            responseurl = "";
            senddata = "";
            recvdata = "";
            datablock = null;
        }
    }

    /// <summary>
    /// The helpers every service uses: reading reply tags, building form bodies and posting them.
    /// Tags are found by name with plain string search, not with an XML parser, and values are
    /// written and read as they stand.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The text between the first &lt;tag&gt; and the next &lt;/tag&gt;, the tag name matched
        /// ignoring case; "" when xml is empty or the tag is absent.
        /// </summary>
        public static string XMLExtract(string xml, string tag)
        {
            if (String.IsNullOrEmpty(xml)) return "";
            int start = xml.IndexOf("<" + tag + ">", StringComparison.OrdinalIgnoreCase);
            if (start < 0) return "";
            start += tag.Length + 2;
            int end = xml.IndexOf("</" + tag + ">", start, StringComparison.OrdinalIgnoreCase);
            if (end < 0) return "";
            return xml.Substring(start, end - start);
        }

        public static int XMLExtractI(string xml, string tag)
        {
            return safe_str_to_int(XMLExtract(xml, tag), 0);
        }

        /// <summary>
        /// Puts every top-level element of xml into values under its own name, except those whose
        /// upper-cased name is in skips. A repeated name keeps the last value.
        /// </summary>
        public static void XMLExtractAll(string xml, Dictionary<string, string> values, List<string> skips)
        {
            string rest = xml ?? "";
            int open = rest.IndexOf('<');
            while (open >= 0)
            {
                int close = rest.IndexOf('>', open);
                if (close < 0) break;
                string name = rest.Substring(open + 1, close - open - 1);
                int end = rest.IndexOf("</" + name + ">", close, StringComparison.OrdinalIgnoreCase);
                if (end < 0) break;
                if (!skips.Contains(name.ToUpper())) values[name] = rest.Substring(close + 1, end - close - 1);
                rest = rest.Substring(end + name.Length + 3);
                open = rest.IndexOf('<');
            }
        }

        /// <summary>
        /// &lt;name&gt;value&lt;/name&gt;; with always false an empty value gives "".
        /// </summary>
        public static string xml(string name, string value, bool always)
        {
            if (!always && String.IsNullOrEmpty(value)) return "";
            return "<" + name + ">" + value + "</" + name + ">";
        }

        public static string optionalxml(string name, string value)
        {
            return xml(name, value, false);
        }

        public static string required(string name, string value)
        {
            return name + "=" + value;
        }

        /// <summary>
        /// Leaves the field out of the body when it still holds its default value.
        /// </summary>
        public static string defaulted(string name, string value, string defaultvalue)
        {
            if (value == defaultvalue) return "";
            return required(name, value);
        }

        public static string and(string parameter)
        {
            if (String.IsNullOrEmpty(parameter)) return "";
            return "&" + parameter;
        }

        /// <summary>
        /// The finished form body, without the '&amp;' a leading defaulted field leaves.
        /// </summary>
        public static string parameters(string body)
        {
            return body.TrimStart('&');
        }

        public static string UrlEncode(string value)
        {
            if (value == null) return "";
            return WebUtility.UrlEncode(value);
        }

        /// <summary>
        /// "yes" for "1" or anything beginning with Y or T, any case; "no" for everything else.
        /// </summary>
        public static string yesno(string value)
        {
            string upper = (value ?? "").Trim().ToUpper();
            if (upper == "1" || upper.StartsWith("Y") || upper.StartsWith("T")) return "yes";
            return "no";
        }

        public static string optionalyesno(string value)
        {
            if (String.IsNullOrEmpty(value)) return "";
            return yesno(value);
        }

        public static int safe_str_to_int(string value, int defaultvalue)
        {
            int result;
            if (Int32.TryParse((value ?? "").Trim(), out result)) return result;
            return defaultvalue;
        }

        /// <summary>
        /// true for 1 or anything beginning with Y or T, false for 0 or anything beginning with N
        /// or F, any case; the default for everything else.
        /// </summary>
        public static bool safe_str_to_bool(string value, bool defaultvalue)
        {
            if (yesno(value) == "yes") return true;
            string upper = (value ?? "").Trim().ToUpper();
            if (upper == "0" || upper.StartsWith("N") || upper.StartsWith("F")) return false;
            return defaultvalue;
        }

        /// <summary>
        /// key1|value1|key2|value2, in the dictionary's order.
        /// </summary>
        public static string Dictionary2PipeDelimitedMatchedPairs(Dictionary<string, string> values)
        {
            var parts = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                parts.Add(pair.Key);
                parts.Add(pair.Value);
            }
            return String.Join("|", parts);
        }

        public static Dictionary<string, string> PipeDelimitedMatchedPairs2Dictionary(string pairs)
        {
            var values = new Dictionary<string, string>();
            if (String.IsNullOrEmpty(pairs)) return values;
            string[] parts = pairs.Split('|');
            for (int i = 0; i + 1 < parts.Length; i += 2) values[parts[i]] = parts[i + 1];
            return values;
        }

        /// <summary>
        /// Posts postdata as a form to url and reads the reply's status tags. timeout is in
        /// seconds. A failed post is reported in the reply, never thrown.
        /// </summary>
        public static HttpPostReply HttpPost(string url, string postdata, int timeout, IWebProxy proxy, bool usepreconfigproxy)
        {
            HttpPostReply reply = new HttpPostReply();
            reply.senddata = postdata;
            try
            {
                reply.recvdata = Encoding.UTF8.GetString(Post(url, postdata, timeout, proxy, usepreconfigproxy));
            }
            catch (Exception ex)
            {
                reply.postfailed = true;
                reply.postexception = ex.Message;
                reply.response = "Error";
                reply.responsecode = "1";
                reply.description = "The post to " + url + " failed: " + ex.Message;
                return reply;
            }
            reply.response = XMLExtract(reply.recvdata, "response");
            reply.responsecode = XMLExtract(reply.recvdata, "responsecode");
            reply.description = XMLExtract(reply.recvdata, "description");
            reply.responseurl = XMLExtract(reply.recvdata, "responseurl");
            return reply;
        }

        /// <summary>
        /// The same post, for endpoints that answer plain text.
        /// </summary>
        public static HttpPostReplyText HttpPostText(string url, string postdata, int timeout, IWebProxy proxy, bool usepreconfigproxy)
        {
            HttpPostReplyText reply = new HttpPostReplyText();
            reply.senddata = postdata;
            try
            {
                reply.recvdata = Encoding.UTF8.GetString(Post(url, postdata, timeout, proxy, usepreconfigproxy));
            }
            catch (Exception ex)
            {
                reply.response = "Error";
                reply.responsecode = 1;
                reply.description = "The post to " + url + " failed: " + ex.Message;
                return reply;
            }
            reply.response = "Success";
            reply.datablock = reply.recvdata;
            return reply;
        }

        /// <summary>
        /// The same post, for endpoints that answer an image; recvdata holds the body as base64.
        /// </summary>
        public static HttpPostReplyImage HttpPostImage(string url, string postdata, int timeout, IWebProxy proxy, bool usepreconfigproxy)
        {
            HttpPostReplyImage reply = new HttpPostReplyImage();
            reply.senddata = postdata;
            try
            {
                byte[] body = Post(url, postdata, timeout, proxy, usepreconfigproxy);
                reply.recvdata = Convert.ToBase64String(body);
                reply.datablock = Image.FromStream(new MemoryStream(body));
            }
            catch (Exception ex)
            {
                reply.response = "Error";
                reply.responsecode = 1;
                reply.description = "No image came back from " + url + ": " + ex.Message;
                return reply;
            }
            reply.response = "Success";
            return reply;
        }

        /// <summary>
        /// Sends the form and returns the reply body; throws when there is no connection, the
        /// time runs out or the server answers with an error status.
        /// </summary>
        private static byte[] Post(string url, string postdata, int timeout, IWebProxy proxy, bool usepreconfigproxy)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Timeout = timeout * 1000;
            request.ReadWriteTimeout = timeout * 1000;
            request.Proxy = usepreconfigproxy ? WebRequest.DefaultWebProxy : proxy;
            byte[] data = Encoding.UTF8.GetBytes(postdata);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (MemoryStream body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                return body.ToArray();
            }
        }
    }
}
