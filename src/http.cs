/*
 * Wraps WebClient for the cloud's HTTP API. HttpGet and HttpPost return the raw reply body and let
 * exceptions through. HttpGetJson and HttpPostMsg catch any exception and return a reply object
 * instead. HttpGetJson serves list queries, and HttpPostMsg serves operations that answer with a
 * remsg.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace DTUTool
{
    /// <summary>
    /// 云端 HTTP 接口的请求
    /// </summary>
    public static class http
    {
        /// <summary>
        /// A new WebClient is created for each call and disposed afterwards. encoding decides how
        /// the reply bytes are decoded, and network or HTTP errors come out as exceptions.
        /// </summary>
        public static string HttpGet(string url, Encoding encoding)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = encoding;
                return client.DownloadString(url);
            }
        }

        public static string HttpPost(string url, string json)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString sends the body with POST and returns the reply body.
                return client.UploadString(url, json);
            }
        }

        /// <summary>
        /// 读取列表；请求失败或应答为空、不是 JSON 时得到空的 T，其 flag 不是 "00"
        /// </summary>
        public static T HttpGetJson<T>(string url) where T : class, new()
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(HttpGet(url, Encoding.UTF8)) ?? new T();
            }
            catch (Exception)
            {
                return new T();
            }
        }

        /// <summary>
        /// 提交操作；请求失败或应答为空、不是 JSON 时得到失败的应答，msg 说明原因
        /// </summary>
        public static remsg HttpPostMsg(string url, string json)
        {
            try
            {
                // A reply that deserializes to null gets a remsg whose flag stays null, not "00".
                return JsonConvert.DeserializeObject<remsg>(HttpPost(url, json)) ?? new remsg { msg = "服务器无应答" };
            }
            catch (Exception ex)
            {
                // The exception's message becomes the text to show, and flag stays null.
                return new remsg { msg = ex.Message };
            }
        }
    }
}
