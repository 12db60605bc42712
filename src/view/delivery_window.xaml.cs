/*
 * Lets the user request delivery of a held product, either by express to a typed address or by
 * pickup at one of five fixed places, and lists past delivery requests. Network work is queued
 * with Dispatcher.BeginInvoke, so each request runs later on the UI thread: the constructor and
 * the refresh button queue getdelivery_list, a chosen or typed product queues getava_product_num,
 * and a confirmed OK click queues deliveryfun_thread, which queues getdelivery_list again on
 * success. Each request posts form text signed with an MD5 of its values plus service, token and
 * user id, and accepts a reply only when ret is 200 and data.code is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SybeLio.useclass;
namespace SybeLio.view
{
    /// <summary>
    /// delivery_window.xaml 的交互逻辑
    /// </summary>
    public partial class Delivery_Window : UserControl
    {

        /// <summary>
        /// Parameterless signature used to wrap every method this control queues with
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void NextPrimeDelegate();
        /// <summary>
        /// Backing list shown by Lst_Position; a List raises no change events, so getdelivery_list
        /// clears and refills this same instance and then calls Items.Refresh.
        /// </summary>
        List<Delivery_Orderlist> orderlist = new List<Delivery_Orderlist>();
        public Delivery_Window()
        {
            InitializeComponent();
            // Binding the instance once works because later loads change it in place rather than
            // replacing it.
            Lst_Position.DataContext = orderlist;
            // deliveryfun_thread reads this date as add_date, so it starts as today.
            datepicker.SelectedDate = DateTime.Now;
            // Queued rather than called so the first list load runs after construction finishes.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
   new Delivery_Window.NextPrimeDelegate(getdelivery_list));
        }

        private void addressstylebtn_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void selfstylebtn_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Empty text skips the name lookup, and an empty name from getproduct_name returns without
        /// touching product_name or the available amount; any exception shows the fixed message.
        /// </summary>
        private void product_id_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                String tempname = "";
                if (product_id.Text.Length != 0)
                {
                    tempname = ((App)Application.Current).getproduct_name(product_id.Text);
                }
                if (tempname.Length == 0)
                {
                    return;
                }
                product_name.Content = tempname;

                // Queued so the amount request runs after this focus handler returns, still
                // reading product_id.Text.
                product_id.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Delivery_Window.NextPrimeDelegate(getava_product_num));
            }
            catch
            {
                MessageBox.Show("目前不能获取产品信息");
            }
        }

        /// <summary>
        /// Asks the server how much of the selected product the user holds and writes data.amount
        /// into product_canuse_num. The sign is the MD5 of item id, service, token and user id
        /// joined in that order; a non-zero data.code or a ret other than 200 shows the server's
        /// message, and a missing key or a reply that is not a JSON object throws into the catch.
        /// </summary>
        public void getava_product_num()
        {
            try
            {


            PostHelper posthelper = new PostHelper();
            String service = "Assets.ShowItemInfoById";
            String url = (((App)Application.Current).getip()) + "service=" + service;
            String userid = ((App)Application.Current).user_id;
            // getuse_id turns the number shown in the box into the item id used both in the sign
            // and in the body.
            String produceid = ((App)Application.Current).getuse_id(product_id.Text);
            String sign = produceid + service + ((App)Application.Current).token + userid;
            sign = posthelper.getmd5(sign);
            StringBuilder sb = new StringBuilder();
            Console.WriteLine(sign);
            sb.Append("sign=" + sign);
            sb.Append("&item_id=" + produceid);
            sb.Append("&user_id=" + userid);
            sb.Append("&token=" + ((App)Application.Current).token);
            String jsoninfo = posthelper.PostHttp(url, sb.ToString());
            jsoninfo = posthelper.ConvertJsonString(jsoninfo);
            var jo = (JObject)JsonConvert.DeserializeObject(jsoninfo);
            if (jo["ret"].ToString() == "200")
            {
                if (jo["data"]["code"].ToString() == "0")
                {
                    product_canuse_num.Text = jo["data"]["amount"].ToString();
                }
                else
                {
                    MessageBox.Show(jo["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jo["msg"].ToString());
            }
        }
            catch
            {
                MessageBox.Show("获取产品信息失败");
            }
        }

        /// <summary>
        /// Checks only that fields are non-empty, not that the amount is a number; address, phone
        /// and consignee are required only for express delivery. Any result but OK, including
        /// closing the box, cancels.
        /// </summary>
        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            if (product_id.Text.Length == 0)
            {
                MessageBox.Show("产品序号不能为空");
                return;
            }
            if (delivery_num.Text.Length == 0)
            {
                MessageBox.Show("交割数量不能为空");
                return;
            }
            if (addressstylebtn.IsChecked == true)
            { 
                if (delivery_address.Text.Length == 0)
                {
                    MessageBox.Show("交割地址不能为空");
                    return;
                }
                if (user_phone.Text.Length == 0)
                {
                    MessageBox.Show("联系不能为空");
                    return;
                }
                if (delivery_user_name.Text.Length == 0)
                {
                    MessageBox.Show("收货人不能为空");
                    return;
                }
            }
            MessageBoxResult rs = MessageBox.Show("确定交割", "示例交易平台", MessageBoxButton.OKCancel);
            if (rs.ToString() != MessageBoxResult.OK.ToString())
            {
                return;
            }

            // The request itself is queued so this click handler returns before the post.
            OK_btn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
   new Delivery_Window.NextPrimeDelegate(deliveryfun_thread));
        }

        /// <summary>
        /// Builds one of two requests: express (method 1) also signs address, mobile and name,
        /// while pickup (method 0) signs only the shared fields. In both, the signed values appear
        /// in alphabetical order of their parameter names, followed by service, token and user id,
        /// and the sign uses the raw text while the body carries the escaped text.
        /// </summary>
        public void deliveryfun_thread()
        {
            PostHelper posthelper = new PostHelper();

            String service = "Assets.UserItemDelivery";
            String url = (((App)Application.Current).getip()) + "service=" + service;
            String userid = ((App)Application.Current).user_id;

            String amount_ = delivery_num.Text;
            String deliveryaddress = delivery_address.Text;

            // SelectedDate is nullable; with no date chosen, Convert.ToDateTime of null gives
            // DateTime.MinValue, so add_date becomes "1-1-1".
            DateTime adddate = Convert.ToDateTime(datepicker.SelectedDate);

            // Parts are not zero-padded: month 3 and day 9 end the text as "-3-9", and this exact
            // text is both signed and sent.
            String add_date = adddate.Year.ToString() + "-" + adddate.Month.ToString() + "-" + adddate.Day.ToString();
            string itemid = ((App)Application.Current).getuse_id(product_id.Text);
            String sign;
            StringBuilder sb = new StringBuilder();
            if (addressstylebtn.IsChecked == true)
            {
                String method = "1";//1-快递 0-自提
                String mobile = user_phone.Text;
                String pname = delivery_user_name.Text;
                sign = add_date + deliveryaddress + amount_ + itemid + method+ mobile+ pname + service + ((App)Application.Current).token + userid;
                sign = posthelper.getmd5(sign);
                Console.WriteLine(sign);
                sb.Append("sign=" + sign);
                sb.Append("&user_id=" + userid);
                sb.Append("&token=" + ((App)Application.Current).token);
                sb.Append("&amount=" + amount_);
                sb.Append("&item_id=" + itemid);
                sb.Append("&method=" + method);
                sb.Append("&add_date=" + add_date);
                // Typed text is URL-encoded, so an '&' or '=' in it reaches the server as signed.
                sb.Append("&name=" + Uri.EscapeDataString(pname));
                sb.Append("&address=" + Uri.EscapeDataString(deliveryaddress));
                sb.Append("&mobile=" + Uri.EscapeDataString(mobile));
            }
            else
            {
                // Pickup uses the name of the checked place; with none checked, deliveryaddress
                // keeps the text typed in delivery_address.
                String method = "0";//1-快递 0-自提
                if (btn1.IsChecked == true)
                {
                    deliveryaddress = "济南";
                }
                else if (btn2.IsChecked == true)
                {
                    deliveryaddress = "菏泽";
                }
                else if (btn3.IsChecked == true)
                {
                    deliveryaddress = "北京";
                }
                else if (btn4.IsChecked == true)
                {
                    deliveryaddress = "上海";
                }
                else if(btn5.IsChecked == true)
                {
                    deliveryaddress = "沈阳";
                }
                sign = add_date + deliveryaddress + amount_ + itemid + method + service + ((App)Application.Current).token + userid;
                sign = posthelper.getmd5(sign);
                Console.WriteLine(sign);
                sb.Append("sign=" + sign);
                sb.Append("&user_id=" + userid);
                sb.Append("&token=" + ((App)Application.Current).token);
                sb.Append("&amount=" + amount_);
                sb.Append("&item_id=" + itemid);
                sb.Append("&method=" + method);
                sb.Append("&add_date=" + add_date);
                sb.Append("&address=" + Uri.EscapeDataString(deliveryaddress));
            }
            // Runs after both branches, so it catches the pickup case with no place checked and an
            // empty text box; express input was already checked in OK_btn_Click.
            if (deliveryaddress == "")
            {
                MessageBox.Show("地址不能为空");
                return;
            }
            // No reply, or one that is not the expected JSON, shows that the request failed.
            try
            {
            String jsoninfo = posthelper.PostHttp(url, sb.ToString());
            jsoninfo = posthelper.ConvertJsonString(jsoninfo);
            Console.Write(jsoninfo);

            var jo = (JObject)JsonConvert.DeserializeObject(jsoninfo);
            if (jo["ret"].ToString() == "200")
            {
                if (jo["data"]["code"].ToString() == "0")
                {
                    // The server's message is shown first; the list reload is queued only on this
                    // success path, so the new request then appears in the list.
                    MessageBox.Show(jo["data"]["msg"].ToString(), "示例交易平台");
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Delivery_Window.NextPrimeDelegate(getdelivery_list));

                }
                else
                {
                    MessageBox.Show(jo["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jo["msg"].ToString());
            }
        }
            catch
            {
                MessageBox.Show("交割申请失败");
            }
        }
        /// <summary>
        /// Appending seven zeros turns seconds into 100 ns ticks: "60" becomes 600,000,000 ticks,
        /// one minute after 1970-01-01 UTC. Non-digit text makes long.Parse throw.
        /// </summary>
        private DateTime StampToDateTime(string timeStamp)
        {
            DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            // ToLocalTime moves the UTC instant into this machine's time zone before the caller
            // formats it.
            return dateTimeStart.Add(toNow).ToLocalTime();
        }

        /// <summary>
        /// Posts start_time with a sign of service, start_time, token and user id in that order,
        /// then rebuilds orderlist from data.data, one Delivery_Orderlist per element.
        /// </summary>
        public void getdelivery_list()
        {
            try
            {


            PostHelper posthelper = new PostHelper();
            String service = "Assets.UserDeliveryList";
            String url = (((App)Application.Current).getip()) + "service=" + service;
            String userid = ((App)Application.Current).user_id;
            // Subtracting a 1970 date carrying today's UTC time of day leaves whole days plus
            // milliseconds, so start_time is about the Unix time of today's UTC midnight: on day
            // 20000 it is 1,728,000,000, or one more when the milliseconds round up.
            // One reading of the clock, so the parts below come from the same moment.
            DateTime now = DateTime.UtcNow;
            int h = now.Hour;
            int m = now.Minute;
            int s = now.Second;
            TimeSpan ts = now - new System.DateTime(1970, 1, 1, h, m, s);
            String start_time = Convert.ToInt64(ts.TotalSeconds).ToString();

            String sign = service + start_time + ((App)Application.Current).token + userid;
            sign = posthelper.getmd5(sign);
            StringBuilder sb = new StringBuilder();
            Console.WriteLine(sign);
            sb.Append("sign=" + sign);
            sb.Append("&user_id=" + userid);
            sb.Append("&token=" + ((App)Application.Current).token);
            sb.Append("&start_time=" + start_time);
            String jsoninfo = posthelper.PostHttp(url, sb.ToString());
            jsoninfo = posthelper.ConvertJsonString(jsoninfo);

            var jo = (JObject)JsonConvert.DeserializeObject(jsoninfo);
            if (jo["ret"].ToString() == "200")
            {
                if (jo["data"]["code"].ToString() == "0")
                {
                    // Counting data.data comes before Clear, so a reply without data.data throws
                    // into the catch and leaves the previous rows shown.
                    int len = jo["data"]["data"].Count();
                    orderlist.Clear();
                    for (int i = 0; i < len; i++)
                    {
                        Delivery_Orderlist temp = new Delivery_Orderlist();
                        String itemid = jo["data"]["data"][i]["item_id"].ToString();
                        String amount = jo["data"]["data"][i]["amount"].ToString();
                        String fee = jo["data"]["data"][i]["fee"].ToString();
                        String time = jo["data"]["data"][i]["add_time"].ToString();
                        String address = jo["data"]["data"][i]["address"].ToString();
                        String contarct = jo["data"]["data"][i]["contract"].ToString();
                        String consignee = jo["data"]["data"][i]["consignee"].ToString();
                        String method = jo["data"]["data"][i]["method"].ToString();
                        String add_date = jo["data"]["data"][i]["add_date"].ToString();
                        temp.str_item_id = itemid;
                        // Each row's name is looked up locally with getproduct_name from its item
                        // id.
                        temp.str_item_name = ((App)Application.Current).getproduct_name(temp.str_item_id);
                        temp.str_amount = amount;
                        temp.str_fee = fee;
                        // add_time is read as Unix seconds and shown as a long date in the current
                        // culture, dropping the time of day.
                        temp.str_add_time = StampToDateTime(time).ToLongDateString();
                        temp.str_add_date = add_date;
                        temp.str_consignee = consignee;
                        temp.str_contarct = contarct;
                        temp.str_address = address;
                        // Same codes deliveryfun_thread sends: "0" shows as 自提 and every other
                        // value as 快递.
                        if(method=="0")
                        {
                            temp.str_method = "自提";
                        }
                        else
                        {
                            temp.str_method = "快递";
                        }
                        orderlist.Add(temp);
                    }
                    // Needed because orderlist raises no change events; without it the view keeps
                    // the old rows.
                    Lst_Position.Items.Refresh();
                }
                else
                {
                    MessageBox.Show(jo["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jo["msg"].ToString());
            }
        }
            catch
            {
                MessageBox.Show("订单列表获取失败");
            }
        }

        /// <summary>
        /// Queues the same reload the constructor runs.
        /// </summary>
        private void update_btn_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new Delivery_Window.NextPrimeDelegate(getdelivery_list));
        }

        /// <summary>
        /// Fills the box with each entry's outnum from prouctidlists in list order; clearing first
        /// keeps a repeated Loaded event from adding duplicates.
        /// </summary>
        private void product_id_Loaded(object sender, RoutedEventArgs e)
        {
            int nlen = (((App)Application.Current).prouctidlists).Count;
            product_id.Items.Clear();
            for (int i = 0; i < nlen; i++)
            {
                String name = (((App)Application.Current).prouctidlists)[i].outnum.ToString();
                ComboBoxItem temp = new ComboBoxItem();
                temp.Content = name;
                product_id.Items.Add(temp);
            }
        }

        /// <summary>
        /// When SelectedItem is not a ComboBoxItem, as when nothing is selected, the cast gives
        /// null and the Content access throws into the empty catch, so nothing happens. Otherwise
        /// it mirrors product_id_LostFocus using the chosen text.
        /// </summary>
        private void product_id_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {


            String productid = (product_id.SelectedItem as ComboBoxItem).Content.ToString();
            String tempname = (((App)Application.Current).getproduct_name(productid));
            if (tempname.Length == 0)
            {
                return;
            }
            product_name.Content = tempname;

            product_id.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Delivery_Window.NextPrimeDelegate(getava_product_num));
        }
            catch
            {

            }
        }
    }

 

}
