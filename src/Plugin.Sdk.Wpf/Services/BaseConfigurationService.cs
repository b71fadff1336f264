/*
 * Keeps a configuration of type T as XML in the host's configs directory. Get caches Load's result
 * under the saved file's full path, and Save writes that file and replaces the cached value.
 */
using System.IO;
using System.Xml.Serialization;
using LazyCache;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Sdk.Services
{
    public abstract class BaseConfigurationService<T>
    {
        private readonly IPluginIntegrationService _integrationService;
        private readonly IAppCache _appCache;
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));

        protected BaseConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, ILogger logger)
        {
            _integrationService = integrationService;
            _appCache = appCache;
        }

        protected abstract T GetDefaultConfig();
        protected abstract string BaseConfigFileName { get; }
        protected abstract string ConfigFileName { get; }

        private string PathOf(string fileName) => Path.Combine(_integrationService.GetConfigsDirectoryPath(), fileName);

        public T Load()
        {
            // The first existing file wins, so a saved file shadows the base file. A file that
            // exists but does not deserialize as T throws rather than falling back. Defaults are
            // returned without being written to disk.
            foreach (var path in new[] { PathOf(ConfigFileName), PathOf(BaseConfigFileName) })
            {
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                        return (T)_serializer.Deserialize(stream);
                }
            }

            return GetDefaultConfig();
        }

        public T Get() => _appCache.GetOrAdd(PathOf(ConfigFileName), Load);

        public void Save(T configuration)
        {
            using (var stream = File.Create(PathOf(ConfigFileName)))
                _serializer.Serialize(stream, configuration);
            // Later Get calls return this object without rereading the file; the base file is
            // never written.
            _appCache.Add(PathOf(ConfigFileName), configuration);
        }
    }
}
