// Stand-in for Xceed's AvalonDock, written to the members this program uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    /// <summary>
    /// Saves and restores a DockingManager's layout as XML: the tree of panels and panes with their
    /// sizes, and in each pane its contents by ContentId, hidden ones marked Hidden="True".
    /// Restoring walks the saved tree alongside the manager's present one (matching panels and
    /// panes by position and kind), applies the sizes, and moves each content named by ContentId
    /// to where the file has it, shown or hidden. Contents the file does not name stay as they are.
    /// Titles are not saved: the program sets them from its language.
    /// </summary>
    public class XmlLayoutSerializer
    {
        private const string RootName = "LayoutRoot";
        private const string PanelName = "LayoutPanel";
        private const string AnchorablePaneName = "LayoutAnchorablePane";
        private const string DocumentPaneName = "LayoutDocumentPane";
        private const string AnchorableName = "LayoutAnchorable";
        private const string DocumentName = "LayoutDocument";
        private const string HiddenName = "Hidden";

        private readonly DockingManager _manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            _manager = manager;
        }

        public void Serialize(TextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            XElement rootX = new XElement(RootName);
            LayoutRoot root = _manager.Layout;
            if (root != null)
            {
                _manager.UpdateTreeSizes();
                HashSet<LayoutAnchorable> written = new HashSet<LayoutAnchorable>();
                if (root.RootPanel != null)
                {
                    rootX.Add(Write(root.RootPanel, root, written));
                }
                // Hidden anchorables whose pane is no longer in the tree.
                XElement hiddenX = new XElement(HiddenName);
                foreach (LayoutAnchorable a in root.Hidden)
                {
                    if (!written.Contains(a))
                    {
                        hiddenX.Add(WriteContent(a, true));
                    }
                }
                if (hiddenX.HasElements)
                {
                    rootX.Add(hiddenX);
                }
            }
            new XDocument(rootX).Save(writer);
        }

        public void Deserialize(TextReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            XDocument doc = XDocument.Load(reader);
            // In this stub a document whose root element is not LayoutRoot raises
            // InvalidDataException. The real serializer reads through XmlSerializer, which raises
            // InvalidOperationException on an unexpected root.
            if (doc.Root == null || doc.Root.Name.LocalName != RootName)
            {
                throw new InvalidDataException("The text is not a saved docking layout.");
            }
            LayoutRoot root = _manager.Layout;
            if (root == null)
            {
                return;
            }

            Dictionary<string, LayoutContent> byId = new Dictionary<string, LayoutContent>();
            if (root.RootPanel != null)
            {
                CollectContents(root.RootPanel, byId);
            }
            foreach (LayoutAnchorable a in root.Hidden)
            {
                AddById(a, byId);
            }

            // This stub keeps the manager's present tree, changing only sizes, orientations,
            // selection and where contents sit, and it leaves untouched any part whose saved shape
            // differs. The real serializer instead builds a new LayoutRoot from the file and
            // assigns it to the manager's Layout, so the saved structure replaces the present one.
            _manager.BeginUpdate();
            try
            {
                HashSet<LayoutContent> claimed = new HashSet<LayoutContent>();
                XElement panelX = doc.Root.Element(PanelName);
                if (panelX != null && root.RootPanel != null)
                {
                    Apply(panelX, root.RootPanel, root, byId, claimed);
                }
                XElement hiddenX = doc.Root.Element(HiddenName);
                if (hiddenX != null)
                {
                    foreach (XElement cx in hiddenX.Elements(AnchorableName))
                    {
                        LayoutAnchorable a = Find(cx, byId, claimed) as LayoutAnchorable;
                        if (a != null && !a.IsHidden)
                        {
                            a.HideCore();
                        }
                    }
                }
            }
            finally
            {
                _manager.EndUpdate();
            }
        }

        #region Writing

        private static XElement Write(LayoutPositionableElement element, LayoutRoot root, HashSet<LayoutAnchorable> written)
        {
            LayoutPanel panel = element as LayoutPanel;
            if (panel != null)
            {
                XElement panelX = new XElement(PanelName,
                    new XAttribute("Orientation", panel.Orientation.ToString()));
                WriteSizes(panelX, panel);
                foreach (LayoutPositionableElement child in panel.Children)
                {
                    panelX.Add(Write(child, root, written));
                }
                return panelX;
            }

            LayoutPane pane = (LayoutPane)element;
            XElement paneX = new XElement(pane is LayoutDocumentPane ? DocumentPaneName : AnchorablePaneName);
            WriteSizes(paneX, pane);
            LayoutContent selected = pane.SelectedContent;
            if (selected != null && !string.IsNullOrEmpty(selected.ContentId))
            {
                paneX.Add(new XAttribute("SelectedContentId", selected.ContentId));
            }

            // The shown contents in order, with the ones hidden from this pane put back at the
            // positions they were hidden from.
            List<KeyValuePair<LayoutContent, bool>> list = new List<KeyValuePair<LayoutContent, bool>>();
            foreach (LayoutContent c in pane.Contents)
            {
                list.Add(new KeyValuePair<LayoutContent, bool>(c, false));
            }
            foreach (LayoutAnchorable a in root.Hidden.Where(h => h.PreviousPane == pane).OrderBy(h => h.PreviousIndex))
            {
                int index = Math.Max(0, Math.Min(a.PreviousIndex, list.Count));
                list.Insert(index, new KeyValuePair<LayoutContent, bool>(a, true));
                written.Add(a);
            }
            foreach (KeyValuePair<LayoutContent, bool> pair in list)
            {
                paneX.Add(WriteContent(pair.Key, pair.Value));
            }
            return paneX;
        }

        private static XElement WriteContent(LayoutContent content, bool hidden)
        {
            // This stub writes only the element kind, ContentId and a hidden mark. The real
            // serializer also writes Title and other content properties, such as IsSelected, as
            // attributes.
            XElement x = new XElement(content is LayoutDocument ? DocumentName : AnchorableName);
            if (content.ContentId != null)
            {
                x.Add(new XAttribute("ContentId", content.ContentId));
            }
            if (hidden)
            {
                x.Add(new XAttribute("Hidden", "True"));
            }
            return x;
        }

        private static void WriteSizes(XElement x, LayoutPositionableElement element)
        {
            x.Add(new XAttribute("DockWidth", FormatLength(element.DockWidth)));
            x.Add(new XAttribute("DockHeight", FormatLength(element.DockHeight)));
        }

        private static string FormatLength(GridLength length)
        {
            if (length.IsAuto)
            {
                return "Auto";
            }
            string value = length.Value.ToString("R", CultureInfo.InvariantCulture);
            return length.IsStar ? value + "*" : value;
        }

        #endregion

        #region Reading

        private static void CollectContents(LayoutPositionableElement element, Dictionary<string, LayoutContent> byId)
        {
            LayoutPanel panel = element as LayoutPanel;
            if (panel != null)
            {
                foreach (LayoutPositionableElement child in panel.Children)
                {
                    CollectContents(child, byId);
                }
                return;
            }
            LayoutPane pane = element as LayoutPane;
            if (pane != null)
            {
                foreach (LayoutContent c in pane.Contents)
                {
                    AddById(c, byId);
                }
            }
        }

        private static void AddById(LayoutContent content, Dictionary<string, LayoutContent> byId)
        {
            if (!string.IsNullOrEmpty(content.ContentId) && !byId.ContainsKey(content.ContentId))
            {
                byId.Add(content.ContentId, content);
            }
        }

        /// <summary>
        /// The content a saved entry names, unless it is unknown or already placed by an earlier entry.
        /// </summary>
        private static LayoutContent Find(XElement cx, Dictionary<string, LayoutContent> byId, HashSet<LayoutContent> claimed)
        {
            string id = (string)cx.Attribute("ContentId");
            LayoutContent content;
            if (string.IsNullOrEmpty(id) || !byId.TryGetValue(id, out content) || claimed.Contains(content))
            {
                return null;
            }
            claimed.Add(content);
            return content;
        }

        private static string NameOf(LayoutPositionableElement element)
        {
            if (element is LayoutPanel)
            {
                return PanelName;
            }
            return element is LayoutDocumentPane ? DocumentPaneName : AnchorablePaneName;
        }

        private static void Apply(XElement x, LayoutPositionableElement element, LayoutRoot root,
            Dictionary<string, LayoutContent> byId, HashSet<LayoutContent> claimed)
        {
            if (x.Name.LocalName != NameOf(element))
            {
                // The saved tree differs here: leave this part as it is.
                return;
            }
            GridLength length;
            if (TryParseLength((string)x.Attribute("DockWidth"), out length))
            {
                element.DockWidth = length;
            }
            if (TryParseLength((string)x.Attribute("DockHeight"), out length))
            {
                element.DockHeight = length;
            }

            LayoutPanel panel = element as LayoutPanel;
            if (panel != null)
            {
                Orientation orientation;
                if (Enum.TryParse((string)x.Attribute("Orientation"), out orientation))
                {
                    panel.Orientation = orientation;
                }
                List<XElement> childXs = x.Elements()
                    .Where(e => e.Name.LocalName == PanelName || e.Name.LocalName == AnchorablePaneName || e.Name.LocalName == DocumentPaneName)
                    .ToList();
                List<LayoutPositionableElement> children = panel.Children.ToList();
                for (int i = 0; i < childXs.Count && i < children.Count; i++)
                {
                    Apply(childXs[i], children[i], root, byId, claimed);
                }
                return;
            }

            ApplyPane(x, (LayoutPane)element, root, byId, claimed);
        }

        private static void ApplyPane(XElement x, LayoutPane pane, LayoutRoot root,
            Dictionary<string, LayoutContent> byId, HashSet<LayoutContent> claimed)
        {
            List<LayoutContent> shown = new List<LayoutContent>();
            List<KeyValuePair<LayoutAnchorable, int>> hidden = new List<KeyValuePair<LayoutAnchorable, int>>();
            foreach (XElement cx in x.Elements())
            {
                if (cx.Name.LocalName != AnchorableName && cx.Name.LocalName != DocumentName)
                {
                    continue;
                }
                string id = (string)cx.Attribute("ContentId");
                LayoutContent candidate;
                if (string.IsNullOrEmpty(id) || !byId.TryGetValue(id, out candidate) || !pane.CanHold(candidate))
                {
                    continue;
                }
                LayoutContent content = Find(cx, byId, claimed);
                if (content == null)
                {
                    continue;
                }
                bool isHidden;
                LayoutAnchorable anchorable = content as LayoutAnchorable;
                if (anchorable != null && bool.TryParse((string)cx.Attribute("Hidden"), out isHidden) && isHidden)
                {
                    hidden.Add(new KeyValuePair<LayoutAnchorable, int>(anchorable, shown.Count));
                }
                else
                {
                    shown.Add(content);
                }
            }

            // Contents of this pane that the file does not name stay, after the named ones.
            List<LayoutContent> target = new List<LayoutContent>(shown);
            foreach (LayoutContent c in pane.Contents)
            {
                if (!claimed.Contains(c))
                {
                    target.Add(c);
                }
            }

            foreach (KeyValuePair<LayoutAnchorable, int> pair in hidden)
            {
                LayoutAnchorable a = pair.Key;
                if (a.IsHidden)
                {
                    root.Hidden.Remove(a);
                }
                else
                {
                    Detach(a, root);
                }
                root.Hidden.Add(a);
                a.Parent = root;
                a.PreviousPane = pane;
                a.PreviousIndex = pair.Value;
            }
            foreach (LayoutContent c in target)
            {
                if (c.Parent != pane)
                {
                    Detach(c, root);
                }
            }
            pane.SetContents(target);

            string selectedId = (string)x.Attribute("SelectedContentId");
            if (!string.IsNullOrEmpty(selectedId))
            {
                LayoutContent selected = target.FirstOrDefault(c => c.ContentId == selectedId);
                if (selected != null)
                {
                    pane.SelectedContent = selected;
                }
            }
        }

        /// <summary>
        /// Takes a content out of wherever it is now (another pane, or the hidden list).
        /// </summary>
        private static void Detach(LayoutContent content, LayoutRoot root)
        {
            LayoutPane pane = content.Parent as LayoutPane;
            if (pane != null)
            {
                pane.RemoveContent(content);
            }
            LayoutAnchorable anchorable = content as LayoutAnchorable;
            if (anchorable != null && root.Hidden.Remove(anchorable))
            {
                anchorable.Parent = null;
            }
        }

        private static bool TryParseLength(string text, out GridLength length)
        {
            length = new GridLength(1, GridUnitType.Star);
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            text = text.Trim();
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
            {
                length = GridLength.Auto;
                return true;
            }
            bool star = text.EndsWith("*", StringComparison.Ordinal);
            string number = star ? text.Substring(0, text.Length - 1) : text;
            double value;
            if (star && number.Length == 0)
            {
                value = 1;
            }
            else if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                || double.IsNaN(value) || double.IsInfinity(value) || value < 0)
            {
                return false;
            }
            length = new GridLength(value, star ? GridUnitType.Star : GridUnitType.Pixel);
            return true;
        }

        #endregion
    }
}
