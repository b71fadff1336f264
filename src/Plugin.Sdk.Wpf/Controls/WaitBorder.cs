/*
 * A border with the WaitBrush background and a centred white please-wait message in Russian.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Plugin.Sdk.Wpf.Controls
{
    public class WaitBorder : Border
    {
        public WaitBorder()
        {
            SetResourceReference(BackgroundProperty, "WaitBrush");
            Child = new TextBlock { Text = "Подождите...", Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        }
    }
}
