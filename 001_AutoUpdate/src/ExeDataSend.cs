/*
 * Sends one text payload to a fixed local HTTP endpoint as an escaped URL path segment,
 * synchronously from the constructor, and records the result in Succeeded or ErrorMessage instead
 * of throwing. The constructor blocks on SendAsync with an 8-second timeout. On failure,
 * GetErrorMessage walks the exception chain to choose a user-facing message, and DescribeFailure
 * turns the same chain into a log line. SendAsync stores a non-success status under the
 * HttpStatusCode Data key, and DescribeFailure reads it back from there.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace AutoUpdate
{
    public class ExeDataSend
    {
        /// <summary>
        /// Becomes true only after the request returns a success status. It stays false whenever an
        /// exception is caught.
        /// </summary>
        public bool Succeeded { get; private set; }
        public string ErrorMessage { get; private set; }

        public ExeDataSend(string textToSend)
        {
            // Only the payload length is logged, not its text. A null payload is logged as length
            // 0.
            Program.WriteAutoUpdateLog("ExeDataSend start payloadLength=" + (textToSend ?? "").Length);
            const string endpoint = "http://localhost/jaitsign/ExeDataSend";
            try
            {
                // Blocks the calling thread until the request ends. A null payload makes
                // Uri.EscapeDataString throw, and that lands in the catch below like any send
                // failure.
                SendAsync(endpoint + "/" + Uri.EscapeDataString(textToSend), TimeSpan.FromSeconds(8))
                    .GetAwaiter().GetResult();
                Succeeded = true;
                Program.WriteAutoUpdateLog("ExeDataSend completed");
            }
            catch (Exception error)
            {
                ErrorMessage = GetErrorMessage(error);
                Program.WriteAutoUpdateLog("ExeDataSend failed endpoint=" + endpoint + ", " + DescribeFailure(error));
            }
        }

        internal static string GetErrorMessage(Exception error)
        {
            // Walks from the outermost exception to the innermost. The first cancellation (how an
            // HttpClient timeout surfaces) or refused connection decides the message. Otherwise
            // the generic message is returned.
            for (Exception cause = error; cause != null; cause = cause.InnerException)
            {
                if (cause is OperationCanceledException)
                    return "같은 PC의 동의서 응답 대기 시간(8초)이 초과되었습니다.";
                SocketException socket = cause as SocketException;
                if (socket != null && socket.SocketErrorCode == SocketError.ConnectionRefused)
                    return "같은 PC의 동의서 실행 요청 수신 기능에 연결할 수 없습니다. (연결 거부, 10061)";
            }
            return "같은 PC의 동의서 실행 요청 전달에 실패했습니다. AutoUpdate 로그에서 상세 오류 코드를 확인해 주세요.";
        }

        internal static string DescribeFailure(Exception error)
        {
            List<string> parts = new List<string>();
            for (Exception cause = error; cause != null; cause = cause.InnerException)
            {
                // Each level becomes "TypeName(hresult=0x........" plus any socket, web or HTTP
                // details and a closing parenthesis. Levels are joined outermost first with " ->
                // ".
                string item = cause.GetType().Name + "(hresult=0x" + cause.HResult.ToString("X8");
                SocketException socket = cause as SocketException;
                if (socket != null) item += ",socket=" + socket.SocketErrorCode + ",native=" + socket.NativeErrorCode;
                WebException web = cause as WebException;
                if (web != null)
                {
                    item += ",web=" + web.Status;
                    HttpWebResponse response = web.Response as HttpWebResponse;
                    if (response != null) item += ",http=" + (int)response.StatusCode;
                }
                // Picks up the status code that SendAsync attaches when the server answers with a
                // non-success code.
                if (cause.Data.Contains("HttpStatusCode")) item += ",http=" + cause.Data["HttpStatusCode"];
                parts.Add(item + ")");
            }
            return string.Join(" -> ", parts);
        }

        internal static async Task SendAsync(string url, TimeSpan timeout)
        {
            // The proxy is disabled and redirects are not followed, so only the given URL is
            // contacted. The response body is buffered up to 1 MiB.
            using (HttpClientHandler handler = new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false })
            using (HttpClient client = new HttpClient(handler)
            {
                Timeout = timeout,
                MaxResponseContentBufferSize = 1048576
            })
            using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
            {
                // Any status outside 2xx is turned into an exception, so the constructor records a
                // failure.
                if (!response.IsSuccessStatusCode)
                {
                    HttpRequestException error = new HttpRequestException("Local execution request failed.");
                    error.Data["HttpStatusCode"] = (int)response.StatusCode;
                    throw error;
                }
            }
        }
    }
}
