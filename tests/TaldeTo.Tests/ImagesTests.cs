using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TaldeTo;
using Xunit;

namespace TaldeToTests
{
    public class ImagesTests : GatewayTest
    {
        /// <summary>
        /// Draws one diagonal line on a blank bitmap and returns it as base64 PNG. The tests pick
        /// different sizes, so each image gives its own string and a download can be matched to its
        /// upload.
        /// </summary>
        static string Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var output = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap)) graphics.DrawLine(Pens.Black, 0, 0, width - 1, height - 1);
                bitmap.Save(output, ImageFormat.Png);
                return Convert.ToBase64String(output.ToArray());
            }
        }

        int SaleId()
        {
            return int.Parse(Sale(Visa, "10.00").gateid);
        }

        [Fact]
        public void UploadsAreKept()
        {
            int gateid = SaleId();

            Assert.Equal("Success", root.Images.UploadCheck(new Images.UploadCheckRequest("merchant", "secret", 5, gateid, "PNG", Png(60, 30))).response);
            Assert.Equal("Success", root.Images.UploadSignature(new Images.UploadSignatureRequest("merchant", "secret", 5, gateid, "PNG", Png(40, 20))).response);
            var receipt = root.Images.UploadReceipt(new Images.UploadReceiptRequest("merchant", "secret", 5, gateid, "PNG", Png(20, 50)));
            Assert.Equal("Success", receipt.response);
            Assert.Contains("<gateid>" + gateid + "</gateid>", receipt.datablock);

            Assert.Equal("Error", root.Images.UploadCheck(new Images.UploadCheckRequest("merchant", "secret", 5, gateid, "PNG", "not base64!")).response);
        }

        [Fact]
        public void DownloadsReturnWhatWasUploaded()
        {
            int gateid = SaleId();
            string check = Png(60, 30), signature = Png(40, 20), receipt = Png(20, 50);
            root.Images.UploadCheck(new Images.UploadCheckRequest("merchant", "secret", 5, gateid, "PNG", check));
            root.Images.UploadSignature(new Images.UploadSignatureRequest("merchant", "secret", 5, gateid, "PNG", signature));
            root.Images.UploadReceipt(new Images.UploadReceiptRequest("merchant", "secret", 5, gateid, "PNG", receipt));

            var checkreply = root.Images.DownloadCheck(new Images.DownloadCheckRequest("merchant", "secret", gateid));
            Assert.Equal(check, checkreply.imagedata);
            Assert.Equal("PNG", checkreply.filetype);
            Assert.Equal("BASE64", checkreply.fileformat);
            Assert.Equal(signature, root.Images.DownloadSignature(new Images.DownloadSignatureRequest("merchant", "secret", gateid)).imagedata);
            Assert.Equal(receipt, root.Images.DownloadReceipt(new Images.DownloadReceiptRequest("merchant", "secret", gateid)).imagedata);
        }

        [Fact]
        public void SignatureComesBackAsAnImageOfTheAskedSize()
        {
            int gateid = SaleId();
            root.Images.UploadSignature(new Images.UploadSignatureRequest("merchant", "secret", 5, gateid, "PNG", Png(40, 20)));

            var reply = root.Images.GetSignatureImage(new Images.GetSignatureImageRequest("merchant", "secret", gateid, "PNG", 80, 30, 1, false, 0, false, false));

            Assert.Equal("Success", reply.response);
            Assert.Equal(80, reply.image.Width);
            Assert.Equal(30, reply.image.Height);
            Assert.Equal(ImageFormat.Png, reply.image.RawFormat);
        }

        [Fact]
        public void ReceiptTextIsRead()
        {
            var sale = Sale(Visa, "10.00");

            var reply = root.Images.GetReceipt(new Images.GetReceiptRequest("merchant", "secret", int.Parse(sale.gateid)));

            Assert.Equal("Success", reply.response);
            Assert.Contains("amount: 10.00", reply.receipttext);
            Assert.Contains("card: VISA 1111", reply.receipttext);
            Assert.Contains("authcode: " + sale.authcode, reply.receipttext);
        }

        [Fact]
        public void UnknownTransactionReceiptIsAFailedPost()
        {
            var reply = root.Images.GetReceipt(new Images.GetReceiptRequest("merchant", "secret", 4242));

            Assert.Equal("Error", reply.response);
            Assert.Equal("", reply.receipttext);
        }

        [Fact]
        public void EMVReceiptDataComesAsXmlOrText()
        {
            int gateid = SaleId();
            root.Transact.ProcessTransactionCompletion(new Transact.ProcessTransactionCompletionRequest { username = "merchant", gateid = gateid, emvtags = "9F2608ABCD" });

            root.debug = true;
            var xml = root.Images.GetEMVReceiptData(new Images.GetEMVReceiptDataRequest("merchant", "", "secret", gateid, "Yes"));
            Assert.Equal("Success", xml.response);
            Assert.StartsWith("<datablock>", xml.receipttext);
            Assert.Contains("<emvtags>9F2608ABCD</emvtags>", xml.receipttext);
            Assert.DoesNotContain("clientid", xml.senddata);

            var text = root.Images.GetEMVReceiptData(new Images.GetEMVReceiptDataRequest("merchant", "12", "secret", gateid, "No"));
            Assert.Equal("Success", text.response);
            Assert.Contains("emvtags: 9F2608ABCD", text.receipttext);
            Assert.DoesNotContain("<", text.receipttext);
            // clientid is empty in the first request and 12 in the second. senddata is expected to
            // leave it out when it is empty and to send it when it is set.
            Assert.Contains("clientid=12", text.senddata);

            var request = new Images.GetEMVReceiptDataRequest { username = "merchant", gateid = gateid };
            Assert.StartsWith("<datablock>", root.Images.GetEMVReceiptData(request).receipttext);
            // A fresh free port has no listener, so pointing statsURL there is expected to make
            // the call fail, which shows this request goes to statsURL.
            root.statsURL = "http://127.0.0.1:" + FreePort();
            Assert.Equal("Error", root.Images.GetEMVReceiptData(request).response);
        }

        [Fact]
        public void SendReceiptReportsEmailSmsAndCopy()
        {
            var request = new Images.SendReceiptRequest("merchant", "secret", SaleId(), "Y", "5550100", "Yes", "ann@example.com", "T", "books@example.com");

            var reply = root.Images.SendReceipt(request);

            Assert.Equal("Success", reply.response);
            Assert.Equal("sent", reply.email_result.status);
            Assert.Contains("5550100", reply.sms_result.info);
            Assert.Contains("books@example.com", reply.cc_result.info);
        }
    }
}
