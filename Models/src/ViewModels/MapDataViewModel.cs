namespace Models.ViewModels
{
    /// <summary>
    /// 高德地图数据
    /// </summary>
    public class MapDataViewModel
    {
        /// <summary>
        /// Id
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// POI类型
        /// </summary>
        public string types { get; set; }
        /// <summary>
        /// 省
        /// </summary>
        public string province { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }
        /// <summary>
        /// 区
        /// </summary>
        public string area { get; set; }
        /// <summary>
        /// 检索的关键字
        /// </summary>
        public string ss_keyword { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string shop_name { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 固话
        /// </summary>
        public string landline { get; set; }
        /// <summary>
        /// 营业时间
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// 该POI ID
        /// </summary>
        public string keyword { get; set; }
        /// <summary>
        /// 经纬度
        /// </summary>
        public string nav_lola { get; set; }
    }
}
