/*
 * Checks that each settings class fills its public fields from the tag text passed to DeSerialize.
 * The input does not need a single root element: cCER and the check gateway classes read bare
 * sibling tags. A tag left out reads as an empty string, as conversion_only shows for cECC.
 */
using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class SettingsTests
    {
        [Fact]
        public void EachSettingsClassReadsItsTags()
        {
            var ecc = new cECC();
            ecc.DeSerialize("<ecc><active>1</active><service_type>GUARANTEE</service_type><swipe_dl_dob_prompt_floor>50.00</swipe_dl_dob_prompt_floor><certegy_merchant_id>991</certegy_merchant_id></ecc>");
            Assert.Equal("1", ecc.active);
            Assert.Equal("GUARANTEE", ecc.service_type);
            Assert.Equal("50.00", ecc.swipe_dl_dob_prompt_floor);
            Assert.Equal("991", ecc.certegy_merchant_id);
            Assert.Equal("", ecc.conversion_only);

            var cer = new cCER();
            cer.DeSerialize("<merchantid>M5</merchantid><transtype>SALE</transtype>");
            Assert.Equal("M5", cer.merchantid);
            Assert.Equal("SALE", cer.transtype);

            // One string feeds both cGTI and cCGW, so both must read the same four tags into
            // fields of the same names.
            const string checkgateway = "<seccodes>PPD,CCD</seccodes><defaultseccode>PPD</defaultseccode><defaulttranstype>SALE</defaulttranstype><popverificationonly>no</popverificationonly>";
            var gti = new cGTI();
            gti.DeSerialize(checkgateway);
            var cgw = new cCGW();
            cgw.DeSerialize(checkgateway);
            Assert.Equal(new[] { "PPD,CCD", "PPD", "SALE", "no" }, new[] { gti.seccodes, gti.defaultseccode, gti.defaulttranstype, gti.popverificationonly });
            Assert.Equal(new[] { "PPD,CCD", "PPD", "SALE", "no" }, new[] { cgw.seccodes, cgw.defaultseccode, cgw.defaulttranstype, cgw.popverificationonly });

            var gms = new cGMS();
            gms.DeSerialize("<seccodes>WEB</seccodes><defaultseccode>WEB</defaultseccode>");
            // cVER is built with a null argument, and DeSerialize still reads its tags.
            var ver = new cVER(null);
            ver.DeSerialize("<seccodes>TEL</seccodes><defaultseccode>TEL</defaultseccode>");
            Assert.Equal("WEB", gms.seccodes);
            Assert.Equal("WEB", gms.defaultseccode);
            Assert.Equal("TEL", ver.seccodes);
            Assert.Equal("TEL", ver.defaultseccode);
        }
    }
}
