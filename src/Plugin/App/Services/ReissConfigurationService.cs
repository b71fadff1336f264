/*
 * Ties the SDK configuration service to ReissConfiguration. It names the two XML config files and
 * builds the default configuration from the running host.
 */
using System.Xml.Serialization;
using LazyCache;
using Clients.Reiss.Models;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Services
{
    public class ReissConfigurationService : BaseConfigurationService<ReissConfiguration>
    {
        private readonly IOperationService _operationService;

        public ReissConfigurationService(
            IPluginIntegrationService integrationService,
            IAppCache appCache, 
            ILogger logger, 
            IOperationService operationService) 
            : base(integrationService, appCache, logger)
        {
            _operationService = operationService;
        }

        /// <summary>
        /// Name and OfficeId come from the host terminal and the restaurant department, so the
        /// default depends on where the plugin runs. The empty Token keeps the settings dialog's
        /// save command disabled until a token is entered.
        /// </summary>
        protected override ReissConfiguration GetDefaultConfig() => new ReissConfiguration
        {
            Server = "http://localhost:8008",
            Token = "",
            Name = _operationService.GetHostTerminal().Name,
            OfficeId = _operationService.GetHostRestaurant().DepartmentId.ToString()
        };

        protected override string BaseConfigFileName => "base.reiss_config.xml";
        protected override string ConfigFileName => "reiss_config.xml";
    }
}
