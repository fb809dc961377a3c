/*
 * Sends blocking POST requests, as form fields or as a JSON body, after attaching the current
 * user's id, time and token. Both paths throw CustomerException on a non-success HTTP status and
 * parse the JSON reply into T. On reply code 0 they store the returned time and token in
 * UserInfo.Current for the next request.
 */
using Helpers;
using Models.BaseModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;

namespace Services
{
    public class RequestHelper
    {
        /// <summary>
        /// Adds id, time and token only where the caller left them out, so caller values win; the
        /// keys go into the caller's own dictionary.
        /// </summary>
        public static T PostRequestParamsDic<T>(string url, Dictionary<string, string> dic) where T : BaseApiReturnModel
        {
            //用户id
            if (!dic.ContainsKey("id"))
                dic.Add("id", UserInfo.Current.UserId + "");
            if (!dic.ContainsKey("time"))
                dic.Add("time", UserInfo.Current.Time + "");
            if (!dic.ContainsKey("token"))
                dic.Add("token", UserInfo.Current.Token ?? "");

            var client = HttpClientHelper.GetClient(-1);

            var cont = new FormUrlEncodedContent(dic);

            var res = client.PostAsync(url, cont).Result;

            if (!res.IsSuccessStatusCode)
            {
                res.Dispose();
                throw new CustomerException("请求远程服务失败，请稍后重试");
            }

            var con = res.Content.ReadAsStringAsync().Result;

            var data = JsonConvert.DeserializeObject<T>(con);

            SetToken(data);

            return data;
        }

        public static T PostRequest<T>(string url, BaseParamsModel obj) where T : BaseApiReturnModel
        {
            // Unlike the dictionary version, this always overwrites any identity the caller put on
            // obj.
            FillToken(obj);

            var client = HttpClientHelper.GetClient(-1);

            var resp = client.PostAsJsonAsync(url, obj).Result;

            if (!resp.IsSuccessStatusCode)
            {
                resp.Dispose();
                throw new CustomerException("请求远程服务失败，请稍后重试");
            }

            var str = resp.Content.ReadAsStringAsync().Result;

            var data = JsonConvert.DeserializeObject<T>(str);

            SetToken(data);

            return data;
        }

        private static void FillToken(BaseParamsModel model)
        {
            model.userid = UserInfo.Current.UserId;
            model.time = UserInfo.Current.Time;
            model.token = UserInfo.Current.Token;
        }

        private static void SetToken(BaseApiReturnModel model)
        {
            // A reply with a nonzero code leaves the stored time and token as they were.
            if (model.code != 0)
                return;

            UserInfo.Current.Time = model.time;
            UserInfo.Current.Token = model.token;
        }
    }
}
