/*
 * Downloads one URL to a file in chunks and raises ProgressChanged after each chunk is written.
 * StartDownload throws on a non-success status before the file is created. Dispose releases the
 * HttpClient this instance owns, so call it only after the download task has finished.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace QUAVOVEX.Sign.Class
{
    /// <summary>
    /// url 의 파일을 destinationFilePath 로 내려받으며 진행을 알린다. 응답이 성공이 아니면 예외.
    /// </summary>
    public class HttpClientDownloadWithProgress : IDisposable
    {
        public delegate void ProgressChangedHandler(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);

        public event ProgressChangedHandler ProgressChanged;

        private readonly string downloadUrl;
        private readonly string destinationFilePath;
        private readonly HttpClient httpClient = new HttpClient();

        public HttpClientDownloadWithProgress(string downloadUrl, string destinationFilePath)
        {
            this.downloadUrl = downloadUrl;
            this.destinationFilePath = destinationFilePath;
        }

        public async Task StartDownload()
        {
            // ResponseHeadersRead returns as soon as the headers arrive. The body is then streamed
            // instead of buffered in memory.
            using (HttpResponseMessage response = await httpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                // Null when the server sends no Content-Length. The percentage is then reported as
                // null, while byte counts still grow.
                long? totalFileSize = response.Content.Headers.ContentLength;
                using (Stream input = await response.Content.ReadAsStreamAsync())
                using (FileStream output = new FileStream(destinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    byte[] buffer = new byte[8192];
                    long totalBytesRead = 0;
                    int bytesRead;
                    while ((bytesRead = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await output.WriteAsync(buffer, 0, bytesRead);
                        totalBytesRead += bytesRead;
                        // Rounded to two decimals. For example, 4096 of 16384 bytes gives 25, and
                        // 1 of 3 gives 33.33.
                        ProgressChanged?.Invoke(totalFileSize, totalBytesRead, totalFileSize.HasValue ? Math.Round((double)totalBytesRead / totalFileSize.Value * 100, 2) : (double?)null);
                    }
                }
            }
        }

        public void Dispose()
        {
            httpClient.Dispose();
        }
    }
}
