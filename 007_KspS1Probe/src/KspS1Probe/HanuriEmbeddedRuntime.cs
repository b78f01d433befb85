/*
 * Unpacks the files listed in an embedded manifest resource into a per-user folder named after the
 * manifest's hash, so the native runtime can be loaded from disk. TryExtract reads the manifest
 * and takes the folder name from the first 16 hex characters of its SHA-256. For each manifest
 * line it resolves a target path that must stay inside that folder and skips files whose hash
 * already matches. Otherwise it writes the resource to a temporary file, checks that file's hash,
 * and copies it over the target. The SHA-256 helpers return uppercase hex with no dashes, and
 * every hash comparison ignores case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;

namespace KspS1Probe
{
    internal static class HanuriEmbeddedRuntime
    {
        public const string ManifestResourceName = "KspS1Probe.HanuriRuntime.Manifest";

        /// <summary>
        /// Returns false only when the manifest resource is absent or the manifest has no non-empty
        /// lines. Malformed lines, bad paths, missing resources and hash mismatches throw instead.
        /// </summary>
        public static bool TryExtract(out string runtimeDirectory, out string detail)
        {
            runtimeDirectory = string.Empty;
            detail = string.Empty;

            Assembly assembly = Assembly.GetExecutingAssembly();
            byte[] manifestBytes;
            using (Stream manifestStream = assembly.GetManifestResourceStream(ManifestResourceName))
            {
                if (manifestStream == null)
                {
                    detail = "embedded manifest not found";
                    return false;
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    manifestStream.CopyTo(ms);
                    manifestBytes = ms.ToArray();
                }
            }

            // A different manifest gives a different folder, so a changed runtime is unpacked
            // beside the old one rather than over it. For example, a hash beginning
            // A1B2C3D4E5F60718 gives the folder a1b2c3d4e5f60718.
            string runtimeFingerprint = ComputeSha256(manifestBytes).Substring(0, 16).ToLowerInvariant();
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            runtimeDirectory = Path.Combine(
                localAppData,
                "QUAVOVEX",
                "QUAVOVEX.Sign",
                "HanuriIt",
                runtimeFingerprint);

            Directory.CreateDirectory(runtimeDirectory);

            string manifest = Encoding.UTF8.GetString(manifestBytes);
            // Each non-empty line must be resource name, Base64 relative path and expected SHA-256
            // hex, separated by '|'. Blank lines are dropped, and both CRLF and LF endings are
            // accepted.
            string[] lines = manifest.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            int extracted = 0;
            foreach (string line in lines)
            {
                string[] parts = line.Split('|');
                if (parts.Length != 3)
                {
                    throw new InvalidDataException("Invalid embedded HanuriIt manifest line: " + line);
                }

                string resourceName = parts[0];
                // Because the path is Base64 text, a '|' inside the decoded path cannot break the
                // three-way split above.
                string relativePath = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
                string expectedHash = parts[2];
                // Throws if the path is rooted or resolves outside runtimeDirectory, and does so
                // before anything is written for this line.
                string target = ResolveSafeTargetPath(runtimeDirectory, relativePath);
                string targetParent = Path.GetDirectoryName(target);
                if (!Directory.Exists(targetParent))
                {
                    Directory.CreateDirectory(targetParent);
                }

                // An existing file with the expected hash is left as it is and not counted in
                // extracted, so a repeat run rewrites nothing that is already correct.
                bool shouldExtract = !File.Exists(target) || !string.Equals(
                    ComputeFileSha256(target),
                    expectedHash,
                    StringComparison.OrdinalIgnoreCase);

                if (!shouldExtract)
                {
                    continue;
                }

                using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (resourceStream == null)
                    {
                        throw new MissingManifestResourceException("Embedded HanuriIt resource was not found: " + resourceName);
                    }

                    // Writing to a unique name beside the target means a partly written or wrong
                    // file never replaces the target. CreateNew fails rather than overwrite an
                    // existing file.
                    string temporaryPath = target + ".tmp-" + Guid.NewGuid().ToString("N");
                    try
                    {
                        using (FileStream output = new FileStream(temporaryPath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                        {
                            resourceStream.CopyTo(output);
                        }

                        string actualHash = ComputeFileSha256(temporaryPath);
                        if (!string.Equals(actualHash, expectedHash, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new InvalidDataException("Embedded HanuriIt resource hash mismatch: " + relativePath);
                        }

                        // Reached only after the hash matched. The finally block removes the
                        // temporary file whether this copy succeeds or an earlier step throws.
                        File.Copy(temporaryPath, target, true);
                    }
                    finally
                    {
                        if (File.Exists(temporaryPath))
                        {
                            File.Delete(temporaryPath);
                        }
                    }
                }

                extracted++;
            }

            detail = "embedded runtime ready; files="
                + lines.Length.ToString(CultureInfo.InvariantCulture)
                + ", extracted="
                + extracted.ToString(CultureInfo.InvariantCulture);
            // An empty manifest counts as failure, so TryResolveRuntime goes on to the fixed
            // folder.
            return lines.Length > 0;
        }

        /// <summary>
        /// The root gets exactly one trailing separator, so the prefix test cannot accept a sibling
        /// such as root "abc2" for root "abc". GetFullPath collapses ".." segments before the
        /// check, and the comparison ignores case as Windows paths do.
        /// </summary>
        private static string ResolveSafeTargetPath(string rootDirectory, string relativePath)
        {
            if (string.IsNullOrWhiteSpace(relativePath) || Path.IsPathRooted(relativePath))
            {
                throw new InvalidDataException("Invalid embedded HanuriIt relative path: " + relativePath);
            }

            string rootFull = Path.GetFullPath(rootDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string targetFull = Path.GetFullPath(Path.Combine(rootFull, relativePath));
            if (!targetFull.StartsWith(rootFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Embedded HanuriIt path escaped runtime directory: " + relativePath);
            }

            return targetFull;
        }

        private static string ComputeFileSha256(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return ComputeSha256(stream);
            }
        }

        private static string ComputeSha256(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes, false))
            {
                return ComputeSha256(stream);
            }
        }

        /// <summary>
        /// Hashes from the stream's current position and returns 64 uppercase hex characters:
        /// BitConverter output with its dashes removed.
        /// </summary>
        private static string ComputeSha256(Stream stream)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }
    }
}
