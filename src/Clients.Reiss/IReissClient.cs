/*
 * Contract for checking and requesting a terminal's registration on the server.
 */
namespace Clients.Reiss.Interfaces
{
    public interface IReissClient
    {
        bool IsRegistration();
        bool Registration();
    }
}
