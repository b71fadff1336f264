// Stand-in for the Reiss server: keeps the registered terminals in memory and checks the bearer token.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ReissServer
{
    public class Server
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _terminals = new HashSet<string>();
        private readonly string _token;

        public Server(string token, string prefix)
        {
            _token = token;
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop() => _listener.Close();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                var request = context.Request;
                var response = context.Response;
                var terminal = request.QueryString["officeId"] + "/" + request.QueryString["name"];
                if (request.Headers["Authorization"] != "Bearer " + _token)
                    response.StatusCode = 401;
                else if (!request.Url.AbsolutePath.EndsWith("/registration"))
                    response.StatusCode = 404;
                else if (request.HttpMethod == "POST")
                    _terminals.Add(terminal);
                else if (!_terminals.Contains(terminal))
                    response.StatusCode = 404;
                response.Close();
            }
        }

        public static void Main(string[] args)
        {
            var server = new Server(args[0], args.Length > 1 ? args[1] : "http://localhost:8008/");
            server.Start();
            Console.WriteLine("Reiss server listening; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
