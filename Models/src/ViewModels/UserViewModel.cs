using System;

namespace Models.ViewModels
{
    /// <summary>
    /// User record as exchanged with the server. Both status and vip are plain ints, and the vip
    /// start and end times are nullable, so a user who was never vip can carry null dates.
    /// </summary>
    public class UserViewModel
    {
        /// <summary>
        /// This int id is separate from the long id on map records, and TokenModel.userid is a
        /// separate int as well.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string username { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime create_time { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 是否vip
        /// </summary>
        public int vip { get; set; }
        /// <summary>
        /// vip开始时间
        /// </summary>
        public DateTime? vip_add_time { get; set; }
        /// <summary>
        /// vip结束时间
        /// </summary>
        public DateTime? vip_end_time { get; set; }
        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// token
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string brand { get; set; }
}
}
