namespace Models.BaseModels
{
    /// <summary>
    /// Empty base for query parameters. It exists so every params model carries the token check
    /// fields from TokenModel.
    /// </summary>
    public class BaseParamsModel : TokenModel
    {
    }

    /// <summary>
    /// 基础参数基类
    /// </summary>
    public class TokenModel
    {
        /// <summary>
        /// 是否需要token校验
        /// </summary>
        public bool IsNeedCheckToken { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        public int userid { get; set; }
        /// <summary>
        /// 验证token所需的当前时间
        /// </summary>
        public long time { get; set; }
        /// <summary>
        /// 验证token所需的token值
        /// </summary>
        public string token { get; set; }
    }
}
