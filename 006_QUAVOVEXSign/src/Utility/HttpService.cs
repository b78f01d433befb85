using System.Net;
using System.Text;

namespace QUAVOVEX.Sign.Utility
{
    public static class HttpService
    {
        /// <summary>
        /// JSON 본문을 POST 하고 응답 본문을 돌려준다.
        /// </summary>
        public static string SendPostRequest(string url, string json)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                return client.UploadString(url, "POST", json);
            }
        }
    }
}
