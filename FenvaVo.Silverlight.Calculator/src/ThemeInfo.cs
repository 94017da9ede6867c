using System.Windows;

// Silverlight finds a control's default style in themes/generic.xaml by itself; WPF looks there only with this attribute.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
