/*
 * Supplies fixed plugin-wide values through IGeneralConstantsService: license module id, release
 * version, logging endpoints and project name. The license attribute on EntryPoint also reads
 * PluginLicense.
 */
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    public class GeneralConstantsService : IGeneralConstantsService
    {
        public const int PluginLicense = 61040018;
        public const string Version = "0.1.24";
        public int PluginLicenseModuleId => PluginLicense;
        
        public string IikoUserPin => "USER_PIN_PLACEHOLDER";
        public string ReleaseVersion => Version;
        public string SentryDsn => "https://SENTRY_KEY_PLACEHOLDER@sentry.vendor.example/87";
        public string ElkUrl => "https://logs.vendor.example";
        public string ProjectName => "iiko-reiss";
        public string ReleaseType => "market";
    }
}
