using System.ComponentModel;

namespace Models.Enums
{
    /// <summary>
    /// 查询地图类别
    /// </summary>
    public enum MapPlatformEnums
    {
        /// <summary>
        /// Zero is the enum default, so an unset platform value reads as All.
        /// </summary>
        All = 0,
        /// <summary>
        /// 百度地图
        /// </summary>
        Baidu = 1,
        /// <summary>
        /// 腾讯地图
        /// </summary>
        Tencent = 2,
        /// <summary>
        /// 高德地图
        /// </summary>
        Gaode = 3
    }

    //导出Csv类别
    public enum MapExportCsvEnums
    {
        /// <summary>
        /// The Description text gives the display label for each value. Values start at one, so a
        /// default of zero matches neither member.
        /// </summary>
        [Description("固话")]
        Phone = 1,
        [Description("手机")]
        Mobile = 2
    }
}
