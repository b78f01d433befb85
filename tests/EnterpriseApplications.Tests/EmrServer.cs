using System;
using System.Diagnostics;
using System.IO;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// Test helper: the EMR database stand-in (stubs/SqlServer) on a free loopback port, loaded
    /// with a schema and seed script from stubs/SqlServer (the 지누스 ones unless told), until
    /// Dispose. Point the site config at it with TEST_EMR_SERVER_IP = 127.0.0.1 and
    /// TEST_EMR_SERVER_PORT = Port; any database, user and password are let in.
    /// </summary>
    public sealed class EmrServer : IDisposable
    {
        readonly Process process;

        public int Port { get; }

        public EmrServer(string schema = "ginus_schema.sql", string seed = "ginus_seed.sql")
        {
            // The stand-in is built beside its sources, in the same configuration as the tests:
            // <root>/tests/EnterpriseApplications.Tests/bin/Debug/net48/ → <root>/stubs/SqlServer/bin/Debug/net48/.
            var testProject = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (testProject.Name != "EnterpriseApplications.Tests")
                testProject = testProject.Parent;
            string output = AppDomain.CurrentDomain.BaseDirectory.Substring(testProject.FullName.Length + 1);
            string stub = Path.Combine(testProject.Parent.Parent.FullName, "stubs", "SqlServer");
            string exe = Path.Combine(stub, output, "SqlServer.exe");

            process = Process.Start(new ProcessStartInfo("mono",
                $"\"{exe}\" 0 \"{Path.Combine(stub, schema)}\" \"{Path.Combine(stub, seed)}\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            string ready = process.StandardOutput.ReadLine(); // "SqlServer stand-in listening on 127.0.0.1:<port>"
            if (ready == null)
                throw new InvalidOperationException("the SqlServer stand-in did not start: " + exe);
            Port = int.Parse(ready.Substring(ready.LastIndexOf(':') + 1));
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            process.Dispose();
            // the connections the pool keeps to it died with it: a later server may get its port
            System.Data.SqlClient.SqlConnection.ClearAllPools();
        }
    }
}
