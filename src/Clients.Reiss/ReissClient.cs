/*
 * Calls the server's registration endpoint with the configured office id and name. A GET checks
 * the registration and a POST requests it, and a 2xx reply counts as success. Each call blocks,
 * using its own HttpClient. ReissClientModule registers the client as IReissClient.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Autofac;
using Clients.Reiss.Interfaces;
using Clients.Reiss.Models;

namespace Clients.Reiss
{
    public class ReissClient : IReissClient
    {
        private readonly ReissConfiguration _configuration;

        public ReissClient(ReissConfiguration configuration) => _configuration = configuration;

        public bool IsRegistration() => Send(HttpMethod.Get);

        public bool Registration() => Send(HttpMethod.Post);

        private bool Send(HttpMethod method)
        {
            // Example: Server "srv/", OfficeId "o 1" and Name "n" give
            // "srv/registration?officeId=o%201&name=n". A null OfficeId or Name makes
            // EscapeDataString throw.
            var uri = $"{_configuration.Server.TrimEnd('/')}/registration?officeId={Uri.EscapeDataString(_configuration.OfficeId)}&name={Uri.EscapeDataString(_configuration.Name)}";
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(method, uri))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _configuration.Token);
                // A connection failure surfaces as an exception; only a received reply maps to
                // true or false.
                using (var response = client.SendAsync(request).GetAwaiter().GetResult())
                    return response.IsSuccessStatusCode;
            }
        }
    }

    public class ReissClientModule : Module
    {
        protected override void Load(ContainerBuilder builder) => builder.RegisterType<ReissClient>().As<IReissClient>();
    }
}
