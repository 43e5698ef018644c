// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written to the members this program uses.
// Maps the toolkit's XAML namespace onto this assembly's CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
