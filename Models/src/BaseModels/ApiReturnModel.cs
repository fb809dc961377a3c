namespace Models.BaseModels
{
    /// <summary>
    /// Generic reply wrapper that carries data next to the code, msg, total and tag fields
    /// inherited from the base, along with the token fields from TokenModel.
    /// </summary>
    public class ApiReturnModel<T> : BaseApiReturnModel
    {
        /// <summary>
        /// 数据源
        /// </summary>
        public T data { get; set; }
    }

    /// <summary>
    /// Replies inherit the token fields as well, so a reply can carry the same userid, time and
    /// token values that requests send.
    /// </summary>
    public class BaseApiReturnModel : TokenModel
    {
        /// <summary>
        /// 状态值 1成功 0失败 -1登录过期 -2登录未验证 -3结算和套餐展示 -4验证失败
        /// </summary>
        public int code { get; set; }
        /// <summary>
        /// 提示信息
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        public long total { get; set; }

        /// <summary>
        /// 同步回调参数 从请求接口中取出来一同返回的参数
        /// </summary>
        public object tag { get; set; }
    }
}
