/*
 * Reads a server manifest for the executable version assigned to a hospital code, downloads that
 * file into a temporary file beside the target, validates it, and swaps it in with a backup. The
 * returned outcome tells the caller whether launching is allowed. RunAsync moves through the
 * phases version-check, download, validate, replace and verify-installed while holding an
 * exclusive lock file, and the current phase decides whether a connection failure may fall back to
 * the installed copy. A validated download is also kept as a pending copy with an identity line
 * and a SHA-256 line, so a later run can reuse it instead of downloading again. CopyBoundedAsync
 * bounds every transfer by size and idle time, and TryValidateExecutable checks each candidate
 * file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace AutoUpdate
{
    /// <summary>
    /// Percent is null whenever no total size is known.
    /// </summary>
    internal sealed class UpdateProgress
    {
        public string Message { get; set; }
        public int? Percent { get; set; }
    }

    /// <summary>
    /// AllowLaunch says whether the existing or new executable may be started. Updated is true only
    /// after a verified replacement.
    /// </summary>
    internal sealed class UpdateOutcome
    {
        public bool AllowLaunch { get; set; }
        public bool Updated { get; set; }
        public string Message { get; set; }
    }

    internal sealed class UpdateTransaction
    {
        /// <summary>
        /// This 128 MiB cap applies both to download size and to the size accepted for an
        /// executable.
        /// </summary>
        private const long MaxExecutableBytes = 128L * 1024L * 1024L;

        /// <summary>
        /// CheckTimeout bounds the manifest fetch and the wait for download headers.
        /// DownloadTimeout bounds the whole download, ReadIdleTimeout bounds each single read, and
        /// ReplaceTimeout bounds the retry window for the file swap.
        /// </summary>
        internal TimeSpan CheckTimeout = TimeSpan.FromSeconds(5);
        internal TimeSpan DownloadTimeout = TimeSpan.FromMinutes(3);
        internal TimeSpan ReadIdleTimeout = TimeSpan.FromSeconds(15);
        internal TimeSpan ReplaceTimeout = TimeSpan.FromSeconds(10);

        private readonly Action<string> log;

        internal UpdateTransaction(Action<string> logger)
        {
            // A null logger becomes a no-op, so log calls need no null checks.
            log = logger ?? delegate(string message) { };
        }

        internal async Task<UpdateOutcome> RunAsync(string target, string baseUrl, string hospitalCode,
            Action beforeInstall, IProgress<UpdateProgress> progress, CancellationToken cancellation)
        {
            // The target is made absolute here. The lock, pending and backup names, and the staged
            // file's directory, are all built from this path.
            target = Path.GetFullPath(target);
            // Any non-null path still held here when the finally block runs is deleted. It is
            // cleared once the file has been moved into place.
            string staged = null;
            string phase = "version-check";
            FileStream installLock = null;
            Version expectedDownloadedVersion = null;
            try
            {
                Report(progress, "업데이트 버전을 확인하고 있습니다.");
                Version localVersion;
                // The local file is checked before the hospital code, so a missing code can still
                // launch a valid installed copy.
                bool localValid = TryValidateExecutable(target, null, out localVersion);
                if (string.IsNullOrWhiteSpace(hospitalCode))
                    return Outcome(localValid, false,
                        localValid ? "병원 코드가 없어 기존 버전으로 실행합니다." : "병원 코드와 정상 실행 파일을 확인할 수 없습니다.");

                Uri root;
                // Trimming and adding exactly one trailing slash makes a base ending in "/app" and
                // one ending in "/app/" both resolve the relative paths below under app/, instead
                // of replacing its last segment.
                if (!Uri.TryCreate(baseUrl.Trim().TrimEnd('/', '\\') + "/", UriKind.Absolute, out root) ||
                    (root.Scheme != Uri.UriSchemeHttp && root.Scheme != Uri.UriSchemeHttps))
                    throw new InvalidDataException("업데이트 서버 주소가 올바르지 않습니다.");

                Directory.CreateDirectory(Path.GetDirectoryName(target));
                try
                {
                    // FileShare.None makes a concurrent run fail to open the lock. The filter
                    // matches the Win32 sharing (32) and lock (33) violation codes in the low 16
                    // bits of HResult, so other IO errors still propagate. The handle is released
                    // in the finally block.
                    installLock = new FileStream(target + ".update.lock", FileMode.OpenOrCreate,
                        FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException error) when ((error.HResult & 0xffff) == 32 || (error.HResult & 0xffff) == 33)
                {
                    return Outcome(false, false, "다른 업데이트가 파일을 처리하고 있습니다. 완료 후 다시 시도해 주세요.");
                }
                // No client-wide timeout is set, because each request is bounded by its own linked
                // cancellation source.
                using (HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan })
                {
                    string manifest;
                    using (CancellationTokenSource deadline = CancellationTokenSource.CreateLinkedTokenSource(cancellation))
                    {
                        deadline.CancelAfter(CheckTimeout);
                        using (HttpResponseMessage response = await client.GetAsync(
                            new Uri(root, "update_version/update_version.txt"),
                            HttpCompletionOption.ResponseHeadersRead, deadline.Token).ConfigureAwait(false))
                        {
                            response.EnsureSuccessStatusCode();
                            using (Stream body = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                            using (MemoryStream buffer = new MemoryStream())
                            {
                                // The manifest is capped at 1 MiB and, unlike the executable, may
                                // be empty.
                                await CopyBoundedAsync(body, buffer, response.Content.Headers.ContentLength,
                                    1024 * 1024, CheckTimeout, null, deadline.Token,
                                    true).ConfigureAwait(false);
                                // Removes a leading byte-order mark so the first entry's key still
                                // matches.
                                manifest = Encoding.UTF8.GetString(buffer.ToArray()).TrimStart('\uFEFF');
                            }
                        }
                    }

                    // When no entry exists or the value is empty, remoteVersion stays null. That
                    // selects the shared download file and the Last-Modified comparison below.
                    string remoteVersionText = ResolveVersion(manifest, hospitalCode);
                    Version remoteVersion = string.IsNullOrEmpty(remoteVersionText)
                        ? null : ParseVersion(remoteVersionText);
                    expectedDownloadedVersion = remoteVersion;
                    log("Update transaction version local=" + localVersion + ", remote=" + remoteVersion + ", cst=" + hospitalCode);
                    // A leftover pending metadata file forces the run to continue even when the
                    // versions match.
                    if (localValid && remoteVersion != null && AreEquivalentVersions(localVersion, remoteVersion)
                        && !File.Exists(target + ".update.pending.txt"))
                        return Outcome(true, false, "최신 버전입니다.");

                    Uri downloadUri = new Uri(root, remoteVersion == null
                        ? "QUAVOVEX.Sign.exe" : "update_version/" + remoteVersionText + ".exe");
                    // The identity ties a pending copy to the URL, the upper-cased hospital code
                    // and the version. For the shared file, the Last-Modified ticks are appended
                    // later, so a changed server file never reuses an older copy.
                    string cacheIdentity = downloadUri.AbsoluteUri + "|" + hospitalCode.Trim().ToUpperInvariant()
                        + "|" + remoteVersion;
                    // With a fixed version the pending copy can be checked before any request. For
                    // the shared file this has to wait until Last-Modified is known.
                    if (remoteVersion != null) staged = RestorePending(target, cacheIdentity, remoteVersion);
                    phase = "download";
                    Report(progress, staged == null ? "새 실행 파일을 별도로 내려받고 있습니다." : "보관한 다운로드 파일을 다시 확인하고 있습니다.");
                    if (staged == null) using (CancellationTokenSource deadline = CancellationTokenSource.CreateLinkedTokenSource(cancellation))
                    {
                        deadline.CancelAfter(DownloadTimeout);
                        using (CancellationTokenSource headerDeadline =
                            CancellationTokenSource.CreateLinkedTokenSource(deadline.Token))
                        {
                            // The inner source bounds only the wait for response headers. Once
                            // they arrive, its timer is switched off, so the body is bounded only
                            // by DownloadTimeout and the per-read idle limit.
                            headerDeadline.CancelAfter(CheckTimeout);
                            using (HttpResponseMessage response = await client.GetAsync(downloadUri,
                                HttpCompletionOption.ResponseHeadersRead, headerDeadline.Token).ConfigureAwait(false))
                            {
                                headerDeadline.CancelAfter(Timeout.InfiniteTimeSpan);
                                response.EnsureSuccessStatusCode();
                                DateTimeOffset? lastModified = response.Content.Headers.LastModified;
                                if (remoteVersion == null)
                                {
                                    if (!lastModified.HasValue)
                                        throw new InvalidDataException("공통 업데이트 파일의 수정시각이 없습니다.");
                                    // Compares the times to the second in UTC. Staged downloads
                                    // are stamped with this same Last-Modified value further down.
                                    if (localValid && !File.Exists(target + ".update.pending.txt")
                                        && File.GetLastWriteTimeUtc(target).ToString("yyyyMMddHHmmss")
                                            == lastModified.Value.UtcDateTime.ToString("yyyyMMddHHmmss"))
                                        return Outcome(true, false, "최신 버전입니다.");
                                    cacheIdentity += "|" + lastModified.Value.UtcDateTime.Ticks;
                                    staged = RestorePending(target, cacheIdentity, null);
                                }

                                if (staged == null)
                                {
                                // A random name in the target's own directory keeps the staged
                                // file on the same volume as the target, as File.Replace requires.
                                staged = Path.Combine(Path.GetDirectoryName(target),
                                    ".QUAVOVEX.Sign." + Guid.NewGuid().ToString("N") + ".download");
                                log("Update transaction download start target=" + target + ", staged=" + staged + ", url=" + downloadUri);
                                using (Stream body = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                                using (FileStream output = new FileStream(staged, FileMode.CreateNew,
                                    FileAccess.Write, FileShare.None, 64 * 1024, true))
                                {
                                    await CopyBoundedAsync(body, output, response.Content.Headers.ContentLength,
                                        MaxExecutableBytes, ReadIdleTimeout, progress, deadline.Token,
                                        false).ConfigureAwait(false);
                                    // Flush(true) forces the bytes to disk before validation and
                                    // installation.
                                    output.Flush(true);
                                }
                                if (lastModified.HasValue)
                                    File.SetLastWriteTimeUtc(staged, lastModified.Value.UtcDateTime);
                                }
                            }
                        }
                    }

                    phase = "validate";
                    Report(progress, "다운로드한 실행 파일을 검증하고 있습니다.");
                    Version downloadedVersion;
                    // For the shared file the expected version is null, so any valid executable is
                    // accepted.
                    if (!TryValidateExecutable(staged, expectedDownloadedVersion, out downloadedVersion))
                    {
                        // The detailed mismatch message is used only when the file parsed and its
                        // version differs. Every other rejection gets the generic message.
                        if (downloadedVersion != null && expectedDownloadedVersion != null
                            && !AreEquivalentVersions(downloadedVersion, expectedDownloadedVersion))
                            throw new InvalidDataException("다운로드 파일의 실제 버전이 배포 설정과 다릅니다."
                                + "\r\n병원: " + hospitalCode
                                + ", 지정 버전: " + expectedDownloadedVersion
                                + ", 실제 버전: " + downloadedVersion
                                + "\r\n파일: " + downloadUri
                                + "\r\n서버의 update_version.txt 지정 버전과 해당 실행 파일을 일치시켜 주세요.");
                        throw new InvalidDataException("다운로드한 파일의 형식 또는 버전이 올바르지 않습니다.");
                    }
                    // Reached when the versions are equivalent but not equal, for example
                    // 2.1.21329.0 against 2.1.21330.0.
                    if (expectedDownloadedVersion != null && downloadedVersion != expectedDownloadedVersion)
                        log("Update transaction accepted equivalent version expected=" + expectedDownloadedVersion
                            + ", actual=" + downloadedVersion);
                    string downloadedHash = FileHash(staged);
                    log("Update transaction validated version=" + downloadedVersion + ", sha256=" + downloadedHash);
                    // Saved before the swap, so a failed replace leaves a verified copy for the
                    // next attempt. A failure to save is only logged.
                    SavePending(target, staged, cacheIdentity, downloadedHash);
                    // This is the last cancellation check before the installed file is touched.
                    cancellation.ThrowIfCancellationRequested();
                    phase = "replace";
                    Report(progress, "기존 파일을 백업하고 새 파일로 교체하고 있습니다.");
                    // Runs just before the swap. An exception from it is reported under the
                    // replace phase.
                    if (beforeInstall != null) beforeInstall();
                    await InstallAsync(staged, target, cancellation).ConfigureAwait(false);
                    // InstallAsync has moved or replaced the staged file, so clearing the path
                    // stops the finally block from deleting anything.
                    staged = null;
                    phase = "verify-installed";
                    Version installedVersion;
                    // Re-validates the installed file and compares its SHA-256 with the download's
                    // hash, to confirm the swap really took the new content.
                    if (!TryValidateExecutable(target, downloadedVersion, out installedVersion)
                        || FileHash(target) != downloadedHash)
                        throw new InvalidDataException("교체된 실행 파일의 버전 또는 내용이 다운로드한 파일과 일치하지 않습니다.");
                    ClearPending(target);
                    return Outcome(true, true, "업데이트가 완료되어 동의서를 실행합니다.");
                }
            }
            catch (Exception exception)
            {
                log("Update transaction failed phase=" + phase + ", type=" + exception.GetType().Name
                    + ", hresult=" + exception.HResult + ", message=" + exception.Message);
                Version offlineVersion;
                // Falls back to the installed copy only for a connection-type failure during
                // version-check or download, when the run was not cancelled and the target still
                // validates. Failures in later phases never allow launch.
                if (!cancellation.IsCancellationRequested && (phase == "version-check" || phase == "download")
                    && IsConnectionFailure(exception)
                    && TryValidateExecutable(target, null, out offlineVersion))
                {
                    log("Update server unavailable; launching installed version=" + offlineVersion);
                    return Outcome(true, false, "업데이트 서버에 연결할 수 없어 기존 버전으로 실행합니다.");
                }
                // The advice text depends on the phase: replace failures point to file-in-use
                // problems and to the kept download, while earlier phases point to the server and
                // the settings.
                string advice = phase == "replace" || phase == "verify-installed"
                    ? "파일 교체를 완료하지 못했습니다. 동의서 프로그램과 파일 사용 상태를 확인한 뒤 다시 시도해 주세요. 검증된 다운로드 파일은 재시도에 사용합니다."
                    : "서버 연결과 업데이트 설정을 확인한 뒤 다시 시도해 주세요.";
                return Outcome(false, false, cancellation.IsCancellationRequested
                    ? "업데이트를 취소했습니다." : "업데이트 실패 [" + phase + "]\r\n" + advice + "\r\n\r\n" + exception.Message);
            }
            finally
            {
                // Deletes a staged file that was not installed. A deletion failure is only logged,
                // and the lock is released afterwards.
                if (staged != null)
                {
                    try { File.Delete(staged); }
                    catch (Exception exception)
                    {
                        log("Update transaction staged cleanup failed file=" + staged +
                            ", message=" + exception.Message);
                    }
                }
                if (installLock != null) installLock.Dispose();
            }
        }

        /// <summary>
        /// Timeouts count as connection failures because the deadlines above surface as
        /// OperationCanceledException. Those two types are checked only on the outer exception,
        /// while web and socket errors are searched for through the whole InnerException chain.
        /// </summary>
        private static bool IsConnectionFailure(Exception exception)
        {
            if (exception is OperationCanceledException || exception is TimeoutException) return true;
            for (Exception cause = exception; cause != null; cause = cause.InnerException)
            {
                WebException webError = cause as WebException;
                if (webError != null && (webError.Status == WebExceptionStatus.ConnectFailure
                    || webError.Status == WebExceptionStatus.NameResolutionFailure
                    || webError.Status == WebExceptionStatus.ProxyNameResolutionFailure
                    || webError.Status == WebExceptionStatus.Timeout
                    || webError.Status == WebExceptionStatus.ReceiveFailure
                    || webError.Status == WebExceptionStatus.SendFailure
                    || webError.Status == WebExceptionStatus.ConnectionClosed)) return true;
                if (cause is System.Net.Sockets.SocketException) return true;
            }
            return false;
        }

        /// <summary>
        /// Produces upper-case hex without separators, the same format stored in the pending
        /// metadata.
        /// </summary>
        private static string FileHash(string path)
        {
            using (SHA256 sha = SHA256.Create())
            using (FileStream stream = File.OpenRead(path))
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
        }

        /// <summary>
        /// Reuses the pending copy only when its metadata has exactly two lines, the first equals
        /// the identity, the copy validates against expectedVersion, and its hash equals the second
        /// line. The copy is duplicated rather than moved, so it survives until ClearPending. Any
        /// mismatch or error returns null, which means a fresh download.
        /// </summary>
        private string RestorePending(string target, string identity, Version expectedVersion)
        {
            string pending = target + ".update.pending";
            string metadata = pending + ".txt";
            string restored = null;
            try
            {
                // Metadata larger than 8192 bytes is ignored rather than read.
                if (!File.Exists(metadata) || new FileInfo(metadata).Length > 8192) return null;
                string[] lines = File.ReadAllLines(metadata, Encoding.UTF8);
                Version pendingVersion;
                if (lines.Length != 2 || lines[0] != identity
                    || !TryValidateExecutable(pending, expectedVersion, out pendingVersion)
                    || FileHash(pending) != lines[1]) return null;
                restored = Path.Combine(Path.GetDirectoryName(target),
                    ".QUAVOVEX.Sign." + Guid.NewGuid().ToString("N") + ".download");
                File.Copy(pending, restored);
                // Carries over the pending file's timestamp so the reused file matches a fresh
                // download.
                File.SetLastWriteTimeUtc(restored, File.GetLastWriteTimeUtc(pending));
                // The hash is checked again on the copy, in case the pending file changed between
                // the check and the copy.
                if (FileHash(restored) != lines[1])
                    throw new InvalidDataException("보관한 다운로드 파일의 내용이 변경되었습니다.");
                log("Update transaction reused validated pending file version=" + pendingVersion);
                return restored;
            }
            catch (Exception error)
            {
                if (restored != null)
                    try { File.Delete(restored); } catch { }
                log("Update transaction pending unavailable; download required: " + error.Message);
                return null;
            }
        }

        private void SavePending(string target, string staged, string identity, string digest)
        {
            string pending = target + ".update.pending";
            try
            {
                // The old metadata is removed before the binary is overwritten and rewritten last.
                // A crash in between leaves a binary without metadata, which RestorePending
                // ignores.
                File.Delete(pending + ".txt");
                File.Copy(staged, pending, true);
                File.SetLastWriteTimeUtc(pending, File.GetLastWriteTimeUtc(staged));
                File.WriteAllLines(pending + ".txt", new string[] { identity, digest }, Encoding.UTF8);
            }
            catch (Exception error)
            {
                log("Update transaction pending save failed: " + error.Message);
            }
        }

        /// <summary>
        /// Called only after the installed file has been verified. Metadata is deleted first, so a
        /// binary left behind by a failed delete is ignored.
        /// </summary>
        private void ClearPending(string target)
        {
            try
            {
                File.Delete(target + ".update.pending.txt");
                File.Delete(target + ".update.pending");
            }
            catch (Exception error)
            {
                log("Update transaction pending cleanup failed: " + error.Message);
            }
        }

        /// <summary>
        /// Entries are separated by commas or line breaks and have the form "CODE_exe: version".
        /// Keys are trimmed and compared case-insensitively. For code "ab", the entry
        /// "AB_exe:2.1.3" yields "2.1.3". Repeating the same version is allowed, but two different
        /// versions throw. No match returns null.
        /// </summary>
        private static string ResolveVersion(string manifest, string hospitalCode)
        {
            string expected = hospitalCode.Trim() + "_exe";
            string selected = null;
            foreach (string rawEntry in manifest.Split(new[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = rawEntry.IndexOf(':');
                if (separator < 0 || !string.Equals(rawEntry.Substring(0, separator).Trim(), expected,
                    StringComparison.OrdinalIgnoreCase)) continue;
                string version = rawEntry.Substring(separator + 1).Trim();
                if (selected != null && selected != version)
                    throw new InvalidDataException("병원별 업데이트 버전이 중복되어 있습니다.");
                selected = version;
            }
            return selected;
        }

        private static Version ParseVersion(string text)
        {
            Version parsed;
            if (!Regex.IsMatch(text ?? "", @"^\d+(?:\.\d+){1,3}$") ||
                !Version.TryParse(text, out parsed))
                throw new InvalidDataException("업데이트 버전 형식이 올바르지 않습니다.");
            return new Version(parsed.Major, parsed.Minor, Math.Max(0, parsed.Build), Math.Max(0, parsed.Revision));
        }

        internal static bool AreEquivalentVersions(Version first, Version second)
        {
            if (first == null || second == null) return false;
            // Beyond exact equality, only the special pair below counts as equivalent.
            if (first == second) return true;
            return Is21330PackageVersion(first) && Is21330PackageVersion(second);
        }

        private static bool Is21330PackageVersion(Version version)
        {
            // Only 2.1.21329.0 and 2.1.21330.0 are treated as interchangeable.
            return version.Major == 2 && version.Minor == 1 && version.Revision == 0
                && (version.Build == 21329 || version.Build == 21330);
        }

        /// <summary>
        /// Checks the file size (512 bytes up to the cap), then the DOS "MZ" signature, then the PE
        /// header offset stored at byte 60, then the "PE\0\0" signature. It then requires the
        /// executable-image flag to be set and the DLL flag to be clear. Last come the assembly
        /// name and the file version. Any exception, including a file that is not a .NET assembly
        /// or has no numeric FileVersion, returns false.
        /// </summary>
        internal static bool TryValidateExecutable(string path, Version expectedVersion, out Version version)
        {
            version = null;
            try
            {
                FileInfo file = new FileInfo(path);
                if (!file.Exists || file.Length < 512 || file.Length > MaxExecutableBytes) return false;
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    if (reader.ReadUInt16() != 0x5A4D) return false;
                    reader.BaseStream.Position = 60;
                    int offset = reader.ReadInt32();
                    // The upper bound leaves room for the 4-byte signature plus the 20-byte file
                    // header.
                    if (offset < 64 || offset > file.Length - 24) return false;
                    reader.BaseStream.Position = offset;
                    if (reader.ReadUInt32() != 0x00004550u) return false;
                    // The Characteristics field lies 22 bytes after the signature start: 4
                    // signature bytes plus 18 bytes into the file header.
                    reader.BaseStream.Position = offset + 22;
                    ushort characteristics = reader.ReadUInt16();
                    if ((characteristics & 0x0002) == 0 || (characteristics & 0x2000) != 0) return false;
                }

                if (!string.Equals(AssemblyName.GetAssemblyName(path).Name, "QUAVOVEX.Sign",
                    StringComparison.OrdinalIgnoreCase)) return false;
                version = ParseVersion(FileVersionInfo.GetVersionInfo(path).FileVersion);
                // version stays set even when this returns false on a mismatch, and RunAsync uses
                // that to report the actual version.
                return expectedVersion == null || AreEquivalentVersions(expectedVersion, version);
            }
            catch { return false; }
        }

        private async Task CopyBoundedAsync(Stream source, Stream destination, long? expectedBytes,
            long maxBytes, TimeSpan idleTimeout, IProgress<UpdateProgress> progress,
            CancellationToken cancellation, bool allowEmpty = false)
        {
            // Rejects a declared length before reading when it is negative, above the cap, or zero
            // where an empty body is not allowed.
            if (expectedBytes.HasValue && (expectedBytes.Value < 0 ||
                (!allowEmpty && expectedBytes.Value == 0) || expectedBytes.Value > maxBytes))
                throw new InvalidDataException("업데이트 응답 크기가 올바르지 않습니다.");
            long total = 0;
            byte[] buffer = new byte[64 * 1024];
            int lastPercent = -1;
            while (true)
            {
                int read;
                // A fresh idle timer is used for each read. When it fires, the source stream is
                // disposed so that a read that ignores the token still ends, and the resulting
                // error is rethrown as OperationCanceledException.
                using (CancellationTokenSource idle = CancellationTokenSource.CreateLinkedTokenSource(cancellation))
                {
                    idle.CancelAfter(idleTimeout);
                    using (idle.Token.Register(delegate
                    {
                        try { source.Dispose(); } catch { }
                    }))
                    {
                        try
                        {
                            read = await source.ReadAsync(buffer, 0, buffer.Length,
                                idle.Token).ConfigureAwait(false);
                        }
                        catch (Exception) when (idle.IsCancellationRequested)
                        {
                            throw new OperationCanceledException(idle.Token);
                        }
                    }
                    // Covers a read that completed just as the idle timer fired.
                    idle.Token.ThrowIfCancellationRequested();
                }
                if (read == 0) break;
                total += read;
                // Stops as soon as the bytes exceed the cap or the declared length, without
                // writing the excess chunk.
                if (total > maxBytes || (expectedBytes.HasValue && total > expectedBytes.Value))
                    throw new InvalidDataException("업데이트 응답이 허용 크기를 초과했습니다.");
                await destination.WriteAsync(buffer, 0, read, cancellation).ConfigureAwait(false);
                // For example, 32 MiB read of a declared 64 MiB gives 50. With a known length, a
                // report is sent only when the whole percentage changes. Without one, every chunk
                // is reported with a null percent.
                int percent = expectedBytes.HasValue ? (int)(100 * total / expectedBytes.Value) : -1;
                if (percent != lastPercent || !expectedBytes.HasValue)
                {
                    Report(progress, "새 파일 다운로드 중 (" + (total / 1024) + " KB)",
                        percent < 0 ? null : (int?)Math.Min(100, percent));
                    lastPercent = percent;
                }
            }
            // The total must equal the declared length exactly, and an empty result is accepted
            // only when allowEmpty is true.
            if ((!allowEmpty && total == 0) || (expectedBytes.HasValue && total != expectedBytes.Value))
                throw new InvalidDataException("업데이트 파일 다운로드가 완전하지 않습니다.");
        }

        /// <summary>
        /// Retries File.Replace (or File.Move when no target exists) every 250 ms while IO or
        /// access errors occur, keeping the old file as ".previous".
        /// </summary>
        private async Task InstallAsync(string staged, string target, CancellationToken cancellation)
        {
            Stopwatch timer = Stopwatch.StartNew();
            string backup = target + ".previous";
            int attempts = 0;
            while (true)
            {
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    attempts++;
                    if (File.Exists(target)) File.Replace(staged, target, backup);
                    else File.Move(staged, target);
                    log("Update transaction replaced target=" + target + ", backup=" + backup + ", attempts=" + attempts);
                    return;
                }
                catch (Exception error) when (error is IOException || error is UnauthorizedAccessException)
                {
                    // If a failed attempt left the target missing, a backup that validates is
                    // moved back before the next try.
                    if (!File.Exists(target) && File.Exists(backup))
                    {
                        Version ignored;
                        if (TryValidateExecutable(backup, null, out ignored)) File.Move(backup, target);
                    }
                    // The timeout is checked only after a failed attempt, so at least one attempt
                    // always runs; with 10 seconds that is roughly 40 tries before the last error
                    // is rethrown.
                    if (timer.Elapsed >= ReplaceTimeout) throw;
                    if (attempts == 1) log("Update transaction waiting for replacement: " + error.Message);
                    await Task.Delay(250, cancellation).ConfigureAwait(false);
                }
            }
        }

        private UpdateOutcome Outcome(bool allowLaunch, bool updated, string message)
        {
            // Every outcome, including early returns, is logged with its message.
            log("Update transaction outcome allowLaunch=" + allowLaunch + ", updated=" + updated + ", message=" + message);
            return new UpdateOutcome { AllowLaunch = allowLaunch, Updated = updated, Message = message };
        }

        private static void Report(IProgress<UpdateProgress> progress, string message, int? percent = null)
        {
            // A null progress sink is allowed and simply skipped.
            if (progress != null) progress.Report(new UpdateProgress { Message = message, Percent = percent });
        }
    }
}
