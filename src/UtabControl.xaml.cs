/*
 * Binds each home tab to one of App's shared lists; edits made in place show up, but a list object
 * replaced in App would not reach the tab.
 */
using System.Windows;
using System.Windows.Controls;

namespace SybeLio
{
    /// <summary>
    /// UtabControl.xaml 的交互逻辑：首页，每个商品类别一个标签
    /// </summary>
    public partial class UtabControl : UserControl
    {
        public UtabControl()
        {
            InitializeComponent();
            //主窗口每 3 秒原地刷新这两个列表
            tab1.DataContext = (Application.Current as App).product_list1;
            tab2.DataContext = (Application.Current as App).product_list2;
        }
    }
}
