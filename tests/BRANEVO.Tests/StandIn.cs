using System;
using System.Diagnostics;
using System.IO;

namespace BRANEVO.Tests
{
    // Starts the stand-in API server (built beside the tests) on a free loopback port and points the library at it
    public class StandIn : IDisposable
    {
        private readonly Process server;

        public StandIn()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ApiServer.dll"));
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add("http://127.0.0.1:0");
            server = Process.Start(start);
            string line;
            do
            {
                line = server.StandardOutput.ReadLine() ?? throw new InvalidOperationException("The stand-in stopped before it listened");
            }
            while (!line.Contains("Now listening on: "));
            // Read before the first UP42AuthEndpoint is made, which keeps it for the whole run
            Environment.SetEnvironmentVariable("ZENRAFEN_URL", line.Substring(line.IndexOf("http")));
            server.StandardOutput.ReadToEndAsync();
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }
    }
}
