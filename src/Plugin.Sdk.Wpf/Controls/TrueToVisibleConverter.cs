/*
 * ReactiveUI binding converter from bool to Visibility, with affinity 100 for that pair and 0 for
 * any other.
 */
using System;
using System.Windows;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Converters
{
    public class TrueToVisibleConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) => fromType == typeof(bool) && toType == typeof(Visibility) ? 100 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            // Only a boxed true gives Visible; false or null give Collapsed.
            result = from is true ? Visibility.Visible : Visibility.Collapsed;
            return true;
        }
    }
}
