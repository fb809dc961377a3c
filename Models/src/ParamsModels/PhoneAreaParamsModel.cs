using Models.BaseModels;
using System.Collections.Generic;

namespace Models.ParamsModels
{
    /// <summary>
    /// 查询参数
    /// </summary>
    public class PhoneAreaParamsModel : BaseParamsModel
    {
        /// <summary>
        /// 省
        /// </summary>
        public string Province { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// 网络类型
        /// </summary>
        public string Isp { get; set; }
        /// <summary>
        /// 查询号段列表
        /// </summary>
        public List<string> NumberList { get; set; }
        /// <summary>
        /// 手机号前7位号段
        /// </summary>
        public string Number { get; set; }
    }
}
