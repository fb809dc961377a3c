using System.ComponentModel;

namespace Models.Enums
{
    /// <summary>
    /// 升级过程中的状态枚举
    /// </summary>
    public enum UpdateState
    {
        /// <summary>
        /// 没有进行升级
        /// </summary>
        [Description("没有进行升级")]
        None = 0,
        /// <summary>
        /// 正在下载升级配置文件
        /// </summary>
        [Description("正在下载升级配置文件")]
        DownloadingConfig = 1,
        /// <summary>
        /// 已下载升级配置文件
        /// </summary>
        [Description("已下载升级配置文件")]
        DownloadedConfig = 2,
        /// <summary>
        /// 正在下载升级文件
        /// </summary>
        [Description("正在下载升级文件")]
        DownloadingUpdateFile = 3,
        /// <summary>
        /// 已下载升级文件
        /// </summary>
        [Description("已下载升级文件")]
        DownloadedUpdateFile = 4,
    }
}
