// Stands in for the online update source: a tiny HTTP server on 127.0.0.1 that answers every GET
// with the latest version on the first line and the download address on the second; with
// "beta=true" in the query it answers the latest beta version, when one is set.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public class UpdateSource : IDisposable
    {
        private readonly TcpListener listener;

        public UpdateSource(int port, string version, string betaVersion = null, string downloadUrl = null)
        {
            Version = version;
            BetaVersion = betaVersion;
            DownloadUrl = downloadUrl;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Version { get; set; }
        public string BetaVersion { get; set; }
        public string DownloadUrl { get; set; }
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public string Url { get { return "http://127.0.0.1:" + Port + "/bodeanalyzer/version"; } }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    try
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        string request = reader.ReadLine() ?? "";
                        string line;
                        while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
                        bool beta = request.Contains("beta=true") && !string.IsNullOrEmpty(BetaVersion);
                        byte[] body = Encoding.UTF8.GetBytes((beta ? BetaVersion : Version) + "\n" + (DownloadUrl ?? "") + "\n");
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
                    catch (IOException) { }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8087;
            using (UpdateSource source = new UpdateSource(port, args.Length > 1 ? args[1] : "4.0.0.0", args.Length > 2 ? args[2] : null, args.Length > 3 ? args[3] : null))
            {
                Console.WriteLine("UpdateServer at {0} serves {1}; Enter stops it.", source.Url, source.Version);
                Console.ReadLine();
            }
        }
    }
}
