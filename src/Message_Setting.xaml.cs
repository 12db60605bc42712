/*
 * A WPF window for browsing groups of market-data field names. The left combo box chooses which
 * field list is bound to stapanel_left, and the right combo box chooses which list is bound to
 * listBox. Every list is built once as an instance field when the window is created, so the
 * handlers only swap DataContext between existing list instances and never rebuild them. A
 * selection is matched by the exact text of the chosen ComboBoxItem, so item text that matches
 * none of the literals below leaves the current list in place.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SybeLio
{
    /// <summary>
    /// Message_Setting.xaml 的交互逻辑
    /// </summary>
    public partial class Message_Setting : Window
    {
        #region 变量申明
        List<string> comboxname = new List<string> { "基本行情", "扩展行情" };
        /// <summary>
        /// Bound to listBox when the right combo box selects "基本行情". It holds the same names as
        /// pructs1 but as separate objects, so the right list and the left panel never share
        /// instances.
        /// </summary>
        List<PructMessage> pructslistbase = new List<PructMessage> { new PructMessage{ name = "ID"}, new PructMessage{name = "产品名称"} , new PructMessage{name = "开盘"} ,
            new PructMessage{name="最高"},new PructMessage{name = "昨收"}, new PructMessage{name = "涨速"}, new PructMessage{name="最低"},new PructMessage{name = "内盘"},
        new PructMessage{ name = "总手"},new PructMessage{name="委比"},new PructMessage{name = "外盘"}, new PructMessage{name = "委卖价"}, new PructMessage{name="委卖量"},
        new PructMessage{ name = "委买价"},new PructMessage{name="委买量"},new PructMessage{name = "现手"}, new PructMessage{name = "委差"}, new PructMessage{name="量比"},new PructMessage{name = "涨幅"}, 
        new PructMessage{ name = "振幅%"},new PructMessage{name="涨跌"},new PructMessage{name = "均价"}, new PructMessage{name = "箭"}, new PructMessage{name="代码"},new PructMessage{name = "总金额"}, new PructMessage{name = "总手股数"}
        };
        /// <summary>
        /// Bound to listBox when the right combo box selects "扩展行情". Its entries match pructs4 name
        /// for name but are separate objects.
        /// </summary>
        List<PructMessage> pructsspread = new List<PructMessage> { new PructMessage{ name = "买一价"},new PructMessage{name="买二价"},new PructMessage{name = "买三价"}, new PructMessage{name = "买四价"}, new PructMessage{name="买五价"}, new PructMessage{name = "买一量"},new PructMessage{name="买二量"},
        new PructMessage{ name = "买三量"},new PructMessage{name="买四量"},new PructMessage{name = "买五量"}, new PructMessage{name = "卖一价"}, new PructMessage{name="卖二价"}, new PructMessage{name = "卖三价"}, 
        new PructMessage{ name = "卖四价"},new PructMessage{name="卖五价"},new PructMessage{name = "卖一量"}, new PructMessage{name = "卖而量"}, new PructMessage{name="卖三量"},new PructMessage{name = "卖四量"}, new PructMessage{name = "卖五量"}
         , new PructMessage{name="五日均量"},new PructMessage{name = "涨停价"},new PructMessage{name = "跌停价"}, new PructMessage{name = "交换率"}, new PructMessage{name="市盈率"},new PructMessage{name = "市净率"}, new PructMessage{name = "流通市值"}, 
        new PructMessage{ name = "总市值"}
        };
        /// <summary>
        /// The left panel's starting list, set in the constructor, and its list again whenever
        /// "基本行情字段" is selected.
        /// </summary>
        List<PructMessage> pructs1 = new List<PructMessage> { new PructMessage{ name = "ID"}, new PructMessage{name = "产品名称"} , new PructMessage{name = "开盘"} ,
            new PructMessage{name="最高"},new PructMessage{name = "昨收"}, new PructMessage{name = "涨速"}, new PructMessage{name="最低"},new PructMessage{name = "内盘"},
        new PructMessage{ name = "总手"},new PructMessage{name="委比"},new PructMessage{name = "外盘"}, new PructMessage{name = "委卖价"}, new PructMessage{name="委卖量"},
        new PructMessage{ name = "委买价"},new PructMessage{name="委买量"},new PructMessage{name = "现手"}, new PructMessage{name = "委差"}, new PructMessage{name="量比"},new PructMessage{name = "涨幅"}, 
        new PructMessage{ name = "振幅%"},new PructMessage{name="涨跌"},new PructMessage{name = "均价"}, new PructMessage{name = "箭"}, new PructMessage{name="代码"},new PructMessage{name = "总金额"}, new PructMessage{name = "总手股数"}
        };
        /// <summary>
        /// Left-panel list for the "股本数据" selection.
        /// </summary>
        List<PructMessage> pructs2 = new List<PructMessage>
        {new PructMessage{name="H股"},new PructMessage{name="国家股"},new PructMessage{name="发起人法人股"},new PructMessage{name="法人股"},
        new PructMessage{name="职工股"},new PructMessage{name="A2转配股"},new PructMessage{name="流通A股"},new PructMessage{name="总股本"},new PructMessage{name="B股"}
        };

        /// <summary>
        /// Left-panel list for the "品种相关(指数)" selection.
        /// </summary>
        List<PructMessage> pructs3 = new List<PructMessage>
        {new PructMessage{name="上涨家数"},new PructMessage{name="下跌家数"},new PructMessage{name="平盘家数"},new PructMessage{name="样本数量"},
        new PructMessage{name="样本均价"},new PructMessage{name="成交额(亿元)"},new PructMessage{name="平均股本（亿股）"},new PructMessage{name="总市值(万亿)"},
        new PructMessage{name="占比(%)"},new PructMessage{name="静态市盈率"},new PructMessage{name="领涨股"},new PructMessage{name="涨幅"},new PructMessage{name="领跌股"},new PructMessage{name="跌幅"}
        };

        /// <summary>
        /// Left-panel list for the "扩展行情字段" selection.
        /// </summary>
        List<PructMessage> pructs4 = new List<PructMessage>
        { new PructMessage{ name = "买一价"},new PructMessage{name="买二价"},new PructMessage{name = "买三价"}, new PructMessage{name = "买四价"}, new PructMessage{name="买五价"}, new PructMessage{name = "买一量"},new PructMessage{name="买二量"},
        new PructMessage{ name = "买三量"},new PructMessage{name="买四量"},new PructMessage{name = "买五量"}, new PructMessage{name = "卖一价"}, new PructMessage{name="卖二价"}, new PructMessage{name = "卖三价"}, 
        new PructMessage{ name = "卖四价"},new PructMessage{name="卖五价"},new PructMessage{name = "卖一量"}, new PructMessage{name = "卖而量"}, new PructMessage{name="卖三量"},new PructMessage{name = "卖四量"}, new PructMessage{name = "卖五量"}
         , new PructMessage{name="五日均量"},new PructMessage{name = "涨停价"},new PructMessage{name = "跌停价"}, new PructMessage{name = "交换率"}, new PructMessage{name="市盈率"},new PructMessage{name = "市净率"}, new PructMessage{name = "流通市值"}, 
        new PructMessage{ name = "总市值"}
        };
        /// <summary>
        /// Left-panel list for the "品种相关(债券)" selection, with two entries.
        /// </summary>
        List<PructMessage> pructs5 = new List<PructMessage>
        {new PructMessage{name="利息"},new PructMessage{name="全价"}
        };
        /// <summary>
        /// Left-panel list for the "品种相关(期货)" selection.
        /// </summary>
        List<PructMessage> pructs6 = new List<PructMessage>
        {new PructMessage{name="持仓量"},new PructMessage{name="左持仓量"},new PructMessage{name="结算价"},new PructMessage{name="左结算价"},new PructMessage{name="史最高"},new PructMessage{name="史最低"},
        new PructMessage{name="今收盘"},new PructMessage{name="前天收盘"},new PructMessage{name="日增仓"}
        };
        /// <summary>
        /// Left-panel list for the "品种相关(基金)" selection, with a single entry.
        /// </summary>
        List<PructMessage> pructs7 = new List<PructMessage>
        {new PructMessage{name="IOPV"}
        };
        /// <summary>
        /// Left-panel list for the "品种相关(转股)" selection.
        /// </summary>
        List<PructMessage> pructs8 = new List<PructMessage>
        {new PructMessage{name="转让状态"},new PructMessage{name="做市商数量"}
        };
        /// <summary>
        /// Left-panel list for the "财务数据" selection, the largest of the left-panel groups.
        /// </summary>
        List<PructMessage> pructs9 = new List<PructMessage>
        {new PructMessage{name="报告期"},new PructMessage{name="每股收益"},new PructMessage{name="每股净资产"},new PructMessage{name="净资收益率"},
        new PructMessage{name="每股公积金"},new PructMessage{name="每股未分配"},new PructMessage{name="股东权益比"},new PructMessage{name="总资产"},
        new PructMessage{name="流动资产"},new PructMessage{name="固定资产"},new PructMessage{name="无形资产"},new PructMessage{name="流动负债"},new PructMessage{name="长期负债"},
        new PructMessage{name="股东权益"},new PructMessage{name="资本公共基金"},new PructMessage{name="主营收入"},new PructMessage{name="主营利润"},new PructMessage{name="营业利润"},
        new PructMessage{name="投资收益"},new PructMessage{name="营业外收支"},new PructMessage{name="利润总额"},new PructMessage{name="净利润"},new PructMessage{name="未分配利润"},
        new PructMessage{name="长期投资"},new PructMessage{name="其他利润"},new PructMessage{name="税后利润"}
        };
        #endregion
        public Message_Setting()
        {
            // InitializeComponent creates stapanel_left and the other named controls from the
            // XAML, so it has to run before the next line touches stapanel_left.
            InitializeComponent();
            // The left panel shows the basic field list before the user makes any selection.
            stapanel_left.DataContext = pructs1;
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ComboBoxItem.ToString() returns the type name, then ": ", then the content. Removing
            // that prefix leaves only the visible text. For example,
            // "System.Windows.Controls.ComboBoxItem: 财务数据" becomes "财务数据", which selects pructs9
            // below.
            string comNmae = comboBox.SelectedItem.ToString().Replace("System.Windows.Controls.ComboBoxItem: ","");
            // Each branch rebinds the panel and returns right away, so at most one list is applied
            // per selection change. Text that matches no branch falls through and leaves the panel
            // unchanged.
            if(comNmae == "基本行情字段")
            {
                stapanel_left.DataContext = pructs1;
                return;
            }
            if(comNmae == "财务数据")
            {
                stapanel_left.DataContext = pructs9;
                return;
            }
            if(comNmae == "扩展行情字段")
            {
                stapanel_left.DataContext = pructs4;
                return;
            }
            if(comNmae == "股本数据")
            {
                stapanel_left.DataContext = pructs2;
                return;
            }
            if(comNmae == "品种相关(指数)")
            {
                stapanel_left.DataContext = pructs3;
                return;
            }
            if(comNmae == "品种相关(债券)")
            {
                stapanel_left.DataContext = pructs5;
                return;
            }
            if(comNmae == "品种相关(基金)")
            {
                stapanel_left.DataContext = pructs7;
                return;
            }
            if(comNmae == "品种相关(转股)")
            {
                stapanel_left.DataContext = pructs8;
                return;
            }
            if (comNmae == "品种相关(期货)")
            {
                stapanel_left.DataContext = pructs6;
                return;
            }
        }

        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // This handler reads Content directly instead of trimming the ToString() prefix as the
            // left handler does. The as-cast assumes the selected item is a ComboBoxItem.
            string comNmae = (rightcombox.SelectedItem as ComboBoxItem).Content.ToString();
            // The two checks are independent and have no return, but one string can satisfy only
            // one of them. Any other text leaves listBox bound to its current list.
            if(comNmae == "基本行情")
            {
                listBox.DataContext = pructslistbase;
            }
            if(comNmae == "扩展行情")
            {
                listBox.DataContext = pructsspread;
            }
        }
    }

    /// <summary>
    /// Field-name item shown by the data-bound panels. It does not raise property-change
    /// notifications, so setting name on an item that is already bound does not refresh the
    /// display.
    /// </summary>
    public class PructMessage
    {
        public string name { get; set; }
    }
    public class listmessage
    {
        public string name { get; set; }
        public string ID {get; set;}
    }
}
