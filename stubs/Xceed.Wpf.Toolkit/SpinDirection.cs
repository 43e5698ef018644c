// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written to the members this program uses.
namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Which of a ButtonSpinner's two buttons was pressed.
    /// </summary>
    public enum SpinDirection
    {
        Increase,
        Decrease
    }
}
