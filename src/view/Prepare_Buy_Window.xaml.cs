/*
 * A WPF user control for placing buy orders and managing the user's list of pending orders. The
 * constructor queues two requests on the dispatcher: one loads the user's available cash into a
 * label and into App.available_money, the other fills BuriedList, which the data grid shows. Every
 * server call follows one pattern: build the URL from App.getip() and a service name, concatenate
 * the request values with the service name, token and user id, pass that to PostHelper.getmd5 for
 * a sign value, post form data, then check ret and then data.code before reading the payload. The
 * price box, the fraction buttons and the order-book double-click handlers work on each other
 * through the text of product_price, product_num and canbuy_num. The isselect flags on list items
 * are set by the selection buttons and read by the delete and submit handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SybeLio.useclass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Windows.Threading;


namespace SybeLio.view
{
    /// <summary>
    /// Prepare_Buy_Window.xaml 的交互逻辑
    /// </summary>
    public partial class Prepare_Buy_Window : UserControl
    {
        /// <summary>
        /// Loads the user's available cash. It returns without a request when no user is logged in
        /// or the token text is empty. On success the value goes both to the App and to the
        /// available_money label, and the label text is what the can-buy calculation later parses
        /// back.
        /// </summary>
        public void getava_money()
        {
            if (!(Application.Current as App).IsUserLogin)
            {
                return;
            }
            if ((Application.Current as App).token.ToString().Length == 0)
            {
                return;
            }

            PostHelper post_money = new PostHelper();
            string sl_url = "Assets.ShowCashByUserId";

            string url = (Application.Current as App).getip() + "service=" + sl_url;
            string user_id = (Application.Current as App).user_id;

            // The signed string is the service name, token and user id joined with no separators,
            // in this order; the same user id and token also travel as plain form fields.
            string data_sd = (sl_url + (Application.Current as App).token + user_id);
            string sign = post_money.getmd5(data_sd);

            StringBuilder PostData = new StringBuilder();
            Console.WriteLine(sign);
            PostData.Append("sign=" + sign);
            PostData.Append("&user_id=" + user_id);
            PostData.Append("&token=" + (Application.Current as App).token);

            string ret_result = post_money.PostHttp(url, PostData.ToString());
            ret_result = post_money.ConvertJsonString(ret_result);
            // An empty converted response ends the method quietly, with no message box.
            if (ret_result == "")
            {
                return;
            }
            JObject jb = (JObject)JsonConvert.DeserializeObject(ret_result);

            // Status is checked at two levels: ret for the call as a whole, data.code for the
            // service result. Each level reports its own msg field.
            if (jb["ret"].ToString() == "200")
            {
                if (jb["data"]["code"].ToString() == "0")
                {
                    double available = 0;
                    // For example, a cash value of "1234.5" is stored as 1234.5 and shown as
                    // "1234.50".
                    available = double.Parse(jb["data"]["cash"].ToString());
                    (Application.Current as App).available_money = available;
                    available_money.Content = available.ToString("0.00");
                }
                else
                {
                    MessageBox.Show(jb["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jb["msg"].ToString());
            }
        }

        /// <summary>
        /// Expects a decimal string of whole seconds; text with a fraction or other non-digits
        /// makes long.Parse throw, which in getburie_list lands in its catch.
        /// </summary>
        private DateTime StampToDateTime(string timeStamp)
        {
            // The sum is converted from UTC, so the result is a local wall-clock time with the
            // offset of its own date.
            DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Appending seven zeros turns a Unix timestamp in seconds into 100-nanosecond ticks,
            // the unit TimeSpan takes. For example, "1500000000" becomes 15000000000000000 ticks,
            // which is 1500000000 seconds added to the epoch.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow).ToLocalTime();
        }

        /// <summary>
        /// Fetches the user's pending orders and rebuilds BuriedList from them. The whole body sits
        /// in one try block, so any exception, including a missing field or a failed time parse,
        /// ends in the single fixed error message. Unlike the other requests, an empty response has
        /// no separate check here.
        /// </summary>
        public void getburie_list()
        {
            try
            {
                PostHelper post_control = new PostHelper();
                string sl_url = "Buried.GetBuriedListByUserId";

                string url = (Application.Current as App).getip() + "service=" + sl_url;
                string user_id = (Application.Current as App).user_id;

                // Signed exactly like the cash request: service name + token + user id.
                string data_sd = (sl_url + (Application.Current as App).token + user_id);
                string sign = post_control.getmd5(data_sd);

                StringBuilder PostData = new StringBuilder();

                Console.WriteLine(sign);
                PostData.Append("sign=" + sign);
                PostData.Append("&user_id=" + user_id);
                PostData.Append("&token=" + (Application.Current as App).token);

                string ret_result = post_control.PostHttp(url, PostData.ToString());
                ret_result = post_control.ConvertJsonString(ret_result);
                JObject jb = (JObject)JsonConvert.DeserializeObject(ret_result);

                if (jb["ret"].ToString() == "200")
                {
                    string code = jb["data"]["code"].ToString();
                    if (code == "0")
                    {
                        // Read only on success, so a refusal without data.data shows its message.
                        int len = jb["data"]["data"].Count();
                        // The list is cleared before any entry is read, and the catch does not
                        // restore it, so a failure partway through leaves only the entries added
                        // so far.
                        BuriedList.Clear();

                        for (int i = 0; i < len; i++)
                        {
                            GetBuriedList a_list = new GetBuriedList();

                            string id = jb["data"]["data"][i]["id"].ToString();
                            string item_id = jb["data"]["data"][i]["item_id"].ToString();
                            string item_name = jb["data"]["data"][i]["item_name"].ToString();
                            string item_id_show = jb["data"]["data"][i]["item_id_show"].ToString();
                            string price = jb["data"]["data"][i]["price"].ToString();
                            string current_price = jb["data"]["data"][i]["current_price"].ToString();
                            string amount = jb["data"]["data"][i]["amount"].ToString();
                            string direction = jb["data"]["data"][i]["direction"].ToString();
                            string add_time = jb["data"]["data"][i]["add_time"].ToString();

                            a_list.str_item_id = item_id;
                            a_list.str_item_id_show = item_id_show;
                            a_list.str_amount = amount;
                            a_list.str_current_price = current_price;
                            a_list.str_item_name = item_name;
                            a_list.str_price = price;
                            // Direction "0" gets the buy label and direction "1" entries are
                            // skipped, so the grid shows buy orders; an entry with any other
                            // direction is still added, with str_direction left unset.
                            if (direction == "0")
                            {
                                a_list.str_direction = "买";
                            }
                            else if (direction == "1")
                            {
                                continue;
                            }
                            // The timestamp is shown as local time, formatted by DateTime.ToString
                            // under the current culture.
                            a_list.str_add_time = StampToDateTime(add_time).ToString();
                            a_list.str_id = id;

                            BuriedList.Add(a_list);

                        }

                        // The same collection instance is assigned on every refresh; because it is
                        // an ObservableCollection, the grid also follows the later Remove calls in
                        // btn_delete_Click.
                        datagridburielist.DataContext = BuriedList;
                    }
                    else
                    {
                        MessageBox.Show(jb["data"]["msg"].ToString());
                    }
                }
                else
                {
                    MessageBox.Show(jb["msg"].ToString());
                }
            }
            catch
            {
                MessageBox.Show("挂单列表获取失败");
            }

        }

        void notify_list_modlus()
        {
        }

        /// <summary>
        /// The one collection shared by the grid, the list refresh, the three selection handlers
        /// and the delete and submit handlers; its items' isselect flags decide which ids are sent.
        /// </summary>
        private ObservableCollection<GetBuriedList> BuriedList = new ObservableCollection<GetBuriedList>();
        private DispatcherTimer tradprice_message;

        /// <summary>
        /// Both fetches are queued with BeginInvoke rather than called directly, so they run on the
        /// UI thread after the constructor returns, in the order queued: cash first, then the order
        /// list.
        /// </summary>
        public Prepare_Buy_Window()
        {
            InitializeComponent();
            product_id.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getava_money));
            product_id.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getburie_list));
            tradprice_message = new DispatcherTimer();
        }

        /// <summary>
        /// Only checks that the product, price and amount fields are not empty; their format is not
        /// checked here. The order itself is queued on the dispatcher and runs after this handler
        /// returns.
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

            btn_ok.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(buyfun_thread));
        }

        /// <summary>
        /// Sends one buy order from the current form values. Direction is fixed at "0", the value
        /// the list shows as a buy. The item id is the product text mapped through App.getuse_id.
        /// </summary>
        public void buyfun_thread()
        {
            PostHelper post_buy = new PostHelper();
            string sl_url = "Buried.BuriedAdd";

            string url = (Application.Current as App).getip() + "service=" + sl_url;
            string direction = "0";
            string user_id = (Application.Current as App).user_id;
            string price = product_price.Text;
            string amount = product_num.Text;
            string item_id = (Application.Current as App).getuse_id(product_id.Text);

            // The signed string follows its own fixed order, which differs from the order of the
            // form fields below: amount, direction, item id, price, service name, token, user id.
            // For example, amount "100" and price "2.50" give "1000" + item id + "2.50" + service
            // name + token + user id.
            string data_sd = (amount + direction + item_id + price + sl_url + (Application.Current as App).token + user_id);
            string sign = post_buy.getmd5(data_sd);

            StringBuilder PostData = new StringBuilder();

            Console.WriteLine(sign);
            PostData.Append("sign=" + sign);
            PostData.Append("&user_id=" + user_id);
            PostData.Append("&token=" + (Application.Current as App).token);
            PostData.Append("&amount=" + amount);
            PostData.Append("&item_id=" + item_id);
            PostData.Append("&price=" + price);
            PostData.Append("&direction=" + direction);

            string ret_result = post_buy.PostHttp(url, PostData.ToString());
            ret_result = post_buy.ConvertJsonString(ret_result);
            if (ret_result == "")
            {
                return;
            }
            JObject jb = (JObject)JsonConvert.DeserializeObject(ret_result);

            if (jb["ret"].ToString() == "200")
            {
                if (jb["data"]["code"].ToString() == "0")
                {
                    MessageBox.Show(jb["data"]["msg"].ToString());
                    // The two refreshes are only queued here, so they run after this method ends:
                    // list first, then cash. The lines below therefore run first, and
                    // product_price_num still reads the cash label as it was before the order.
                    product_id.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getburie_list));
                    product_id.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getava_money));

                    // The amount box is reset to "0" after a successful order; price and product
                    // stay as they were.
                    product_num.Text = "0";
                    product_price_num();
                }
                else
                {
                    MessageBox.Show(jb["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jb["msg"].ToString());
            }
        }

        /// <summary>
        /// Returns true only for a non-empty string whose every character passes Char.IsDigit, so
        /// "12" is true, while "1.5", "-3" and "" are false.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (String.IsNullOrEmpty(_string)) return false;
            foreach (var c in _string)
            {
                if (!Char.IsDigit(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Recomputes how many units the cash label can buy at the typed price, whenever the price
        /// text changes. Any parse failure, for example text "abc", is swallowed and canbuy_num
        /// keeps its last value. An empty price shows "0".
        /// </summary>
        private void product_price_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (product_price.Text.Length > 0)
                {
                    double available = double.Parse(available_money.Content.ToString());
                    double price = double.Parse(product_price.Text);
                    // Returns when either value is within 0.00001 of zero, which avoids dividing
                    // by a zero price; canbuy_num then keeps its last value.
                    if ((Math.Abs(available - 0.0000001f) < 0.00001f) || ((Math.Abs(price - 0.0000001f) < 0.00001f)))
                    {
                        return;
                    }
                    // Cash is divided by price and then by 1.003, which keeps a margin of 0.3% on
                    // top of the cost, and the cast truncates toward zero. For example, 1000.00 at
                    // 2.50 gives 400 / 1.003 ≈ 398.8, shown as 398.
                    UInt64 num = (UInt64)((available / price) / (1.003f));
                    canbuy_num.Content = num.ToString();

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
        /// The same calculation as product_price_TextChanged without the try block, so a price text
        /// that does not parse throws to the caller, buyfun_thread.
        /// </summary>
        private void product_price_num()
        {
            if (product_price.Text.Length > 0)
            {
                double available = double.Parse(available_money.Content.ToString());
                double price = double.Parse(product_price.Text);
                if ((Math.Abs(available - 0.0000001f) < 0.00001f) || ((Math.Abs(price - 0.0000001f) < 0.00001f)))
                {
                    return;
                }
                UInt64 num = (UInt64)((available / price) / (1.003f));
                canbuy_num.Content = num.ToString();

            }
            else
            {
                canbuy_num.Content = "0";
            }
        }

        /// <summary>
        /// Puts half of canbuy_num into the amount box with integer division, e.g. 398 / 2 = 199.
        /// Parsing relies on canbuy_num holding a whole number; the handlers here only ever write a
        /// UInt64 value or "0" there.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            { return; }

            UInt64 amount = UInt64.Parse(canbuy_num.Content.ToString()) / 2;
            product_num.Text = amount.ToString();

        }

        /// <summary>
        /// One third of canbuy_num, rounded down by integer division: 398 gives 132.
        /// </summary>
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            { return; }
            UInt64 amount = UInt64.Parse(canbuy_num.Content.ToString()) / 3;
            product_num.Text = amount.ToString();
        }

        /// <summary>
        /// One quarter of canbuy_num, rounded down: 398 gives 99.
        /// </summary>
        private void btn4_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            { return; }
            UInt64 amount = UInt64.Parse(canbuy_num.Content.ToString()) / 4;
            product_num.Text = amount.ToString();


        }

        /// <summary>
        /// One fifth of canbuy_num, rounded down: 398 gives 79.
        /// </summary>
        private void btn5_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            { return; }
            UInt64 amount = UInt64.Parse(canbuy_num.Content.ToString()) / 5;
            product_num.Text = amount.ToString();

        }
        private void datagridburielist_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {

        }

        /// <summary>
        /// Cancels the selected orders. The ids of rows whose isselect flag is set are joined with
        /// commas, e.g. ids 5 and 9 give "5,9". With nothing selected the joined string is empty
        /// and the request is still sent. The ids are collected before the login check, and there
        /// is no token-length check here.
        /// </summary>
        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            List<string> mylist = new List<string>();
            for (int i = 0; i < BuriedList.Count(); i++)
            {
                if (BuriedList[i].isselect)
                {
                    mylist.Add(BuriedList[i].str_id);
                }
            }
            string str = string.Join(",", mylist.ToArray());

            if (!(Application.Current as App).IsUserLogin)
            {
                return;
            }


            PostHelper post_cancel = new PostHelper();
            string sl_url = "Buried.BuriedDelete";

            string url = (Application.Current as App).getip() + "service=" + sl_url;

            string user_id = (Application.Current as App).user_id;

            // The signed string puts the id list first: ids + service name + token + user id.
            string data_sd = (str + sl_url + (Application.Current as App).token + user_id);
            string sign = post_cancel.getmd5(data_sd);

            StringBuilder PostData = new StringBuilder();

            Console.WriteLine(sign);
            PostData.Append("sign=" + sign);
            PostData.Append("&user_id=" + user_id);
            PostData.Append("&token=" + (Application.Current as App).token);
            PostData.Append("&ids=" + str);

            string ret_result = post_cancel.PostHttp(url, PostData.ToString());
            ret_result = post_cancel.ConvertJsonString(ret_result);
            if (ret_result == "")
            {
                return;
            }
            JObject jb = (JObject)JsonConvert.DeserializeObject(ret_result);

            if (jb["ret"].ToString() == "200")
            {
                if (jb["data"]["code"].ToString() == "0")
                {
                    // On success the selected rows are removed locally instead of fetching the
                    // list again. The loop walks from the end, because removing an item shifts
                    // every later index down; a forward loop would skip the row right after each
                    // removal.
                    for (int i = BuriedList.Count() - 1; i >= 0; i--)
                    {
                        if (BuriedList[i].isselect)
                        {
                            BuriedList.Remove(BuriedList[i]);
                        }
                    }
                    MessageBox.Show(jb["data"]["msg"].ToString(), "星河交易平台");
                }
                else
                {
                    MessageBox.Show(jb["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jb["msg"].ToString());
            }
        }

        /// <summary>
        /// Sends the selected orders for trading. Ids are collected and signed in the same way as
        /// in btn_delete_Click, under a different service name. On success the whole list is
        /// fetched again, queued on the dispatcher, instead of rows being removed locally.
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            List<string> mylist = new List<string>();
            for (int i = 0; i < BuriedList.Count(); i++)
            {
                if (BuriedList[i].isselect)
                {
                    mylist.Add(BuriedList[i].str_id);
                }
            }
            string str = string.Join(",", mylist.ToArray());

            if (!(Application.Current as App).IsUserLogin)
            {
                return;
            }


            PostHelper post_trade = new PostHelper();
            string sl_url = "Buried.BuriedTrade";

            string url = (Application.Current as App).getip() + "service=" + sl_url;

            string user_id = (Application.Current as App).user_id;

            string data_sd = (str + sl_url + (Application.Current as App).token + user_id);
            string sign = post_trade.getmd5(data_sd);

            StringBuilder PostData = new StringBuilder();

            Console.WriteLine(sign);
            PostData.Append("sign=" + sign);
            PostData.Append("&user_id=" + user_id);
            PostData.Append("&token=" + (Application.Current as App).token);
            PostData.Append("&ids=" + str);

            string ret_result = post_trade.PostHttp(url, PostData.ToString());
            ret_result = post_trade.ConvertJsonString(ret_result);
            Console.Write(ret_result);
            if (ret_result == "")
            {
                return;
            }
            JObject jb = (JObject)JsonConvert.DeserializeObject(ret_result);

            if (jb["ret"].ToString() == "200")
            {
                if (jb["data"]["code"].ToString() == "0")
                {
                    string msg = jb["data"]["msg"].ToString();
                    btn_submit.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getburie_list));
                    MessageBox.Show(msg, "星河交易平台");


                }
                else
                {
                    MessageBox.Show(jb["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jb["msg"].ToString());
            }
        }

        /// <summary>
        /// Sets every row's isselect flag, so the next delete or submit includes every listed
        /// order.
        /// </summary>
        private void all_select_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < BuriedList.Count(); i++)
            {
                BuriedList[i].isselect = true;
            }
        }

        /// <summary>
        /// Flips every row's flag, so selected rows become unselected and the rest become selected.
        /// </summary>
        private void re_select_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < BuriedList.Count(); i++)
            {
                if (BuriedList[i].isselect)
                {
                    BuriedList[i].isselect = false;
                }
                else
                {
                    BuriedList[i].isselect = true;
                }
            }
        }

        /// <summary>
        /// Clears every flag; a delete or submit after this sends an empty id list.
        /// </summary>
        private void no_select_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < BuriedList.Count(); i++)
            {
                BuriedList[i].isselect = false;

            }
        }

        /// <summary>
        /// Rebuilds the product combo box from App.prouctidlists. Each item's text is an entry's
        /// outnum, and product_id_SelectionChanged later compares that text with main_3 in
        /// App.product_list.
        /// </summary>
        private void product_id_Loaded(object sender, RoutedEventArgs e)
        {
            int num = (Application.Current as App).prouctidlists.Count;
            product_id.Items.Clear();
            for (int i = 0; i < num; i++)
            {
                // Combo items are built anew from each entry's outnum in list order, each time
                // the combo box loads.
                string product = (Application.Current as App).prouctidlists[i].outnum.ToString();
                ComboBoxItem aa = new ComboBoxItem();
                aa.Content = product;
                product_id.Items.Add(aa);
            }

        }


        /// <summary>
        /// Raises the price by 0.01 and shows it with two decimals, e.g. 2.50 becomes "2.51". The
        /// float constant widens to a double slightly below 0.01, and the "0.00" format rounds that
        /// away. Setting the text fires product_price_TextChanged, which updates canbuy_num.
        /// </summary>
        private void price_add_Click(object sender, RoutedEventArgs e)
        {
            // Text that is not a number leaves the price as it is.
            if (double.TryParse(product_price.Text, out double typed))
            {
                double num;
                num = typed + 0.01f;
                product_price.Text = num.ToString("0.00");

            }
        }

        /// <summary>
        /// The ten price double-click handlers copy one order-book field into the price box unless
        /// it shows "-": sell levels 1 to 5 read extend_11 to extend_15, buy levels 1 to 5 read
        /// extend_1 to extend_5. Each copy fires product_price_TextChanged.
        /// </summary>
        private void sell_price5_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (extend_15.Text.ToString() != "-")
            {
                product_price.Text = extend_15.Text.ToString();
            }
        }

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
        /// Buy level 1 reads extend_1; buy levels 2 to 5 follow in order up to extend_5.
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
        /// The ten volume double-click handlers copy one field into the amount box unless it shows
        /// "-": sell levels 1 to 5 read extend_16 to extend_20, buy levels 1 to 5 read extend_6 to
        /// extend_10.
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
        /// Buy volume level 1 reads extend_6; levels 2 to 5 follow in order up to extend_10.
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
        /// Lowers the price by 0.01 and shows it with two decimals. Results below 0.0001 are
        /// replaced by 0.01, so this button never takes the price under 0.01: 0.01 stays at 0.01,
        /// and a typed 0.005 becomes 0.01. Text that is not a number leaves the price as it is.
        /// </summary>
        private void price_cut_Click(object sender, RoutedEventArgs e)
        {
            if (double.TryParse(product_price.Text, out double typed))
            {
                double num = typed - 0.01f;
                if (num < 0.0001f)
                {
                    num = 0.01f;
                }
                product_price.Text = num.ToString("0.00");

            }
        }

        /// <summary>
        /// Clears the price first, which fires product_price_TextChanged and sets canbuy_num to
        /// "0". It then makes the first App.product_list entry whose main_3 equals the selected
        /// text the DataContext of the control, so its bindings show that product. With no match
        /// the old DataContext stays, though the price has already been cleared. A null selection
        /// throws into the empty catch.
        /// </summary>
        private void product_id_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                product_price.Text = "";
                string select_str = (product_id.SelectedItem as ComboBoxItem).Content.ToString();
                int num = (Application.Current as App).product_list.Count;
                for (int i = 0; i < num; i++)
                {
                    if (select_str == (Application.Current as App).product_list[i].main_3)
                    {
                        this.DataContext = (Application.Current as App).product_list[i];
                        break;
                    }
                }

            }
            catch
            {
            }

        }

        /// <summary>
        /// Adds one to the amount; a negative result is raised to zero, so a typed "-5" becomes
        /// "0".
        /// </summary>
        private void amount_add_Click(object sender, RoutedEventArgs e)
        {
            // Text that is not a whole number leaves the amount as it is.
            if (long.TryParse(product_num.Text, out long typed))
            {
                long i;
                i = typed + 1;
                if (i < 0)
                {
                    i = 0;
                }
                product_num.Text = i.ToString();

            }
            return;
        }

        /// <summary>
        /// Subtracts one from the amount without going below zero: "0" stays "0", and "3" becomes
        /// "2". Text that is not a whole number leaves the amount as it is.
        /// </summary>
        private void amount_cut_Click(object sender, RoutedEventArgs e)
        {
            if (long.TryParse(product_num.Text, out long typed))
            {
                long i;
                i = typed - 1;
                if (i < 0)
                {
                    i = 0;
                }
                product_num.Text = i.ToString();

            }
            return;
        }

    }
}
