/*
 * Runs one signature capture through a native runtime and collects its outputs in a chosen folder.
 * TryResolveRuntime prefers the runtime unpacked by HanuriEmbeddedRuntime and falls back to the
 * fixed RuntimeDirectory, accepting MainDll.dll or VtrRemoteDll.dll as the provider. Capture
 * snapshots the candidate image files and calls GetSignData with the working directory and DLL
 * search path set to the runtime folder. It then writes both sign-data strings to text files,
 * waits for a candidate image to change, and copies it. HanuriImageSnapshot compares existence,
 * length and last-write time to tell a fresh image from a stale one.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace KspS1Probe
{
    /// <summary>
    /// The paths are full paths inside the capture's output folder. Provider is the runtime source
    /// and provider path joined by a colon, and SourceImageChanged reports whether the copied image
    /// differs from its snapshot taken before the call.
    /// </summary>
    internal sealed class HanuriItCaptureResult
    {
        public int ResultCode { get; set; }

        public string Provider { get; set; }

        public string OrgSignDataPath { get; set; }

        public string HanuriSignDataPath { get; set; }

        public string ImagePath { get; set; }

        public bool SourceImageChanged { get; set; }
    }

    internal static class HanuriItSignPad
    {
        /// <summary>
        /// The fallback runtime location. It is also the second place searched for the source image
        /// and the file name reported when no runtime is found.
        /// </summary>
        public const string RuntimeDirectory = @"C:\Hanuriit";

        private const string MainDllFileName = "MainDll.dll";
        private const string VtrRemoteDllFileName = "VtrRemoteDll.dll";
        private const string SourceImageFileName = "SmartRPA.bmp";
        /// <summary>
        /// Capacity of each output buffer passed to the native call; through StringBuilder
        /// marshalling this caps how much sign data can come back.
        /// </summary>
        private const int SignDataCapacity = 10000;

        /// <summary>
        /// Yields "embedded:&lt;path&gt;" or "legacy:&lt;path&gt;" when a provider is found, and
        /// otherwise "unavailable:" plus the reason. Calling it extracts the embedded runtime as a
        /// side effect, and extraction errors propagate as exceptions.
        /// </summary>
        public static string DescribeRuntimeAvailability()
        {
            string runtimeDir;
            string providerPath;
            string runtimeSource;
            string detail;
            bool available = TryResolveRuntime(out runtimeDir, out providerPath, out runtimeSource, out detail);
            return available
                ? runtimeSource + ":" + providerPath
                : "unavailable:" + detail;
        }

        /// <summary>
        /// runtimeDirectory is the folder that holds the provider DLL, which may be a subfolder of
        /// the root searched. A successful extraction that contains no provider DLL falls through
        /// to the legacy folder.
        /// </summary>
        public static bool TryResolveRuntime(
            out string runtimeDirectory,
            out string providerPath,
            out string runtimeSource,
            out string detail)
        {
            string embeddedDirectory;
            string embeddedDetail;
            if (HanuriEmbeddedRuntime.TryExtract(out embeddedDirectory, out embeddedDetail))
            {
                providerPath = FindProviderPath(embeddedDirectory);
                if (!string.IsNullOrWhiteSpace(providerPath))
                {
                    runtimeDirectory = Path.GetDirectoryName(providerPath);
                    runtimeSource = "embedded";
                    detail = embeddedDetail;
                    return true;
                }
            }

            providerPath = FindProviderPath(RuntimeDirectory);
            if (!string.IsNullOrWhiteSpace(providerPath))
            {
                runtimeDirectory = Path.GetDirectoryName(providerPath);
                runtimeSource = "legacy";
                detail = "Legacy HanuriIt runtime under " + RuntimeDirectory;
                return true;
            }

            runtimeDirectory = string.Empty;
            providerPath = string.Empty;
            runtimeSource = string.Empty;
            // embeddedDetail holds the extraction outcome even when extraction succeeded but no
            // provider DLL was found.
            detail = "Embedded HanuriIt runtime is unavailable (" + embeddedDetail + ") and " + RuntimeDirectory + " does not contain " + MainDllFileName + " or " + VtrRemoteDllFileName + ".";
            return false;
        }

        /// <summary>
        /// Throws FileNotFoundException when no runtime is found and InvalidOperationException for
        /// a non-zero native result. Both text files are written before the result check, so a
        /// failed call still leaves its buffer contents behind.
        /// </summary>
        public static HanuriItCaptureResult Capture(string message1, string message2, string outputDirectory)
        {
            outputDirectory = Path.GetFullPath(outputDirectory);
            Directory.CreateDirectory(outputDirectory);

            string runtimeDir;
            string providerPath;
            string runtimeSource;
            string resolveDetail;
            if (!TryResolveRuntime(out runtimeDir, out providerPath, out runtimeSource, out resolveDetail))
            {
                throw new FileNotFoundException("HanuriIt runtime was not found. " + resolveDetail, Path.Combine(RuntimeDirectory, MainDllFileName));
            }

            string[] sourceImagePaths = BuildSourceImageCandidates(runtimeDir);
            // The snapshots are taken before the native call so that a stale image left by an
            // earlier run can be told apart from one this call writes.
            Dictionary<string, HanuriImageSnapshot> sourceSnapshotsBefore = CaptureSourceImageSnapshots(sourceImagePaths);
            // Each message buffer gets 1024 chars of capacity, or the message length plus one if
            // that is larger; a 2000-char message gets 2001. A null message becomes empty.
            StringBuilder m1 = new StringBuilder(message1 ?? string.Empty, Math.Max(1024, (message1 ?? string.Empty).Length + 1));
            StringBuilder m2 = new StringBuilder(message2 ?? string.Empty, Math.Max(1024, (message2 ?? string.Empty).Length + 1));
            // Output buffers start as a single space and are trimmed when written out.
            StringBuilder org = new StringBuilder(" ", SignDataCapacity);
            StringBuilder hanuri = new StringBuilder(" ", SignDataCapacity);

            string originalDirectory = Environment.CurrentDirectory;
            int resultCode;
            try
            {
                // The working directory and DLL search path both point at the runtime folder
                // during the call, so the provider's relative file access and dependent DLLs
                // resolve there. Both settings are process-wide, so captures must not overlap. The
                // finally block restores both even if the call throws.
                Environment.CurrentDirectory = runtimeDir;
                HanuriItNative.SetDllDirectory(runtimeDir);
                resultCode = HanuriItNative.GetSignData(providerPath, m1, m2, org, hanuri);
            }
            finally
            {
                // Passing null restores the default DLL search order.
                HanuriItNative.SetDllDirectory(null);
                Environment.CurrentDirectory = originalDirectory;
            }

            string orgPath = Path.Combine(outputDirectory, "org-sign-data.txt");
            string hanuriPath = Path.Combine(outputDirectory, "hanuri-sign-data.txt");
            File.WriteAllText(orgPath, org.ToString().Trim(), new UTF8Encoding(false));
            File.WriteAllText(hanuriPath, hanuri.ToString().Trim(), new UTF8Encoding(false));

            if (resultCode != 0)
            {
                throw new InvalidOperationException("HanuriIt GetSignData failed. resultCode=" + resultCode.ToString(CultureInfo.InvariantCulture));
            }

            string imagePath = Path.Combine(outputDirectory, "signature.bmp");
            string sourceImagePath = ResolveSourceImagePathWithRetry(sourceImagePaths, sourceSnapshotsBefore);
            CopyHanuriImageWithRetry(sourceImagePath, imagePath);
            // A path with no entry from before the call is treated as Missing, so any existing
            // file there counts as changed.
            HanuriImageSnapshot sourceBefore = sourceSnapshotsBefore.ContainsKey(sourceImagePath)
                ? sourceSnapshotsBefore[sourceImagePath]
                : HanuriImageSnapshot.Missing;
            HanuriImageSnapshot sourceAfter = HanuriImageSnapshot.Read(sourceImagePath);
            return new HanuriItCaptureResult
            {
                ResultCode = resultCode,
                Provider = runtimeSource + ":" + providerPath,
                OrgSignDataPath = orgPath,
                HanuriSignDataPath = hanuriPath,
                ImagePath = imagePath,
                SourceImageChanged = !sourceAfter.Equals(sourceBefore)
            };
        }

        /// <summary>
        /// Search order is MainDll.dll directly in the root, then VtrRemoteDll.dll there, then the
        /// first MainDll.dll anywhere below, then the first VtrRemoteDll.dll below. Returns empty
        /// for a missing root or when enumeration throws, for example on an inaccessible subfolder.
        /// </summary>
        private static string FindProviderPath(string rootDirectory)
        {
            if (string.IsNullOrWhiteSpace(rootDirectory) || !Directory.Exists(rootDirectory))
            {
                return string.Empty;
            }

            string direct = Path.Combine(rootDirectory, MainDllFileName);
            if (File.Exists(direct))
            {
                return direct;
            }

            string vtrDirect = Path.Combine(rootDirectory, VtrRemoteDllFileName);
            if (File.Exists(vtrDirect))
            {
                return vtrDirect;
            }

            try
            {
                string tree = Directory.EnumerateFiles(rootDirectory, MainDllFileName, SearchOption.AllDirectories).FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(tree))
                {
                    return tree;
                }

                return Directory.EnumerateFiles(rootDirectory, VtrRemoteDllFileName, SearchOption.AllDirectories).FirstOrDefault() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// There are two candidates, one beside the resolved runtime and one in the fixed
        /// RuntimeDirectory. When both paths are the same, the case-insensitive Distinct leaves
        /// one.
        /// </summary>
        private static string[] BuildSourceImageCandidates(string runtimeDirectory)
        {
            string[] candidates =
            {
                Path.Combine(runtimeDirectory, SourceImageFileName),
                Path.Combine(RuntimeDirectory, SourceImageFileName)
            };

            return candidates
                .Where(path => !string.IsNullOrWhiteSpace(path))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        private static Dictionary<string, HanuriImageSnapshot> CaptureSourceImageSnapshots(IEnumerable<string> sourcePaths)
        {
            Dictionary<string, HanuriImageSnapshot> snapshots = new Dictionary<string, HanuriImageSnapshot>(StringComparer.OrdinalIgnoreCase);
            foreach (string sourcePath in sourcePaths)
            {
                snapshots[sourcePath] = HanuriImageSnapshot.Read(sourcePath);
            }

            return snapshots;
        }

        /// <summary>
        /// Polls up to 20 rounds, 100 ms apart (about two seconds), for a candidate that exists, is
        /// non-empty and differs from its snapshot, checking candidates in order each round. If
        /// none changes, it takes the first existing non-empty candidate, which may be stale;
        /// Capture reports that through SourceImageChanged. Throws if no candidate has content.
        /// </summary>
        private static string ResolveSourceImagePathWithRetry(string[] sourcePaths, IDictionary<string, HanuriImageSnapshot> sourceSnapshots)
        {
            for (int attempt = 0; attempt < 20; attempt++)
            {
                foreach (string sourcePath in sourcePaths)
                {
                    HanuriImageSnapshot current = HanuriImageSnapshot.Read(sourcePath);
                    HanuriImageSnapshot before = sourceSnapshots.ContainsKey(sourcePath)
                        ? sourceSnapshots[sourcePath]
                        : HanuriImageSnapshot.Missing;
                    if (current.Exists && current.Length > 0 && !current.Equals(before))
                    {
                        return sourcePath;
                    }
                }

                Thread.Sleep(100);
            }

            foreach (string sourcePath in sourcePaths)
            {
                HanuriImageSnapshot current = HanuriImageSnapshot.Read(sourcePath);
                if (current.Exists && current.Length > 0)
                {
                    return sourcePath;
                }
            }

            throw new FileNotFoundException("HanuriIt did not create " + SourceImageFileName + ". Checked: " + string.Join(", ", sourcePaths));
        }
        /// <summary>
        /// Retries up to 20 times, 100 ms apart, while the source may still be locked or being
        /// written. FileShare.ReadWrite lets it read while another process holds the file open. An
        /// empty copy counts as a failure and is retried, and after the last attempt the final
        /// error becomes the inner exception.
        /// </summary>
        private static void CopyHanuriImageWithRetry(string sourcePath, string targetPath)
        {
            Exception lastError = null;
            for (int attempt = 0; attempt < 20; attempt++)
            {
                try
                {
                    if (!File.Exists(sourcePath))
                    {
                        throw new FileNotFoundException("HanuriIt did not create " + SourceImageFileName + ".", sourcePath);
                    }

                    using (FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (FileStream output = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        input.CopyTo(output);
                    }

                    if (new FileInfo(targetPath).Length <= 0)
                    {
                        throw new InvalidDataException("HanuriIt " + SourceImageFileName + " is empty.");
                    }

                    return;
                }
                catch (Exception ex)
                {
                    lastError = ex;
                    Thread.Sleep(100);
                }
            }

            throw new InvalidOperationException("HanuriIt " + SourceImageFileName + " could not be copied.", lastError);
        }
    }

    /// <summary>
    /// Records a file's existence, length and UTC last-write time. Two snapshots are equal only
    /// when all three match, so a rewrite with the same size and timestamp reads as unchanged.
    /// </summary>
    internal sealed class HanuriImageSnapshot
    {
        /// <summary>
        /// Stands for an absent or unreadable file. Its length of -1 keeps it unequal to any real
        /// file, including an empty one.
        /// </summary>
        public static readonly HanuriImageSnapshot Missing = new HanuriImageSnapshot(false, -1, DateTime.MinValue);

        private HanuriImageSnapshot(bool exists, long length, DateTime lastWriteTimeUtc)
        {
            Exists = exists;
            Length = length;
            LastWriteTimeUtc = lastWriteTimeUtc;
        }

        public bool Exists { get; private set; }

        public long Length { get; private set; }

        public DateTime LastWriteTimeUtc { get; private set; }

        /// <summary>
        /// Any error reading metadata, such as access denied, is reported as Missing instead of
        /// being thrown.
        /// </summary>
        public static HanuriImageSnapshot Read(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return Missing;
                }

                FileInfo info = new FileInfo(path);
                return new HanuriImageSnapshot(true, info.Length, info.LastWriteTimeUtc);
            }
            catch
            {
                return Missing;
            }
        }

        public override bool Equals(object obj)
        {
            HanuriImageSnapshot other = obj as HanuriImageSnapshot;
            return other != null
                && Exists == other.Exists
                && Length == other.Length
                && LastWriteTimeUtc == other.LastWriteTimeUtc;
        }

        /// <summary>
        /// Combines the same three fields that Equals compares, so equal snapshots hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = Exists ? 1 : 0;
            hash = (hash * 397) ^ Length.GetHashCode();
            hash = (hash * 397) ^ LastWriteTimeUtc.GetHashCode();
            return hash;
        }
    }
}
