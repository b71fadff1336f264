/*
 * Global holder for the Autofac container, filled through SetContainer.
 */
using Autofac;

namespace Plugin.Sdk.Wpf
{
    public static class PluginContext
    {
        public static IContainer Container { get; private set; }

        public static void SetContainer(IContainer container) => Container = container;
    }
}
