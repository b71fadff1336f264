/*
 * Plug-in hooks: Configuration fills the builder, Run starts the plug-in with the container, and
 * GetTags supplies AddLogger's log properties.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;

namespace Plugin.Sdk.Interfaces
{
    public interface IFrontPlugin
    {
        void Configuration(ContainerBuilder builder);
        void Run(IContainer container, CompositeDisposable subscription);
        void Stop(IContainer container);
        Dictionary<string, string> GetTags(IComponentContext context);
    }
}
