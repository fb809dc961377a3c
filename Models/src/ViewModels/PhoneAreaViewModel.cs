namespace Models.ViewModels
{
    /// <summary>
    /// 号码归属地
    /// </summary>
    public class PhoneAreaViewModel
    {
        /// <summary>
        /// 号码或号段
        /// </summary>
        public string Number { get; set; }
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
    }
}
