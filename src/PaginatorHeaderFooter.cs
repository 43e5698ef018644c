/*
 * Wraps another DocumentPaginator and adds an optional header, page number and footer to each page
 * it returns, drawn from the settings in App.PrintPageInfo. Page count, size and source pass
 * straight through to the wrapped paginator, and the count is computed up front so the first page
 * can show the total. GetPage draws each part into its own DrawingVisual around the original
 * page's ContentBox. It then stacks the original content and those visuals in one ContainerVisual
 * that keeps the original size, bleed box and content box.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DRANEVIO
{
    /// <summary>
    /// 设置分页排版，支持页头页脚显示
    /// </summary>
    public class PaginatorHeaderFooter : DocumentPaginator
    {
        /// <summary>
        /// 用户设置的Page Paginator
        /// </summary>
        private readonly DocumentPaginator m_paginator;

        /// <summary>
        /// 分页重构页面
        /// </summary>
        /// <param name="paginator"></param>
        public PaginatorHeaderFooter(DocumentPaginator paginator)
        {
            m_paginator = paginator;
            // 先完成分页, 页码"第x页，共y页"从第一页起就用到总页数
            m_paginator.ComputePageCount();
        }

        /// <summary>
        /// 多页模式计算分页数
        /// </summary>
        public override void ComputePageCount()
        {
            m_paginator.ComputePageCount();
        }

        /// <summary>
        /// 获取单页对象
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public override DocumentPage GetPage(int pageNumber)
        {
            // The wrapped page supplies the content box that every header, number and footer
            // position is measured from.
            DocumentPage page = m_paginator.GetPage(pageNumber);

            ContainerVisual newpage = new ContainerVisual();

            //设置页头页脚
            double nHeadLength = 0.0;
            // Stays 0 unless page numbers are printed; the footer block reads it to move its rule
            // and text down past the number.
            double nFooLength = 0.0;
            DrawingVisual pageHeadV = null;
            DrawingVisual pageFootV = null;
            DrawingVisual pageNumV = null;

            //1.页头部分
            if (App.PrintPageInfo.IsCheckHead && App.PrintPageInfo.HeadContent != null)
            {
                pageHeadV = new DrawingVisual();
                using (DrawingContext ctx = pageHeadV.RenderOpen())
                {
                    // Position index 2 means right-aligned: GetTextPosX returns the right edge,
                    // and right-to-left flow makes the text extend leftward from it.
                    FlowDirection fDirection = App.PrintPageInfo.HeadPosIndex == 2 ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    double lineheight = App.PrintPageInfo.HeadHeight;
                    FormattedText formattedText = new FormattedText(
                        App.PrintPageInfo.HeadContent,
                        System.Globalization.CultureInfo.CurrentCulture,
                        fDirection,
                        new Typeface(GetFontFamilyName(App.PrintPageInfo.HeadFontIndex)),
                        lineheight,
                        Brushes.Black);
                    double Xpos = GetTextPosX(App.PrintPageInfo.HeadPosIndex, page);
                    if (App.PrintPageInfo.HeadPosIndex == 1)
                    {
                        // Index 1 centres the text by moving its start back by half its measured
                        // width.
                        Xpos -= formattedText.Width / 2;
                    }

                    // The header text is placed two line heights above the content box, and a
                    // 0.5-wide rule runs along the box's top edge; HeadHeight 12 puts the text
                    // origin 24 units above ContentBox.Top.
                    nHeadLength = lineheight * 2;
                    ctx.DrawText(formattedText, new Point(Xpos, page.ContentBox.Top - nHeadLength));
                    ctx.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, page.ContentBox.Top), new Point(page.ContentBox.Right, page.ContentBox.Top));
                }
            }

            //2.页码部分
            if (App.PrintPageInfo.IsPrintNumber)
            {
                pageNumV = new DrawingVisual();
                using (DrawingContext ctx = pageNumV.RenderOpen())
                {
                    FlowDirection fDirection = App.PrintPageInfo.NumberPosIndex == 2 ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    double lineheight = App.PrintPageInfo.PageNumHeight;
                    FormattedText formattedText = new FormattedText(
                        App.PrintPageInfo.GetPageNumberText(pageNumber + 1, PageCount),
                        System.Globalization.CultureInfo.CurrentCulture,
                        fDirection,
                        new Typeface("SimSun"),
                        lineheight,
                        Brushes.Black);
                    double Xpos = GetTextPosX(App.PrintPageInfo.NumberPosIndex, page);
                    if (App.PrintPageInfo.NumberPosIndex == 1)
                    {
                        Xpos -= formattedText.Width / 2;
                    }

                    nFooLength = lineheight * 2;
                    // The number is drawn starting at the bottom edge of the content box.
                    ctx.DrawText(formattedText, new Point(Xpos, page.ContentBox.Bottom));

                }
            }

            //3.页脚部分
            if (App.PrintPageInfo.IsCheckFoot && App.PrintPageInfo.FootContent != null)
            {
                pageFootV = new DrawingVisual();
                using (DrawingContext ctx = pageFootV.RenderOpen())
                {
                    FlowDirection fDirection = App.PrintPageInfo.FootPosIndex == 2 ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    double lineheight = App.PrintPageInfo.FootHeight;

                    // The footer rule and text sit at ContentBox.Bottom plus nFooLength. With page
                    // numbers on, they are pushed two number line heights below the number;
                    // without them, they start at the content bottom.
                    ctx.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, page.ContentBox.Bottom + nFooLength), new Point(page.ContentBox.Right, page.ContentBox.Bottom + nFooLength));
                    FormattedText formattedText = new FormattedText(
                        App.PrintPageInfo.FootContent,
                        System.Globalization.CultureInfo.CurrentCulture,
                        fDirection,
                        new Typeface(GetFontFamilyName(App.PrintPageInfo.FootFontIndex)),
                        lineheight,
                        Brushes.Black);
                    double Xpos = GetTextPosX(App.PrintPageInfo.FootPosIndex, page);
                    if (App.PrintPageInfo.FootPosIndex == 1)
                    {
                        Xpos -= formattedText.Width / 2;
                    }
                    ctx.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, page.ContentBox.Bottom + nFooLength), new Point(page.ContentBox.Right, page.ContentBox.Bottom + nFooLength));
                    ctx.DrawText(formattedText, new Point(Xpos, page.ContentBox.Bottom + nFooLength));

                }
            }

            ContainerVisual pagecontentV = new ContainerVisual();
            // The original page visual goes in first, so the decorations added after it render on
            // top.
            pagecontentV.Children.Add(page.Visual);
            newpage.Children.Add(pagecontentV);
            // A visual is added only when its option is set. A header or footer that is checked but
            // has null content leaves its visual null.
            if (App.PrintPageInfo.IsCheckHead)
            {
                newpage.Children.Add(pageHeadV);
            }
            if (App.PrintPageInfo.IsCheckFoot)
            {
                newpage.Children.Add(pageFootV);
            }
            if (App.PrintPageInfo.IsPrintNumber)
            {
                newpage.Children.Add(pageNumV);
            }
            // The new page reuses the wrapped page's size, bleed box and content box, so the page
            // layout is unchanged and the decorations occupy the margins around the content box.
            return new DocumentPage(newpage, page.Size, page.BleedBox, page.ContentBox);
        }

        /// <summary>
        /// 返回页数是否有效
        /// </summary>
        public override bool IsPageCountValid
        {
            get
            {
                return m_paginator.IsPageCountValid;
            }
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        public override int PageCount
        {
            get
            {
                return m_paginator.PageCount;
            }
        }

        /// <summary>
        /// 设置页面大小
        /// </summary>
        public override Size PageSize
        {
            get
            {
                return m_paginator.PageSize;
            }
            set
            {
                m_paginator.PageSize = value;
            }
        }
        /// <summary>
        /// 页面文档来源(一般是wpf页面)
        /// </summary>
        public override IDocumentPaginatorSource Source
        {
            get
            {
                return m_paginator.Source;
            }
        }

        /// <summary>
        /// 通过索引返回字体类型
        /// </summary>
        /// <param name="nIndex">0-宋体/1-Arial/2-Times New Roman</param>
        /// <returns>返回字体系列名称</returns>
        private string GetFontFamilyName(int nIndex)
        {
            // Indices 0 to 2 read font names from the language resources; any other index falls
            // back to SimSun.
            switch (nIndex)
            {
                case 0: return CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.FontFamily.One");
                case 1: return CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.FontFamily.Two");
                case 2: return CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.FontFamily.Three");
                default: return "SimSun";
            }
        }

        /// <summary>
        /// 获取要显示的文本X坐标
        /// </summary>
        /// <param name="nPosIndex">0-左边/1-居中/2-右边</param>
        /// <param name="page">页面信息</param>
        /// <returns>返回文本坐标</returns>
        private double GetTextPosX(int nPosIndex, DocumentPage page)
        {
            // Any index other than 0 and 2 returns the horizontal midpoint; only index 1 gets the
            // half-width shift in GetPage.
            if (nPosIndex == 0)
            {
                return page.ContentBox.Left;
            }
            else if (nPosIndex == 2)
            {
                return page.ContentBox.Right;
            }
            else
            {
                return page.ContentBox.Left + (page.ContentBox.Right - page.ContentBox.Left) / 2;
            }
        }

        /// <summary>
        /// 获取页码值
        /// </summary>
        /// <param name="pagenumber"></param>
        /// <returns></returns>
        private string GetPageNumberText(int pagenumber)
        {
            int nCurNumber = App.PrintPageInfo.StartPageNum + pagenumber;
            if (App.PrintPageInfo.PageNumType == 0)
            {
                return nCurNumber.ToString();
            }
            else { return ShareElement.DecToRoman(pagenumber); }
        }
    }
}
