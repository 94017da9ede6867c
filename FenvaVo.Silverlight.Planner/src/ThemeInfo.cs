// Silverlight finds a control's default style in themes/generic.xaml by itself; WPF looks there only
// when the assembly says so.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
