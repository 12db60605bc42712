/*
 * Holds the state every window shares: the login session, the quote, watch-list, order and
 * position data, and the table that maps product codes to server ids. Startup shows the login
 * dialog modally before any main window exists, so app.main is still null while it is open. Only
 * after the dialog closes is the main window created, made the application's MainWindow and shown.
 * The three lookup helpers scan prouctidlists in list order, and each returns "" when nothing
 * matches.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using SybeLio.model;
using SybeLio.useclass;

namespace SybeLio
{
    /// <summary>
    /// App.xaml 的交互逻辑：程序共享的登录状态、行情数据和设置
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Starts empty; Re_Longin_Window fills it, and user_id, when a login succeeds.
        /// </summary>
        public string token = "";
        public string user_id = "";
        public string user_password = "";
        /// <summary>
        /// Copied from the settings when App is constructed; the password hash in Re_Longin_Window
        /// uses this copy as its salt.
        /// </summary>
        public string sign = SybeLio.Properties.Settings.Default.sign;//密码盐
        public bool IsUserLogin = false;
        public double available_money = 0;
        public int current_item_id = 0;//当前商品
        public int currrent_keykine_type = 7;//当前K线类型，7 为日线
        public int informationorkeyvalue_num = 0;//0 首页，1 行情和自选
        public int product_type_num = 0;//商品数
        public int trad_window_num = 0;//交易面板当前窗口
        public MainWindow main;
        public ObservableCollection<product_detail_list> product_list = new ObservableCollection<product_detail_list>();
        public ObservableCollection<product_detail_list> product_list1 = new ObservableCollection<product_detail_list>();
        public ObservableCollection<product_detail_list> product_list2 = new ObservableCollection<product_detail_list>();
        public ObservableCollection<Self_Picking> product_self_picking_list = new ObservableCollection<Self_Picking>();
        public List<proudctid> prouctidlists = new List<proudctid>();
        public List<All_Message_With_Keyline> keylinedatalist = new List<All_Message_With_Keyline>();
        public ObservableCollection<Trad_order_list> tradorderlist = new ObservableCollection<Trad_order_list>();
        public UserMessage usermessage = new UserMessage();
        public UserPositionMessage userpositionmessage = new UserPositionMessage();

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 先登录；取消则以未登录状态进入
            Re_Longin_Window login = new Re_Longin_Window();
            login.ShowDialog();
            main = new MainWindow();
            MainWindow = main;
            // Set only once main exists; with OnMainWindowClose, closing the main window ends the
            // program even if other windows are still open.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.getproductmarketinfolist();
            main.Show();
        }

        /// <summary>
        /// 服务器地址，以 ? 结尾
        /// </summary>
        public string getip()
        {
            return SybeLio.Properties.Settings.Default.server_url;
        }

        /// <summary>
        /// 商品展示代码转为服务器的商品 id；未知时返回 ""
        /// </summary>
        public string getuse_id(string code)
        {
            // The first entry whose outnum equals code wins, so when codes repeat, the later
            // entries are never returned.
            foreach (proudctid p in prouctidlists)
            {
                if (p.outnum == code)
                {
                    return p.innum.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// 服务器的商品 id 转为展示代码；未知时返回 ""
        /// </summary>
        public string getout_id(string id)
        {
            foreach (proudctid p in prouctidlists)
            {
                // The match is made on text against innum.ToString(), so an id with extra leading
                // zeros or spaces does not match.
                if (p.innum.ToString() == id)
                {
                    return p.outnum;
                }
            }
            return "";
        }

        /// <summary>
        /// 商品名称，按展示代码或商品 id 查找；未知时返回 ""
        /// </summary>
        public string getproduct_name(string idOrCode)
        {
            foreach (proudctid p in prouctidlists)
            {
                // One argument is tried against both the code and the id, so if a code equals
                // another product's id text, whichever entry comes first is named.
                if (p.outnum == idOrCode || p.innum.ToString() == idOrCode)
                {
                    return p.productname;
                }
            }
            return "";
        }
    }
}
