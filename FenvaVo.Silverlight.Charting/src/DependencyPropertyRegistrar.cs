/*
 * Gives change notification for an existing property by binding it, by name, to a newly registered
 * attached property whose metadata carries the callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FenvaVo.Silverlight.Charting
{
    internal class DependencyPropertyRegistrar
    {
        internal static void RegisterNotification(string propName, DependencyObject element, Type ownerType, PropertyChangedCallback callback)
        {
            Binding b = new Binding(propName);
            b.Source = element;
            // Each call registers a fresh attached property named Notify plus propName.
            DependencyProperty dp = DependencyProperty.RegisterAttached("Notify" + propName, typeof(object), ownerType, new PropertyMetadata(callback));
            BindingOperations.SetBinding(element, dp, b);
        }
    }
}
