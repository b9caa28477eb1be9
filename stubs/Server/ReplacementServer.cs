// Replacement for the two servers that the game's code names and that can't be had here: the geo
// service (http://tracking.example/geo/me) and the car settings host
// (http://settings.example/AdManager/CarSettings/). It listens on 127.0.0.1 and is reached as the
// game's HTTP proxy, so the URLs in the code stay as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs.Server
{
    public class ReplacementServer : IDisposable
    {
        readonly TcpListener listener;
        readonly Dictionary<string, string> countries;
        readonly string folder;

        /// <param name="countries">Address prefix (e.g. "127.0.") to two-letter country.</param>
        /// <param name="folder">The car settings files.</param>
        public ReplacementServer(Dictionary<string, string> countries, string folder, int port = 0)
        {
            this.countries = countries;
            this.folder = folder;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = reader.ReadLine() ?? string.Empty;
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                var parts = requestLine.Split(' ');
                var url = parts.Length > 1 && Uri.TryCreate(parts[1], UriKind.Absolute, out var uri) ? uri : null;
                var caller = ((IPEndPoint)client.Client.RemoteEndPoint).Address.MapToIPv4().ToString();
                var (status, body) = Answer(url, caller);
                var bytes = Encoding.UTF8.GetBytes(body);
                var head = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0}\r\nContent-Type: text/plain\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", status, bytes.Length));
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        (string, string) Answer(Uri url, string caller)
        {
            if (url != null && url.Host == "tracking.example" && url.AbsolutePath == "/geo/me")
            {
                var match = countries.Where(x => caller.StartsWith(x.Key)).OrderByDescending(x => x.Key.Length).Select(x => x.Value).FirstOrDefault();
                return ("200 OK", match == null ? "{\"ip\": \"" + caller + "\"}" : "{\"country\": \"" + match + "\"}");
            }
            const string settingsPath = "/AdManager/CarSettings/";
            if (url != null && url.Host == "settings.example" && url.AbsolutePath.StartsWith(settingsPath))
            {
                var file = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(url.AbsolutePath.Substring(settingsPath.Length))));
                if (File.Exists(file))
                    return ("200 OK", File.ReadAllText(file));
            }
            return ("404 Not Found", "not found");
        }

        public void Dispose()
        {
            listener.Stop();
        }

        /// <summary>
        /// dotnet run --project stubs/Server -- PORT FOLDER PREFIX=COUNTRY...
        /// </summary>
        public static void Main(string[] args)
        {
            var countries = args.Skip(2).Select(x => x.Split('=')).ToDictionary(x => x[0], x => x[1]);
            using (var server = new ReplacementServer(countries, args[1], int.Parse(args[0])))
            {
                Console.WriteLine("listening on 127.0.0.1:" + server.Port);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
