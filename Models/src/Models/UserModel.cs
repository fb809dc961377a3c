namespace Models.Models
{
    /// <summary>
    /// 保存的登录信息
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 密码，当前用户的 DPAPI 密文（Base64）
        /// </summary>
        public string Password { get; set; }
    }
}
