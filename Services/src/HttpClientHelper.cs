/*
 * Hands out one HttpClient kept in a static field. The client is built with a keep-alive header
 * and a timeout on the first call, and later calls return it unchanged, so their argument has no
 * effect.
 */
using System;
using System.Net.Http;

namespace Services
{
    public class HttpClientHelper
    {
        private static HttpClient client;

        /// <summary>
        /// 获取客户端
        /// </summary>
        /// <param name="second">默认30s</param>
        /// <returns></returns>
        public static HttpClient GetClient(int second = -1)
        {
            int timeout = second;
            // -1 is the default and means 30 seconds, so GetClient() gives 30 s and GetClient(10)
            // gives 10 s, but only on the first call.
            if (second == -1)
            {
                timeout = 30;
            }
            if (client == null)
            {
                //只构造一次
                // 设置好之后再发布，其他线程拿到的总是已配置的客户端
                var newClient = new HttpClient();
                newClient.DefaultRequestHeaders.Connection.Add("keep-alive");
                newClient.Timeout = new TimeSpan(0, 0, timeout);
                client = newClient;
            }
            return client;
        }
    }
}
