/*
 * Prepares the process-wide test environment on the first call and does nothing on later calls.
 * The setup finds the repository root, creates the temporary HOME, starts s3rver under Node on a
 * free loopback port, and sets the S3 endpoint and credential variables. A lock and a flag make
 * concurrent callers wait and run the setup only once. PutFile and DeleteFile send plain HTTP
 * requests to the bucket and call EnsureStarted first. Stop runs at process exit, kills the server
 * and deletes the temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace Selrinor.Tests
{
    /// <summary>
    /// Set up once per test run, before any test touches the app: a new personal folder
    /// ($HOME/Documents under a temporary HOME) and s3rver as the firmware bucket, with the AWS
    /// settings pointing at it.
    /// </summary>
    public static class TestEnvironment
    {
        public const string Bucket = "example-bucket";

        static readonly object Gate = new object();
        static readonly HttpClient Http = new HttpClient();
        static bool _started;
        static Process _s3rver;

        public static string RepositoryRoot { get; private set; }

        public static string Home { get; private set; }

        public static string S3Endpoint { get; private set; }

        public static void EnsureStarted()
        {
            lock (Gate)
            {
                // The flag is checked inside the lock, so a second caller waits for the first to
                // finish the setup and then returns.
                if (_started)
                {
                    return;
                }

                RepositoryRoot = FindRepositoryRoot();
                Home = Path.Combine(Path.GetTempPath(), "selrinor-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(Home, "Documents"));
                // HOME is set before the server starts, and s3rver's data folder is placed under
                // Home, so all test data lives in the one temporary folder.
                Environment.SetEnvironmentVariable("HOME", Home);

                StartS3rver();
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", S3Endpoint);
                // S3RVER is s3rver's default access key and secret.
                Environment.SetEnvironmentVariable("AWS_ACCESS_KEY_ID", "S3RVER");
                Environment.SetEnvironmentVariable("AWS_SECRET_ACCESS_KEY", "S3RVER");

                // Reached only after a successful start. If StartS3rver throws, _started stays
                // false and a later call runs the setup again.
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => Stop();
                _started = true;
            }
        }

        /// <summary>
        /// Stores a file in the bucket with a plain HTTP PUT.
        /// </summary>
        public static void PutFile(string key, byte[] content)
        {
            Send(HttpMethod.Put, key, new ByteArrayContent(content));
        }

        public static void DeleteFile(string key)
        {
            Send(HttpMethod.Delete, key, null);
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free loopback port. The listener stops at once so that
            // s3rver can bind the port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void Send(HttpMethod method, string key, HttpContent content)
        {
            EnsureStarted();
            // Each path segment is escaped on its own so slashes in the key stay separators; for
            // example, "a/b c" becomes "a/b%20c".
            var path = string.Join("/", key.Split('/').Select(Uri.EscapeDataString));
            using (var request = new HttpRequestMessage(method, S3Endpoint + "/" + Bucket + "/" + path) { Content = content })
            using (var response = Http.Send(request))
            {
                // Any status outside 2xx throws, so a failed PUT or DELETE fails the calling test.
                response.EnsureSuccessStatusCode();
            }
        }

        static string FindRepositoryRoot()
        {
            // Walks up from the test binaries' folder. The first folder that holds Selrinor.sln or
            // .git is taken as the root.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Selrinor.sln")) || Directory.Exists(Path.Combine(dir.FullName, ".git")))
                {
                    return dir.FullName;
                }
            }
            throw new InvalidOperationException("No Selrinor.sln or .git above " + AppContext.BaseDirectory);
        }

        static void StartS3rver()
        {
            var script = Path.Combine(RepositoryRoot, "stubs", "s3", "node_modules", "s3rver", "bin", "s3rver.js");
            if (!File.Exists(script))
            {
                // The script path names the stubs/s3 npm packages, so a missing script means they
                // have not been installed.
                throw new InvalidOperationException(script + " is missing: run npm ci in stubs/s3.");
            }
            var port = FreePort();
            S3Endpoint = "http://127.0.0.1:" + port;

            var start = new ProcessStartInfo("node")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // s3rver makes its listing continuation tokens with DES, which Node 17+ only offers
            // with the legacy OpenSSL provider; without it a listing of more than one page fails.
            foreach (var argument in new[] { "--openssl-legacy-provider", script, "-s", "-a", "127.0.0.1", "-p", port.ToString(), "-d", Path.Combine(Home, "s3rver"), "--configure-bucket", Bucket })
            {
                start.ArgumentList.Add(argument);
            }
            _s3rver = Process.Start(start);
            // Standard output is drained into an empty handler so that node cannot block on a full
            // pipe.
            _s3rver.OutputDataReceived += (sender, e) => { };
            _s3rver.BeginOutputReadLine();
            // Standard error is read to its end in the background and reported only if the process
            // exits.
            var errors = _s3rver.StandardError.ReadToEndAsync();

            // Wait until the bucket answers a listing.
            var deadline = DateTime.UtcNow.AddSeconds(20);
            // Polls every 100 ms for up to 20 seconds. Connection errors before the server is
            // listening are caught and retried.
            while (true)
            {
                try
                {
                    using (var response = Http.Send(new HttpRequestMessage(HttpMethod.Get, S3Endpoint + "/" + Bucket)))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return;
                        }
                    }
                }
                catch (HttpRequestException)
                {
                }
                if (_s3rver.HasExited)
                {
                    // errors.Result blocks until standard error closes, which happens once the
                    // process has exited.
                    throw new InvalidOperationException("s3rver exited: " + errors.Result);
                }
                if (DateTime.UtcNow > deadline)
                {
                    // Kills the server and deletes Home before throwing, since the setup did not
                    // complete.
                    Stop();
                    throw new TimeoutException("s3rver did not answer on " + S3Endpoint);
                }
                Thread.Sleep(100);
            }
        }

        static void Stop()
        {
            try
            {
                if (_s3rver != null && !_s3rver.HasExited)
                {
                    // Kill(true) ends node together with any processes it started, and the wait
                    // allows up to five seconds for them to exit.
                    _s3rver.Kill(true);
                    _s3rver.WaitForExit(5000);
                }
                if (Home != null)
                {
                    Directory.Delete(Home, true);
                }
            }
            catch (Exception)
            {
                // Leaving a temporary folder behind is harmless.
            }
        }
    }
}
