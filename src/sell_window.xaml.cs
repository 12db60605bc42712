/*
 * Runs a sell-order panel that talks to a remote service through PostHelper and shows the results
 * in bound grids and labels. Each request method builds a service URL from the app's address,
 * signs the user's token and parameters, and posts a form-encoded body. It then reads a JSON reply
 * whose "ret" and "data.code" fields decide between using the data and showing a message. Work is
 * queued with Dispatcher.BeginInvoke, so it runs on the UI thread after the current handler
 * returns, and a completed sale queues a refresh of the sellable amount and the position list.
 * State shared with the rest of the program lives on the App object: user id, token, product lists
 * and the position summary.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Windows.Threading;


namespace SybeLio
{
    /// <summary>
    /// Interaction logic for Sell_Window.xaml
    /// </summary>
    public partial class Sell_Window : UserControl
    {
        /// <summary>
        /// Parameterless void signature used only to wrap methods for Dispatcher.BeginInvoke, which
        /// needs a concrete delegate type.
        /// </summary>
        public delegate void NextPrimeDelegate();

        ObservableCollection<useclass.userpositionproduct> posititonproduct = new ObservableCollection<useclass.userpositionproduct>();
        /// <summary>
        /// Filled by get_revoke_list and bound to both DataGridList and OrderGridList, so both
        /// grids show the same pending orders.
        /// </summary>
        ObservableCollection<useclass.Order_List> orderlist = new ObservableCollection<useclass.Order_List>();
        /// <summary>
        /// Fetches the user's cash balance and stores it on App.available_money, and does nothing
        /// when no user is logged in. The sign joins the service name, token and user id in that
        /// order, which is the alphabetical order of their parameter names (service, token,
        /// user_id), and then passes the result to help.getmd5.
        /// </summary>
        public void getava_money()
        {
            if (!((App)Application.Current).IsUserLogin)
            {
                return;
            }
            PostHelper help = new PostHelper();
            String post = "Assets.ShowCashByUserId";
            String postUri = ((App)Application.Current).getip() + "service=" + post;
            String user_id = ((App)Application.Current).user_id;
            String sign = post + ((App)Application.Current).token + user_id;
            sign = help.getmd5(sign);
            StringBuilder json2 = new StringBuilder();
            Console.WriteLine(sign);
            json2.Append("sign=" + sign);
            json2.Append("&user_id=" + user_id);
            json2.Append("&token=" + ((App)Application.Current).token);
            string str = help.PostHttp(postUri, json2.ToString());
            str = help.ConvertJsonString(str);
            // An empty converted reply ends the call with no message and no change to state.
            if (str == "")  //服务器无响应
            {
                return;
            }

            JObject stu = (JObject)JsonConvert.DeserializeObject(str);
            // "ret" is the outer status, and only "200" goes on to the inner data.code. There "0"
            // means success, and anything else carries data.msg for display.
            String ret = stu["ret"].ToString();
            if (ret == "200")
            {
                if (stu["data"]["code"].ToString() == "0")
                {
                    double cash = 0;
                    // double.Parse uses the current culture, so the number format of "cash" must
                    // match it or this throws.
                    cash = double.Parse(stu["data"]["cash"].ToString());
                    ((App)Application.Current).available_money = cash;
                }
                else
                {
                    MessageBox.Show(stu["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(stu["msg"].ToString());
            }
        }
        /// <summary>
        /// Shows how many units of the selected product can be sold in canbuy_num, which the
        /// fraction buttons later divide. It runs only while App.trad_window_num is 1 and a product
        /// id has been chosen; otherwise a queued call returns without a request.
        /// </summary>
        public void getava_product_num()
        {
            if (((App)Application.Current).trad_window_num != 1)
            {
                return;
            }
            if(product_id.Text=="")
            {
                return;
            }
            PostHelper help = new PostHelper();
            String post = "Assets.ShowItemInfoById";
            String postUri = ((App)Application.Current).getip() + "service=" + post;
            Console.WriteLine("卖出窗口"+postUri);
            String user_id = ((App)Application.Current).user_id;
            // The shown id from the combo box is mapped to the id the service uses before signing.
            String item_id = ((App)Application.Current).getuse_id(product_id.Text);
            // Values are joined in the alphabetical order of their parameter names: item_id,
            // service, token, user_id.
            String sign = item_id + post + ((App)Application.Current).token + user_id;
            sign = help.getmd5(sign);
            StringBuilder json2 = new StringBuilder();
            Console.WriteLine(sign);
            json2.Append("sign=" + sign);
            json2.Append("&item_id=" + item_id);
            json2.Append("&user_id=" + user_id);
            json2.Append("&token=" + ((App)Application.Current).token);
            string str = help.PostHttp(postUri, json2.ToString());
            str = help.ConvertJsonString(str);
            if (str == "")  //服务器无响应
            {
                return;
            }
            Console.Write(str);

            JObject stu = (JObject)JsonConvert.DeserializeObject(str);
            String ret = stu["ret"].ToString();
            if (ret == "200")
            {
                if (stu["data"]["code"].ToString() == "0")
                {
                    // The amount string goes into the label as sent, with no parsing, so
                    // btn2_Click through btn5_Click parse it later.
                    canbuy_num.Content = stu["data"]["amount"].ToString();
                }
                else
                {
                    MessageBox.Show(stu["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(stu["msg"].ToString());
            }
        }
        /// <summary>
        /// Loads the user's holdings and account totals into App.userpositionmessage. The product
        /// collection is cleared and refilled in place rather than replaced, so the DataContext set
        /// in the constructor keeps pointing at the live list. Unlike getava_money, there is no
        /// login check before posting.
        /// </summary>
        public void updatepositionlist()
        {
            PostHelper help = new PostHelper();
            String post = "Assets.UserItemStorage";
            String postUri = ((App)Application.Current).getip() + "service=" + post;
            String user_id = ((App)Application.Current).user_id;
            String sign = post + ((App)Application.Current).token + user_id;
            sign = help.getmd5(sign);
            StringBuilder json2 = new StringBuilder();
            Console.WriteLine(sign);
            json2.Append("sign=" + sign);
            json2.Append("&user_id=" + user_id);
            json2.Append("&token=" + ((App)Application.Current).token);
            string str = help.PostHttp(postUri, json2.ToString());
            str = help.ConvertJsonString(str);
            if (str == "")  //服务器无响应
            {
                return;
            }

            JObject stu = (JObject)JsonConvert.DeserializeObject(str);
            String ret = stu["ret"].ToString();
            if (ret == "200")
            {

                String retcode = stu["data"]["code"].ToString();

                // Positions are cleared and rebuilt only inside this success branch, so a failed
                // or empty reply leaves the previous list on screen.
                if (retcode == "0")
                {
                    // Read only on success, so a refusal without data.data shows its message.
                    int select_listnum = stu["data"]["data"].Count();

                    // Totals are read before the loop but written to App only after it, so a row
                    // that fails to parse leaves the old totals in place.
                    String total_assets = stu["data"]["total_assets"].ToString();
                    String market_value = stu["data"]["market_value"].ToString();
                    String fund = stu["data"]["fund"].ToString();
                    String cash = stu["data"]["cash"].ToString();
                    String balance = stu["data"]["balance"].ToString();
                    ((App)Application.Current).userpositionmessage.product.Clear();
                    for (int i = 0; i < select_listnum; i++)
                    {

                        useclass.userpositionproduct a = new useclass.userpositionproduct();
                        String pass_item_id = stu["data"]["data"][i]["item_id"].ToString();
                        String item_name = stu["data"]["data"][i]["item_name"].ToString();
                        String pass_item_show_id = stu["data"]["data"][i]["item_id_show"].ToString();
                        String pass_price = stu["data"]["data"][i]["price"].ToString();
                        String pass_current_price = stu["data"]["data"][i]["current_price"].ToString();
                        String pass_amount = stu["data"]["data"][i]["amount"].ToString();
                        String pass_remain = stu["data"]["data"][i]["remain"].ToString();
                        String pass_market_value = stu["data"]["data"][i]["market_value"].ToString();
                        
                        a.item_id = pass_item_id;
                        a.item_show_id = pass_item_show_id;
                        a.str_amount = pass_amount;
                        a.str_datamarket_value = pass_market_value;
                        a.str_current_price = pass_current_price;
                        // str_remain holds amount minus remain: amount "1000" and remain "300"
                        // give "700". If either value is not an integer, int.Parse throws.
                        a.str_remain = (int.Parse(pass_amount) - int.Parse(pass_remain)).ToString();
                        a.item_name = item_name;
                        a.str_price = pass_price;
                        ((App)Application.Current).userpositionmessage.product.Add(a);
                    }
                    ((App)Application.Current).userpositionmessage.total_assets = total_assets;
                    ((App)Application.Current).userpositionmessage.market_value = market_value;
                    ((App)Application.Current).userpositionmessage.fund = fund;
                    ((App)Application.Current).userpositionmessage.cash = cash;
                    ((App)Application.Current).userpositionmessage.balance = balance;

                }
                else
                {
                    MessageBox.Show(stu["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(stu["msg"].ToString());
            }

        }
        /// <summary>
        /// The position load is queued rather than called, so it runs on the same UI thread after
        /// construction has finished.
        /// </summary>
        public Sell_Window()
        {
            InitializeComponent();
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(updatepositionlist));
            // Bound to the same collection object that updatepositionlist clears and refills.
            datagridposition.DataContext = ((App)Application.Current).userpositionmessage.product;
        }

        /// <summary>
        /// Checks only that the three fields are non-empty and leaves the number formats to the
        /// server. The sale itself is queued on the button's dispatcher, so this handler returns
        /// first.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (product_id.Text.Length == 0)
            {
                MessageBox.Show("产品序号不能为空");
                return;
            }
            if (product_price.Text.Length == 0)
            {
                MessageBox.Show("产品价格不能为空");
                return;

            }
            if (product_num.Text.Length == 0)
            {
                MessageBox.Show("委托数量不能为空");
                return;

            }
            btn_ok.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(sellfun_thread));
        }
        /// <summary>
        /// Sends a sell order for the entered price and amount. It runs on the UI thread through
        /// the dispatcher, so the window waits while PostHttp returns. The id check is repeated
        /// because the combo box text is read later than when btn_ok_Click checked it.
        /// </summary>
        public void sellfun_thread()
        {
            PostHelper help = new PostHelper();
            String post = "Commission.Sale";
            String postUri = ((App)Application.Current).getip() + "service=" + post;
            String user_id = ((App)Application.Current).user_id;
            String price = product_price.Text;
            String amount = product_num.Text;
            if (product_id.Text == "")
            {
                return;
            }
            String item_id = ((App)Application.Current).getuse_id(product_id.Text);
            // Alphabetical parameter order again: amount, item_id, price, service, token, user_id.
            // The price and amount are used exactly as typed.
            String sign = amount + item_id + price + post + ((App)Application.Current).token + user_id;

            sign = help.getmd5(sign);
            StringBuilder json2 = new StringBuilder();
            Console.WriteLine(sign);
            json2.Append("sign=" + sign);
            json2.Append("&user_id=" + user_id);
            json2.Append("&token=" + ((App)Application.Current).token);
            json2.Append("&amount=" + amount);
            json2.Append("&item_id=" + item_id);
            json2.Append("&price=" + price);
            string str = help.PostHttp(postUri, json2.ToString());
            str = help.ConvertJsonString(str);
            if (str == "")  //服务器无响应
            {
                return;
            }
            Console.Write(str);
            JObject stu = (JObject)JsonConvert.DeserializeObject(str);
            String ret = stu["ret"].ToString();
            if (ret == "200")
            {
                if (stu["data"]["code"].ToString() == "0")
                {
                    // MessageBox.Show is modal, so the two refreshes below are queued only after
                    // the user closes it. They run in queue order: sellable amount first, then
                    // positions.
                    MessageBox.Show("卖出成功");
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getava_product_num));
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(updatepositionlist));
                }
                else
                {
                    MessageBox.Show(stu["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(stu["msg"].ToString());
            }
        }

        /// <summary>
        /// Fills the amount with half of the sellable count using integer division, so "7" gives 3.
        /// An empty label returns early, and a value that is not an unsigned integer makes
        /// UInt64.Parse throw.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (canbuy_num.Content.ToString().Length == 0)
            {
                return;
            }
            UInt64 num = UInt64.Parse(canbuy_num.Content.ToString()) / 2;
            product_num.Text = num.ToString();
        }

        /// <summary>
        /// Same as btn2_Click but with a third, rounded down: "10" gives 3.
        /// </summary>
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            if (canbuy_num.Content.ToString().Length == 0)
            {
                return;
            }
            UInt64 num = UInt64.Parse(canbuy_num.Content.ToString()) / 3;
            product_num.Text = num.ToString();
        }

        /// <summary>
        /// A quarter, rounded down: "10" gives 2.
        /// </summary>
        private void btn4_Click(object sender, RoutedEventArgs e)
        {
            if (canbuy_num.Content.ToString().Length == 0)
            {
                return;
            }
            UInt64 num = UInt64.Parse(canbuy_num.Content.ToString()) / 4;
            product_num.Text = num.ToString();
        }

        /// <summary>
        /// A fifth, rounded down: "4" gives 0.
        /// </summary>
        private void btn5_Click(object sender, RoutedEventArgs e)
        {
            if (canbuy_num.Content.ToString().Length == 0)
            {
                return;
            }
            UInt64 num = UInt64.Parse(canbuy_num.Content.ToString()) / 5;
            product_num.Text = num.ToString();
        }
        private void product_price_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Selecting the order tab queues a fresh fetch of pending orders.
        /// </summary>
        private void order_btn_Selected(object sender, RoutedEventArgs e)
        {
            order_btn.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(get_revoke_list));
        }
        /// <summary>
        /// Converts a Unix timestamp in whole seconds to local time. Appending seven zeros
        /// multiplies by 10^7, turning seconds into 100-nanosecond ticks, so "1500000000" becomes
        /// 15000000000000000 ticks, which is 1500000000 seconds added to the epoch. A
        /// value with a fractional part or non-digits makes long.Parse throw.
        /// </summary>
        private DateTime StampToDateTime(string timeStamp)
        {
            DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow).ToLocalTime();
        }
        /// <summary>
        /// Loads the user's orders since the start of the current UTC day and keeps only those
        /// whose status is "0". Any exception, including a failed parse or a missing field, lands
        /// in the catch and shows one generic message. Failure replies from the server are only
        /// written to the console here.
        /// </summary>
        private void get_revoke_list()
        {

            try
            {

                PostHelper help = new PostHelper();
                String post = "Commission.ShowList";
                String postUri = ((App)Application.Current).getip() + "service=" + post;
                String user_id = ((App)Application.Current).user_id;
                // One reading of the clock, so the parts below come from the same moment.
                System.DateTime now = System.DateTime.UtcNow;
                int now_hour = now.Hour;
                int now_minute = now.Minute;
                int now_second = now.Second;
                // Subtracting a 1970-01-01 date set to the current hour, minute and second leaves
                // whole days plus the leftover milliseconds. At 08:30:15.200 on day 19000 after
                // the epoch, ts is 19000 days and 0.2 s, so TotalSeconds is 1641600000.2.
                // Convert.ToInt64 rounds it to 1641600000, the timestamp of that day's midnight
                // UTC.
                TimeSpan ts = now - new DateTime(1970, 1, 1, now_hour, now_minute, now_second, 0);
                String start_time = Convert.ToInt64(ts.TotalSeconds).ToString();
                // Alphabetical order again: service, start_time, token, user_id.
                String sign = post + start_time + ((App)Application.Current).token + user_id;
                sign = help.getmd5(sign);
                StringBuilder json2 = new StringBuilder();
                Console.WriteLine(sign);
                json2.Append("sign=" + sign);
                json2.Append("&user_id=" + user_id);
                json2.Append("&token=" + ((App)Application.Current).token);
                json2.Append("&start_time=" + start_time);
                string str = help.PostHttp(postUri, json2.ToString());
                str = help.ConvertJsonString(str);
                if (str == "")  //服务器无响应
                {
                    return;
                }

                JObject stu = (JObject)JsonConvert.DeserializeObject(str);
                String ret = stu["ret"].ToString();
                if (ret == "200")
                {
                    if (stu["data"]["code"].ToString() == "0")
                    {
                        // Cleared only after a successful reply, so a failure keeps the last list.
                        orderlist.Clear();
                        int list_size = stu["data"]["info"].Count();
                        for (int i = 0; i < list_size; i++)
                        {
                            useclass.Order_List a = new useclass.Order_List();
                            String str_id = stu["data"]["info"][i]["id"].ToString();
                            String str_item_id = stu["data"]["info"][i]["item_id"].ToString();
                            String str_commission_price = stu["data"]["info"][i]["commission_price"].ToString();
                            String str_commission_amount = stu["data"]["info"][i]["commission_amount"].ToString();
                            String str_direction = stu["data"]["info"][i]["direction"].ToString();
                            String str_add_time = stu["data"]["info"][i]["add_time"].ToString();
                            if (stu["data"]["info"][i]["status"].ToString() == "0")
                            {
                                a.str_id = str_id;
                                // The server's item id is mapped back to the shown id, and the
                                // name is looked up from that shown id. Both depend on App's
                                // product tables knowing the item.
                                a.str_item_id_show = ((App)Application.Current).getout_id(str_item_id);
                                a.str_item_name = ((App)Application.Current).getproduct_name(a.str_item_id_show);
                                a.str_amount = str_commission_amount;
                                a.str_price = str_commission_price;
                                // add_time must be a whole number of seconds, as StampToDateTime
                                // requires.
                                a.str_add_time =StampToDateTime(str_add_time).ToString("yyyy-MM-dd HH:mm:ss");

                                // Direction "0" is shown as a buy, and every other value, not just
                                // one, is shown as a sell.
                                if (str_direction == "0")
                                {
                                    a.str_direction = "买";
                                }
                                else
                                {
                                    a.str_direction = "卖";
                                }
                                a.settextcolor(); //改变色彩
                                orderlist.Add(a);
                            }
                            
                        }
                        // Assigning the same collection object each time keeps DataGridList bound
                        // to the refreshed list.
                        DataGridList.DataContext = orderlist;
                    }
                    else
                    {
                        Console.WriteLine(stu["data"]["msg"].ToString());
                    }
                }
                else
                {
                    Console.WriteLine(stu["msg"].ToString());
                }
            }
            catch
            {
                MessageBox.Show("订单列表获取失败");
            }
        }

        /// <summary>
        /// Only rebinds OrderGridList to the existing list and makes no request, so it shows
        /// whatever the last fetch left.
        /// </summary>
        private void trad_btn_Selected(object sender, RoutedEventArgs e)
        {
            OrderGridList.DataContext = orderlist;
        }

        /// <summary>
        /// Rebuilds the combo box from App.prouctidlists using each entry's outnum. Clearing first
        /// keeps items from doubling if Loaded fires again when the control is re-added to the
        /// visual tree.
        /// </summary>
        private void product_id_Loaded(object sender, RoutedEventArgs e)
        {
            int size = ((App)Application.Current).prouctidlists.Count;
            product_id.Items.Clear();
            for (int i = 0; i < size; i++)
            {
                String str_id = ((App)Application.Current).prouctidlists[i].outnum.ToString();
                var comboxitem = new ComboBoxItem();
                comboxitem.Content = str_id;
                product_id.Items.Add(comboxitem);

            }

        }
        /// <summary>
        /// "-" marks an empty level, so only a real price is copied into the price box. The other
        /// price handlers follow the same rule for their own cell.
        /// </summary>
        private void sell_price5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (price5.Text.ToString() != "-")
            {
                product_price.Text = price5.Text.ToString();
            }
        }

        private void sell_price4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (price4.Text.ToString() != "-")
            {
                product_price.Text = price4.Text.ToString();
            }
        }

        private void sell_price3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (price3.Text.ToString() != "-")
            {
                product_price.Text = price3.Text.ToString();
            }
        }

        private void sell_price2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (price2.Text.ToString() != "-")
            {
                product_price.Text = price2.Text.ToString();
            }
        }

        private void sell_price1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (price1.Text.ToString() != "-")
            {
                product_price.Text = price1.Text.ToString();
            }
        }

        /// <summary>
        /// Buy-side levels copy into the same price box as sell-side ones.
        /// </summary>
        private void buy_price1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyprice1.Text.ToString() != "-")
            {
                product_price.Text = buyprice1.Text.ToString();
            }
        }

        private void buy_price2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyprice2.Text.ToString() != "-")
            {
                product_price.Text = buyprice2.Text.ToString();
            }
        }

        private void buy_price3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyprice3.Text.ToString() != "-")
            {
                product_price.Text = buyprice3.Text.ToString();
            }
        }

        private void buy_price4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyprice4.Text.ToString() != "-")
            {
                product_price.Text = buyprice4.Text.ToString();
            }
        }

        private void buy_price5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyprice5.Text.ToString() != "-")
            {
                product_price.Text = buyprice5.Text.ToString();
            }
        }
        /// <summary>
        /// Copies the volume at this level into the amount box, skipping the "-" placeholder. The
        /// other volume handlers do the same for their own cells.
        /// </summary>
        private void sell_vol5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (vol5.Text.ToString() != "-")
            {
                product_num.Text = vol5.Text.ToString();
            }
        }

        private void sell_vol4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (vol4.Text.ToString() != "-")
            {
                product_num.Text = vol4.Text.ToString();
            }
        }

        private void sell_vol3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (vol3.Text.ToString() != "-")
            {
                product_num.Text = vol3.Text.ToString();
            }
        }

        private void sell_vol2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (vol2.Text.ToString() != "-")
            {
                product_num.Text = vol2.Text.ToString();
            }
        }

        private void sell_vol1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (vol1.Text.ToString() != "-")
            {
                product_num.Text = vol1.Text.ToString();
            }
        }

        private void buy_vol1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyvol1.Text.ToString() != "-")
            {
                product_num.Text = buyvol1.Text.ToString();
            }

        }

        private void buy_vol2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyvol2.Text.ToString() != "-")
            {
                product_num.Text = buyvol2.Text.ToString();
            }
        }

        private void buy_vol3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyvol3.Text.ToString() != "-")
            {
                product_num.Text = buyvol3.Text.ToString();
            }
        }

        private void buy_vol4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyvol4.Text.ToString() != "-")
            {
                product_num.Text = buyvol4.Text.ToString();
            }
        }

        private void buy_vol5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (buyvol5.Text.ToString() != "-")
            {
                product_num.Text = buyvol5.Text.ToString();
            }
        }

        /// <summary>
        /// Adds one cent and formats the result to two decimals.
        /// </summary>
        private void price_add_Click(object sender, RoutedEventArgs e)
        {
            // Text that is not a number leaves the price as it is.
            if (double.TryParse(product_price.Text, out double typed))
            {
                // 0.01f widened to double is about 0.0099999998, so 1.23 becomes roughly
                // 1.2399999998, and "0.00" rounding turns it into "1.24".
                double fm = typed + 0.01f;
                product_price.Text = fm.ToString("0.00");
            }
        }

        /// <summary>
        /// Subtracts one cent, with 0.01 as the floor.
        /// </summary>
        private void price_cut_Click(object sender, RoutedEventArgs e)
        {
            if (double.TryParse(product_price.Text, out double typed))
            {
                double fm = typed - 0.01f;
                // Any result below the tiny threshold, including zero and negatives, is reset to
                // 0.01. "0.01" gives about 2e-10 and then "0.01", and "0.00" also gives "0.01".
                if (fm < 0.0001f)
                {
                    fm = 0.01f;
                }
                product_price.Text = fm.ToString("0.00");
            }
        }

        /// <summary>
        /// Clears the price and points the window's DataContext at the first product_list entry
        /// whose main_3 equals the selected text, then queues a refresh of the sellable amount. If
        /// no entry matches, the previous DataContext stays.
        /// </summary>
        private void product_id_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                product_price.Text = "";
                // When the selection is cleared, for example by Items.Clear in product_id_Loaded,
                // SelectedItem is null and this line throws. The empty catch then ends the handler
                // without queuing the refresh.
                String combx_id = (product_id.SelectedItem as ComboBoxItem).Content.ToString();
                int size = ((App)Application.Current).product_list.Count;
                for (int i = 0; i < size; i++)
                {
                    if (combx_id == ((App)Application.Current).product_list[i].main_3)
                    {
                        this.DataContext = ((App)Application.Current).product_list[i];
                        break;
                    }
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getava_product_num));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds one unit to the amount.
        /// </summary>
        private void amount_add_Click(object sender, RoutedEventArgs e)
        {
            // Text that is not a whole number leaves the amount as it is.
            if (long.TryParse(product_num.Text, out long typed))
            {
                // long.MaxValue plus one wraps to long.MinValue in the default unchecked context,
                // and the clamp below turns that into 0.
                long fm = typed + 1;
                // The result is clamped at 0, so typing "-5" and pressing + gives 0.
                if (fm < 0)
                {
                    fm = 0;
                }
                product_num.Text = fm.ToString();
            }

        }

        /// <summary>
        /// Takes one unit off, never going below 0: "0" gives -1, which is clamped back to "0".
        /// </summary>
        private void amount_cut_Click(object sender, RoutedEventArgs e)
        {
            if (long.TryParse(product_num.Text, out long typed))
            {
                long fm = typed - 1;
                if (fm < 0)
                {
                    fm = 0;
                }
                product_num.Text = fm.ToString();
            }
        }
    }
}
