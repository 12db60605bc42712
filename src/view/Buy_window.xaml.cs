/*
 * Drives a buy-order panel that talks to a remote service through PostHelper. Each request is
 * signed with an MD5 of fields ending in service name, token and user id, and each reply must
 * carry "ret" of "200" and "data.code" of "0". Construction queues a fetch of available cash and
 * one of holdings onto the dispatcher, and the cash figure feeds the affordable-quantity label
 * that the price box also recalculates. Confirming a purchase posts the order and queues both
 * fetches again. The order tab fills a collection of open orders, while quote double-clicks and
 * step buttons fill the price and amount boxes. Shared state lives on the App object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using SybeLio.useclass;

/*买入界面*/

namespace SybeLio.view
{
    /// <summary>
    /// Buy_window.xaml 的交互逻辑
    /// </summary>
    public partial class Buy_window : UserControl
    {
        /// <summary>
        /// Parameterless void signature used to hand the fetch and order methods to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void NextPrimeDelegate();

        /// <summary>
        /// Holds the cash figure from the latest successful funds reply; getava_user_money writes
        /// it together with App.available_money and the funds label.
        /// </summary>
        private double can_usemoney = 0.00;
        private string str_usemoney
        {
            get
            {
                return canbuy_num.ToString();
            }
        }

        /// <summary>
        /// Recomputes canbuy_num from the available_money label and the price box. It reads the
        /// label, not can_usemoney, so the amount used is the one already rounded to two decimals
        /// for display.
        /// </summary>
        private void product_price_num()
        {
            if (product_price.Text.Length > 0)
            {
                // Both Parse calls throw on text that is not a number. When this runs from
                // getava_user_money, the exception falls into that method's catch and shows its
                // funds message.
                double available = double.Parse(available_money.Content.ToString());
                double price = double.Parse(product_price.Text);

                // A value within 0.00001 of 0.0000001 counts as zero. The method then returns, and
                // canbuy_num keeps whatever it showed before.
                if ((Math.Abs(available - 0.0000001f) < 0.00001f) || ((Math.Abs(price - 0.0000001f) < 0.00001f)))
                {
                    return;
                }
                else
                {
                    // The price is scaled by 1.003 before dividing, and the cast truncates the
                    // quotient. Example: 1000 available at price 10 gives 1000 / 10.03 ≈ 99.7,
                    // shown as 99.
                    ulong buy_num = (ulong)(available / (price * 1.003f));
                    canbuy_num.Content = buy_num.ToString();
                }
            }
            else
            {
                // An empty price box shows zero without reading the funds label.
                canbuy_num.Content = "0";
            }
        }

        /// <summary>
        /// Fetches the user's cash, stores it in three places and then refreshes the affordable
        /// quantity. Every failure inside the try ends in one message box, including a reply field
        /// that is missing.
        /// </summary>
        private void getava_user_money()
        {
            try
            {
                PostHelper post = new PostHelper();

                string service = "Assets.ShowCashByUserId";
                string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
                string user_id = (System.Windows.Application.Current as App).user_id;
                // With no user id or no token, the method returns silently and leaves the current
                // figures untouched.
                if (user_id == "")
                {
                    return;
                }
                if ((System.Windows.Application.Current as App).token == "")
                {
                    return;
                }
                // The signature covers service name, token and user id in that order. The same
                // values are also sent as plain parameters alongside it.
                string sign = service + (System.Windows.Application.Current as App).token + user_id;
                sign = post.getmd5(sign);                
                StringBuilder Parameters = new StringBuilder(); ;
                Parameters.Append("sign=" + sign);
                Parameters.Append("&user_id=" + user_id);
                Parameters.Append("&token=" + (System.Windows.Application.Current as App).token);

                // An empty string after ConvertJsonString is treated as no reply and ends the
                // method quietly.
                string re = post.PostHttp(url, Parameters.ToString());
                re = post.ConvertJsonString(re);
                if (re == "")
                {
                    return;
                }
                JObject response;
                response = (JObject)JsonConvert.DeserializeObject(re);
                // There are two levels of status: "ret" for the call itself and "data.code" for
                // the result. Each failure only writes its message to the console.
                if (response["ret"].ToString() == "200")
                {
                    if (response["data"]["code"].ToString() == "0")
                    {
                        // data.cash must parse as a double; otherwise the catch below reports the
                        // failure.
                        can_usemoney = double.Parse(response["data"]["cash"].ToString());
                        (System.Windows.Application.Current as App).available_money = can_usemoney;
                        // The label must be written before product_price_num runs, because that
                        // method reads the amount back from this label.
                        available_money.Content = can_usemoney.ToString("0.00");
                        product_price_num();
                    }
                    else
                    {
                        Console.WriteLine(response["data"]["msg"].ToString());
                    }
                }
                else
                {
                    Console.WriteLine(response["msg"].ToString());
                }
            }
            catch
            {
                MessageBox.Show("资金获取失败");
            }
        }

