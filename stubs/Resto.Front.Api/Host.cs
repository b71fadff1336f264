// Stand-in for the iiko Front host: loads a plug-in, presses the plugins-menu buttons named, stops it.
// The real host checks the plug-in's licence before it constructs it; runs here begin behind that check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public class Host : ILog, IOperationService, IPluginIntegrationService, ITerminal, IRestaurant, IViewManager
    {
        private readonly string _configs;

        public Host(string configs, Guid departmentId)
        {
            _configs = Directory.CreateDirectory(configs).FullName;
            DepartmentId = departmentId;
            PluginContext.Log = this;
            PluginContext.Operations = this;
            PluginContext.Integration = this;
        }

        public List<string> Lines { get; } = new List<string>();
        public Dictionary<string, Action<(IViewManager vm, IReceiptPrinter printer)>> Buttons { get; } = new();
        public string Name => Environment.MachineName;
        public Guid DepartmentId { get; }

        public void Info(string message) => Write("INFO  " + message);
        public void Warn(string message) => Write("WARN  " + message);
        public void Error(string message, Exception exception) => Write($"ERROR {message} {exception}");

        private void Write(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        public ITerminal GetHostTerminal() => this;
        public IRestaurant GetHostRestaurant() => this;
        public string GetConfigsDirectoryPath() => _configs;

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback)
        {
            Buttons.Add(caption, callback);
            return Disposable.Create(() => Buttons.Remove(caption));
        }

        /// <summary>
        /// Reads a console line instead of showing an on-screen keyboard, and ignores isMultiline
        /// and maxTextLength.
        /// </summary>
        public string ShowKeyboard(string title, string initialText, bool isMultiline, int maxTextLength)
        {
            Console.WriteLine($"{title} [{initialText}]:");
            return Console.ReadLine();
        }

        public static void Main(string[] args)
        {
            string Option(string name) => args.FirstOrDefault(a => a.StartsWith($"--{name}="))?.Substring(name.Length + 3);
            var names = args.Where(a => !a.StartsWith("--")).ToArray();
            var host = new Host(Option("configs") ?? "configs", Guid.Parse(Option("department") ?? Guid.Empty.ToString()));
            Type[] types;
            try
            {
                types = Assembly.LoadFrom(names[0]).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }

            using (var plugin = (IFrontPlugin)Activator.CreateInstance(types.First(t => t != null && typeof(IFrontPlugin).IsAssignableFrom(t))))
            {
                host.Info("Plugins menu: " + string.Join(", ", host.Buttons.Keys));
                foreach (var caption in names.Skip(1))
                {
                    try
                    {
                        host.Buttons[caption]((host, null));
                    }
                    catch (Exception e)
                    {
                        host.Error($"Button {caption} failed:", e);
                    }
                }
            }
        }
    }
}
