/*
 * The top bar edits project information through a ProjectBarNode, which serves as the DataContext
 * of topInfoGrid. updateBar copies data in one of two directions. With false, it loads
 * App.AppFile's project and experiment parameters into the node. With true, it pushes pending
 * text, validates, and writes the node back into the file. When the hole depth changes, the file
 * is adjusted and HoleDepthChanged is raised. The node is created in the Loaded handler, so the
 * control must have loaded before updateBar is called.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRANEVIO
{
    /// <summary>
    /// topinfobar.xaml 的交互逻辑
    /// </summary>
    public partial class TopInfoBar : UserControlBase
    {
        public TopInfoBar()
        {
            InitializeComponent();
        }
		
		private ProjectBarNode _proNode;
        /// <summary>
        /// Returns false only when validation fails. It returns true otherwise, including when no
        /// file or project parameters are open and nothing is copied.
        /// </summary>
        public bool updateBar(bool bSaveOrValidate = false)
        {
            if(bSaveOrValidate)
            {
                // 保存可由回车、菜单或工具栏触发，此时正在编辑的TextBox尚未失去焦点，先把输入写回_proNode
                foreach (TextBox txt in topInfoGrid.Children.OfType<TextBox>())
                    txt.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                // Validation runs after every TextBox has pushed its text, so it checks what the
                // user actually typed.
                if(!myVisualTreeHelper.IsValid(this))
                {
                    return false;
                }
                if(App.AppFile != null && App.AppFile.ProPara != null)
                {
                    // The stored depth is captured before it is overwritten, so the change can be
                    // detected and passed to AdjustHoleDeep.
                    int oldHoleDepth = App.AppFile.ExpParameter.Holedeep;
                    App.AppFile.ProPara.ProName = _proNode.ProjectName;
                    App.AppFile.ProPara.ConstructUnit = _proNode.ConstructUnit;
                    App.AppFile.ProPara.DetectUnit = _proNode.DetectUnit;
                    App.AppFile.ProPara.Holenum = _proNode.TestBoltNo;
                    App.AppFile.ProPara.DetectPerson = _proNode.Tester;
                    // Scales the node's depth by 1000 and rounds to the nearest integer for
                    // non-negative values. For example, 2.3456 gives 2345.6 + 0.5 = 2346.1, which
                    // truncates to 2346.
                    App.AppFile.ExpParameter.Holedeep = (int)(_proNode.DesHoleDepth*1000 + 0.5f);
                    App.AppFile.ExpParameter.HoleDiameter = _proNode.DesHoleDiameter;
                    // AdjustHoleDeep and the event run only when the rounded depth actually
                    // differs from the old one.
                    if(oldHoleDepth != App.AppFile.ExpParameter.Holedeep)
                    {
                        //调整孔深
                        App.AppFile.AdjustHoleDeep(oldHoleDepth,App.AppFile.ExpParameter.Holedeep);
                        if(_holeDepthChangedEventChanged != null)
                        {
                            // Subscribers receive this control, the old stored depth and the new
                            // stored depth.
                            _holeDepthChangedEventChanged(this , oldHoleDepth ,App.AppFile.ExpParameter.Holedeep);
                        }
                    }

                }

            }
            else
            {
                if(App.AppFile != null && App.AppFile.ProPara != null)
                {
                    _proNode.ProjectName = App.AppFile.ProPara.ProName;
                    _proNode.ConstructUnit = App.AppFile.ProPara.ConstructUnit;
                    _proNode.DetectUnit = App.AppFile.ProPara.DetectUnit;
                    _proNode.TestBoltNo = App.AppFile.ProPara.Holenum;
                    _proNode.Tester = App.AppFile.ProPara.DetectPerson;
                    // This is the inverse of the scaling in the save path. For example, 2346
                    // becomes 2.346 in the node.
                    _proNode.DesHoleDepth = App.AppFile.ExpParameter.Holedeep*0.001f;
                    _proNode.DesHoleDiameter = App.AppFile.ExpParameter.HoleDiameter;
                }
            }
            return true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded 可能多次触发(如停靠面板重排)，已建立的节点保留其内容
            if (_proNode != null) return;
            _proNode = new ProjectBarNode();
            topInfoGrid.DataContext = _proNode;
        }
        /// <summary>
        /// The field belongs to this instance and holds the subscribers' own delegates, so a handler
        /// can be removed the way it was added.
        /// </summary>
        private ValueChangedHandler _holeDepthChangedEventChanged;
        /// <summary>
        /// Custom accessors store the handlers in the private field, which updateBar invokes when
        /// the hole depth changes.
        /// </summary>
        public event ValueChangedHandler HoleDepthChanged
        {
            add { _holeDepthChangedEventChanged += value; }
            remove { _holeDepthChangedEventChanged -= value; }
        }

        private void OnTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The save is queued with BeginInvoke, so it runs after this KeyDown handler returns.
            // DoQuickSaveFile on the main window then performs the save.
            if (e.Key == Key.Return)
            {
                //回车键快速保存文件
                this.Dispatcher.BeginInvoke(new Action(() => {
                    (Application.Current.MainWindow as MainWindow).DoQuickSaveFile();}), null);
                     
            }
        }
    }
}
