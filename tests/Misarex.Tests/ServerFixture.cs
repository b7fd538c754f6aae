/*
 * Starts one server process for the test collection and shuts it down at the end. The server runs
 * on a private copy of the repository's data.json, on a free loopback port. The constructor waits
 * until the ping endpoint answers and only then sets MISAREX_HOST and MISAREX_GEOCODING_HOST.
 * Device processes started afterwards therefore inherit the server's address. The empty collection
 * class ties every [Collection("server")] test class to this single instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// Starts the server stand-in (stubs/Server) on a loopback port, on a copy of its data file,
    /// and points the host setting (MISAREX_HOST) at it.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Found once by walking up from the test binaries' folder to the first folder that
        /// contains Misarex.sln.
        /// </summary>
        public static readonly string RepoRoot = FindRepoRoot();
        /// <summary>
        /// Lives under the per-run temporary home. Tests may rewrite it during a run to give the
        /// server new data.
        /// </summary>
        public readonly string DataFile = Path.Combine(TestData.Home, "server-data.json");
        public readonly string Url;
        private readonly Process server;

        public ServerFixture()
        {
            // The build configuration is the name of the folder above the test assembly's folder
            // (Debug for bin/Debug/net10.0). The server is started from that same configuration's
            // output.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            string serverDir = Path.Combine(RepoRoot, "stubs", "Server");
            // The copy overwrites any earlier one, so every fixture starts from the repository's
            // data.
            File.Copy(Path.Combine(serverDir, "data.json"), DataFile, true);
            // Binding to port 0 makes the system pick a free port. The listener is stopped again
            // so the server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { Path.Combine(serverDir, "bin", configuration, "net10.0", "Server.dll"), "--urls", Url, "--data", DataFile })
                psi.ArgumentList.Add(arg);
            server = Process.Start(psi);
            // Both redirected streams are read and discarded, so the server never stalls on a full
            // output pipe.
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            using (var http = new HttpClient())
            {
                // Waits up to 30 s for /api/qping to answer with success. Connection errors while
                // the server is still starting count as not ready.
                Assert.True(TestData.WaitFor(() =>
                {
                    try { return http.GetAsync(Url + "/api/qping").Result.IsSuccessStatusCode; }
                    catch { return false; }
                }, 30000), "the server stand-in did not start");
            }
            // Set only after the server answers, so no app run can reach a port where nothing is
            // listening yet.
            Environment.SetEnvironmentVariable("MISAREX_HOST", Url);
            Environment.SetEnvironmentVariable("MISAREX_GEOCODING_HOST", Url);
        }

        private static string FindRepoRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Misarex.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        public void Dispose()
        {
            // Kills the whole process tree, then waits so the port and data file are released.
            server.Kill(true);
            server.WaitForExit();
        }
    }

    /// <summary>
    /// Gives every class marked [Collection("server")] the same ServerFixture, created before the
    /// first of them and disposed after the last.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
