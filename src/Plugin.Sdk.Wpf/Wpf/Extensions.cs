/*
 * Registers each loadable type ending in View under the IViewFor<> types it closes, which is how
 * DialogService finds views. Each type ending in ViewModel is registered as itself, and one shared
 * DialogService as IDialogService.
 */
using System.Reflection;
using Autofac;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ScreenExtensions
    {
        public static ContainerBuilder RegisterScreens(this ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterTypes(assembly.GetLoadableTypes()).Where(t => t.Name.EndsWith("View")).AsClosedTypesOf(typeof(IViewFor<>));
            // With no lifetime given, every resolve creates a new view model.
            builder.RegisterTypes(assembly.GetLoadableTypes()).Where(t => t.Name.EndsWith("ViewModel")).AsSelf();
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            return builder;
        }
    }
}