        /// <summary>
        /// A single collection of open orders. get_revoke_list refills it, and it is bound to both
        /// DataGridList and OrderGridList.
        /// </summary>
        private ObservableCollection<Order_List> orderlist = new ObservableCollection<Order_List>();

        /// <summary>
        /// Binds the holdings grid to the App's shared product collection, then queues the two
        /// fetches.
        /// </summary>
        public Buy_window()
        {
            InitializeComponent();

            //持仓信息
            datagridposition.DataContext = (System.Windows.Application.Current as App).userpositionmessage.product;

            // Both fetches are queued at the same priority, so they run after the constructor
            // returns and in this order: cash first, then holdings.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getava_user_money));
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(updatepositionlist));
        }

        //更新持仓信息
        public void updatepositionlist()
        {
            // Returns without a message when the App reports no login. Unlike the funds fetch,
            // this method has no try block, so exceptions from the request or from parsing are not
            // caught here.
            if (!(System.Windows.Application.Current as App).IsUserLogin)
            {
                //需登录
                return;
            }
            PostHelper post = new PostHelper();
            string service = "Assets.UserItemStorage";
            string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
            string user_id = (System.Windows.Application.Current as App).user_id;
            string sign = service + (System.Windows.Application.Current as App).token + user_id;
            sign = post.getmd5(sign);
            StringBuilder Parameters = new StringBuilder(); ;

            Console.WriteLine(sign);
            Parameters.Append("sign=" + sign);
            Parameters.Append("&user_id=" + user_id);
            Parameters.Append("&token=" + (System.Windows.Application.Current as App).token);
            string re = post.PostHttp(url, Parameters.ToString());
            re = post.ConvertJsonString(re);
            if (re == "")
            {
                return;
            }
            JObject response;
            response = (JObject)JsonConvert.DeserializeObject(re);
            if (response["ret"].ToString() == "200")
            {
                if (response["data"]["code"].ToString() == "0")
                {
                    //返回值正常,处理返回值
                    int positions = response["data"]["data"].Count();
                    // These totals are copied to App.userpositionmessage only after the product
                    // list has been rebuilt.
                    string tot = response["data"]["total_assets"].ToString();
                    string marv = response["data"]["market_value"].ToString();
                    string fund = response["data"]["fund"].ToString();
                    string cash = response["data"]["cash"].ToString();
                    string bala = response["data"]["balance"].ToString();

                    (System.Windows.Application.Current as App).userpositionmessage.product.Clear();
                    // The shared collection is cleared and refilled in place rather than replaced,
                    // so the DataContext set in the constructor keeps referring to it.
                    for (int i = 0; i < positions; i++)
                    {
                        //转存数据到 DataGrid source:_list存储新数据   
                        userpositionproduct addpositionmessage = new userpositionproduct();

                        string id = response["data"]["data"][i]["item_id"].ToString();
                        string name = response["data"]["data"][i]["item_name"].ToString();
                        string show_id = response["data"]["data"][i]["item_id_show"].ToString();
                        string _p = response["data"]["data"][i]["price"].ToString();
                        string c_p = response["data"]["data"][i]["current_price"].ToString();
                        string amount = response["data"]["data"][i]["amount"].ToString();
                        string remain = response["data"]["data"][i]["remain"].ToString();
                        string mv = response["data"]["data"][i]["market_value"].ToString();

                        addpositionmessage.item_id = id;
                        addpositionmessage.item_show_id = show_id;
                        addpositionmessage.str_amount = amount;
                        addpositionmessage.str_datamarket_value = mv;
                        addpositionmessage.str_current_price = c_p;
                        // Stores amount minus remain, and both must be integer strings. Example:
                        // amount "500" and remain "200" give "300".
                        addpositionmessage.str_remain = (int.Parse(amount) - int.Parse(remain)).ToString();
                        addpositionmessage.item_name = name;
                        addpositionmessage.str_price = _p;

                        (System.Windows.Application.Current as App).userpositionmessage.product.Add(addpositionmessage);
                    }
                    (System.Windows.Application.Current as App).userpositionmessage.total_assets = tot;
                    (System.Windows.Application.Current as App).userpositionmessage.market_value = marv;
                    (System.Windows.Application.Current as App).userpositionmessage.fund = fund;
                    (System.Windows.Application.Current as App).userpositionmessage.cash = cash;
                    (System.Windows.Application.Current as App).userpositionmessage.balance = bala;
                }
                else
                {
                    Console.WriteLine(response["data"]["msg"].ToString());
                }
            }
            else
            {
                Console.WriteLine(response["msg"].ToString());
            }
        }

