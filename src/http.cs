using System.Net;
using System.Text;

namespace DTUTool
{
    /// <summary>
    /// 云端 HTTP 接口的请求
    /// </summary>
    public static class http
    {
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
                return client.UploadString(url, json);
            }
        }
    }
}
