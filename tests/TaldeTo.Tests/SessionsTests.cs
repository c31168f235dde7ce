/*
 * Runs the session calls on root.Sessions and checks how each reply maps the gateway's answer into
 * its fields. Most tests start from a session made by Create and then read it back through Check,
 * so one session id is chained through create, check, search, spawn, cancel and destroy. Create
 * and Check always send the same merchant credentials. SessionLinksAreBuiltOnStatsURL checks link
 * strings built from statsURL rather than a reply.
 */
using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class SessionsTests : GatewayTest
    {
        /// <summary>
        /// Makes a session with three user fields and returns its id. The amount and transtype can
        /// vary so the search test can tell sessions apart, while clientid 3 and siteid 5 stay
        /// fixed, and the search test reads siteid 5 back.
        /// </summary>
        string Create(string amount = "19.99", string transtype = "SALE")
        {
            var request = new Sessions.CreateSessionRequest { username = "merchant", password = "secret", clientid = 3, siteid = 5, formname = "paypage", transtype = transtype, amount = amount };
            request.userfields.Add("custom1", "blue");
            request.userfields.Add("invoice", "INV-9");
            // The surcharge is given as a user field, yet
            // CheckSessionReturnsTheUserFieldsGivenAtCreation expects it back in reply.surcharge.
            request.userfields.Add("surcharge", "0.60");
            return root.Sessions.CreateSession(request).sessionid;
        }

        Sessions.CheckSessionReply Check(string sessionid)
        {
            return root.Sessions.CheckSession(new Sessions.CheckSessionRequest { username = "merchant", password = "secret", sessionid = sessionid });
        }

        [Fact]
        public void CreateSessionReturnsItsId()
        {
            // A bare request with no userfields, clientid or siteid must still succeed and yield a
            // non-empty sessionid.
            var request = new Sessions.CreateSessionRequest { username = "merchant", password = "secret", formname = "paypage", transtype = "SALE", amount = "5.00" };

            var reply = root.Sessions.CreateSession(request);

            Assert.Equal("Success", reply.response);
            Assert.NotEqual("", reply.sessionid);
        }

        [Fact]
        public void SessionLinksAreBuiltOnStatsURL()
        {
            // Each link is statsURL plus a fixed path. MultiSession adds the amount as a second
            // query parameter, so id abc and amount 5.00 give showsession's path with
            // ?sessionid=abc&amount=5.00 on multisession.
            Assert.Equal(root.statsURL + "/soft/showsession.asp?sessionid=abc", root.Sessions.ShowSessionURL("abc"));
            Assert.Equal(root.statsURL + "/soft/multisession.asp?sessionid=abc&amount=5.00", root.Sessions.MultiSession(new Sessions.MultiSessionRequest { sessionid = "abc", amount = "5.00" }));
        }

        [Fact]
        public void CheckSessionReturnsTheUserFieldsGivenAtCreation()
        {
            string sessionid = Create();

            var reply = Check(sessionid);

            Assert.Equal("Success", reply.response);
            Assert.Equal(sessionid, reply.sessionid);
            // A newly made session reads completed as no.
            Assert.Equal("no", reply.completed);
            Assert.Equal("SALE", reply.transtype);
            Assert.Equal("blue", reply.userfields["custom1"]);
            Assert.Equal("INV-9", reply.userfields["invoice"]);
            Assert.Equal("0.60", reply.surcharge);
            // The session id has its own reply field and is not copied into userfields.
            Assert.False(reply.userfields.ContainsKey("sessionid"));
        }

        [Fact]
        public void UnknownSessionIsAnErrorWithEmptyFields()
        {
            var reply = Check("nosuchsession");

            // An unknown id gives Error with an empty sessionid and an empty userfields collection
            // rather than nulls.
            Assert.Equal("Error", reply.response);
            Assert.Equal("", reply.sessionid);
            Assert.Empty(reply.userfields);
        }

        [Fact]
        public void SendSessionReportsEachChannel()
        {
            // Both channels are asked for but no phone field is set. Email reports sent and names
            // the address in info, SMS reports error, and the overall response is still Success.
            var request = new Sessions.SendSessionRequest { username = "merchant", password = "secret", sessionid = Create(), email = "ann@example.com", send_email = "Y", send_sms = "1" };

            var reply = root.Sessions.SendSession(request);

            Assert.Equal("Success", reply.response);
            Assert.Equal("sent", reply.email_result.status);
            Assert.Contains("ann@example.com", reply.email_result.info);
            Assert.Equal("error", reply.sms_result.status);

            // Clearing username on the same request object turns the whole reply into Error.
            request.username = "";
            Assert.Equal("Error", root.Sessions.SendSession(request).response);
        }

        [Fact]
        public void SearchSessionsFiltersAndKeepsTheAskedOrder()
        {
            // Three sessions are made: the first and third are SALE and the middle one is AUTH, so
            // filtering on SALE leaves two.
            string first = Create("10.00");
            Create("20.00", "AUTH");
            string third = Create("30.00");

            // With reverseorder 0 the test expects creation order, so first comes before third.
            var reply = root.Sessions.SearchSessions(new Sessions.SearchSessionsRequest { username = "merchant", transtype = "SALE", reverseorder = "0" });

            Assert.Equal("Success", reply.response);
            Assert.Equal(new[] { first, third }, new[] { reply.sessions[0].sessionid, reply.sessions[1].sessionid });
            Assert.Equal(2, reply.sessions.Count);
            // sessions[1] is the third session, made with 30.00, and siteid 5 comes from Create.
            Assert.Equal("30.00", reply.sessions[1].amount);
            Assert.Equal(5, reply.sessions[0].siteid);
        }

        [Fact]
        public void SessionFieldsAreRead()
        {
            var reply = root.Sessions.GetSessionFields(new Sessions.GetSessionFieldsRequest { username = "merchant", password = "secret", sessionid = Create() });

            // fields holds both the request's own fields, such as formname and amount, and its
            // user fields, such as custom1.
            Assert.Equal("paypage", reply.fields["formname"]);
            Assert.Equal("19.99", reply.fields["amount"]);
            Assert.Equal("blue", reply.fields["custom1"]);
        }

        [Fact]
        public void SpawnedSessionTakesTheNewAmount()
        {
            string parent = Create();

            // Spawning is given no credentials here, only the parent id and the new amount.
            var reply = root.Sessions.SpawnSession(new Sessions.SpawnSessionRequest { sessionid = parent, amount = "7.50" });

            Assert.Equal("Success", reply.response);
            Assert.NotEqual(parent, reply.sessionid);
            var spawned = Check(reply.sessionid);
            // The new amount shows up in the spawned session's userfields, while custom1 is
            // carried over from the parent.
            Assert.Equal("7.50", spawned.userfields["amount"]);
            Assert.Equal("blue", spawned.userfields["custom1"]);
        }

        [Fact]
        public void CancelSessionOnlyOnce()
        {
            // clientid is a string on this request, unlike the int on CreateSessionRequest.
            var request = new Sessions.CancelSessionRequest { username = "merchant", password = "secret", clientid = "3", sessionid = Create() };

            Assert.Equal("Success", root.Sessions.CancelSession(request).response);
            // Cancelling the same session a second time gives Error with an empty datablock.
            var again = root.Sessions.CancelSession(request);
            Assert.Equal("Error", again.response);
            Assert.Equal("", again.datablock);
        }

        [Fact]
        public void DestroyedSessionIsGone()
        {
            string sessionid = Create();

            var reply = root.Sessions.DestroySession(new Sessions.DestroySessionRequest { username = "merchant", password = "secret", sessionid = sessionid });

            Assert.Equal("Success", reply.response);
            // After destroy, Check on the id gives Error, the same as for an unknown session.
            Assert.Equal("Error", Check(sessionid).response);
        }
    }
}
