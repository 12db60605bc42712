using System.Windows.Controls;

namespace SybeLio.view
{
    /// <summary>
    /// TradMoreListControl.xaml 的交互逻辑：成交明细，DataContext 为 UkeylineTable 的成交列表
    /// </summary>
    public partial class TradMoreListControl : UserControl
    {
        public TradMoreListControl()
        {
            InitializeComponent();
        }
    }
}
