using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NHIFServices.Tests
{
    internal static class TestEnv
    {
        public static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the folder holding NHIFServices.csproj; if
            // none exists, dir becomes null at the filesystem root and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "NHIFServices.csproj")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        /// <summary>The certificate that the user would have picked in Program.Cert.</summary>
        public static X509Certificate2 ClientCert()
        {
            return new X509Certificate2(Path.Combine(Root, "stubs", "pis", "certs", "client.pfx"), "pis", X509KeyStorageFlags.Exportable);
        }

        /// <summary>POSTs JSON; off the test's thread, where a form may have installed its synchronization context.</summary>
        public static Stream PostJson(string url, string json, string accept)
        {
            return Task.Run(async () =>
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
                {
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                    request.Headers.Add("Accept", accept);
                    // The body is copied into memory so the stream outlives the disposed client;
                    // the status code is never checked, so error bodies come back too.
                    return (Stream)new MemoryStream(await (await client.SendAsync(request)).Content.ReadAsByteArrayAsync());
                }
            }).Result;
        }

        public static void WaitForPort(int port, bool open)
        {
            // Polls every 200 ms for up to 30 seconds.
            for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; Thread.Sleep(200))
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) { }
                    if (open) return;
                }
                catch (SocketException)
                {
                    if (!open) return;
                }
            }
            throw new TimeoutException("port " + port);
        }
    }

    /// <summary>Runs the PIS stand-in (stubs/pis) on 127.0.0.1:443.</summary>
    public sealed class PisFixture : IDisposable
    {
        /// <summary>
        /// Set once per fixture, so a Stop followed by Start keeps the same folder.
        /// </summary>
        public readonly string FilesDir = Path.Combine(Path.GetTempPath(), "pis-files-" + Guid.NewGuid().ToString("N"));
        private Process _stub;

        public PisFixture()
        {
            Start();
        }

        public void Start()
        {
            string pis = Path.Combine(TestEnv.Root, "stubs", "pis");
            _stub = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" pis \"{2}\" \"{3}\"",
                Path.Combine(pis, "bin", "Debug", "net48", "PisStub.exe"), Path.Combine(pis, "certs", "server.pfx"),
                Path.Combine(pis, "data.xml"), FilesDir)) { UseShellExecute = false });
            // Returns only once the stub accepts connections, so tests never race its startup.
            TestEnv.WaitForPort(443, true);
        }

        public void Stop()
        {
            _stub.Kill();
            _stub.WaitForExit();
            // Waits until connections are refused, so a following Start can bind port 443 again.
            TestEnv.WaitForPort(443, false);
        }

        public void Dispose()
        {
            Stop();
        }
    }

    /// <summary>
    /// Every test in collection "PIS" shares one stub on the fixed port 443.
    /// </summary>
    [CollectionDefinition("PIS")]
    public class PisCollection : ICollectionFixture<PisFixture>
    {
    }
}
