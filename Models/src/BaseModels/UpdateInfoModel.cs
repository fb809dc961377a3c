using System;
using System.Xml.Serialization;
using Models.Enums;

namespace Models.BaseModels
{
    /// <summary>
    /// 更新配置文件版本的数据模型
    /// </summary>
    [Serializable]
    [XmlRoot("Update")]
    public class UpdateInfoModel
    {
        /// <summary>
        /// Only DownloadThreadCount gets a default, set to one so a download runs on a single
        /// thread unless changed. The other ints stay zero and the strings stay null until set or
        /// read from XML.
        /// </summary>
        public UpdateInfoModel()
        {
            // The property is XmlIgnore, so this constructor value is the one in effect after
            // deserializing. A saved thread count is never written to the file or read back from
            // it.
            this.DownloadThreadCount = 1;
        }

        /// <summary>
        /// 应用程序名
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// 程序要安装的目录
        /// </summary>
        public string AppInstallRoot { get; set; }
        /// <summary>
        /// 程序主配置文件升级URL，可以HTTP或FTP地址
        /// </summary>
        public string UpdateConfigUrl { get; set; }
        /// <summary>
        /// 程序升级更新文件URL，可以HTTP或FTP地址
        /// </summary>
        public string UpdateAppUrl { get; set; }
        /// <summary>
        /// 更新描述，为升级说明文本
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 升级更新文件下载后的保存路径
        /// </summary>
        public string SavePath { get; set; }
        /// <summary>
        /// 升级文件的版本号
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 主版本号
        /// </summary>
        public int MajorVersion { get; set; }
        /// <summary>
        /// 次版本号
        /// </summary>
        public int MinorVersion { get; set; }
        /// <summary>
        /// 私有版本号
        /// </summary>
        public int PrivateVersion { get; set; }
        /// <summary>
        /// 生成版本号
        /// </summary>
        public int BuildVersion { get; set; }
        /// <summary>
        /// 文件下载线程数
        /// </summary>
        [XmlIgnore]
        public int DownloadThreadCount { get; set; }
        /// <summary>
        /// 文件下载过程中的状态变化
        /// </summary>
        public UpdateState UpdateState { get; set; }
        /// <summary>
        /// 更新配置文件记录的文件名
        /// </summary>
        public string ConfigFileName { get; set; }
        /// <summary>
        /// 更新程序记录的文件名
        /// </summary>
        public string AppFileName { get; set; }
    }
}
