/*
 * Shows a print preview by loading a FlowDocument template, letting a renderer fill it, paginating
 * it with headers and footers, and writing the pages into an in-memory XPS package displayed by
 * the document viewer. The package is registered in PackageStore under a unique URI while the
 * window is open and removed when it closes.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace DRANEVIO
{
    /// <summary>
    /// 打印预览: 报表模板经 PaginatorHeaderFooter 分页(页眉、页脚、页码)后写成内存中的 XPS 显示
    /// </summary>
    public partial class PrintPreviewWindow : Window
    {
        private readonly string _templatePath;
        private readonly object _data;
        private readonly ReportDocument1Renderer _renderer;
        private XpsDocument _xpsDoc;
        private Uri _packageUri;

        public PrintPreviewWindow(string templatePath, object data, ReportDocument1Renderer renderer)
        {
            InitializeComponent();
            _templatePath = templatePath;
            _data = data;
            _renderer = renderer;
        }

        /// <summary>
        /// 读入模板(程序集内的相对路径), 按打印设置的页边距排版, 再由 renderer 填写内容
        /// </summary>
        public static FlowDocument LoadDocumentAndRender(string templatePath, object data, ReportDocument1Renderer renderer)
        {
            // Backslashes become slashes so the path forms a valid relative resource URI; the
            // template must be built into the application as a loadable component.
            FlowDocument doc = (FlowDocument)Application.LoadComponent(new Uri(templatePath.Replace('\\', '/'), UriKind.Relative));
            PrintPageInfo info = App.PrintPageInfo;
            // Margins are kept in millimetres and converted to device-independent pixels for
            // PagePadding.
            doc.PagePadding = new Thickness(PrintPageInfo.MillimetersToPixels(info.LeftMargin), PrintPageInfo.MillimetersToPixels(info.TopMargin),
                PrintPageInfo.MillimetersToPixels(info.RightMargin), PrintPageInfo.MillimetersToPixels(info.BottomMargin));
            doc.DataContext = data;
            if (null != renderer)
            {
                renderer.Render(doc, data);
            }
            return doc;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FlowDocument doc = LoadDocumentAndRender(_templatePath, _data, _renderer);
            // 等界面空闲(模板布局完成)后再分页
            Dispatcher.BeginInvoke(new Action(() => LoadXps(doc)), DispatcherPriority.ApplicationIdle);
        }

        private void LoadXps(FlowDocument doc)
        {
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // A fresh GUID per preview keeps two open previews from registering the same URI,
            // which PackageStore.AddPackage rejects.
            _packageUri = new Uri("pack://preview" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(_packageUri, package);
            // The XPS document is tied to the package URI so its parts resolve through the
            // registered package.
            _xpsDoc = new XpsDocument(package, CompressionOption.NotCompressed, _packageUri.AbsoluteUri);
            DocumentPaginator paginator = new PaginatorHeaderFooter(((IDocumentPaginatorSource)doc).DocumentPaginator);
            XpsDocument.CreateXpsDocumentWriter(_xpsDoc).Write(paginator);
            docViewer.Document = _xpsDoc.GetFixedDocumentSequence();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // _xpsDoc is still null if the window closes before the idle callback ran, in which
            // case nothing was registered.
            if (null != _xpsDoc)
            {
                _xpsDoc.Close();
                PackageStore.RemovePackage(_packageUri);
            }
        }
    }
}
