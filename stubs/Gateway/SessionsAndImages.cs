// A stand-in for the payment gateway's web services, which can't be had here (the rest of it, and
// its rules, are in Gateway.cs): the payment-page session, image, receipt and extra-data paths.
// Sessions, images and extra data are kept in memory; every answer is computed from the requests.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Stubs
{
    public partial class Gateway
    {
        public class Session
        {
            public string sessionid;
            public DateTime date;
            public bool completed;
            public bool cancelled;
            /// <summary>
            /// Every posted field but the credentials: the fixed ones and the user fields.
            /// </summary>
            public Fields fields = new Fields();
        }

        static readonly string[] SessionFixed = { "clientid", "siteid", "priceid", "formname", "transtype", "amount" };
        readonly List<Session> sessions = new List<Session>();
        readonly Dictionary<string, KeyValuePair<int, Fields>> extras = new Dictionary<string, KeyValuePair<int, Fields>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The paths that answer plain text or an image, where a refusal is an HTTP 404.
        /// </summary>
        static bool Plain(string path, Fields form)
        {
            if (path.EndsWith("/getreceipt.asp", StringComparison.OrdinalIgnoreCase) || path.EndsWith("/GetSignatureImage.ashx", StringComparison.OrdinalIgnoreCase)) return true;
            return path.EndsWith("/GetEMVReceiptData.asp", StringComparison.OrdinalIgnoreCase) && !XmlWanted(form);
        }

        /// <summary>
        /// EMV receipt data comes as XML unless xml is 0 or begins with N or F.
        /// </summary>
        static bool XmlWanted(Fields form)
        {
            string xml = form.Get("xml").Trim().ToUpper();
            return !(xml == "0" || xml.StartsWith("N") || xml.StartsWith("F"));
        }

        Session FindSession(string sessionid)
        {
            Session found = sessions.FirstOrDefault(s => s.sessionid == sessionid);
            if (found == null) throw new Refusal("Unknown sessionid " + sessionid);
            return found;
        }

        Session NewSession(Fields fields)
        {
            var session = new Session { sessionid = Guid.NewGuid().ToString("N"), date = DateTime.Now, fields = fields };
            sessions.Add(session);
            return session;
        }

        /// <summary>
        /// The result block of a message channel, or "" when it was not asked for.
        /// </summary>
        static string Sent(string tag, string asked, string address)
        {
            if (!Yes(asked)) return "";
            if (address.Trim() == "") return X(tag, X("status", "error") + X("info", "No address was given"));
            // Nothing is actually sent: this only reports "sent" when an address is given, whereas
            // the real service delivers the email or SMS.
            return X(tag, X("status", "sent") + X("info", "Sent to " + address));
        }

        // ---------------------------------------------------------------- sessions

        object CreateSession(Fields form)
        {
            var fields = new Fields();
            foreach (var field in form)
                if (!field.Key.Equals("username", StringComparison.OrdinalIgnoreCase) && !field.Key.Equals("password", StringComparison.OrdinalIgnoreCase)) fields[field.Key] = field.Value;
            return Success(X("sessionid", NewSession(fields).sessionid));
        }

        object CheckSession(Fields form)
        {
            Session session = FindSession(form.Get("sessionid"));
            string block = X("sessionid", session.sessionid) + X("completed", SessionValue(session, "completed")) + X("approved", "")
                + X("transtype", session.fields.Get("transtype")) + X("amount", session.fields.Get("amount"));
            foreach (var field in session.fields.Where(f => !SessionFixed.Contains(f.Key, StringComparer.OrdinalIgnoreCase))) block += X(field.Key, field.Value);
            return Success(X("datablock", block));
        }

        object SendSession(Fields form)
        {
            Session session = FindSession(form.Get("sessionid"));
            return Success(X("sessionid", session.sessionid) + Sent("email_result", form.Get("send_email"), form.Get("email")) + Sent("sms_result", form.Get("send_sms"), form.Get("phone")));
        }

        object SearchSessions(Fields form)
        {
            Fields search = Elements(Elements(form.Get("searchxml")).Get("search"));
            IEnumerable<Session> found = sessions.Where(s => Within(form, s.date) && Matches(search, SessionFilters, filter => SessionValue(s, filter)));
            if (search.Get("reverseorder") == "1") found = found.Reverse();
            var rows = found.Select(s => X("session", X("sessionid", s.sessionid) + X("date", s.date.ToString("MM/dd/yyyy HH:mm:ss", Invariant))
                + String.Concat(SessionFixed.Select(name => X(name, s.fields.Get(name)))) + X("completed", SessionValue(s, "completed")) + X("cancelled", SessionValue(s, "cancelled"))));
            return Success(X("Sessions", String.Concat(rows)));
        }

        static readonly string[] SessionFilters = { "sessionid", "amount", "transtype", "completed", "cancelled", "clientid", "siteid" };

        static string SessionValue(Session session, string name)
        {
            if (name == "sessionid") return session.sessionid;
            if (name == "completed") return session.completed ? "yes" : "no";
            if (name == "cancelled") return session.cancelled ? "yes" : "no";
            return session.fields.Get(name);
        }

        object GetSessionFields(Fields form)
        {
            Session session = FindSession(form.Get("sessionid"));
            return Success(X("fields", String.Concat(session.fields.Select(f => X("field", X("fieldname", f.Key) + X("fieldvalue", f.Value))))));
        }

        object SpawnSession(Fields form)
        {
            var fields = new Fields();
            foreach (var field in FindSession(form.Get("sessionid")).fields) fields[field.Key] = field.Value;
            fields["amount"] = form.Get("amount");
            return Success(X("sessionid", NewSession(fields).sessionid));
        }

        object CancelSession(Fields form)
        {
            Session session = FindSession(form.Get("sessionid"));
            if (session.cancelled) throw new Refusal("Session " + session.sessionid + " is already cancelled");
            session.cancelled = true;
            return Success(X("datablock", X("sessionid", session.sessionid) + X("cancelled", "yes")));
        }

        object DestroySession(Fields form)
        {
            sessions.Remove(FindSession(form.Get("sessionid")));
            return Success(X("datablock", X("sessionid", form.Get("sessionid"))));
        }

        // ---------------------------------------------------------------- images and receipts

        object Upload(Fields form, string kind)
        {
            Transaction transaction = Find(Int(form.Get("gateid")));
            byte[] data;
            try { data = Convert.FromBase64String(form.Get("imagedata")); }
            catch (FormatException) { throw new Refusal("imagedata is not base64"); }
            transaction.images[kind] = new KeyValuePair<string, byte[]>(form.Get("filetype"), data);
            return Success(X("datablock", X("gateid", transaction.gateid) + X("kind", kind) + X("size", data.Length)));
        }

        object Download(Fields form, string kind)
        {
            KeyValuePair<string, byte[]> image;
            if (!Find(Int(form.Get("gateid"))).images.TryGetValue(kind, out image)) throw new Refusal("No " + kind.ToLower() + " image is kept for gateid " + form.Get("gateid"));
            return Success(X("filetype", image.Key) + X("fileformat", "BASE64") + X("imagedata", Convert.ToBase64String(image.Value)));
        }

        object GetSignatureImage(Fields form)
        {
            KeyValuePair<string, byte[]> signature;
            if (!Find(Int(form.Get("gateid"))).images.TryGetValue("Signature", out signature)) throw new Refusal("No signature is kept for gateid " + form.Get("gateid"));
            int width = Int(form.Get("width"));
            int height = Int(form.Get("height"));
            var formats = new Dictionary<string, ImageFormat>(StringComparer.OrdinalIgnoreCase) { { "PNG", ImageFormat.Png }, { "GIF", ImageFormat.Gif }, { "BMP", ImageFormat.Bmp } };
            ImageFormat format;
            if (!formats.TryGetValue(form.Get("filetype"), out format)) format = ImageFormat.Jpeg;
            using (Image source = Image.FromStream(new MemoryStream(signature.Value)))
            using (Bitmap drawn = width > 0 && height > 0 ? new Bitmap(source, width, height) : new Bitmap(source))
            using (var output = new MemoryStream())
            {
                drawn.Save(output, format);
                return output.ToArray();
            }
        }

        /// <summary>
        /// The lines of a transaction's receipt.
        /// </summary>
        static Fields Receipt(Transaction transaction)
        {
            return new Fields
            {
                { "date", transaction.tags["transactiondate"] },
                { "transtype", transaction.transtype },
                { "amount", Money(transaction.amount) },
                { "card", transaction.cardtype + " " + transaction.tags["last4"] },
                { "approved", transaction.tags["approved"] },
                { "authcode", transaction.tags["authcode"] },
            };
        }

        object GetReceipt(Fields form)
        {
            return Text(Receipt(Find(Int(form.Get("gateid")))));
        }

        object GetEMVReceiptData(Fields form)
        {
            Transaction transaction = Find(Int(form.Get("gateid")));
            Fields lines = Receipt(transaction);
            lines.Add("emvtags", transaction.emvtags);
            if (XmlWanted(form)) return Success(X("datablock", String.Concat(lines.Select(line => X(line.Key, line.Value)))));
            return Text(lines);
        }

        static string Text(Fields lines)
        {
            return String.Concat(lines.Select(line => line.Key + ": " + line.Value + "\n"));
        }

        object SendReceipt(Fields form)
        {
            Transaction transaction = Find(Int(form.Get("gateid")));
            return Success(X("gateid", transaction.gateid) + Sent("email_result", form.Get("send_email"), form.Get("email"))
                + Sent("sms_result", form.Get("send_sms"), form.Get("phone")) + Sent("cc_result", form.Get("send_cc"), form.Get("cc_email")));
        }

        // ---------------------------------------------------------------- extra data

        object SetExtra(Fields form)
        {
            var fields = new Fields();
            foreach (var field in form.Where(f => !new[] { "username", "password", "clientid", "siteid", "gateid", "extrakey" }.Contains(f.Key, StringComparer.OrdinalIgnoreCase)))
                fields[field.Key] = field.Value;
            string key = Int(form.Get("gateid")) + "|" + form.Get("extrakey");
            KeyValuePair<int, Fields> kept;
            int extraid = extras.TryGetValue(key, out kept) ? kept.Key : extras.Count + 1;
            extras[key] = new KeyValuePair<int, Fields>(extraid, fields);
            return Success(X("datablock", X("extraid", extraid)));
        }

        object GetExtra(Fields form)
        {
            KeyValuePair<int, Fields> kept;
            if (!extras.TryGetValue(Int(form.Get("gateid")) + "|" + form.Get("extrakey"), out kept)) throw new Refusal("No extra data is kept for gateid " + form.Get("gateid") + " and extrakey " + form.Get("extrakey"));
            return Success(X("datablock", X("extraid", kept.Key) + String.Concat(kept.Value.Select(f => X(f.Key, f.Value)))));
        }
    }
}
