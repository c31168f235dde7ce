/*
 * Round-trips one StoreAndForwardRecord through ToXML and FromXML into a fresh record. The test
 * checks that every field set on the source comes back, including the record's own fields, the
 * fields of its Req request and the industry_specifics dictionary.
 */
using System.Collections.Generic;
using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class StoreAndForwardTests
    {
        [Fact]
        public void RecordSurvivesToXmlThenFromXml()
        {
            // Req is used without being assigned, so a new record already holds a request whose
            // industry_specifics accepts Add.
            var record = new StoreAndForwardRecord();
            record.StoredTransactionId = 7;
            record.Signature = "c2lnbmF0dXJl";
            record.Created = "12/13/2026 10:00";
            record.State = "queued";
            record.Filename = "saf7.xml";
            record.Req.username = "merchant";
            record.Req.siteid = 12;
            record.Req.cardnumber = "4111111111111111";
            record.Req.amount = "10.00";
            record.Req.state = "CA";
            record.Req.deferred_authorization = "Y";
            record.Req.industry_specifics.Add("folio", "A1");
            record.Req.industry_specifics.Add("room", "204");

            var copy = new StoreAndForwardRecord();
            copy.FromXML(record.ToXML());

            Assert.Equal(7, copy.StoredTransactionId);
            Assert.Equal("c2lnbmF0dXJl", copy.Signature);
            Assert.Equal("12/13/2026 10:00", copy.Created);
            Assert.Equal("queued", copy.State);
            Assert.Equal("saf7.xml", copy.Filename);
            Assert.Equal("merchant", copy.Req.username);
            Assert.Equal(12, copy.Req.siteid);
            Assert.Equal("4111111111111111", copy.Req.cardnumber);
            Assert.Equal("10.00", copy.Req.amount);
            Assert.Equal("CA", copy.Req.state);
            Assert.Equal("Y", copy.Req.deferred_authorization);
            // Dictionary equality compares keys and values, so both entries must come back and no
            // others.
            Assert.Equal(new Dictionary<string, string> { { "folio", "A1" }, { "room", "204" } }, copy.Req.industry_specifics);
        }
    }
}
