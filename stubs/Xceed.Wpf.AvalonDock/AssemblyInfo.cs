// Stand-in for Xceed's AvalonDock, written to the members this program uses.
// Maps AvalonDock's XAML namespace onto the two CLR namespaces the program's XAML uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
