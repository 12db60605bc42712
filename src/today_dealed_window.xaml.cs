/*
 * Shows the current user's trades for today in a grid. Once the constructor has built the control,
 * it queues get_revoke_list on the dispatcher. That method signs a Commission.TradeList request
 * with an MD5 of the service name, the start of the UTC day, the token and the user id, then posts
 * it. It turns each returned record into a Trad_order_list with display strings for product,
 * direction, flag and local trade time. The rows go into the application-wide tradorderlist, which
 * is cleared first and then bound to the grid, so any other holder of that list sees the latest
 * fetch.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using SybeLio.useclass;

namespace SybeLio
{
    /// <summary>
    /// today_dealed_window.xaml 的交互逻辑
    /// </summary>
    public partial class Today_Dealed_Window : UserControl
    {
        /// <summary>
        /// Matches the void, parameterless get_revoke_list, so it can be handed to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void NextPrimeDelegate();

        DateTime StampToDateTime(string timeStamp)
        {
            // The sum is taken in UTC and shown in local time, with the offset of its own date.
            DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); 
            // Appending seven zeros multiplies the seconds by 10^7, the number of 100-nanosecond
            // ticks in a second, so "90" becomes 900000000 ticks, which is 90 seconds after the
            // epoch. A string that is not an integer, or a value too large for a long once
            // multiplied, makes long.Parse throw.
            long lTime = long.Parse(timeStamp + "0000000"); 
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow).ToLocalTime();
        }

        /// <summary>
        /// Fetches the user's trades for the current UTC day and refills the shared trade list. Any
        /// failure shows one failure message, and the grid keeps whatever the list holds.
        /// </summary>
        private void get_revoke_list()
        {
            try
            {
                PostHelper mess_post = new PostHelper();
                string str_service = "Commission.TradeList";
                string url = (Application.Current as App).getip() + "service=" + str_service;

                string user_id = (Application.Current as App).user_id;
                // One reading of the clock, so the parts below come from the same moment.
                DateTime now = DateTime.UtcNow;
                int hour = now.Hour;
                int minute = now.Minute;
                int second = now.Second;

                // Taking away today's hour, minute and second leaves the whole days since the
                // epoch plus the sub-second part of now. For example, 3 days and 10:20:30.4 after
                // the epoch leaves 3 days and 0.4 s, so TotalSeconds is 259200.4 and
                // Convert.ToInt64 gives 259200.
                TimeSpan ts1 = now - new DateTime(1970, 1, 1, hour, minute, second, 0);
                string str_start_time = Convert.ToInt64(ts1.TotalSeconds).ToString();
                // The hash covers service, start_time, token and user_id concatenated in this
                // order, so reordering them changes the sign.
                string str_sign = str_service + str_start_time + (Application.Current as App).token + user_id;
                str_sign = mess_post.getmd5(str_sign);
                StringBuilder param = new StringBuilder();
                Console.WriteLine(str_sign);
                param.Append("sign=" + str_sign);
                param.Append("&user_id=" + user_id);
                param.Append("&token=" + (Application.Current as App).token);
                param.Append("&start_time=" + str_start_time);

                string ret = mess_post.PostHttp(url, param.ToString());
                // A null response leaves the method with no message, and the shared list and the
                // grid stay as they were.
                if (ret == null)
                {
                    return;
                }
                ret = mess_post.ConvertJsonString(ret);
                JObject jj = (JObject)JsonConvert.DeserializeObject(ret);
                // Rows are rebuilt only when ret is "200" and data.code is "0". Any other value
                // only writes a message to the console and leaves the list untouched.
                if (jj["ret"].ToString() == "200")
                {
                    if (jj["data"]["code"].ToString() == "0")
                    {
                        int count = jj["data"]["info"].Count();

                        (Application.Current as App).tradorderlist.Clear();
                        

                        // If any record lacks one of the keys read below, ToString on the null
                        // token throws. The catch then shows the message with the list already
                        // cleared and partly refilled, and the binding at the end of the loop is
                        // skipped.
                        for (int i = 0; i < count; i++)
                        {

                            Trad_order_list temp_orderlist = new Trad_order_list();

                            string str_id = jj["data"]["info"][i]["id"].ToString();
                            string str_item_id = jj["data"]["info"][i]["item_id"].ToString();
                            string str_order_price = jj["data"]["info"][i]["order_price"].ToString();
                            string str_order_amount = jj["data"]["info"][i]["order_amount"].ToString();

                            string str_direction = jj["data"]["info"][i]["direction"].ToString();
                            string str_add_time = jj["data"]["info"][i]["trade_time"].ToString();
                            string str_flag = jj["data"]["info"][i]["flag"].ToString();
                            string str_trade_fee = jj["data"]["info"][i]["trade_fee"].ToString();
                            string str_trade_value = jj["data"]["info"][i]["trade_value"].ToString();
                            string str_trade_amount = jj["data"]["info"][i]["trade_amount"].ToString();
                            string str_trade_price = jj["data"]["info"][i]["trade_price"].ToString();

                           
                            temp_orderlist.str_id = str_id;
                            // The name lookup takes the converted id rather than the raw item_id,
                            // so this assignment has to come first.
                            temp_orderlist.str_item_id_show = (Application.Current as App).getout_id(str_item_id);
                            temp_orderlist.str_item_name = (Application.Current as App).getproduct_name(temp_orderlist.str_item_id_show);
                            temp_orderlist.str_amount = str_order_amount;
                            temp_orderlist.str_price = str_order_price;
                            temp_orderlist.str_add_time = StampToDateTime(str_add_time).ToString("yyyy-MM-dd HH:mm:ss");
                            
                            // Only "0" counts as a buy; every other direction value is shown as a
                            // sell.
                            if (str_direction == "0")
                            {
                                temp_orderlist.str_direction = "买";
                            }
                            else
                            {
                                temp_orderlist.str_direction = "卖";
                            }

                            // A flag other than "0", "1" or "2" leaves str_flag unassigned on the
                            // new row.
                            if (str_flag == "0")
                            {
                                temp_orderlist.str_flag = "否";
                            }
                            else if (str_flag == "1")
                            {
                                temp_orderlist.str_flag = "主动买";
                            }
                            else if (str_flag == "2")
                            {
                                temp_orderlist.str_flag = "主动卖";
                            }

                            temp_orderlist.str_trade_amount = str_trade_amount;
                            temp_orderlist.str_trade_fee = str_trade_fee;
                            temp_orderlist.str_trade_value = str_trade_value;
                            temp_orderlist.str_trade_price = str_trade_price;

                            // Runs once all of the row's display fields have been filled in.
                            temp_orderlist.settextcolor();
                            (Application.Current as App).tradorderlist.Add(temp_orderlist);
                        }
                        
                        // The DataContext is set only after a full, successful refill of the
                        // shared list.
                        DataGridList.DataContext = (Application.Current as App).tradorderlist;
                    }
                    else
                    {
                        Console.WriteLine(jj["data"]["msg"].ToString());
                    }
                }
                else
                {
                    Console.WriteLine(jj["msg"].ToString());
                }
            }
            catch
            {
                MessageBox.Show("当日成交获取失败");
            }
        }

       
        public Today_Dealed_Window()
        {
            InitializeComponent();
            // Queued at Normal priority, so the request runs on the dispatcher's thread after the
            // constructor has returned and the control has been initialized.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(get_revoke_list));

        }

    }
}
