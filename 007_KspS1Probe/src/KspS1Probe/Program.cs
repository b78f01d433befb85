/*
 * Command-line probe for serial sign pads: Main picks a command from the first argument, and the
 * commands record raw serial traffic, render pen points to a PNG, or run a sign-pad capture
 * through KspS1Shared.SelmelorSignPad and HanuriItSignPad. The shared helpers ReadOption,
 * ReadIntOption and HasFlag read "--name value" pairs and bare flags from the same argument array
 * for every command. Raw capture goes through RunSerialCapture, which appends each received chunk
 * to a .bin file and a tab-separated hex log; sniff-pad then reads that log back to write a
 * summary. When no port is given, the code detects one, and each command returns the process exit
 * code, while exceptions fall through to Main, which reports them and returns 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace KspS1Probe
{
    internal static class Program
    {
        /// <summary>
        /// Prefixes every trace line with the local time to the millisecond, formatted with the
        /// invariant culture so the layout does not change with the machine's locale; a null
        /// message prints as an empty text.
        /// </summary>
        private static void WriteTrace(string message)
        {
            Console.WriteLine("[KSP_S1_PROBE {0}] {1}", DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture), message ?? string.Empty);
        }

        /// <summary>
        /// STAThread is needed for the COM/ActiveX sign-pad components used by the selmelor commands.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Every command runs inside this try, so an exception thrown by a command (for example
            // the InvalidOperationException from a failed port search) becomes a stack trace on
            // stderr and exit code 1, not an unhandled crash.
            try
            {
                WriteTrace("Main start args=" + string.Join(" ", args ?? new string[0]));
                // The help and list flags are checked before the command name and match anywhere
                // in the arguments, so "capture --port COM3 --help" prints help and captures
                // nothing.
                if (args.Length == 0 || HasFlag(args, "--help") || HasFlag(args, "/?"))
                {
                    ListPorts();
                    PrintUsage();
                    return 0;
                }

                if (HasFlag(args, "--list"))
                {
                    ListPorts();
                    return 0;
                }

                // Command names are compared without regard to case, and only the first argument
                // is treated as the command; the remaining arguments are passed on with that name
                // removed.
                var command = args[0].Trim();
                if (command.Equals("capture", StringComparison.OrdinalIgnoreCase))
                    return Capture(args.Skip(1).ToArray());
                if (command.Equals("render", StringComparison.OrdinalIgnoreCase))
                    return Render(args.Skip(1).ToArray());
                if (command.Equals("selmelor-sign", StringComparison.OrdinalIgnoreCase))
                    return CaptureSelmelorSign(args.Skip(1).ToArray());
                if (command.Equals("selmelor-auto", StringComparison.OrdinalIgnoreCase))
                    return AutoCaptureSelmelorSign(args.Skip(1).ToArray());
                if (command.Equals("selmelor-find", StringComparison.OrdinalIgnoreCase))
                    return FindSelmelorPort(args.Skip(1).ToArray());
                if (command.Equals("selmelor-save", StringComparison.OrdinalIgnoreCase))
                    return SaveSelmelorImage(args.Skip(1).ToArray());
                if (command.Equals("selmelor-cleanup", StringComparison.OrdinalIgnoreCase))
                    return CleanupSelmelorSign(args.Skip(1).ToArray());
                if (command.Equals("hanuri-sign", StringComparison.OrdinalIgnoreCase))
                    return CaptureHanuriSign(args.Skip(1).ToArray());
                if (command.Equals("hanuri-runtime-info", StringComparison.OrdinalIgnoreCase))
                    return PrintHanuriRuntimeInfo();
                if (command.Equals("sniff-pad", StringComparison.OrdinalIgnoreCase))
                    return SniffPad(args.Skip(1).ToArray());
                // A first argument such as "COM3" or "com3" starts a raw capture. The whole array
                // is passed on, so Capture's FirstNonOption picks the port from the first
                // position.
                if (command.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
                    return Capture(args);

                Console.Error.WriteLine("Unknown command: " + command);
                PrintUsage();
                return 1;
            }
            catch (Exception ex)
            {
                WriteTrace("Main failed " + ex);
                Console.Error.WriteLine(ex.ToString());
                return 1;
            }
        }

        /// <summary>
        /// Records raw bytes from one port with settings taken from options, defaulting to 9600
        /// baud, 8 data bits, no parity and one stop bit, with DTR and RTS left off.
        /// </summary>
        private static int Capture(string[] args)
        {
            // An explicit --port wins; otherwise the first argument that is neither an option nor
            // an option's value is used, so "capture COM3" and "capture --port COM3" behave the
            // same.
            var portName = ReadOption(args, "--port") ?? FirstNonOption(args);
            if (string.IsNullOrWhiteSpace(portName))
            {
                Console.Error.WriteLine("A COM port is required. Example: capture --port COM3");
                return 1;
            }

            var baudRate = ReadIntOption(args, "--baud", 9600);
            var dataBits = ReadIntOption(args, "--data-bits", 8);
            // A duration of 0, which is also the value when the option is missing or not a number,
            // makes RunSerialCapture run until Ctrl+C.
            var durationSeconds = ReadIntOption(args, "--duration", 0);
            var parity = ReadParity(ReadOption(args, "--parity"), Parity.None);
            var stopBits = ReadStopBits(ReadOption(args, "--stop-bits"), StopBits.One);
            var outDirectory = ReadOption(args, "--out") ?? Path.Combine(Environment.CurrentDirectory, "captures");

            Directory.CreateDirectory(outDirectory);
            // Both files share a timestamp to the second, so the .bin and .log of one run can be
            // paired by name.
            var stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
            var binPath = Path.Combine(outDirectory, "ksp-s1-" + stamp + ".bin");
            var logPath = Path.Combine(outDirectory, "ksp-s1-" + stamp + ".log");

            RunSerialCapture(NormalizePortName(portName), baudRate, dataBits, parity, stopBits, durationSeconds, false, false, binPath, logPath);

            Console.WriteLine();
            Console.WriteLine("Capture complete.");
            return 0;
        }

        /// <summary>
        /// Passive listener for a sign pad: it uses pad-oriented defaults (38400 baud, 30 seconds),
        /// may raise DTR/RTS on request, and after capture writes summary.txt built from the log.
        /// </summary>
        private static int SniffPad(string[] args)
        {
            // NormalizePortName returns null for a missing option, which lets the ?? fall through
            // to the highest-numbered-port heuristic.
            var portName = NormalizePortName(ReadOption(args, "--port")) ?? FindLikelyRawPortName();
            if (string.IsNullOrWhiteSpace(portName))
            {
                Console.Error.WriteLine("Could not choose a serial port automatically. Use: sniff-pad --port COM4");
                return 1;
            }

            var baudRate = ReadIntOption(args, "--baud", 38400);
            var dataBits = ReadIntOption(args, "--data-bits", 8);
            var durationSeconds = ReadIntOption(args, "--duration", 30);
            var parity = ReadParity(ReadOption(args, "--parity"), Parity.None);
            var stopBits = ReadStopBits(ReadOption(args, "--stop-bits"), StopBits.One);
            // DTR and RTS are off unless their bare flags appear; some devices only send data
            // while one of these lines is raised, which is why they are exposed here.
            var dtrEnable = HasFlag(args, "--dtr");
            var rtsEnable = HasFlag(args, "--rts");
            // Each sniff run gets its own timestamped folder, since the file names inside it are
            // fixed and would otherwise be replaced by the next run.
            var outDirectory = ReadOption(args, "--out") ?? Path.Combine(Environment.CurrentDirectory, "captures", "raw-sniff-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));

            Directory.CreateDirectory(outDirectory);
            var binPath = Path.Combine(outDirectory, "sniff.bin");
            var logPath = Path.Combine(outDirectory, "sniff.log");
            var summaryPath = Path.Combine(outDirectory, "summary.txt");

            Console.WriteLine("Sniff mode   : Sign pad raw probe");
            Console.WriteLine("Chosen port  : {0}", portName);
            Console.WriteLine("Note         : This mode only listens to the raw COM port.");
            Console.WriteLine("Note         : It does not send a SELMELOR sign request, so the pad will not show a sign prompt by itself.");
            Console.WriteLine("Reason       : The COM port is opened exclusively here, so NorveRix_Dongle.ocx cannot use the same port at the same time.");
            Console.WriteLine("Hint         : Use selmelor-sign or KspS1Viewer.exe when you want the pad to ask for a signature.");
            Console.WriteLine();

            RunSerialCapture(portName, baudRate, dataBits, parity, stopBits, durationSeconds, dtrEnable, rtsEnable, binPath, logPath);
            // The summary is built by reading sniff.log back after RunSerialCapture returns, once
            // the using blocks have flushed and closed the file.
            WriteCaptureSummary(logPath, summaryPath, portName, baudRate, dataBits, parity, stopBits, dtrEnable, rtsEnable, durationSeconds);

            Console.WriteLine();
            Console.WriteLine("Sniff complete.");
            Console.WriteLine("Summary file : {0}", summaryPath);
            return 0;
        }

        /// <summary>
        /// Opens the port, logs every chunk raised by DataReceived, and blocks the calling thread
        /// until Ctrl+C or until the duration passes. The bin, log and port objects are disposed on
        /// exit, so a caller can read the files as soon as this returns.
        /// </summary>
        private static void RunSerialCapture(string portName, int baudRate, int dataBits, Parity parity, StopBits stopBits, int durationSeconds, bool dtrEnable, bool rtsEnable, string binPath, string logPath)
        {
            // Shared between the receive handler, the Ctrl+C handler and the wait loop; once it is
            // set, the handler drops any further data and the loop ends.
            var shouldStop = false;
            // DataReceived is raised on a thread separate from the caller's, so this lock keeps
            // the writes of one chunk to the bin file, the log and the console together.
            object gate = new object();
            // FileShare.Read lets another program open the .bin file while the capture is still
            // running.
            using (var file = new FileStream(binPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            using (var writer = new StreamWriter(logPath, false, new UTF8Encoding(false)))
            using (var port = new SerialPort(portName, baudRate, parity, dataBits, stopBits))
            {
                port.ReadTimeout = 500;
                port.WriteTimeout = 500;
                port.DtrEnable = dtrEnable;
                port.RtsEnable = rtsEnable;
                // A threshold of 1 raises DataReceived as soon as any byte arrives, so the log
                // keeps the device's chunking as closely as the driver delivers it.
                port.ReceivedBytesThreshold = 1;

                // The header row is flushed at once; WriteCaptureSummary skips exactly this one
                // line when it reads the log.
                writer.WriteLine("timestamp\tlength\thex");
                writer.Flush();

                SerialDataReceivedEventHandler? handler = null;
                handler = delegate
                {
                    if (shouldStop)
                        return;
                    try
                    {
                        // The buffer is sized from BytesToRead at the time of the event, and only
                        // the count actually returned by Read is written, so a short read does not
                        // log trailing zero bytes.
                        var count = port.BytesToRead;
                        if (count <= 0)
                            return;

                        var buffer = new byte[count];
                        var read = port.Read(buffer, 0, buffer.Length);
                        if (read <= 0)
                            return;

                        lock (gate)
                        {
                            file.Write(buffer, 0, read);
                            // Both files are flushed after every chunk, so data captured up to a
                            // crash or a killed process is already on disk.
                            file.Flush();
                            var hex = ToHex(buffer, read);
                            // Each log row is an ISO 8601 timestamp, the byte count, and the bytes
                            // as space-separated hex, for example "0A FF" for two bytes;
                            // WriteCaptureSummary depends on this three-column tab layout.
                            writer.WriteLine("{0:O}\t{1}\t{2}", DateTimeOffset.Now, read, hex);
                            writer.Flush();
                            // The console shows at most 96 hex characters per chunk (about 32
                            // bytes); the full hex is kept in the log.
                            Console.WriteLine("{0:HH:mm:ss.fff}  {1,4} bytes  {2}", DateTime.Now, read, Shorten(hex, 96));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A read error is reported and the capture goes on, so one bad event does
                        // not end the session.
                        Console.Error.WriteLine("Read error: " + ex.Message);
                    }
                };

                port.DataReceived += handler;

                Console.WriteLine("Port     : {0}", portName);
                Console.WriteLine("Settings : {0} baud, {1} data bits, {2}, {3}", baudRate, dataBits, parity, stopBits);
                Console.WriteLine("Signals  : DTR {0}, RTS {1}", dtrEnable, rtsEnable);
                Console.WriteLine("Raw file : {0}", binPath);
                Console.WriteLine("Log file : {0}", logPath);
                Console.WriteLine("Stop     : Ctrl+C");
                Console.WriteLine();

                ConsoleCancelEventHandler? cancelHandler = null;
                // Setting e.Cancel stops Ctrl+C from killing the process, so the loop below can
                // exit normally and the using blocks close the port and files.
                cancelHandler = (sender, e) =>
                {
                    e.Cancel = true;
                    shouldStop = true;
                };

                Console.CancelKeyPress += cancelHandler;
                // The port is opened only after the handler and the Ctrl+C hook are in place, so
                // no early bytes or an early Ctrl+C are missed.
                port.Open();
                var startedAt = DateTime.UtcNow;
                // The flags are checked every 200 ms, so the stop can come up to about that much
                // after the set duration; with a duration of 30, the loop ends on the first check
                // at or after 30 seconds.
                while (!shouldStop)
                {
                    System.Threading.Thread.Sleep(200);
                    if (durationSeconds > 0)
                    {
                        var elapsed = DateTime.UtcNow - startedAt;
                        if (elapsed.TotalSeconds >= durationSeconds)
                            shouldStop = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads pen points from a CSV file and draws the strokes into a PNG, 320x160 by default,
        /// next to the CSV unless --png names another path.
        /// </summary>
        private static int Render(string[] args)
        {
            var csvPath = ReadOption(args, "--csv");
            if (string.IsNullOrWhiteSpace(csvPath) || !File.Exists(csvPath))
            {
                Console.Error.WriteLine("A CSV file is required. Example: render --csv points.csv --png sign.png");
                return 1;
            }

            var pngPath = ReadOption(args, "--png") ?? Path.ChangeExtension(csvPath, ".png");
            var width = ReadIntOption(args, "--width", 320);
            var height = ReadIntOption(args, "--height", 160);

            var points = LoadPoints(csvPath);
            // At least one pen-down point is needed because RenderSignature takes Min and Max over
            // the pen-down points, and those would throw on an empty set.
            if (!points.Any(delegate(PenPoint p) { return p.PenDown; }))
            {
                Console.Error.WriteLine("No drawable points were found in the CSV.");
                return 1;
            }

            RenderSignature(points, pngPath, width, height);
            Console.WriteLine("Saved PNG: {0}", Path.GetFullPath(pngPath));
            return 0;
        }

        /// <summary>
        /// Runs one signature request through KspS1Shared.SelmelorSignPad.Capture and prints its
        /// result codes and data, with optional text and BMP outputs named by options.
        /// </summary>
        private static int CaptureSelmelorSign(string[] args)
        {
            var request = new KspS1Shared.SelmelorSignRequest();
            // A port of 0 (the default when --port is missing or cannot be parsed) means "detect",
            // which is handled below before the request is sent.
            request.PortNumber = KspS1Shared.SelmelorSignPad.ParsePortNumber(ReadOption(args, "--port"), 0);
            request.BaudRate = ReadIntOption(args, "--baud", 38400);
            request.CaptureTimeoutSeconds = ReadIntOption(args, "--timeout", 15);
            request.IdleTimeoutSeconds = ReadIntOption(args, "--idle-timeout", 30);
            // Each message option replaces the request's own default only when given, so omitted
            // lines keep whatever SelmelorSignRequest starts with.
            request.Message1 = ReadOption(args, "--msg1") ?? request.Message1;
            request.Message2 = ReadOption(args, "--msg2") ?? request.Message2;
            request.Message3 = ReadOption(args, "--msg3") ?? request.Message3;
            request.Message4 = ReadOption(args, "--msg4") ?? request.Message4;
            request.SignDataPath = ReadOption(args, "--sign-data-out");
            request.ImagePath = ReadOption(args, "--bmp");
            request.UseDialogWindow = HasFlag(args, "--dialog");

            string detectionMessage;
            if (request.PortNumber <= 0)
            {
                request.PortNumber = FindBestSelmelorPort(request.BaudRate, out detectionMessage);
                if (request.PortNumber <= 0)
                    throw new InvalidOperationException(detectionMessage ?? "SELMELOR sign pad was not found.");
            }

            var result = KspS1Shared.SelmelorSignPad.Capture(request);

            Console.WriteLine("SELMELOR sign port  : COM{0}", result.PortNumber);
            Console.WriteLine("Prompt result    : {0}", result.PromptResultCode);
            Console.WriteLine("Receive result   : {0}", result.ReceiveResultCode);
            Console.WriteLine("Sign data length : {0}", result.SignData.Length);
            // Sign data is cut to 120 characters on screen unless --print-sign-data is present;
            // files named by options receive the data as the shared library writes it.
            Console.WriteLine("Sign data        : {0}", HasFlag(args, "--print-sign-data") ? result.SignData : Shorten(result.SignData, 120));
            if (!string.IsNullOrWhiteSpace(result.SignDataPath))
                Console.WriteLine("Saved sign data  : {0}", result.SignDataPath);
            if (!string.IsNullOrWhiteSpace(result.ImagePath))
                Console.WriteLine("Saved BMP        : {0} (code {1})", result.ImagePath, result.ImageSaveCode.HasValue ? result.ImageSaveCode.Value.ToString(CultureInfo.InvariantCulture) : "n/a");

            return 0;
        }

        /// <summary>
        /// Resolves the port the same way as CaptureSelmelorSign, then asks the shared library to
        /// clear the pad's current request and prints the numeric result it returns.
        /// </summary>
        private static int CleanupSelmelorSign(string[] args)
        {
            var portNumber = KspS1Shared.SelmelorSignPad.ParsePortNumber(ReadOption(args, "--port"), 0);
            var baudRate = ReadIntOption(args, "--baud", 38400);

            string detectionMessage;
            if (portNumber <= 0)
            {
                portNumber = FindBestSelmelorPort(baudRate, out detectionMessage);
                if (portNumber <= 0)
                    throw new InvalidOperationException(detectionMessage ?? "SELMELOR sign pad was not found.");
            }

            var resultCode = KspS1Shared.SelmelorSignPad.Cleanup(portNumber, baudRate);
            Console.WriteLine("SELMELOR cleanup port : COM{0}", portNumber.ToString(CultureInfo.InvariantCulture));
            Console.WriteLine("Cleanup result     : {0}", resultCode.ToString(CultureInfo.InvariantCulture));
            return 0;
        }

        /// <summary>
        /// Captures through HanuriItSignPad into a timestamped folder under captures unless --out
        /// is given, with a fixed default first message and an empty second one.
        /// </summary>
        private static int CaptureHanuriSign(string[] args)
        {
            var outputDirectory = ReadOption(args, "--out") ?? Path.Combine(Environment.CurrentDirectory, "captures", "hanuri-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
            var msg1 = ReadOption(args, "--msg1") ?? "서명 요청";
            var msg2 = ReadOption(args, "--msg2") ?? string.Empty;
            // The trace records the runtime availability text before capture so a failed run shows
            // which runtime was found.
            WriteTrace("Hanuri capture start outputDirectory=" + outputDirectory + ", runtime=" + HanuriItSignPad.DescribeRuntimeAvailability());
            var result = HanuriItSignPad.Capture(msg1, msg2, outputDirectory);
            WriteTrace("Hanuri capture completed provider=" + result.Provider + ", resultCode=" + result.ResultCode.ToString(CultureInfo.InvariantCulture) + ", imagePath=" + (result.ImagePath ?? string.Empty) + ", imageExists=" + (!string.IsNullOrWhiteSpace(result.ImagePath) && File.Exists(result.ImagePath)) + ", sourceImageChanged=" + result.SourceImageChanged);

            Console.WriteLine("Hanuri provider    : {0}", result.Provider);
            Console.WriteLine("Result code        : {0}", result.ResultCode);
            Console.WriteLine("Original data path : {0}", result.OrgSignDataPath);
            Console.WriteLine("Hanuri data path   : {0}", result.HanuriSignDataPath);
            Console.WriteLine("Saved BMP          : {0}", result.ImagePath);
            // The IMAGE= line repeats the saved path in a KEY=value form that is easy to pick out
            // of the output.
            Console.WriteLine("IMAGE={0}", result.ImagePath);
            // Success needs all three of a zero result code, a non-empty image path and that file
            // existing on disk; any other case returns 1 even though the details were printed.
            if (result.ResultCode != 0 || string.IsNullOrWhiteSpace(result.ImagePath) || !File.Exists(result.ImagePath))
                return 1;
            return 0;
        }

        /// <summary>
        /// Prints the runtime lookup as KEY=value lines, with null values printed empty, and
        /// returns 0 only when a runtime was resolved.
        /// </summary>
        private static int PrintHanuriRuntimeInfo()
        {
            string runtimeRoot;
            string provider;
            string source;
            string detail;
            var available = HanuriItSignPad.TryResolveRuntime(out runtimeRoot, out provider, out source, out detail);
            Console.WriteLine("AVAILABLE={0}", available ? "true" : "false");
            Console.WriteLine("SOURCE={0}", source ?? string.Empty);
            Console.WriteLine("RUNTIME={0}", runtimeRoot ?? string.Empty);
            Console.WriteLine("PROVIDER={0}", provider ?? string.Empty);
            Console.WriteLine("DETAIL={0}", detail ?? string.Empty);
            return available ? 0 : 1;
        }

        /// <summary>
        /// Same request building and port detection as CaptureSelmelorSign, but without the
        /// --sign-data-out and --bmp options: AutoCapture receives only an output directory, which
        /// is null when --out is absent, and the printed result shows where the text and image were
        /// saved.
        /// </summary>
        private static int AutoCaptureSelmelorSign(string[] args)
        {
            var request = new KspS1Shared.SelmelorSignRequest();
            request.PortNumber = KspS1Shared.SelmelorSignPad.ParsePortNumber(ReadOption(args, "--port"), 0);
            request.BaudRate = ReadIntOption(args, "--baud", 38400);
            request.CaptureTimeoutSeconds = ReadIntOption(args, "--timeout", 15);
            request.IdleTimeoutSeconds = ReadIntOption(args, "--idle-timeout", 30);
            request.Message1 = ReadOption(args, "--msg1") ?? request.Message1;
            request.Message2 = ReadOption(args, "--msg2") ?? request.Message2;
            request.Message3 = ReadOption(args, "--msg3") ?? request.Message3;
            request.Message4 = ReadOption(args, "--msg4") ?? request.Message4;
            request.UseDialogWindow = HasFlag(args, "--dialog");

            string detectionMessage;
            if (request.PortNumber <= 0)
            {
                request.PortNumber = FindBestSelmelorPort(request.BaudRate, out detectionMessage);
                if (request.PortNumber <= 0)
                    throw new InvalidOperationException(detectionMessage ?? "SELMELOR sign pad was not found.");
            }

            var outputDirectory = ReadOption(args, "--out");
            WriteTrace("AutoCaptureSelmelorSign start port=" + request.PortNumber.ToString(CultureInfo.InvariantCulture) + ", baudRate=" + request.BaudRate.ToString(CultureInfo.InvariantCulture) + ", timeout=" + request.CaptureTimeoutSeconds.ToString(CultureInfo.InvariantCulture) + ", idleTimeout=" + request.IdleTimeoutSeconds.ToString(CultureInfo.InvariantCulture) + ", outputDirectory=" + (outputDirectory ?? string.Empty));
            var result = KspS1Shared.SelmelorSignPad.AutoCapture(request, outputDirectory);
            WriteTrace("AutoCaptureSelmelorSign completed port=COM" + result.PortNumber.ToString(CultureInfo.InvariantCulture) + ", signDataLength=" + (result.SignData ?? string.Empty).Length.ToString(CultureInfo.InvariantCulture) + ", signDataPath=" + (result.SignDataPath ?? string.Empty) + ", imagePath=" + (result.ImagePath ?? string.Empty) + ", imageSaveCode=" + (result.ImageSaveCode.HasValue ? result.ImageSaveCode.Value.ToString(CultureInfo.InvariantCulture) : string.Empty));

            Console.WriteLine("SELMELOR sign port  : COM{0}", result.PortNumber);
            Console.WriteLine("Prompt result    : {0}", result.PromptResultCode);
            Console.WriteLine("Receive result   : {0}", result.ReceiveResultCode);
            Console.WriteLine("Sign data length : {0}", result.SignData.Length);
            if (!string.IsNullOrWhiteSpace(result.SignDataPath))
                Console.WriteLine("Saved sign data  : {0}", result.SignDataPath);
            if (!string.IsNullOrWhiteSpace(result.ImagePath))
                Console.WriteLine("Saved BMP        : {0} (code {1})", result.ImagePath, result.ImageSaveCode.HasValue ? result.ImageSaveCode.Value.ToString(CultureInfo.InvariantCulture) : "n/a");
            return 0;
        }

        /// <summary>
        /// Prints PORT=COMn and MESSAGE= on success and returns 0; on failure, only the detection
        /// message goes to stderr and the exit code is 1.
        /// </summary>
        private static int FindSelmelorPort(string[] args)
        {
            var baudRate = ReadIntOption(args, "--baud", 38400);
            WriteTrace("FindSelmelorPort start baudRate=" + baudRate.ToString(CultureInfo.InvariantCulture));
            string detectionMessage;
            var portNumber = FindBestSelmelorPort(baudRate, out detectionMessage);
            if (portNumber > 0)
            {
                WriteTrace("FindSelmelorPort success port=COM" + portNumber.ToString(CultureInfo.InvariantCulture) + ", message=" + (detectionMessage ?? string.Empty));
                Console.WriteLine("PORT=COM{0}", portNumber.ToString(CultureInfo.InvariantCulture));
                Console.WriteLine("MESSAGE={0}", detectionMessage ?? string.Empty);
                return 0;
            }

            if (!string.IsNullOrWhiteSpace(detectionMessage))
            {
                WriteTrace("FindSelmelorPort failed message=" + detectionMessage);
                Console.Error.WriteLine(detectionMessage);
            }
            return 1;
        }

        /// <summary>
        /// Converts sign data that was already captured into a BMP, without talking to the pad.
        /// </summary>
        private static int SaveSelmelorImage(string[] args)
        {
            var bmpPath = ReadOption(args, "--bmp");
            if (string.IsNullOrWhiteSpace(bmpPath))
            {
                Console.Error.WriteLine("A BMP output path is required. Example: selmelor-save --sign-data-file sign.txt --bmp sign.bmp");
                return 1;
            }

            var signData = ReadOption(args, "--sign-data");
            var signDataFile = ReadOption(args, "--sign-data-file");
            // When both --sign-data and --sign-data-file are given, the file wins; its contents
            // are trimmed so a trailing newline is not passed on as part of the data.
            if (!string.IsNullOrWhiteSpace(signDataFile))
            {
                if (!File.Exists(signDataFile))
                {
                    Console.Error.WriteLine("Sign data file not found: " + signDataFile);
                    return 1;
                }
                signData = File.ReadAllText(signDataFile).Trim();
            }

            if (string.IsNullOrWhiteSpace(signData))
            {
                Console.Error.WriteLine("Provide sign data with --sign-data or --sign-data-file.");
                return 1;
            }

            // The ! only tells the compiler about nullness; the whitespace check above has already
            // returned for empty data.
            var saveCode = KspS1Shared.SelmelorSignPad.SaveImageFromSignData(signData!, bmpPath);
            Console.WriteLine("Saved BMP: {0} (code {1})", Path.GetFullPath(bmpPath), saveCode);
            return 0;
        }

        /// <summary>
        /// Parses one point per CSV line, skipping blank lines, lines starting with "#", lines with
        /// fewer than three fields and lines that fail to parse. Rows of four or more fields are
        /// first read from their last three columns, so "17,10.5,20,1" gives x 10.5, y 20, pen
        /// down, with the leading field ignored.
        /// </summary>
        private static List<PenPoint> LoadPoints(string csvPath)
        {
            var result = new List<PenPoint>();
            foreach (var rawLine in File.ReadLines(csvPath))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                    continue;

                var parts = line.Split(',');
                if (parts.Length < 3)
                    continue;

                double x;
                double y;
                bool penDown;
                if (parts.Length >= 4
                    && TryReadDouble(parts[parts.Length - 3], out x)
                    && TryReadDouble(parts[parts.Length - 2], out y)
                    && TryReadBool(parts[parts.Length - 1], out penDown))
                {
                    result.Add(new PenPoint(x, y, penDown));
                    continue;
                }

                // Falls back to the first three columns, which covers plain "x,y,penDown" rows and
                // wider rows whose tail columns do not parse.
                if (TryReadDouble(parts[0], out x)
                    && TryReadDouble(parts[1], out y)
                    && TryReadBool(parts[2], out penDown))
                {
                    result.Add(new PenPoint(x, y, penDown));
                }
            }

            return result;
        }

        /// <summary>
        /// Scales all pen-down points uniformly into the image with a 12-pixel margin on every
        /// side, keeping their aspect ratio. Example for 320x160 with an X span of 1000 and a Y
        /// span of 200: scaleX = 296/1000 = 0.296, scaleY = 136/200 = 0.68, so 0.296 is used for
        /// both axes.
        /// </summary>
        private static void RenderSignature(List<PenPoint> points, string pngPath, int width, int height)
        {
            var visiblePoints = points.Where(delegate(PenPoint p) { return p.PenDown; }).ToList();
            var minX = visiblePoints.Min(delegate(PenPoint p) { return p.X; });
            var maxX = visiblePoints.Max(delegate(PenPoint p) { return p.X; });
            var minY = visiblePoints.Min(delegate(PenPoint p) { return p.Y; });
            var maxY = visiblePoints.Max(delegate(PenPoint p) { return p.Y; });
            // A span of at least 1 avoids dividing by zero when every point shares one X or one Y,
            // such as a single dot.
            var spanX = Math.Max(1, maxX - minX);
            var spanY = Math.Max(1, maxY - minY);
            var scaleX = (width - 24f) / spanX;
            var scaleY = (height - 24f) / spanY;
            var scale = (float)Math.Min(scaleX, scaleY);

            using (var bitmap = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var pen = new Pen(Color.Black, 2.2f))
            {
                graphics.Clear(Color.White);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.CompositingQuality = CompositingQuality.HighQuality;

                // Reset to null at every pen-up, so a new stroke never joins to the end of the
                // previous one.
                PenPoint previous = null;
                foreach (var point in points)
                {
                    if (!point.PenDown)
                    {
                        previous = null;
                        continue;
                    }

                    // Coordinates are shifted so the smallest X and Y land on the 12-pixel margin;
                    // Y is not flipped, so larger Y values are drawn lower in the image.
                    var mapped = new PointF(12f + (float)((point.X - minX) * scale), 12f + (float)((point.Y - minY) * scale));
                    if (previous != null && previous.PenDown)
                    {
                        var prevMapped = new PointF(12f + (float)((previous.X - minX) * scale), 12f + (float)((previous.Y - minY) * scale));
                        graphics.DrawLine(pen, prevMapped, mapped);
                    }
                    else
                    {
                        // The first point of a stroke gets a small 2x2 dot, so a stroke made of a
                        // single point is still visible.
                        graphics.FillEllipse(Brushes.Black, mapped.X, mapped.Y, 2f, 2f);
                    }
                    previous = point;
                }

                bitmap.Save(pngPath, ImageFormat.Png);
            }
        }

        private static void ListPorts()
        {
            // Names are sorted as text, not by number, so COM10 is listed before COM2.
            var ports = SerialPort.GetPortNames().OrderBy(delegate(string name) { return name; }, StringComparer.OrdinalIgnoreCase).ToArray();
            Console.WriteLine("Available COM ports");
            if (ports.Length == 0)
            {
                Console.WriteLine("  (none)");
                return;
            }

            foreach (var port in ports)
                Console.WriteLine("  " + port);
        }

        /// <summary>
        /// Writes the first count bytes as two-digit uppercase hex separated by single spaces, for
        /// example {0x0A, 0xFF} gives "0A FF"; the capacity of count*3 covers two digits and a
        /// space per byte.
        /// </summary>
        private static string ToHex(byte[] buffer, int count)
        {
            var builder = new StringBuilder(count * 3);
            for (var i = 0; i < count; i++)
            {
                if (i > 0)
                    builder.Append(' ');
                builder.Append(buffer[i].ToString("X2", CultureInfo.InvariantCulture));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns the text unchanged up to maxLength characters, otherwise the first maxLength
        /// characters followed by " ..."; null becomes an empty string.
        /// </summary>
        private static string Shorten(string? text, int maxLength)
        {
            if (string.IsNullOrEmpty(text) || text!.Length <= maxLength)
                return text ?? string.Empty;
            return text.Substring(0, maxLength) + " ...";
        }

        /// <summary>
        /// Matches whole arguments only, ignoring case, so "--dtr" matches "--DTR" but not
        /// "--dtr=1".
        /// </summary>
        private static bool HasFlag(string[] args, string name)
        {
            return args.Any(delegate(string arg) { return arg.Equals(name, StringComparison.OrdinalIgnoreCase); });
        }

        /// <summary>
        /// Returns the argument that follows the first match of name, ignoring case. The loop stops
        /// one before the end, so an option given as the last argument with no value reads as null
        /// rather than failing.
        /// </summary>
        private static string? ReadOption(string[] args, string name)
        {
            for (var index = 0; index < args.Length - 1; index++)
            {
                if (args[index].Equals(name, StringComparison.OrdinalIgnoreCase))
                    return args[index + 1];
            }

            return null;
        }

        /// <summary>
        /// A missing option and a value that is not an invariant-culture integer both give
        /// defaultValue, for example "--baud fast" falls back to the default.
        /// </summary>
        private static int ReadIntOption(string[] args, string name, int defaultValue)
        {
            var raw = ReadOption(args, name);
            int value;
            return int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private static string? FirstNonOption(string[] args)
        {
            // An option's value is skipped with the option, so "--baud 9600 COM3" gives COM3.
            for (var index = 0; index < args.Length; index++)
            {
                if (!args[index].StartsWith("-", StringComparison.Ordinal))
                    return args[index];
                index++;
            }

            return null;
        }

        /// <summary>
        /// Turns user or system port text into the "COMn" form: "com3" becomes "COM3" and "3"
        /// becomes "COM3", while text that is neither (or a number of 0 or less) comes back trimmed
        /// but otherwise unchanged. Null or whitespace gives null.
        /// </summary>
        private static string NormalizePortName(string? portName)
        {
            if (string.IsNullOrWhiteSpace(portName))
                return null!;

            portName = portName!.Trim();
            if (portName.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
                return portName.ToUpperInvariant();

            int number;
            if (!int.TryParse(portName, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) || number <= 0)
                return portName;

            return "COM" + number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Picks the port for sniff-pad when none is given: the highest-numbered port above COM1,
        /// so with COM1, COM3 and COM7 present it picks COM7. If only COM1 or ports without a
        /// number exist, it takes the highest of those, and null when there are no ports.
        /// </summary>
        private static string? FindLikelyRawPortName()
        {
            var ports = SerialPort.GetPortNames()
                .Select(delegate(string name) { return NormalizePortName(name); })
                .Where(delegate(string name) { return !string.IsNullOrWhiteSpace(name); })
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            var external = ports
                .Where(delegate(string name) { return ReadPortNumber(name) > 1; })
                .OrderByDescending(delegate(string name) { return ReadPortNumber(name); })
                .ToList();

            if (external.Count > 0)
                return external[0];

            return ports.OrderByDescending(delegate(string name) { return ReadPortNumber(name); }).FirstOrDefault();
        }

        /// <summary>
        /// Tries the shared library's FindPort first; when that finds nothing or throws, it falls
        /// back to the FTDI registry scan, and every later path sets its own detection message.
        /// Only a single candidate is accepted; several candidates return 0 with a message listing
        /// them, so the caller stops rather than guessing.
        /// </summary>
        private static int FindBestSelmelorPort(int baudRate, out string detectionMessage)
        {
            try
            {
                var primaryPort = KspS1Shared.SelmelorSignPad.FindPort(baudRate);
                if (primaryPort > 0)
                {
                    detectionMessage = "SELMELOR sign pad found on COM" + primaryPort.ToString(CultureInfo.InvariantCulture) + ".";
                    return primaryPort;
                }
            }
            catch (Exception ex)
            {
                detectionMessage = ex.Message;
            }

            // Sorting by descending port number only affects the order in the "multiple ports"
            // message; it does not pick one.
            var candidates = FindSelmelorFtdiPortNames()
                .Select(delegate(string portName)
                {
                    return new
                    {
                        PortName = portName,
                        PortNumber = KspS1Shared.SelmelorSignPad.ParsePortNumber(portName, 0)
                    };
                })
                .Where(item => item.PortNumber > 0)
                .OrderByDescending(item => item.PortNumber)
                .ToList();

            if (candidates.Count == 1)
            {
                detectionMessage = "SELMELOR auto-search selected " + candidates[0].PortName + " from NORVERIX/FTDI hardware.";
                return candidates[0].PortNumber;
            }

            if (candidates.Count > 1)
            {
                detectionMessage = "Multiple NORVERIX/FTDI serial ports were found: " + string.Join(", ", candidates.Select(item => item.PortName).ToArray()) + ".";
                return 0;
            }

            detectionMessage = "SELMELOR sign pad was not found. Auto-detect only accepts NORVERIX/FTDI hardware ports.";
            return 0;
        }

        /// <summary>
        /// Lists COM ports of FTDI devices recorded under the FTDIBUS registry key, keeping only
        /// those that GetPortNames reports right now, and removes duplicates without regard to
        /// case.
        /// </summary>
        private static IEnumerable<string> FindSelmelorFtdiPortNames()
        {
            var visiblePorts = new HashSet<string>(SerialPort.GetPortNames()
                .Select(delegate(string port) { return NormalizePortName(port); })
                .Where(delegate(string port) { return !string.IsNullOrWhiteSpace(port); }), StringComparer.OrdinalIgnoreCase);
            var result = new List<string>();

            // Registry access failures are swallowed and produce an empty candidate list, which
            // FindBestSelmelorPort reports as "not found".
            try
            {
                using (var ftdiBus = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\FTDIBUS"))
                    CollectSelmelorFtdiPortNames(ftdiBus, visiblePorts, result);
            }
            catch
            {
            }

            return result.Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Walks the registry tree depth-first from key. Keys whose path contains the matched
        /// vendor/product text have their Device Parameters PortName read and added when the port
        /// is currently visible. Errors are swallowed per key, so one unreadable subtree does not
        /// stop the walk of its siblings.
        /// </summary>
        private static void CollectSelmelorFtdiPortNames(Microsoft.Win32.RegistryKey? key, HashSet<string> visiblePorts, List<string> result)
        {
            if (key == null)
                return;

            try
            {
                if (key.Name.IndexOf("VID_0403+PID_6015", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    using (var deviceParameters = key.OpenSubKey("Device Parameters"))
                    {
                        // The registry value is normalized the same way as the names from
                        // GetPortNames, so the visibility check compares like with like.
                        var portName = NormalizePortName(deviceParameters == null ? null : Convert.ToString(deviceParameters.GetValue("PortName"), CultureInfo.InvariantCulture));
                        if (!string.IsNullOrWhiteSpace(portName) && visiblePorts.Contains(portName))
                            result.Add(portName);
                    }
                }

                foreach (var childName in key.GetSubKeyNames())
                {
                    using (var child = key.OpenSubKey(childName))
                        CollectSelmelorFtdiPortNames(child, visiblePorts, result);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Extracts the number from a port name: "COM12" and "12" give 12, while empty text or a
        /// name with no number gives 0, which callers treat as "not a numbered port".
        /// </summary>
        private static int ReadPortNumber(string portName)
        {
            if (string.IsNullOrWhiteSpace(portName))
                return 0;

            var normalized = NormalizePortName(portName);
            if (normalized.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
                normalized = normalized.Substring(3);

            int number;
            if (!int.TryParse(normalized, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return 0;
            return number;
        }

        /// <summary>
        /// Reads back the log written by RunSerialCapture and writes the capture settings, chunk
        /// and byte totals, and the ten most frequent chunk lengths and 4-byte hex prefixes. Rows
        /// that are short or whose length column is not a number are skipped, so a partly written
        /// last line does not break the summary.
        /// </summary>
        private static void WriteCaptureSummary(string logPath, string summaryPath, string portName, int baudRate, int dataBits, Parity parity, StopBits stopBits, bool dtrEnable, bool rtsEnable, int durationSeconds)
        {
            var totalBytes = 0L;
            var chunkCount = 0;
            var lengthCounts = new Dictionary<int, int>();
            var prefixCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            // Skip(1) drops the header row written before the port was opened.
            foreach (var rawLine in File.ReadLines(logPath).Skip(1))
            {
                var line = rawLine.Trim();
                if (line.Length == 0)
                    continue;

                var parts = line.Split('\t');
                if (parts.Length < 3)
                    continue;

                int bytesRead;
                if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out bytesRead))
                    continue;

                chunkCount++;
                totalBytes += bytesRead;

                int currentCount;
                // TryGetValue leaves currentCount at 0 for a length not seen before, so the first
                // occurrence stores 1.
                lengthCounts.TryGetValue(bytesRead, out currentCount);
                lengthCounts[bytesRead] = currentCount + 1;

                var prefix = ReadPrefix(parts[2], 4);
                if (!string.IsNullOrWhiteSpace(prefix))
                {
                    int prefixCount;
                    prefixCounts.TryGetValue(prefix, out prefixCount);
                    prefixCounts[prefix] = prefixCount + 1;
                }
            }

            using (var writer = new StreamWriter(summaryPath, false, new UTF8Encoding(false)))
            {
                writer.WriteLine("raw sniff summary");
                writer.WriteLine("port={0}", portName);
                writer.WriteLine("baud={0}", baudRate);
                writer.WriteLine("dataBits={0}", dataBits);
                writer.WriteLine("parity={0}", parity);
                writer.WriteLine("stopBits={0}", stopBits);
                writer.WriteLine("dtr={0}", dtrEnable);
                writer.WriteLine("rts={0}", rtsEnable);
                writer.WriteLine("durationSeconds={0}", durationSeconds);
                writer.WriteLine("chunks={0}", chunkCount);
                writer.WriteLine("totalBytes={0}", totalBytes);
                writer.WriteLine();
                writer.WriteLine("top chunk lengths");
                // Ties in frequency are broken by the smaller key, so the order of the lists is
                // stable from run to run.
                foreach (var pair in lengthCounts.OrderByDescending(delegate(KeyValuePair<int, int> pair) { return pair.Value; }).ThenBy(delegate(KeyValuePair<int, int> pair) { return pair.Key; }).Take(10))
                    writer.WriteLine("{0}\t{1}", pair.Key, pair.Value);
                writer.WriteLine();
                writer.WriteLine("top hex prefixes");
                foreach (var pair in prefixCounts.OrderByDescending(delegate(KeyValuePair<string, int> pair) { return pair.Value; }).ThenBy(delegate(KeyValuePair<string, int> pair) { return pair.Key; }).Take(10))
                    writer.WriteLine("{0}\t{1}", pair.Key, pair.Value);
                writer.WriteLine();
                writer.WriteLine("note=If the pad sends real pen coordinates, repeated fixed-length frames or stable byte prefixes often appear here.");
            }
        }

        /// <summary>
        /// Takes the first byteCount hex bytes of a log row, for example "02 10 AA BB CC" with 4
        /// gives "02 10 AA BB"; a shorter row gives all its bytes.
        /// </summary>
        private static string ReadPrefix(string hexText, int byteCount)
        {
            if (string.IsNullOrWhiteSpace(hexText))
                return string.Empty;

            var parts = hexText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Take(byteCount).ToArray();
            return parts.Length == 0 ? string.Empty : string.Join(" ", parts);
        }

        /// <summary>
        /// Name matching ignores case, so "even" gives Parity.Even; empty or unknown text returns
        /// defaultValue. Enum.TryParse also accepts numeric text.
        /// </summary>
        private static Parity ReadParity(string? text, Parity defaultValue)
        {
            Parity value;
            return Enum.TryParse(text ?? string.Empty, true, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Same parsing as ReadParity, so "two" gives StopBits.Two.
        /// </summary>
        private static StopBits ReadStopBits(string? text, StopBits defaultValue)
        {
            StopBits value;
            return Enum.TryParse(text ?? string.Empty, true, out value) ? value : defaultValue;
        }

        /// <summary>
        /// The invariant culture makes "10.5" parse the same on every machine and rejects a comma
        /// as a decimal separator, which matters because commas also separate the CSV fields.
        /// </summary>
        private static bool TryReadDouble(string text, out double value)
        {
            return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Accepts "1" and "0" as well as "true" and "false" in any case; anything else fails, and
        /// LoadPoints then skips the row.
        /// </summary>
        private static bool TryReadBool(string text, out bool value)
        {
            text = text.Trim();
            if (text == "1")
            {
                value = true;
                return true;
            }

            if (text == "0")
            {
                value = false;
                return true;
            }

            return bool.TryParse(text, out value);
        }

        /// <summary>
        /// Usage text printed for help, for no arguments and after an unknown command; it only
        /// describes the commands and does not affect how Main dispatches them.
        /// </summary>
        private static void PrintUsage()
        {
            Console.WriteLine();
            Console.WriteLine("Usage");
            Console.WriteLine("  KspS1Probe.exe --list");
            Console.WriteLine("  KspS1Probe.exe capture --port COM3 --baud 9600 --duration 30");
            Console.WriteLine("  KspS1Probe.exe render --csv points.csv --png sign.png");
            Console.WriteLine("  KspS1Probe.exe selmelor-sign --port 3 --timeout 20 --sign-data-out sign.txt --bmp sign.bmp");
            Console.WriteLine("  KspS1Probe.exe selmelor-auto");
            Console.WriteLine("  KspS1Probe.exe selmelor-find");
            Console.WriteLine("  KspS1Probe.exe selmelor-save --sign-data-file sign.txt --bmp sign.bmp");
            Console.WriteLine("  KspS1Probe.exe selmelor-cleanup --port 3 --baud 38400");
            Console.WriteLine("  KspS1Probe.exe hanuri-sign --out captures\\hanuri");
            Console.WriteLine("  KspS1Probe.exe hanuri-runtime-info");
            Console.WriteLine("  KspS1Probe.exe sniff-pad --port COM4 --duration 30");
            Console.WriteLine();
            Console.WriteLine("Commands");
            Console.WriteLine("  capture    Capture raw serial bytes into .bin and .log files.");
            Console.WriteLine("  render     Render decoded CSV points (x,y,penDown) to a PNG image.");
            Console.WriteLine("  selmelor-sign Capture SELMELOR sign data through NorveRix_Dongle.ocx and optionally save a BMP.");
            Console.WriteLine("  selmelor-auto Auto-detect the SELMELOR sign pad and save both TXT and BMP in one run.");
            Console.WriteLine("  selmelor-find Find the SELMELOR sign pad COM port and print PORT=COMx.");
            Console.WriteLine("  selmelor-save Convert existing SELMELOR sign data into a BMP image.");
            Console.WriteLine("  selmelor-cleanup Clear or close the current SELMELOR sign request on the pad.");
            Console.WriteLine("  hanuri-sign Capture SMT-Q460/JT-MP100 sign data through embedded runtime or C:\\Hanuriit.");
            Console.WriteLine("  sniff-pad  Capture likely sign pad serial traffic at 38400 baud and write a quick summary.");
            Console.WriteLine();
            Console.WriteLine("SELMELOR notes");
            Console.WriteLine("  - The app tries to auto-register NorveRix_Dongle.ocx if it can find the SELMELOR folder.");
            Console.WriteLine("  - The default sign pad baud rate in the SELMELOR sample is 38400.");
            Console.WriteLine("  - --port expects a numeric sign pad COM port such as 3 or COM3.");
            Console.WriteLine("  - selmelor-auto saves into .\\captures\\selmelor-auto-YYYYMMDD-HHMMSS unless --out is given.");
            Console.WriteLine("  - Use --print-sign-data if you want the full raw sign data in the console.");
            Console.WriteLine("  - sniff-pad defaults to the highest external COM port, 38400 baud, and .\\captures\\raw-sniff-YYYYMMDD-HHMMSS.");
            Console.WriteLine("  - sniff-pad is a passive raw listener only. It will not trigger the sign prompt on the device.");
        }
    }
}
