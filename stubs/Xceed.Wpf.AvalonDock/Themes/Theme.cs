// Stand-in for Xceed's AvalonDock, written to the members this program uses.
namespace Xceed.Wpf.AvalonDock.Themes
{
    /// <summary>
    /// A look for the docking manager. The program only imports this namespace and never picks a
    /// theme; the stand-in's DockingManager draws its panes in one plain look built from the
    /// system colours, so this type carries nothing.
    /// </summary>
    public abstract class Theme
    {
    }
}
