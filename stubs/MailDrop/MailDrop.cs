// Stands in for the support mail server: a plain SMTP receiver on 127.0.0.1 that keeps every
// mail it gets (in memory, and as NNN.eml in a folder when one is given). No relaying, no TLS,
// no authentication.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MailDrop
{
    public class ReceivedMail
    {
        public string From;
        public List<string> To = new List<string>();
        /// <summary>The message as sent after DATA (headers and MIME body).</summary>
        public string Data;
    }

    public class MailDropServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string folder;
        private readonly List<ReceivedMail> mails = new List<ReceivedMail>();

        public MailDropServer(int port, string folder = null)
        {
            this.folder = folder;
            if (folder != null)
                Directory.CreateDirectory(folder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public IList<ReceivedMail> Mails
        {
            get { lock (mails) return mails.ToArray(); }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost MailDrop ready");
                ReceivedMail mail = new ReceivedMail();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string cmd = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    switch (cmd)
                    {
                        case "HELO":
                        case "EHLO":
                            writer.WriteLine("250 localhost");
                            break;
                        case "MAIL":
                            mail = new ReceivedMail { From = Address(line) };
                            writer.WriteLine("250 OK");
                            break;
                        // This stub takes RCPT before any MAIL and DATA before any RCPT, answering
                        // 250 or 354 as usual, whereas an SMTP server rejects commands sent out of
                        // order with a 503 reply.
                        case "RCPT":
                            mail.To.Add(Address(line));
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            StringBuilder data = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            mail.Data = data.ToString();
                            Store(mail);
                            writer.WriteLine("250 OK queued");
                            break;
                        case "RSET":
                            mail = new ReceivedMail();
                            writer.WriteLine("250 OK");
                            break;
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.LastIndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private void Store(ReceivedMail mail)
        {
            lock (mails)
            {
                mails.Add(mail);
                if (folder != null)
                    File.WriteAllText(Path.Combine(folder, mails.Count.ToString("000") + ".eml"), mail.Data);
            }
            Console.WriteLine("MailDrop: mail from {0} to {1}", mail.From, string.Join(", ", mail.To));
        }

        public void Dispose()
        {
            listener.Stop();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            string folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "MailDrop");
            using (MailDropServer server = new MailDropServer(port, folder))
            {
                Console.WriteLine("MailDrop on 127.0.0.1:{0}, storing in {1}; Enter stops it.", server.Port, folder);
                Console.ReadLine();
            }
        }
    }
}
