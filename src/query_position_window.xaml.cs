/*
 * Fetches the signed-in user's delivery list from the server and shows it in Lst_Position. The
 * constructor binds the list to orderlist and queues getdelivery_list on the dispatcher, and the
 * update button queues it again. Each successful run clears and refills that same orderlist, then
 * refreshes the view. The request is signed by passing the service name, a time value, the token
 * and the user id through post.getmd5. Any failure while sending or parsing shows a single message
 * box.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SybeLio
{
    /// <summary>
    /// query_position_window.xaml 的交互逻辑
    /// </summary>
    public partial class Query_Position_Window : UserControl
    {
        /// <summary>
        /// A parameterless delegate, so getdelivery_list can be handed to Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void NextPrimeDelegate();
        public Query_Position_Window()
        {
            InitializeComponent();
            // This binds the List instance itself. List raises no change notices, so rows appear
            // only because of the Items.Refresh call at the end of getdelivery_list.
            Lst_Position.DataContext = orderlist;
            // The call is queued rather than made directly, so the constructor returns first. The
            // request still runs later on the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getdelivery_list));
        }

        List<useclass.Delivery_Orderlist> orderlist = new List<useclass.Delivery_Orderlist>();
        /// <summary>
        /// Touches Lst_Position and shows message boxes, so it must run on the control's dispatcher
        /// thread.
        /// </summary>
        public  void getdelivery_list()
        {

            try
            {
                PostHelper post = new PostHelper();
                string service = "Assets.UserDeliveryList";
                string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
                string uid = (System.Windows.Application.Current as App).user_id;
                // One reading of the clock, so the parts below come from the same moment.
                DateTime now = DateTime.UtcNow;
                int hour = now.Hour;
                int minute = now.Minute;
                int second = now.Second;
                // The subtracted date carries today's time of day, so the hours, minutes and
                // seconds cancel. ts1 is then the whole days from 1970-01-01 to today plus the
                // current milliseconds. Convert.ToInt64 rounds this, so start_time is the stamp of
                // today's 00:00:00 UTC. It is one second more when the sub-second part is past
                // half. For example, at 13:45:10.200 it is the midnight value.
                TimeSpan ts1 = now - new DateTime(1970, 1, 1, hour, minute, second, 0);
                string start_time = Convert.ToInt64(ts1.TotalSeconds).ToString();
                // The parts are joined with no separators in the order service, start_time, token,
                // uid. Changing that order changes the sign value.
                string signstr = service + start_time + (System.Windows.Application.Current as App).token + uid;
                signstr = post.getmd5(signstr);

                StringBuilder str2 = new StringBuilder();
                Console.WriteLine(signstr);
                str2.Append("sign=" + signstr);
                str2.Append("&user_id=" + uid);
                str2.Append("&token=" + (System.Windows.Application.Current as App).token);
                str2.Append("&start_time=" + start_time);

                string output = post.PostHttp(url, str2.ToString());
                output = post.ConvertJsonString(output);

                // If the reply is not a JSON object, or a key such as ret or data is missing, this
                // cast or the ToString calls below throw, and the catch shows the generic message.
                JObject jo2 = (JObject)JsonConvert.DeserializeObject(output);
                if (jo2["ret"].ToString() == "200")
                {
                    if (jo2["data"]["code"].ToString() == "0")
                    {
                        var count = jo2["data"]["data"].Count(); //获取交割条数
                        // Clearing happens only after code "0", so an error reply leaves the
                        // previous rows in place.
                        orderlist.Clear();
                        for (int i = 0; i < count; i++)
                        {
                            useclass.Delivery_Orderlist order = new useclass.Delivery_Orderlist();
                            // Every field is read unconditionally. A row missing any key makes
                            // ToString on null throw, which abandons the whole list.
                            string item_id = jo2["data"]["data"][i]["item_id"].ToString();
                            string amount = jo2["data"]["data"][i]["amount"].ToString();
                            string fee = jo2["data"]["data"][i]["fee"].ToString();
                            string add_time = jo2["data"]["data"][i]["add_time"].ToString();
                            string address = jo2["data"]["data"][i]["address"].ToString();
                            string contract = jo2["data"]["data"][i]["contract"].ToString();
                            string consignee = jo2["data"]["data"][i]["consignee"].ToString();
                            string method = jo2["data"]["data"][i]["method"].ToString();
                            string add_date = jo2["data"]["data"][i]["add_date"].ToString();

                            order.str_item_id = item_id;
                            order.str_item_name = (System.Windows.Application.Current as App).getproduct_name(order.str_item_id);
                            order.str_amount = amount;
                            order.str_fee = fee;
                            // add_time is taken as Unix seconds. Only the local date is shown, in
                            // the current culture's long date pattern.
                            order.str_add_time = StampToDateTime(add_time).ToLongDateString();
                            order.str_add_date = add_date;
                            order.str_consignee = consignee;
                            order.str_contarct = contract;
                            order.str_address = address;
                            // Any method value other than "0", including an empty one, is shown as
                            // 快递.
                            if (method == "0")
                            {
                                order.str_method = "自提";
                            }
                            else
                            {
                                order.str_method = "快递";
                            }
                            orderlist.Add(order);
                        }
                        // This is needed because orderlist is a plain List that the view cannot
                        // observe.
                        Lst_Position.Items.Refresh();
                    }
                    else
                    {
                        MessageBox.Show(jo2["data"]["msg"].ToString());
                    }
                }
                else
                {
                    MessageBox.Show(jo2["msg"].ToString());
                }
            }
            catch
            {
                MessageBox.Show("交割列表获取失败");
            }         
        }

        /// <summary>
        /// Appending seven zeros multiplies the seconds by 10^7, the number of ticks per second, so
        /// "60" becomes 600000000 ticks, or 60 s. The span is added to the UTC epoch and the sum is
        /// shown in local time. An empty or negative stamp throws.
        /// </summary>
        private DateTime StampToDateTime(string timeStamp)
        {
            DateTime dtstart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtstart.Add(toNow).ToLocalTime();
        }

        private void update_btn_Click(object sender, RoutedEventArgs e)
        {
            // Each click queues another full reload. Because every run clears the list first, the
            // rows end up matching the last reply handled.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getdelivery_list));
        }
    }
}