        // 买入按钮
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            //检查各项不能为空  价格不能为空
            if (product_id.Text.Length == 0)
            {
                // These checks test only for empty text; a price or amount that is not a number is
                // sent as typed.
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
            // The purchase is queued on the button's dispatcher instead of running inside the
            // click handler.
            btn_ok.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(buyfun_thread));
        }

        public void buyfun_thread()
        {
            PostHelper post = new PostHelper();
            string service = "Commission.Purchase";
            string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
            string user_id = (System.Windows.Application.Current as App).user_id;
            string str_price = product_price.Text;
            string str_amount = product_num.Text;
            // The id shown in the combo box is mapped through App.getuse_id. Both the signature
            // and the item_id parameter use the mapped value.
            string str_itemid = (System.Windows.Application.Current as App).getuse_id(product_id.Text);
            // The signed string runs amount, item id, price, service, token, user id. Changing
            // this order or any field changes the digest.
            string sign = str_amount + str_itemid + str_price +
                service + (System.Windows.Application.Current as App).token + user_id;
            sign = post.getmd5(sign);
            StringBuilder Parameters = new StringBuilder(); ;

            Console.WriteLine(sign);
            Parameters.Append("sign=" + sign);
            Parameters.Append("&user_id=" + user_id);
            Parameters.Append("&token=" + (System.Windows.Application.Current as App).token);
            Parameters.Append("&amount=" + str_amount);
            Parameters.Append("&item_id=" + str_itemid);
            Parameters.Append("&price=" + str_price);

            string re = post.PostHttp(url, Parameters.ToString());
            re = post.ConvertJsonString(re);
            if (re == "")
            {
                return;
            }
            Console.Write(re);
            JObject response;
            response = (JObject)JsonConvert.DeserializeObject(re);
            // Any failure shows the server's message. Only success queues both refreshes and
            // reports the purchase.
            if (response["ret"].ToString() == "200")
            {
                if (response["data"]["code"].ToString() == "0")
                {
                    // Funds are queued before holdings, as in the constructor.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getava_user_money));
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(updatepositionlist));
                    MessageBox.Show("买入成功");
                }
                else
                {
                    MessageBox.Show(response["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(response["msg"].ToString());
            }
        }

        //判断是否是数字
        public static bool isNumberic(string _string)
        {
            // Null and empty strings both give false.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            // Only digits pass, so "12.5", "-3" and " 7" all return false. char.IsDigit also
            // accepts decimal digits from other Unicode scripts.
            foreach (char c in _string)
            {
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on every edit of the price box, including edits made by the quote double-clicks,
        /// the price step buttons and the product selection.
        /// </summary>
        private void product_price_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same computation as product_price_num, but parse failures such as a lone "-" are
                // swallowed and leave canbuy_num as it was.
                if (product_price.Text.Length > 0)
                {
                    double available = double.Parse(available_money.Content.ToString());
                    double price = double.Parse(product_price.Text);

                    // When funds or price is near zero, the handler returns early and the previous
                    // count stays in place.
                    if ((Math.Abs(available - 0.0000001f) < 0.00001f) || (Math.Abs(price - 0.0000001f) < 0.00001f))
                    {
                        return;
                    }
                    else
                    {
                        ulong buy_num = (ulong)(available / (price * 1.003f));
                        canbuy_num.Content = buy_num.ToString();
                    }
                }
                else
                {
                    canbuy_num.Content = "0";
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Fills the amount box with half the affordable count, using integer division, so 99
        /// becomes 49. The guard checks only the price box; the count comes from the label as last
        /// computed.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }

            int num = int.Parse(canbuy_num.Content.ToString()) / 2;
            product_num.Text = num.ToString();
        }

        /// <summary>
        /// A third of the affordable count: 99 becomes 33.
        /// </summary>
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }

            int num = int.Parse(canbuy_num.Content.ToString()) / 3;
            product_num.Text = num.ToString();
        }

        /// <summary>
        /// A quarter of the affordable count: 99 becomes 24.
        /// </summary>
        private void btn4_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }

            int num = int.Parse(canbuy_num.Content.ToString()) / 4;
            product_num.Text = num.ToString();
        }

        /// <summary>
        /// A fifth of the affordable count: 99 becomes 19.
        /// </summary>
        private void btn5_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }

            int num = int.Parse(canbuy_num.Content.ToString()) / 5;
            product_num.Text = num.ToString();
        }

        private void order_btn_Selected(object sender, RoutedEventArgs e)
        {
            // Each selection of the order tab queues a fresh fetch of open orders.
            order_btn.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(get_revoke_list));
        }

        //时间戳转为C#格式时间
        private DateTime StampToDateTime(string timeStamp)
        {
            // The elapsed span is added to the UTC epoch, and the sum is converted to a local
            // clock time for display.
            DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Appending seven zeros multiplies the seconds by ten million, turning them into
            // 100-nanosecond ticks. Example: "60" becomes 600000000 ticks, which is 60 seconds. A
            // string that is not an integer makes long.Parse throw.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);

            return dateTimeStart.Add(toNow).ToLocalTime();
        }

        /// <summary>
        /// Loads the user's commissions from a start time and keeps only those with status "0". Any
        /// exception ends in one message box.
        /// </summary>
        private void get_revoke_list()
        {
            try
            {
                PostHelper post = new PostHelper();
                string service = "Commission.ShowList";
                string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
                string user_id = (System.Windows.Application.Current as App).user_id;

                // One reading of the clock, so the parts below come from the same moment.
                System.DateTime now = System.DateTime.UtcNow;
                // Hour, minute and second are copied from now, so the epoch value built below
                // shares the same time of day.
                int hour = now.Hour;
                int minute = now.Minute;
                int second = now.Second;

                // Because both values share a time of day, the difference is whole days plus the
                // current fraction of a second, and Convert.ToInt64 rounds it to the nearest
                // second. Example: 2 days and 0.4 s after the epoch gives 172800.4 seconds, sent
                // as "172800", the start of the current UTC day.
                TimeSpan ts = now - new System.DateTime(1970, 1, 1, hour, minute, second, 0);
                string time = Convert.ToInt64(ts.TotalSeconds).ToString();


                // The start time sits in the signed string between service name and token, and it
                // is also sent as start_time.
                string sign = service + time + (System.Windows.Application.Current as App).token + user_id;
                sign = post.getmd5(sign);
                StringBuilder Parameters = new StringBuilder(); ;

                Console.WriteLine(sign);
                Parameters.Append("sign=" + sign);
                Parameters.Append("&user_id=" + user_id);
                Parameters.Append("&token=" + (System.Windows.Application.Current as App).token);
                Parameters.Append("&start_time=" + time);
                string re = post.PostHttp(url, Parameters.ToString());
                re = post.ConvertJsonString(re);
                if (re == "")
                {
                    return;
                }
                JObject response;
                response = (JObject)JsonConvert.DeserializeObject(re);
                if (response["ret"].ToString() == "200")
                {
                    // The list is emptied as soon as "ret" is "200", so a nonzero data.code leaves
                    // it empty rather than showing the earlier orders.
                    orderlist.Clear();
                    if (response["data"]["code"].ToString() == "0")
                    {
                        int infos = response["data"]["info"].Count();
                        for (int i = 0; i < infos; i++)
                        {
                            Order_List temp = new Order_List();
                            string str_tid = response["data"]["info"][i]["id"].ToString();
                            string str_item_id = response["data"]["info"][i]["item_id"].ToString();
                            string str_price = response["data"]["info"][i]["commission_price"].ToString();
                            string str_amount = response["data"]["info"][i]["commission_amount"].ToString();
                            string str_direction = response["data"]["info"][i]["direction"].ToString();
                            string str_add_time = response["data"]["info"][i]["add_time"].ToString();
                            // Orders with any other status are skipped.
                            if (response["data"]["info"][i]["status"].ToString() == "0")
                            {
                                //显示未完成的（未成交和部分成交的）
                                temp.str_id = str_tid;
                                // The server's item id is mapped to the shown id, and the product
                                // name is then looked up by that shown id, so both lookups depend
                                // on the App's product tables.
                                temp.str_item_id_show = (System.Windows.Application.Current as App).getout_id(str_item_id);
                                temp.str_item_name = (System.Windows.Application.Current as App).getproduct_name(temp.str_item_id_show);
                                temp.str_amount = str_amount;
                                temp.str_price = str_price;
                                temp.str_add_time = StampToDateTime(str_add_time).ToString("yyyy-MM-dd HH:mm:ss");
                                // Direction "0" is shown as buy, and every other value is shown as
                                // sell.
                                if (str_direction == "0")
                                {
                                    temp.str_direction = "买";
                                }
                                else
                                {
                                    temp.str_direction = "卖";
                                }
                                temp.settextcolor();
                                orderlist.Add(temp);
                            }

                        }
                        // The grid is rebound only when data.code is "0".
                        DataGridList.DataContext = orderlist;
                    }
                    else
                    {
                        Console.WriteLine(response["data"]["msg"].ToString());
                    }
                }
                else
                {
                    Console.WriteLine(response["msg"].ToString());
                }
            }
            catch
            {
                MessageBox.Show("订单列表获取失败");
            }
        }

        /// <summary>
        /// Shows the same collection in the second grid. It holds whatever the last order fetch
        /// left, and it is empty before any fetch.
        /// </summary>
        private void trad_btn_Selected(object sender, RoutedEventArgs e)
        {
            OrderGridList.DataContext = orderlist;
        }

        //产品编号列表处理
        private void product_id_Loaded(object sender, RoutedEventArgs e)
        {
            int num = (System.Windows.Application.Current as App).prouctidlists.Count;
            // Clearing first means repeated Loaded events rebuild the list instead of appending
            // duplicates.
            product_id.Items.Clear();         //首先清除原来的ComBOX数据
            for (int i = 0; i < num; i++)
            {
                string s = (System.Windows.Application.Current as App).prouctidlists[i].outnum.ToString();
                ComboBoxItem item = new ComboBoxItem();
                item.Content = s;
                product_id.Items.Add(item);
            }
        }

        /// <summary>
        /// Double-clicking a quote copies its price into the price box unless it shows the "-"
        /// placeholder. Setting the text fires product_price_TextChanged, which recomputes the
        /// affordable count. Sell level 5 reads extend_15, and levels 1 to 4 read extend_11 to
        /// extend_14.
        /// </summary>
        private void sell_price5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_15.Text.ToString() != "-")
            {
                product_price.Text = extend_15.Text.ToString();
            }
        }

        /// <summary>
        /// Same pattern: sell level 4 reads extend_14.
        /// </summary>
        private void sell_price4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_14.Text.ToString() != "-")
            {
                product_price.Text = extend_14.Text.ToString();
            }
        }

        private void sell_price3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_13.Text.ToString() != "-")
            {
                product_price.Text = extend_13.Text.ToString();
            }
        }

        private void sell_price2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_12.Text.ToString() != "-")
            {
                product_price.Text = extend_12.Text.ToString();
            }
        }

        private void sell_price1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_11.Text.ToString() != "-")
            {
                product_price.Text = extend_11.Text.ToString();
            }
        }

        /// <summary>
        /// Buy price levels 1 to 5 read extend_1 to extend_5.
        /// </summary>
        private void buy_price1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_1.Text.ToString() != "-")
            {
                product_price.Text = extend_1.Text.ToString();
            }
        }

        private void buy_price2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_2.Text.ToString() != "-")
            {
                product_price.Text = extend_2.Text.ToString();
            }
        }

        private void buy_price3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_3.Text.ToString() != "-")
            {
                product_price.Text = extend_3.Text.ToString();
            }
        }

        private void buy_price4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_4.Text.ToString() != "-")
            {
                product_price.Text = extend_4.Text.ToString();
            }
        }

        private void buy_price5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_5.Text.ToString() != "-")
            {
                product_price.Text = extend_5.Text.ToString();
            }
        }

        /// <summary>
        /// Volume double-clicks copy into the amount box instead, as is, with no check against the
        /// affordable count. Sell volumes 5 down to 1 read extend_20 down to extend_16.
        /// </summary>
        private void sell_vol5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_20.Text.ToString() != "-")
            {
                product_num.Text = extend_20.Text.ToString();
            }
        }

        private void sell_vol4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_19.Text.ToString() != "-")
            {
                product_num.Text = extend_19.Text.ToString();
            }
        }

        private void sell_vol3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_18.Text.ToString() != "-")
            {
                product_num.Text = extend_18.Text.ToString();
            }
        }

        private void sell_vol2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_17.Text.ToString() != "-")
            {
                product_num.Text = extend_17.Text.ToString();
            }
        }

        private void sell_vol1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_16.Text.ToString() != "-")
            {
                product_num.Text = extend_16.Text.ToString();
            }
        }

        /// <summary>
        /// Buy volumes 1 to 5 read extend_6 to extend_10.
        /// </summary>
        private void buy_vol1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_6.Text.ToString() != "-")
            {
                product_num.Text = extend_6.Text.ToString();
            }
        }

        private void buy_vol2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_7.Text.ToString() != "-")
            {
                product_num.Text = extend_7.Text.ToString();
            }
        }

        private void buy_vol3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_8.Text.ToString() != "-")
            {
                product_num.Text = extend_8.Text.ToString();
            }
        }

        private void buy_vol4_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_9.Text.ToString() != "-")
            {
                product_num.Text = extend_9.Text.ToString();
            }
        }

        private void buy_vol5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_10.Text.ToString() != "-")
            {
                product_num.Text = extend_10.Text.ToString();
            }
        }

        /// <summary>
        /// Steps the price up by one cent.
        /// </summary>
        private void price_add_Click(object sender, RoutedEventArgs e)
        {
            // Text that is not a number leaves the price as it is.
            if (double.TryParse(product_price.Text, out double typed))
            {
                // 0.01f is a float widened to double, so the step is slightly under 0.01, and the
                // "0.00" format rounds the result. Example: 1.234 becomes 1.244, shown as "1.24".
                double price = typed + 0.01f;
                product_price.Text = price.ToString("0.00");
            }
        }

        /// <summary>
        /// Steps the price down by one cent, with a floor.
        /// </summary>
        private void price_cut_Click(object sender, RoutedEventArgs e)
        {
            if (double.TryParse(product_price.Text, out double typed))
            {
                double price = typed - 0.01f;
                // Any result below 0.0001 is replaced by 0.01, so pressing this on "0.01" or on a
                // negative price yields "0.01".
                if (price < 0.0001f)
                {
                    price = 0.01f;
                }
                product_price.Text = price.ToString("0.00");
            }
        }

        /// <summary>
        /// Picks the product for the panel's bindings. Clearing the price first resets the
        /// affordable count to zero through the TextChanged handler. The first product whose main_3
        /// equals the selected text then becomes this control's DataContext.
        /// </summary>
        private void product_id_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                product_price.Text = "";
                if (product_id.SelectedItem == null)
                {
                    return;
                }
                string t = (product_id.SelectedItem as ComboBoxItem).Content.ToString();
                int num = (System.Windows.Application.Current as App).product_list.Count;

                for (int i = 0; i < num; i++)
                {
                    // With no match, the previous DataContext stays, and any exception in the
                    // lookup is swallowed.
                    if (t == (System.Windows.Application.Current as App).product_list[i].main_3)
                    {
                        this.DataContext = (System.Windows.Application.Current as App).product_list[i];
                        break;
                    }
                }
            }
            catch
            {

            }

        }

        private void amount_add_Click(object sender, RoutedEventArgs e)
        {
            // Text that is not a whole number leaves the amount as it is.
            if (long.TryParse(product_num.Text, out long typed))
            {
                long num = typed + 1;
                // A negative result is shown as 0, so "-5" steps to "0".
                if (num < 0)
                {
                    num = 0;
                }
                product_num.Text = num.ToString();
            }
        }

        private void amount_cut_Click(object sender, RoutedEventArgs e)
        {
            if (long.TryParse(product_num.Text, out long typed))
            {
                long num = typed - 1;
                // The decrement floors at zero, so "0" stays "0".
                if (num < 0)
                {
                    num = 0;
                }
                product_num.Text = num.ToString();
            }
        }
    }
}
