/*
 * Drives a sign pad through a hosted ActiveX control. It finds the serial port and captures
 * signature data, either through the control's own dialog or by sending a prompt and then waiting
 * for an event or a poll result. It then saves the data and an image, and cancels the request and
 * closes the port afterwards. Device calls go through InvokeWithHostedActiveX, which runs the work
 * on a new STA thread inside a hidden form; if the control cannot even be created, it finds the
 * OCX, copies it to a local folder, registers it with regsvr32 and retries once. The only state
 * shared across calls is the trace log path and its lock, and callers block until the hosted
 * thread finishes.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using AxMideRio;
using System.Linq;
using System.Text;
using System.Threading;

namespace KspS1Shared
{
    internal static class SelmelorSignPad
    {
        /// <summary>
        /// Cleanup falls back to this rate when the caller passes a baud rate of zero or below.
        /// </summary>
        public const int DefaultBaudRate = 38400;
        public const int DefaultCaptureTimeoutSeconds = 30;
        /// <summary>
        /// Serves as the upper bound for both the per-request sign timeout and each poll timeout,
        /// so neither exceeds 30 seconds.
        /// </summary>
        public const int DefaultSignRequestTimeoutSeconds = 30;
        /// <summary>
        /// Serializes appends to the trace file, since traces come both from the calling thread and
        /// from the hosted STA thread.
        /// </summary>
        private static readonly object TraceSync = new object();
        /// <summary>
        /// Computed once when the class is first used. An empty value means building the path
        /// failed, and WriteTrace then writes to the console only.
        /// </summary>
        private static readonly string TraceLogFilePath = BuildTraceLogFilePath();

        /// <summary>
        /// Prefixes each message with the local time to the millisecond and writes it to the
        /// console. When a log path exists, it also appends the line as UTF-8 without a byte-order
        /// mark. A null message becomes empty text, and any failure is swallowed so tracing cannot
        /// interrupt a device operation.
        /// </summary>
        private static void WriteTrace(string message)
        {
            try
            {
                string line = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SELMELOR_TRACE {0}] {1}",
                    DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture),
                    message ?? string.Empty);
                Console.WriteLine(line);
                if (!string.IsNullOrWhiteSpace(TraceLogFilePath))
                {
                    lock (TraceSync)
                    {
                        File.AppendAllText(TraceLogFilePath, line + Environment.NewLine, new UTF8Encoding(false));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds logs
        /// root/SelmelorProbe/&lt;year&gt;/&lt;month&gt;/SelmelorProbe_&lt;yyyyMMdd_HHmmss_fff&gt;_&lt;process
        /// id&gt;.log and creates the month folder. The process id keeps two processes started in
        /// the same millisecond in separate files. Any error, including one thrown by
        /// ResolveWritableLogsRootDirectory, yields an empty string.
        /// </summary>
        private static string BuildTraceLogFilePath()
        {
            try
            {
                string rootDirectory = ResolveWritableLogsRootDirectory();
                string logsDirectory = Path.Combine(
                    rootDirectory,
                    "SelmelorProbe",
                    DateTime.Now.ToString("yyyy", CultureInfo.InvariantCulture),
                    DateTime.Now.ToString("MM", CultureInfo.InvariantCulture));
                Directory.CreateDirectory(logsDirectory);
                return Path.Combine(
                    logsDirectory,
                    "SelmelorProbe_" +
                    DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture) +
                    "_" +
                    Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture) +
                    ".log");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Takes the first folder that passes CanWriteDirectory: Logs beside the executable, then a
        /// Logs folder under local application data. Failing both, it uses a folder under the temp
        /// path, which is created without a write test; an error there throws to the caller.
        /// BuildTraceLogFilePath catches that exception, while BuildDefaultAutoCaptureDirectory
        /// lets it propagate.
        /// </summary>
        private static string ResolveWritableLogsRootDirectory()
        {
            string baseDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (CanWriteDirectory(baseDirectory))
            {
                return baseDirectory;
            }

            string localAppDataRoot = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "QUAVOVEX",
                "QUAVOVEX.Sign",
                "Logs");
            if (CanWriteDirectory(localAppDataRoot))
            {
                return localAppDataRoot;
            }

            string tempRoot = Path.Combine(Path.GetTempPath(), "QUAVOVEX.Sign", "Logs");
            Directory.CreateDirectory(tempRoot);
            return tempRoot;
        }

        /// <summary>
        /// Proves write access by creating the folder, writing a uniquely named temp file and
        /// deleting it, because an existing folder may still refuse writes. Any exception,
        /// including a failed delete, gives false.
        /// </summary>
        private static bool CanWriteDirectory(string directoryPath)
        {
            try
            {
                Directory.CreateDirectory(directoryPath);
                string tempFilePath = Path.Combine(
                    directoryPath,
                    "write-test-" + Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(tempFilePath, DateTime.Now.ToString("O", CultureInfo.InvariantCulture), new UTF8Encoding(false));
                File.Delete(tempFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Blank text gives the default. Otherwise the text is trimmed and one leading COM is
        /// removed in any case before parsing: " com12 " gives 12, "COMx" gives the default. A sign
        /// is accepted, so "COM-1" gives -1.
        /// </summary>
        public static int ParsePortNumber(string text, int defaultValue)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return defaultValue;
            }

            string normalized = text.Trim();
            if (normalized.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
            {
                normalized = normalized.Substring(3);
            }

            int parsed;
            return int.TryParse(normalized, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)
                ? parsed
                : defaultValue;
        }

        /// <summary>
        /// Returns whatever CheckPortAll reports for the baud rate, converted to int. Capture and
        /// Cleanup read a value of zero or below as no pad found.
        /// </summary>
        public static int FindPort(int baudRate)
        {
            WriteTrace("FindPort start baudRate=" + baudRate.ToString(CultureInfo.InvariantCulture));
            return InvokeWithHostedActiveX(delegate(AxNorveRix_Dongle activeX)
            {
                var port = Convert.ToInt32(activeX.CheckPortAll(baudRate), CultureInfo.InvariantCulture);
                WriteTrace("FindPort CheckPortAll result=" + port.ToString(CultureInfo.InvariantCulture));
                return port;
            });
        }

        /// <summary>
        /// Does all device work inside one hosted control. With UseDialogWindow, the control's
        /// dialog collects the signature; otherwise a prompt is sent and the code waits for the
        /// OnRecvSignData event or a successful poll. Either path saves the data and the image only
        /// when their paths are set. The finally block detaches the handler if one was attached
        /// and, once the port was opened, cancels the request and closes the port.
        /// </summary>
        public static SelmelorSignCaptureResult Capture(SelmelorSignRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            WriteTrace(
                "Capture start" +
                " port=" + request.PortNumber.ToString(CultureInfo.InvariantCulture) +
                ", baudRate=" + request.BaudRate.ToString(CultureInfo.InvariantCulture) +
                ", timeout=" + request.CaptureTimeoutSeconds.ToString(CultureInfo.InvariantCulture) +
                ", idleTimeout=" + request.IdleTimeoutSeconds.ToString(CultureInfo.InvariantCulture) +
                ", signDataPath=" + (request.SignDataPath ?? "") +
                ", imagePath=" + (request.ImagePath ?? ""));
            return InvokeWithHostedActiveX(delegate(AxNorveRix_Dongle activeX)
            {
                // portOpened becomes true only after SetComPort returns, so a failed open is not
                // followed by a cancel and close. completedSuccessfully only chooses the wording
                // of the cleanup trace.
                bool portOpened = false;
                bool completedSuccessfully = false;
                _DKSNet_DongleEvents_OnRecvSignDataEventHandler handler = null;
                try
                {
                    // Clamps the capture timeout to 1..300 seconds, using 1 for zero or negative
                    // input: 0 gives 1, 45 stays 45, 500 gives 300.
                    int captureTimeoutSeconds = NormalizeSeconds(request.CaptureTimeoutSeconds, 1, 300);
                    // The per-request timeout is IdleTimeoutSeconds or, when that is not positive,
                    // the clamped capture timeout, capped at 30. For example, capture 60 with idle
                    // 0 gives 30.
                    int signRequestTimeoutSeconds = NormalizeSignRequestTimeoutSeconds(request, captureTimeoutSeconds);

                    // A positive PortNumber is used as given; otherwise the control scans at the
                    // requested baud rate.
                    int portNumber = request.PortNumber > 0
                        ? request.PortNumber
                        : Convert.ToInt32(activeX.CheckPortAll(request.BaudRate), CultureInfo.InvariantCulture);
                    WriteTrace("Capture resolved port=" + portNumber.ToString(CultureInfo.InvariantCulture));

                    if (portNumber <= 0)
                    {
                        throw new InvalidOperationException(
                            "SELMELOR sign pad was not found. Connect the pad and confirm the OCX can see it at 38400 baud.");
                    }

                    // The short casts pass the port and timeouts in the control's 16-bit parameter
                    // type.
                    activeX.SetComPort((short)portNumber, request.BaudRate);
                    WriteTrace("Capture SetComPort completed port=COM" +
                               portNumber.ToString(CultureInfo.InvariantCulture) +
                               ", baudRate=" + request.BaudRate.ToString(CultureInfo.InvariantCulture));
                    portOpened = true;
                    activeX.SetReqSignTimeout((short)signRequestTimeoutSeconds);
                    WriteTrace(
                        "Capture SetReqSignTimeout completed signRequestTimeout=" +
                        signRequestTimeoutSeconds.ToString(CultureInfo.InvariantCulture));

                    if (request.UseDialogWindow)
                    {
                        WriteTrace(
                            "Capture ReqSignDlg start port=COM" +
                            portNumber.ToString(CultureInfo.InvariantCulture) +
                            ", baudRate=" + request.BaudRate.ToString(CultureInfo.InvariantCulture) +
                            ", timeout=" + captureTimeoutSeconds.ToString(CultureInfo.InvariantCulture));
                        // ReqSignDlg receives the port, baud rate, clamped capture timeout and
                        // four message lines, with null messages sent as empty strings. Its return
                        // code only feeds traces, the error text and the result object.
                        int dialogResult = Convert.ToInt32(
                            activeX.ReqSignDlg(
                                (short)portNumber,
                                request.BaudRate,
                                (short)captureTimeoutSeconds,
                                request.Message1 ?? string.Empty,
                                request.Message2 ?? string.Empty,
                                request.Message3 ?? string.Empty,
                                request.Message4 ?? string.Empty),
                            CultureInfo.InvariantCulture);
                        WriteTrace("Capture ReqSignDlg result=" + dialogResult.ToString(CultureInfo.InvariantCulture));
                        // The signature is fetched separately after the dialog returns. Success is
                        // judged from this trimmed data, not from dialogResult.
                        string dialogSignData = (activeX.ReqSignDlgGetSign() ?? string.Empty).Trim();
                        WriteTrace("Capture ReqSignDlgGetSign result length=" + dialogSignData.Length.ToString(CultureInfo.InvariantCulture));
                        if (!IsUsableSignData(dialogSignData))
                        {
                            throw new InvalidOperationException(
                                "SELMELOR dialog did not return sign data. ReqSignDlg returned " +
                                dialogResult.ToString(CultureInfo.InvariantCulture) + ".");
                        }

                        WriteTrace(
                            "Capture ReqSignDlg supplied sign data length=" +
                            dialogSignData.Length.ToString(CultureInfo.InvariantCulture));
                        // In the dialog path, dialogResult takes the slot the polling path fills
                        // with the SignComReqA1 code, and 0 takes the slot of the SignComReqA2
                        // code.
                        var dialogResultObject = new SelmelorSignCaptureResult(portNumber, dialogResult, 0, dialogSignData);
                        if (!string.IsNullOrWhiteSpace(request.SignDataPath))
                        {
                            string savedPath = SaveSignData(dialogSignData, request.SignDataPath);
                            dialogResultObject.SignDataPath = savedPath;
                            WriteTrace("Capture sign data saved path=" + savedPath);
                        }

                        if (!string.IsNullOrWhiteSpace(request.ImagePath))
                        {
                            string normalizedImagePath = NormalizeOutputPath(request.ImagePath);
                            // The SaveImage return code is stored in ImageSaveCode without being
                            // checked, so the capture succeeds whatever it returns.
                            int imageResult = Convert.ToInt32(
                                activeX.SaveImage(dialogSignData, normalizedImagePath),
                                CultureInfo.InvariantCulture);
                            dialogResultObject.ImagePath = normalizedImagePath;
                            dialogResultObject.ImageSaveCode = imageResult;
                            WriteTrace("Capture SaveImage result code=" + imageResult.ToString(CultureInfo.InvariantCulture) + ", path=" + normalizedImagePath);
                        }

                        WriteTrace("Capture completed successfully port=COM" + portNumber.ToString(CultureInfo.InvariantCulture));
                        completedSuccessfully = true;
                        return dialogResultObject;
                    }

                    string signData = null;
                    bool signCompleted = false;
                    handler =
                        (sender, e) =>
                        {
                            // A null event argument is recorded as empty data. That still ends the
                            // wait, and the later IsUsableSignData check turns it into a failure.
                            signData = e == null ? string.Empty : e.data;
                            signCompleted = true;
                            WriteTrace(
                                "Capture OnRecvSignData event received length=" +
                                (signData ?? string.Empty).Length.ToString(CultureInfo.InvariantCulture));
                        };

                    // The handler is attached before SignComReqA1 is sent, so data raised as soon
                    // as the prompt is accepted is not missed.
                    activeX.OnRecvSignData += handler;

                    int sendResult = Convert.ToInt32(
                        activeX.SignComReqA1(
                            request.Message1 ?? string.Empty,
                            request.Message2 ?? string.Empty,
                            request.Message3 ?? string.Empty,
                            request.Message4 ?? string.Empty),
                        CultureInfo.InvariantCulture);
                    WriteTrace("Capture SignComReqA1 result=" + sendResult.ToString(CultureInfo.InvariantCulture));
                    // Only SignComReqA1 gates progress: any nonzero code aborts. The SignComReqA2
                    // code below is recorded but never checked.
                    if (sendResult != 0)
                    {
                        throw new InvalidOperationException(
                            "SELMELOR did not accept the sign prompt request. SignComReqA1 returned " +
                            sendResult.ToString(CultureInfo.InvariantCulture) + ".");
                    }

                    int requestResult = Convert.ToInt32(activeX.SignComReqA2(), CultureInfo.InvariantCulture);
                    WriteTrace("Capture SignComReqA2 result=" + requestResult.ToString(CultureInfo.InvariantCulture));
                    // The deadline uses UtcNow, so a local clock change does not alter the wait.
                    // The first poll waits one second; later polls start 750 ms after the previous
                    // poll returns.
                    DateTime deadline = DateTime.UtcNow.AddSeconds(captureTimeoutSeconds);
                    int getSignAttemptCount = 0;
                    DateTime nextGetSignAttemptAt = DateTime.UtcNow.AddSeconds(1);
                    WriteTrace("Capture waiting for sign data until=" + deadline.ToString("o", CultureInfo.InvariantCulture));
                    while (!signCompleted && DateTime.UtcNow < deadline)
                    {
                        // Pumping messages lets the control raise OnRecvSignData on this thread
                        // while the loop waits.
                        Application.DoEvents();
                        if (DateTime.UtcNow >= nextGetSignAttemptAt)
                        {
                            // No poll starts within the last 250 ms before the deadline; the loop
                            // only sleeps until the deadline passes.
                            if (DateTime.UtcNow.AddMilliseconds(250) < deadline)
                            {
                                getSignAttemptCount += 1;
                                // The poll timeout is the remaining time rounded up and clamped to
                                // 1..30, then cut to at most 2 seconds. With 10.3 s left: 11, then
                                // 2. With 0.6 s left: 1. Each poll blocks this thread, so the loop
                                // can run past the deadline by up to that poll time.
                                int getSignTimeoutSeconds = Math.Max(
                                    1,
                                    Math.Min(30, (int)Math.Ceiling((deadline - DateTime.UtcNow).TotalSeconds)));
                                int getSignRequestTimeoutSeconds = Math.Max(
                                    1,
                                    Math.Min(2, getSignTimeoutSeconds));
                                WriteTrace(
                                    "Capture GetSignComReqA2 poll attempt=" +
                                    getSignAttemptCount.ToString(CultureInfo.InvariantCulture));
                                string polledSignData = TryGetSignComReqA2(
                                    activeX,
                                    getSignRequestTimeoutSeconds);
                                if (IsUsableSignData(polledSignData))
                                {
                                    signData = polledSignData;
                                    signCompleted = true;
                                    WriteTrace(
                                        "Capture GetSignComReqA2 supplied sign data length=" +
                                        signData.Trim().Length.ToString(CultureInfo.InvariantCulture));
                                    break;
                                }

                                // A failed or empty poll schedules the next one 750 ms after it
                                // returned, so time spent inside the poll is not counted in the
                                // interval.
                                nextGetSignAttemptAt = DateTime.UtcNow.AddMilliseconds(750);
                            }
                        }
                        // The 50 ms sleep keeps the loop from spinning between message pumps.
                        Thread.Sleep(50);
                    }

                    // Data from either source is trimmed here before the final check, the result
                    // and the saved file.
                    signData = (signData ?? string.Empty).Trim();
                    WriteTrace("Capture sign data normalized length=" + signData.Length.ToString(CultureInfo.InvariantCulture));
                    // Reaching here without usable data covers a timeout, an empty event and a
                    // negative numeric reply, all reported with one message.
                    if (!IsUsableSignData(signData))
                    {
                        throw new InvalidOperationException(
                            "SELMELOR did not return sign data. The user may have cancelled or the request timed out.");
                    }

                    var result = new SelmelorSignCaptureResult(portNumber, sendResult, requestResult, signData);

                    if (!string.IsNullOrWhiteSpace(request.SignDataPath))
                    {
                        string savedPath = SaveSignData(signData, request.SignDataPath);
                        result.SignDataPath = savedPath;
                        WriteTrace("Capture sign data saved path=" + savedPath);
                    }

                    if (!string.IsNullOrWhiteSpace(request.ImagePath))
                    {
                        string normalizedImagePath = NormalizeOutputPath(request.ImagePath);
                        int imageResult = Convert.ToInt32(
                            activeX.SaveImage(signData, normalizedImagePath),
                            CultureInfo.InvariantCulture);
                        result.ImagePath = normalizedImagePath;
                        result.ImageSaveCode = imageResult;
                        WriteTrace(
                            "Capture SaveImage result code=" + imageResult.ToString(CultureInfo.InvariantCulture) +
                            ", path=" + normalizedImagePath);
                    }

                    WriteTrace("Capture completed successfully port=COM" + portNumber.ToString(CultureInfo.InvariantCulture));
                    completedSuccessfully = true;
                    return result;
                }
                catch (Exception ex)
                {
                    // The exception is rethrown unchanged. Because the action had already started,
                    // InvokeWithHostedActiveX passes it on rather than trying registration.
                    WriteTrace("Capture failed " + ex);
                    throw;
                }
                finally
                {
                    if (handler != null)
                    {
                        try
                        {
                            // Removal errors are ignored so they cannot replace the result or
                            // exception already in flight.
                            activeX.OnRecvSignData -= handler;
                        }
                        catch
                        {
                        }
                    }

                    if (portOpened)
                    {
                        // The request is cancelled even after success, then the port is closed.
                        // Both helpers swallow their own errors, so cleanup never masks the
                        // outcome.
                        TryCancelSignRequest(
                            activeX,
                            completedSuccessfully ? "capture cleanup after success" : "capture cleanup after failure");
                        TryClosePort(activeX);
                        WriteTrace("Capture CloseComPort completed.");
                    }
                }
            });
        }

        /// <summary>
        /// Uses 38400 for a baud rate of zero or below and scans for a port when portNumber is zero
        /// or below. The port is opened only if one is found.
        /// </summary>
        public static int Cleanup(int portNumber, int baudRate)
        {
            WriteTrace(
                "Cleanup start port=" + portNumber.ToString(CultureInfo.InvariantCulture) +
                ", baudRate=" + baudRate.ToString(CultureInfo.InvariantCulture));
            return InvokeWithHostedActiveX(delegate(AxNorveRix_Dongle activeX)
            {
                bool portOpened = false;
                try
                {
                    int effectiveBaudRate = baudRate > 0 ? baudRate : DefaultBaudRate;
                    int effectivePort = portNumber > 0
                        ? portNumber
                        : Convert.ToInt32(activeX.CheckPortAll(effectiveBaudRate), CultureInfo.InvariantCulture);
                    WriteTrace("Cleanup resolved port=" + effectivePort.ToString(CultureInfo.InvariantCulture));
                    if (effectivePort > 0)
                    {
                        activeX.SetComPort((short)effectivePort, effectiveBaudRate);
                        portOpened = true;
                        WriteTrace(
                            "Cleanup SetComPort completed port=COM" +
                            effectivePort.ToString(CultureInfo.InvariantCulture) +
                            ", baudRate=" + effectiveBaudRate.ToString(CultureInfo.InvariantCulture));
                    }

                    // SignComReqAC runs even when no port was found or opened, and its code is
                    // returned. The finally block closes the port only if it was opened here.
                    int cancelResult = Convert.ToInt32(activeX.SignComReqAC(), CultureInfo.InvariantCulture);
                    WriteTrace("Cleanup SignComReqAC result=" + cancelResult.ToString(CultureInfo.InvariantCulture));
                    return cancelResult;
                }
                finally
                {
                    if (portOpened)
                    {
                        TryClosePort(activeX);
                        WriteTrace("Cleanup CloseComPort completed.");
                    }
                }
            });
        }

        /// <summary>
        /// A null request becomes a new default one. Missing SignDataPath and ImagePath are filled
        /// with sign-data.txt and signature.bmp in the chosen folder. These are written onto the
        /// request object itself, so a caller's request comes back with the paths set.
        /// </summary>
        public static SelmelorSignCaptureResult AutoCapture(
            SelmelorSignRequest request,
            string outputDirectory)
        {
            SelmelorSignRequest effectiveRequest = request ?? new SelmelorSignRequest();
            // The folder is made absolute and created before Capture runs. Without a folder, a new
            // timestamped folder under the logs root is used.
            string directoryPath = NormalizeDirectoryPath(
                string.IsNullOrWhiteSpace(outputDirectory)
                    ? BuildDefaultAutoCaptureDirectory()
                    : outputDirectory);
            WriteTrace("AutoCapture targetDirectory=" + directoryPath);

            if (string.IsNullOrWhiteSpace(effectiveRequest.SignDataPath))
            {
                effectiveRequest.SignDataPath = Path.Combine(directoryPath, "sign-data.txt");
            }

            if (string.IsNullOrWhiteSpace(effectiveRequest.ImagePath))
            {
                effectiveRequest.ImagePath = Path.Combine(directoryPath, "signature.bmp");
            }

            WriteTrace(
                "AutoCapture request prepared signDataPath=" + effectiveRequest.SignDataPath +
                ", imagePath=" + effectiveRequest.ImagePath);
            return Capture(effectiveRequest);
        }

        /// <summary>
        /// Blank data is rejected before any control is created. The data is trimmed, the image
        /// path is made absolute with its folder created, and the control's code is returned
        /// unchanged.
        /// </summary>
        public static int SaveImageFromSignData(string signData, string imagePath)
        {
            if (string.IsNullOrWhiteSpace(signData))
            {
                throw new ArgumentException("Sign data is required.", "signData");
            }

            return InvokeWithHostedActiveX(delegate(AxNorveRix_Dongle activeX)
            {
                return Convert.ToInt32(
                    activeX.SaveImage(signData.Trim(), NormalizeOutputPath(imagePath)),
                    CultureInfo.InvariantCulture);
            });
        }

        /// <summary>
        /// The path goes through NormalizeOutputPath, so a blank path throws and the parent folder
        /// is created even though this call deletes.
        /// </summary>
        public static int DeleteImage(string imagePath)
        {
            return InvokeWithHostedActiveX(delegate(AxNorveRix_Dongle activeX)
            {
                return Convert.ToInt32(
                    activeX.DeleteSignImage(NormalizeOutputPath(imagePath)),
                    CultureInfo.InvariantCulture);
            });
        }

        /// <summary>
        /// Probes by hosting the control with an action that does nothing. Unlike
        /// InvokeWithHostedActiveX, it reports unavailability in the result instead of throwing. It
        /// also hosts again after registration even when registration reports failure. An exception
        /// raised after the action started is rethrown, since by then the control had been created.
        /// </summary>
        public static SelmelorActiveXEnsureResult EnsureActiveXAvailable()
        {
            WriteTrace("EnsureActiveXAvailable start");
            Exception firstException;
            int firstValue;
            bool firstActionStarted;
            if (TryRunWithHostedActiveX(
                    delegate(AxNorveRix_Dongle activeX) { return 0; },
                    out firstException,
                    out firstValue,
                    out firstActionStarted))
            {
                WriteTrace("EnsureActiveXAvailable first host creation succeeded.");
                // The second argument is false here and when no OCX is found. It is true on both
                // paths reached after a registration attempt.
                return new SelmelorActiveXEnsureResult(true, false, "SELMELOR ActiveX is already available.", string.Empty);
            }

            if (firstActionStarted)
            {
                WriteTrace("EnsureActiveXAvailable first host creation threw after activation: " + firstException);
                throw firstException;
            }

            string ocxPath = TryResolveDefaultOcxPath();
            WriteTrace("EnsureActiveXAvailable resolved ocxPath=" + (ocxPath ?? ""));
            if (string.IsNullOrWhiteSpace(ocxPath))
            {
                return new SelmelorActiveXEnsureResult(
                    false,
                    false,
                    "SELMELOR ActiveX is not available and NorveRix_Dongle.ocx could not be found automatically.",
                    string.Empty);
            }

            string registrationMessage;
            // The boolean result is ignored; the second hosting attempt decides availability.
            TryRegisterOcx(ocxPath, out registrationMessage);
            WriteTrace("EnsureActiveXAvailable registrationMessage=" + (registrationMessage ?? ""));

            Exception secondException;
            int secondValue;
            bool secondActionStarted;
            if (TryRunWithHostedActiveX(
                    delegate(AxNorveRix_Dongle activeX) { return 0; },
                    out secondException,
                    out secondValue,
                    out secondActionStarted))
            {
                WriteTrace("EnsureActiveXAvailable second host creation succeeded.");
                string message = string.IsNullOrWhiteSpace(registrationMessage)
                    ? "SELMELOR ActiveX registration completed."
                    : registrationMessage;
                return new SelmelorActiveXEnsureResult(true, true, message, ocxPath);
            }

            if (secondActionStarted)
            {
                WriteTrace("EnsureActiveXAvailable second host creation threw after activation: " + secondException);
                throw secondException;
            }

            return new SelmelorActiveXEnsureResult(
                false,
                true,
                BuildUnavailableMessage(ocxPath, registrationMessage),
                ocxPath);
        }

        /// <summary>
        /// Builds logs
        /// root/SelmelorAutoCapture/&lt;year&gt;/&lt;month&gt;/selmelor-auto-&lt;yyyyMMdd-HHmmss&gt;
        /// without creating it. AutoCapture creates it through NormalizeDirectoryPath.
        /// </summary>
        private static string BuildDefaultAutoCaptureDirectory()
        {
            string rootDirectory = ResolveWritableLogsRootDirectory();
            return Path.Combine(
                rootDirectory,
                "SelmelorAutoCapture",
                DateTime.Now.ToString("yyyy", CultureInfo.InvariantCulture),
                DateTime.Now.ToString("MM", CultureInfo.InvariantCulture),
                "selmelor-auto-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Runs the action once. If hosting failed before the action began, it looks for the OCX,
        /// registers it, and only if registration reports success runs the action again. Any
        /// failure after the action began is rethrown as is. Otherwise it throws
        /// InvalidOperationException with text from BuildUnavailableMessage and the latest hosting
        /// error as the inner exception.
        /// </summary>
        private static T InvokeWithHostedActiveX<T>(Func<AxNorveRix_Dongle, T> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            WriteTrace("InvokeWithHostedActiveX start");
            Exception firstError;
            T firstResult;
            bool firstActionStarted;
            if (TryRunWithHostedActiveX(action, out firstError, out firstResult, out firstActionStarted))
            {
                WriteTrace("InvokeWithHostedActiveX first attempt succeeded.");
                return firstResult;
            }

            if (firstActionStarted)
            {
                WriteTrace("InvokeWithHostedActiveX first attempt failed after action start: " + firstError);
                throw firstError;
            }

            string ocxPath = TryResolveDefaultOcxPath();
            string registrationMessage = string.Empty;
            WriteTrace("InvokeWithHostedActiveX resolved ocxPath=" + (ocxPath ?? ""));

            if (!string.IsNullOrWhiteSpace(ocxPath) &&
                TryRegisterOcx(ocxPath, out registrationMessage))
            {
                WriteTrace("InvokeWithHostedActiveX registration succeeded message=" + registrationMessage);
                Exception secondError;
                T secondResult;
                bool secondActionStarted;
                if (TryRunWithHostedActiveX(action, out secondError, out secondResult, out secondActionStarted))
                {
                    WriteTrace("InvokeWithHostedActiveX second attempt succeeded.");
                    return secondResult;
                }

                if (secondActionStarted)
                {
                    WriteTrace("InvokeWithHostedActiveX second attempt failed after action start: " + secondError);
                    throw secondError;
                }

                // The second hosting error replaces the first, so the thrown exception carries the
                // most recent cause.
                firstError = secondError;
            }

            WriteTrace("InvokeWithHostedActiveX failed unavailable message=" + BuildUnavailableMessage(ocxPath, registrationMessage));
            throw new InvalidOperationException(
                BuildUnavailableMessage(ocxPath, registrationMessage),
                firstError);
        }

        private static bool TryRunWithHostedActiveX<T>(
            Func<AxNorveRix_Dongle, T> action,
            out Exception error,
            out T result,
            out bool actionStarted)
        {
            error = null;
            result = default(T);
            actionStarted = false;

            // completed is set in the outer finally, after the using blocks end. The form and
            // control are therefore disposed before the caller reads the results.
            var completed = new ManualResetEvent(false);
            Exception threadError = null;
            T threadResult = default(T);
            bool threadActionStarted = false;
            var thread = new Thread(() =>
            {
                try
                {
                    Application.EnableVisualStyles();
                    try
                    {
                        // SetCompatibleTextRenderingDefault throws InvalidOperationException once
                        // any window exists in the process, which happens on later hostings, so
                        // that case is ignored.
                        Application.SetCompatibleTextRenderingDefault(false);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    using (var host = new Form())
                    using (var activeX = new AxNorveRix_Dongle())
                    {
                        // The host form is kept off the taskbar and placed at -2000,-2000 with a
                        // 10 by 10 size, so it stays off screen while shown.
                        host.ShowInTaskbar = false;
                        host.StartPosition = FormStartPosition.Manual;
                        host.Left = -2000;
                        host.Top = -2000;
                        host.Width = 10;
                        host.Height = 10;

                        activeX.Visible = false;
                        // The control is added to the form between BeginInit and EndInit. The form
                        // is then shown and messages pumped, so the control exists before the
                        // action uses it.
                        activeX.BeginInit();
                        host.Controls.Add(activeX);
                        activeX.EndInit();

                        host.Show();
                        Application.DoEvents();

                        // Set just before the action, so callers can tell a failure to create the
                        // control from a failure inside the action.
                        threadActionStarted = true;
                        threadResult = action(activeX);
                        host.Hide();
                    }
                }
                catch (Exception ex)
                {
                    threadError = ex;
                }
                finally
                {
                    completed.Set();
                }
            });

            // ActiveX controls need a single-threaded apartment. IsBackground keeps this thread
            // from holding the process open.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The caller waits with no timeout of its own, so only the action's timeouts bound the
            // wait.
            completed.WaitOne();

            error = threadError;
            result = threadResult;
            actionStarted = threadActionStarted;
            return error == null;
        }

        /// <summary>
        /// A null request counts as idle 0. Idle 10 gives 10; idle 0 with capture 5 gives 5; idle
        /// 90 gives 30.
        /// </summary>
        private static int NormalizeSignRequestTimeoutSeconds(SelmelorSignRequest request, int captureTimeoutSeconds)
        {
            int configuredTimeout = request == null ? 0 : request.IdleTimeoutSeconds;
            if (configuredTimeout <= 0)
            {
                configuredTimeout = captureTimeoutSeconds;
            }

            return NormalizeSeconds(configuredTimeout, 1, DefaultSignRequestTimeoutSeconds);
        }

        /// <summary>
        /// Polls once with a timeout clamped to 1..30 seconds. Both null and any exception become
        /// an empty string, which IsUsableSignData rejects, so a failed poll only lets the wait
        /// loop continue.
        /// </summary>
        private static string TryGetSignComReqA2(AxMideRio.AxNorveRix_Dongle activeX, int timeoutSeconds)
        {
            if (activeX == null)
            {
                return string.Empty;
            }

            try
            {
                int effectiveTimeoutSeconds = NormalizeSeconds(timeoutSeconds, 1, DefaultSignRequestTimeoutSeconds);
                WriteTrace(
                    "Capture GetSignComReqA2 start timeout=" +
                    effectiveTimeoutSeconds.ToString(CultureInfo.InvariantCulture));
                string value = activeX.GetSignComReqA2((short)effectiveTimeoutSeconds);
                WriteTrace(
                    "Capture GetSignComReqA2 result length=" +
                    (value ?? string.Empty).Trim().Length.ToString(CultureInfo.InvariantCulture));
                return value ?? string.Empty;
            }
            catch (Exception ex)
            {
                WriteTrace("Capture GetSignComReqA2 failed " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Blank text is unusable, and so is text that parses as a negative integer: "-3" is
        /// rejected. "0", "12" and any non-numeric data are accepted.
        /// </summary>
        private static bool IsUsableSignData(string signData)
        {
            string normalized = (signData ?? string.Empty).Trim();
            if (normalized.Length == 0)
            {
                return false;
            }

            int errorCode;
            if (int.TryParse(normalized, NumberStyles.Integer, CultureInfo.InvariantCulture, out errorCode) && errorCode < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends SignComReqAC and only traces the result or error. It never throws, so it is safe
        /// to call from a finally block.
        /// </summary>
        private static void TryCancelSignRequest(AxMideRio.AxNorveRix_Dongle activeX, string reason)
        {
            if (activeX == null)
            {
                return;
            }

            try
            {
                int result = Convert.ToInt32(activeX.SignComReqAC(), CultureInfo.InvariantCulture);
                WriteTrace(
                    "Capture SignComReqAC completed reason=" + (reason ?? string.Empty) +
                    ", result=" + result.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                WriteTrace("Capture SignComReqAC ignored reason=" + (reason ?? string.Empty) + ", error=" + ex.Message);
            }
        }

        /// <summary>
        /// This searches the base and current directories and their parents, including every
        /// subdirectory, for the OCX. A path containing both "SELMELOR" and "배포" is preferred.
        /// Otherwise the first match is used. Unreadable directories are skipped.
        /// </summary>
        private static string TryResolveDefaultOcxPath()
        {
            // The candidates are the base and current folders plus the parent of each;
            // Path.GetFullPath resolves the ".." segment.
            string[] candidates = new[]
            {
                AppDomain.CurrentDomain.BaseDirectory,
                Environment.CurrentDirectory,
                Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..")),
                Path.GetFullPath(Path.Combine(Environment.CurrentDirectory, ".."))
            };

            // Blank entries are dropped and duplicates removed case-insensitively, so one folder
            // reached two ways is searched once.
            foreach (string directory in candidates.Where(path => !string.IsNullOrWhiteSpace(path)).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    if (!Directory.Exists(directory))
                    {
                        continue;
                    }

                    // With AllDirectories, an access error anywhere below a candidate throws. The
                    // catch then abandons that whole candidate and moves to the next.
                    var matches = Directory.GetFiles(directory, "NorveRix_Dongle.ocx", SearchOption.AllDirectories);
                    // The preference test is case-insensitive and applies within one candidate
                    // only. The first match found under an earlier candidate wins over a preferred
                    // match under a later one.
                    string preferred = matches.FirstOrDefault(path =>
                        path.IndexOf("SELMELOR", StringComparison.OrdinalIgnoreCase) >= 0 &&
                        path.IndexOf("배포", StringComparison.OrdinalIgnoreCase) >= 0);
                    if (!string.IsNullOrWhiteSpace(preferred))
                    {
                        return preferred;
                    }

                    if (matches.Length > 0)
                    {
                        return matches[0];
                    }
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Stages the OCX folder locally and registers the staged copy with each regsvr32 found. It
        /// returns true on the first exit code 0. message holds the success text, the cancel or
        /// error text, or the last exit code.
        /// </summary>
        private static bool TryRegisterOcx(string ocxPath, out string message)
        {
            message = string.Empty;
            WriteTrace("TryRegisterOcx start path=" + (ocxPath ?? ""));
            if (string.IsNullOrWhiteSpace(ocxPath) || !File.Exists(ocxPath))
            {
                message = "NorveRix_Dongle.ocx was not found.";
                WriteTrace("TryRegisterOcx missing file.");
                return false;
            }

            string effectiveOcxPath;
            try
            {
                // regsvr32 is pointed at the staged local copy, not the found file. A staging
                // failure ends the attempt before any regsvr32 runs.
                effectiveOcxPath = StageOcxDeployment(ocxPath);
                WriteTrace("TryRegisterOcx staged path=" + effectiveOcxPath);
            }
            catch (Exception ex)
            {
                message = "Failed to prepare a local OCX copy: " + ex.Message;
                WriteTrace("TryRegisterOcx staging failed " + ex);
                return false;
            }

            // int.MinValue marks that no regsvr32 run returned a code, for example when neither
            // executable exists.
            int lastExitCode = int.MinValue;

            string[] candidates = GetRegsvr32Candidates();

            // Each candidate is run silently. Exit code 0 succeeds, exit code 5 triggers one
            // elevated retry of the same executable, and other codes move on to the next
            // candidate.
            foreach (string regsvr32Path in candidates)
            {
                try
                {
                    WriteTrace("TryRegisterOcx running regsvr32 path=" + regsvr32Path + ", elevated=false");
                    int exitCode = RunRegsvr32(regsvr32Path, effectiveOcxPath, elevated: false);
                    lastExitCode = exitCode;
                    WriteTrace("TryRegisterOcx regsvr32 exitCode=" + exitCode.ToString(CultureInfo.InvariantCulture));

                    if (exitCode == 0)
                    {
                        message = "Auto-registration succeeded with " + regsvr32Path + ".";
                        return true;
                    }

                    if (exitCode == 5)
                    {
                        WriteTrace("TryRegisterOcx retry elevated path=" + regsvr32Path);
                        int elevatedExitCode = RunRegsvr32(regsvr32Path, effectiveOcxPath, elevated: true);
                        lastExitCode = elevatedExitCode;
                        WriteTrace("TryRegisterOcx elevated regsvr32 exitCode=" + elevatedExitCode.ToString(CultureInfo.InvariantCulture));

                        if (elevatedExitCode == 0)
                        {
                            message = "Auto-registration succeeded after requesting administrator approval.";
                            return true;
                        }

                        // A canceled elevation stops the whole loop, so the user is not prompted
                        // again for the next candidate.
                        if (elevatedExitCode == 1223)
                        {
                            message = "Administrator approval was canceled.";
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception text becomes the message and the loop goes on. Since message
                    // is then non-empty, the exit-code message below is not written.
                    message = "Auto-registration failed: " + ex.Message;
                    WriteTrace("TryRegisterOcx failed " + ex);
                }
            }

            if (lastExitCode != int.MinValue && string.IsNullOrWhiteSpace(message))
            {
                message = "Auto-registration failed with exit code " + lastExitCode.ToString(CultureInfo.InvariantCulture) + ".";
            }

            return false;
        }

        /// <summary>
        /// Copies the OCX's folder, top level only and only files with staged extensions, into a
        /// fixed folder under local application data, then returns the path of the copied OCX.
        /// Unchanged files already staged by an earlier call are skipped by CopyIfChanged.
        /// </summary>
        private static string StageOcxDeployment(string ocxPath)
        {
            string sourceDirectory = Path.GetDirectoryName(ocxPath);
            if (string.IsNullOrWhiteSpace(sourceDirectory) || !Directory.Exists(sourceDirectory))
            {
                throw new DirectoryNotFoundException("The source deployment folder was not found.");
            }

            string localRoot = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "KspS1Probe",
                "SELMELOR");
            Directory.CreateDirectory(localRoot);

            foreach (string sourceFile in Directory.GetFiles(sourceDirectory))
            {
                string extension = Path.GetExtension(sourceFile);
                if (!ShouldStageExtension(extension))
                {
                    continue;
                }

                string targetFile = Path.Combine(localRoot, Path.GetFileName(sourceFile));
                CopyIfChanged(sourceFile, targetFile);
            }

            string stagedOcxPath = Path.Combine(localRoot, Path.GetFileName(ocxPath));
            if (!File.Exists(stagedOcxPath))
            {
                throw new FileNotFoundException("The staged OCX file was not created.", stagedOcxPath);
            }

            return stagedOcxPath;
        }

        /// <summary>
        /// Extensions are compared case-insensitively, so .OCX and .ocx both stage; a file with no
        /// extension never does.
        /// </summary>
        private static bool ShouldStageExtension(string extension)
        {
            if (string.IsNullOrWhiteSpace(extension))
            {
                return false;
            }

            return extension.Equals(".ocx", StringComparison.OrdinalIgnoreCase) ||
                   extension.Equals(".dll", StringComparison.OrdinalIgnoreCase) ||
                   extension.Equals(".exe", StringComparison.OrdinalIgnoreCase) ||
                   extension.Equals(".dat", StringComparison.OrdinalIgnoreCase) ||
                   extension.Equals(".crt", StringComparison.OrdinalIgnoreCase) ||
                   extension.Equals(".key", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Skips the copy only when the target exists with the same length and last write time as
        /// the source; otherwise it overwrites.
        /// </summary>
        private static void CopyIfChanged(string sourceFile, string targetFile)
        {
            if (File.Exists(targetFile))
            {
                FileInfo sourceInfo = new FileInfo(sourceFile);
                FileInfo targetInfo = new FileInfo(targetFile);
                if (sourceInfo.Length == targetInfo.Length &&
                    sourceInfo.LastWriteTimeUtc == targetInfo.LastWriteTimeUtc)
                {
                    return;
                }
            }

            File.Copy(sourceFile, targetFile, overwrite: true);
            // Stamping the copy with the source's write time lets the next call match on length
            // and time and skip it.
            File.SetLastWriteTimeUtc(targetFile, File.GetLastWriteTimeUtc(sourceFile));
        }

        private static int RunRegsvr32(string regsvr32Path, string ocxPath, bool elevated)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = regsvr32Path,
                Arguments = "/s \"" + ToProcessPath(ocxPath) + "\"",
                WorkingDirectory = Path.GetDirectoryName(ocxPath) ?? Environment.CurrentDirectory
            };

            // The runas verb requires UseShellExecute and asks for administrator rights. The
            // normal run uses no shell and no window.
            if (elevated)
            {
                startInfo.UseShellExecute = true;
                startInfo.Verb = "runas";
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
            }
            else
            {
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }

            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        throw new InvalidOperationException("regsvr32 could not be started.");
                    }

                    // After 30 seconds the process is killed, ignoring kill errors, and
                    // TimeoutException is thrown; TryRegisterOcx records it and moves on.
                    if (!process.WaitForExit(30000))
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch
                        {
                        }

                        throw new TimeoutException("regsvr32 did not finish in time.");
                    }

                    return process.ExitCode;
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // When elevated, Win32 error 1223 from starting the process is returned as exit
                // code 1223, which TryRegisterOcx reads as canceled approval. Other start errors
                // propagate.
                if (elevated && ex.NativeErrorCode == 1223)
                {
                    return 1223;
                }

                throw;
            }
        }

        /// <summary>
        /// The SysWOW64 copy is tried before the System32 one. Paths that do not exist are dropped,
        /// so on a system without SysWOW64 only System32 remains, and the result can be empty.
        /// </summary>
        private static string[] GetRegsvr32Candidates()
        {
            string windowsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string[] candidates = new[]
            {
                Path.Combine(windowsDirectory, "SysWOW64", "regsvr32.exe"),
                Path.Combine(windowsDirectory, "System32", "regsvr32.exe")
            };

            return candidates.Where(File.Exists).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// Non-positive values take the default, then the result is clamped to 1..maxValue. For
        /// example, (0,1,300) gives 1, (45,1,30) gives 30 and (-5,5,30) gives 5.
        /// </summary>
        private static int NormalizeSeconds(int value, int defaultValue, int maxValue)
        {
            int effective = value <= 0 ? defaultValue : value;
            return Math.Max(1, Math.Min(maxValue, effective));
        }

        /// <summary>
        /// Overwrites any existing file as UTF-8 without a byte-order mark and returns the absolute
        /// path actually written.
        /// </summary>
        private static string SaveSignData(string signData, string outputPath)
        {
            string normalizedPath = NormalizeOutputPath(outputPath);
            File.WriteAllText(normalizedPath, signData ?? string.Empty, new UTF8Encoding(false));
            return normalizedPath;
        }

        /// <summary>
        /// Throws on a blank path. Otherwise it returns the absolute path and creates its parent
        /// folder, so file writes that follow do not fail on a missing directory.
        /// </summary>
        private static string NormalizeOutputPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("An output path is required.", "path");
            }

            string fullPath = Path.GetFullPath(path);
            string directory = Path.GetDirectoryName(fullPath);
            if (!string.IsNullOrWhiteSpace(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return fullPath;
        }

        /// <summary>
        /// Throws on a blank path. Otherwise it returns the absolute path after creating the folder
        /// itself.
        /// </summary>
        private static string NormalizeDirectoryPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("A directory path is required.", "path");
            }

            string fullPath = Path.GetFullPath(path);
            Directory.CreateDirectory(fullPath);
            return fullPath;
        }

        /// <summary>
        /// Removes the extended-length prefix for the command line: "\\?\UNC\srv\share\a.ocx"
        /// becomes "\\srv\share\a.ocx", and "\\?\C:\x\a.ocx" becomes "C:\x\a.ocx". Other paths pass
        /// through unchanged.
        /// </summary>
        private static string ToProcessPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }

            if (path.StartsWith("\\\\?\\UNC\\", StringComparison.OrdinalIgnoreCase))
            {
                return "\\\\" + path.Substring(8);
            }

            if (path.StartsWith("\\\\?\\", StringComparison.OrdinalIgnoreCase))
            {
                return path.Substring(4);
            }

            return path;
        }

        /// <summary>
        /// Produces one of three texts. With an OCX path and a registration message, it reports the
        /// failed attempt, the message and a manual regsvr32 command. With a path but no message,
        /// it gives only the command. Without a path, it asks for manual registration.
        /// </summary>
        private static string BuildUnavailableMessage(string ocxPath, string registrationMessage)
        {
            var messageBuilder = new System.Text.StringBuilder();
            messageBuilder.Append("NorveRix_Dongle ActiveX is not available.");

            if (!string.IsNullOrWhiteSpace(ocxPath))
            {
                if (!string.IsNullOrWhiteSpace(registrationMessage))
                {
                    messageBuilder.Append(" Auto-registration was attempted but did not make the control available.");
                    messageBuilder.Append(" ");
                    messageBuilder.Append(registrationMessage);
                }

                messageBuilder.Append(" Manual fallback: regsvr32 \"");
                messageBuilder.Append(ToProcessPath(ocxPath));
                messageBuilder.Append("\".");
            }
            else
            {
                messageBuilder.Append(" Could not find NorveRix_Dongle.ocx automatically, so register it manually or place the SELMELOR reference folder beside this project.");
            }

            return messageBuilder.ToString();
        }

        /// <summary>
        /// Closes the port and swallows any error, so it can run in finally blocks without hiding
        /// the original outcome.
        /// </summary>
        private static void TryClosePort(AxNorveRix_Dongle activeX)
        {
            if (activeX == null)
            {
                return;
            }

            try
            {
                activeX.ClosePort();
            }
            catch
            {
            }
        }
    }
}
