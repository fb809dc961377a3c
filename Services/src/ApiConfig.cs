/*
 * Holds the base addresses and the relative endpoint paths that callers join by plain string
 * concatenation, as base plus path. Each base ends with a slash and no path starts with one, so
 * the join needs no separator. FileUploadBaseUrl also serves as the prefix that upload results are
 * turned into and later stripped from.
 */
namespace Services
{
    public class ApiConfig
    {
        /// <summary>
        /// 二维码服务器地址
        /// </summary>
        public const string QrCodeBaseUrl = "http://qr.example/code/";

        /// <summary>
        /// 地图服务器地址
        /// </summary>
        public const string MapBaseUrl = "http://api.example/member5/public/index.php/api/map/";

        /// <summary>
        /// 用户中心服务器地址
        /// </summary>
        public const string UserBaseUrl = "http://api.example/member/index.php/";

        /// <summary>
        /// 归属地服务器地址
        /// </summary>
        public const string BelongBaseUrl = "http://203.0.113.10:9001/api/";

        /// <summary>
        /// 文件存储服务器地址
        /// </summary>
        public const string FileUploadBaseUrl = "http://203.0.113.10:9002/";

        /// <summary>
        /// 分析二维码地址
        /// </summary>
        public const string AnalyseQrImage = "qrreader/qrReader.php";

        /// <summary>
        /// 生成名片二维码图片地址
        /// </summary>
        public const string GenerateQrCodeForCard = "qrcreate/qrcode64_vcard.php";

        /// <summary>
        /// 生成文件下载二维码图片地址
        /// </summary>
        public const string GenerateDownloadQrCodeForFile = "qrcreate/qrcode64_upload.php";

        /// <summary>
        /// 生成字符串二维码图片地址
        /// </summary>
        public const string GenerateQrCodeForString = "qrcreate/qrcode64_create.php";

        /// <summary>
        /// 地图
        /// </summary>
        public const string Map = "map";

        /// <summary>
        /// This constant, the five after it and PushContactList all hold the same path, so joined
        /// to one base they give one identical address; changing one of them moves only the callers
        /// that use that one.
        /// </summary>
        public const string RequestValidCodeByEmail = "Client";

        public const string CanRegister = "Client";

        public const string Regist = "Client";

        public const string Login = "Client";

        public const string ForgetPwd = "Client";

        public const string ActiveCard = "Client";

        /// <summary>
        /// 上传通信录
        /// </summary>
        public const string PushContactList = "Client";

        /// <summary>
        /// 根据号码获取归属地信息
        /// </summary>
        public const string PhoneAreaByNumber = "PhoneArea/PhoneAreaByNumber";

        /// <summary>
        /// 根据号码获取归属地信息
        /// </summary>
        public const string PhoneAreasByNumbers = "PhoneArea/PhoneAreasByNumbers";

        /// <summary>
        /// 获取号段
        /// </summary>
        public const string GetNumberSegments = "PhoneArea/GetNumberSegments";
    }
}
