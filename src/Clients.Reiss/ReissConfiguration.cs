/*
 * Server URL, bearer token, terminal name and office id that ReissClient sends.
 */
namespace Clients.Reiss.Models
{
    public class ReissConfiguration
    {
        public string Server { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public string OfficeId { get; set; }
    }
}
