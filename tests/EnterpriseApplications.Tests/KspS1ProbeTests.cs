using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

namespace EnterpriseApplications.Tests
{
    public class KspS1ProbeTests : IDisposable
    {
        /// <summary>
        /// CodeBase, not Location: the test run shadow-copies assemblies, and the probe exe and
        /// HanuriIt folder sit in the build output.
        /// </summary>
        static readonly string BinDir = Path.GetDirectoryName(new Uri(typeof(KspS1ProbeTests).Assembly.CodeBase).LocalPath);
        static readonly string Exe = Path.Combine(BinDir, "KspS1Probe.exe");
        /// <summary>
        /// A fresh folder for each test, removed in Dispose.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ksps1-" + Guid.NewGuid().ToString("N"));

        public KspS1ProbeTests() => Directory.CreateDirectory(dir);

        // Directory.Delete under MONO_IOMAP does not find the files in C:\Hanuriit.
        public void Dispose() => RunIn("rm", "-rf", "\"" + dir + "\"");

        /// <summary>
        /// The probe's Main runs in this process; its return value is the exit code. Commands that
        /// change the current folder use RunMono instead.
        /// </summary>
        static int Run(params string[] args) => AppDomain.CurrentDomain.ExecuteAssembly(Exe, args);

        // The HanuriIt commands change the current folder, so they run in their own process, in
        // dir. Without MONO_IOMAP (which would turn it into C:/Hanuriit), the legacy folder
        // C:\Hanuriit is a folder of that name in the current one.
        int RunIn(string program, params string[] args)
        {
            // Arguments are joined by spaces, so callers quote paths that may hold spaces.
            var start = new ProcessStartInfo(program, string.Join(" ", args)) { WorkingDirectory = dir, UseShellExecute = false };
            start.EnvironmentVariables.Remove("MONO_IOMAP");
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Exe and the probe's arguments go to mono as one argument string, with Exe quoted.
        /// </summary>
        int RunMono(params string[] args) => RunIn("mono", "\"" + Exe + "\" " + string.Join(" ", args));

        /// <summary>
        /// install -D creates the folder literally named "C:\Hanuriit" inside dir and copies
        /// MainDll.dll into it.
        /// </summary>
        void InstallStandInDriver() =>
            Assert.Equal(0, RunIn("install", "-D", "\"" + Path.Combine(BinDir, "HanuriIt", "MainDll.dll") + "\"", @"""C:\Hanuriit/MainDll.dll"""));

        [Fact]
        public void RenderDrawsPenDownStrokesOnly()
        {
            var csv = Path.Combine(dir, "points.csv");
            var png = Path.Combine(dir, "sign.png");
            // The first line is a comment line. Pen 1 draws; the pen-0 point lifts the pen, so
            // (100,0)-(100,40) is a move, not a stroke.
            File.WriteAllLines(csv, new[] { "# x,y,pen", "0,0,1", "100,0,1", "100,40,0", "0,40,1", "100,40,1" });

            Assert.Equal(0, Run("render", "--csv", csv, "--png", png, "--width", "200", "--height", "100"));

            using (var image = new Bitmap(png))
            {
                Assert.Equal(new Size(200, 100), image.Size);
                // The points are fitted into the 200x100 image, so y 0 and y 40 land near rows 12
                // and 82.
                Assert.True(image.GetPixel(100, 12).GetBrightness() < 0.5f);
                Assert.True(image.GetPixel(100, 82).GetBrightness() < 0.5f);
                // The pen was up between the two strokes.
                Assert.True(image.GetPixel(188, 47).GetBrightness() > 0.9f);
            }
        }

        [Theory]
        [InlineData("render", "--png", "x.png")]
        [InlineData("no-such-command")]
        public void BadCommandLineExitsWithOne(params string[] args)
        {
            Assert.Equal(1, Run(args));
        }

        [Fact]
        public void HanuriSignSavesSignDataAndImage()
        {
            InstallStandInDriver();

            // hanuri-sign changes the current folder, so it runs in its own process in dir.
            Assert.Equal(0, RunMono("hanuri-sign", "--out", "out"));

            Assert.NotEmpty(File.ReadAllText(Path.Combine(dir, "out", "org-sign-data.txt")));
            Assert.NotEmpty(File.ReadAllText(Path.Combine(dir, "out", "hanuri-sign-data.txt")));
            using (var image = new Bitmap(Path.Combine(dir, "out", "signature.bmp")))
                Assert.True(image.Width > 0);
        }

        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 1)]
        public void HanuriRuntimeInfoReportsTheDriverFolder(bool installed, int exitCode)
        {
            if (installed)
                InstallStandInDriver();

            // Without the driver folder in dir, the probe exits with 1.
            Assert.Equal(exitCode, RunMono("hanuri-runtime-info"));
        }
    }
}
