using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SybeLio.view
{
    /// <summary>
    /// TradMoreListControl.xaml 的交互逻辑：成交明细，DataContext 为 UkeylineTable 的成交列表
    /// </summary>
    public partial class TradMoreListControl : UserControl
    {
        private DispatcherTimer refreshtimer = new DispatcherTimer();

        public TradMoreListControl()
        {
            InitializeComponent();
            //UkeylineTable 每 5 秒原地清空重填该 List，List 不发变更通知，故每秒重读一次
            refreshtimer.Interval = TimeSpan.FromSeconds(1);
            refreshtimer.Tick += (sender, e) => tradlist.Items.Refresh();
            refreshtimer.Start();
        }
    }
}
