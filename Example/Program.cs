/*
 * Runs one sample pass over the client libraries, each step feeding the next. A phone number's
 * region is looked up. A text is turned into a QR code PNG and decoded again. That PNG is written
 * to a temp file and uploaded. The returned URL is downloaded with DownloadHelper, and the result
 * is compared byte for byte with the PNG. Command-line arguments can replace the sample number and
 * the QR text.
 */
using Download;
using Helpers;
using log4net.Config;
using Services.Services;
using System;
using System.IO;
using System.Threading;

namespace Example
{
    /// <summary>
    /// Does a host program's part: configures log4net, then calls the libraries against the servers
    /// (the stand-in in stubs/Server, reached through http_proxy) and logs what comes back.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            BasicConfigurator.Configure();

            // The first argument, if given, is the number to look up; otherwise a fixed sample
            // number is used.
            string number = args.Length > 0 ? args[0] : "13926501234";
            var area = new BelongService().SearchBelongByNumber(number);
            Log4NetHelper.Info(number + " 归属地: " + area.Province + " " + area.City + " " + area.Isp);

            var qr = new QRCodeService();
            string text = args.Length > 1 ? args[1] : "二维码示例 " + DateTime.Now.ToString("s");
            string uri = qr.GenerateQrCodeForString(text);
            // The QR service returns a data URI, and GetBytesFromBase64 decodes only the part
            // after its comma into the PNG bytes.
            byte[] png = Utils.GetBytesFromBase64(uri);
            Log4NetHelper.Info("二维码 PNG " + png.Length + " 字节，读回: " + qr.AnalyseQrImage(png));

            string file = Path.Combine(Path.GetTempPath(), "example-qrcode.png");
            Utils.WriteToFile(file, png);
            // Result blocks Main until the upload task finishes and rethrows its failure wrapped
            // in an AggregateException.
            string url = new FileUploadService().SaveFileAsync(file, 1).Result;
            Log4NetHelper.Info("已存储: " + url);

            // Set by the DownloadComplete handler, so the wait below ends as soon as the download
            // reports completion.
            var done = new ManualResetEvent(false);
            using (var helper = new DownloadHelper(url, Path.Combine(Path.GetTempPath(), "example-download")))
            {
                helper.DownloadedBytes += (s, e) => Log4NetHelper.Info("已下载 " + e.DownloadedCount + " / " + e.Total + " 字节");
                helper.DownloadComplete += (s, e) => done.Set();
                helper.DownloadAsync();
                // Waits at most 30 seconds, and the comparison below runs even if the wait timed
                // out.
                done.WaitOne(30000);
                // The Base64 strings are equal exactly when the two byte arrays are equal.
                bool same = Convert.ToBase64String(File.ReadAllBytes(helper.DownloadedFileName)) == Convert.ToBase64String(png);
                Log4NetHelper.Info("下载到 " + helper.DownloadedFileName + "，与上传的文件" + (same ? "相同" : "不同"));
            }
        }
    }
}
