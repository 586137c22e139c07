// Stands in for an SMTP server, so that the site's mail (PasswordRecovery's new password) lands in a
// pickup folder: Mono's SmtpClient reads only the network settings of system.net/mailSettings (never
// deliveryMethod or specifiedPickupDirectory), so the site sends to this server on 127.0.0.1, which
// takes every message and writes it, as received, to <folder>/<time>-<id>.eml. It delivers nothing.
//   mono SmtpPickupStandIn.exe --port N --folder DIR
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpPickupStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 2525;
            string folder = ".";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--folder") folder = args[i + 1];
            }
            Directory.CreateDirectory(folder);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SMTP stand-in on 127.0.0.1:" + port + ", mail to " + Path.GetFullPath(folder));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, folder)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client, string folder)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                // Latin-1 keeps every byte of an 8-bit message as it came.
                Encoding bytes = Encoding.GetEncoding("iso-8859-1");
                var reader = new StreamReader(stream, bytes);
                var writer = new StreamWriter(stream, bytes) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 localhost SMTP stand-in");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length < 4 ? line.ToUpperInvariant() : line.Substring(0, 4).ToUpperInvariant();
                    if (command == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        return;
                    }
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var message = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            // A leading dot was doubled by the sender.
                            message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                        }
                        string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".eml";
                        File.WriteAllText(Path.Combine(folder, name), message.ToString(), bytes);
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "EHLO" || command == "HELO" || command == "MAIL" || command == "RCPT" ||
                             command == "RSET" || command == "NOOP")
                    {
                        writer.WriteLine("250 OK");
                    }
                    else
                    {
                        writer.WriteLine("502 Command not implemented");
                    }
                }
            }
        }
    }
}
