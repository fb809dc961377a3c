/*
 * Wraps QR reading and creation as form posts to remote scripts, with one fixed URL per operation.
 * Each method fills a dictionary, passes it to RequestHelper.PostRequestParamsDic, and returns the
 * reply's data string when code is zero; any other code throws CustomerException with the reply's
 * msg. The two reader overloads share one URL and differ only in whether they send a file URL or
 * the image itself. The class keeps no state between calls.
 */
using Helpers;
using Models.BaseModels;
using Models.ViewModels;
using Services.Interfaces;
using System;
using System.Collections.Generic;

namespace Services.Services
{
    public class QRCodeService : IQRCode
    {
        /// <summary>
        /// This overload is not declared in IQRCode, so only callers holding a QRCodeService reach
        /// it; the URL is forwarded untouched under "url".
        /// </summary>
        public string AnalyseQrImage(string fileUrl)
        {
            string apiurl = "http://jf.contacts.example/code/qrreader/qrReader.php";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("url", fileUrl);
            ApiReturnModel<string> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<string>>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            return rmodel.data;
        }
        public string AnalyseQrImage(byte[] fileBytes)
        {
            string apiurl = "http://jf.contacts.example/code/qrreader/qrReader.php";
            // The bytes are sent inline as a data URI with a fixed PNG label; for example, the
            // bytes 01 02 03 encode to "AQID". A null array makes Convert throw
            // ArgumentNullException before any request is made.
            string image = "data:image/png;base64," + Convert.ToBase64String(fileBytes);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("image", image);
            ApiReturnModel<string> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<string>>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            return rmodel.data;
        }

        /// <summary>
        /// Each of the six card fields is sent under its own key, and null arguments are still
        /// added, so how they are sent depends on RequestHelper.
        /// </summary>
        public string GenerateQrCodeForCard(string lname, string fname, string tel, string org, string position, string email)
        {
            string apiurl = "http://jf.contacts.example/code/qrcreate/qrcode64_vcard.php";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("lname", lname);
            dic.Add("fname", fname);
            dic.Add("tel", tel);
            dic.Add("org", org);
            dic.Add("position", position);
            dic.Add("email", email);
            ApiReturnModel<string> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<string>>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            return rmodel.data;

        }
        /// <summary>
        /// The file URL is posted under the key "filename".
        /// </summary>
        public string GenerateDownloadQrCodeForFile(string fileurl)
        {
            string apiurl = "http://jf.contacts.example/code/qrcreate/qrcode64_upload.php";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("filename", fileurl);
            ApiReturnModel<string> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<string>>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            return rmodel.data;
        }
        public string GenerateQrCodeForString(string content)
        {
            string apiurl = "http://jf.contacts.example/code/qrcreate/qrcode64_create.php";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("body", content);
            // The size, margin and far entries are fixed strings, so callers cannot change them
            // through this method.
            dic.Add("size", "20");
            dic.Add("margin", "0");
            dic.Add("far", "L");
            ApiReturnModel<string> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<string>>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            return rmodel.data;
        }
    }
}
