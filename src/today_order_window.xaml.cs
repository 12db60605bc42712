/*
 * Shows the current user's orders placed since the start of the UTC day. The constructor binds the
 * control's own Revokeorderlist to the grid and then queues get_revoke_list on the dispatcher.
 * That method signs and posts a Commission.ShowList request and turns each returned record into an
 * Order_List row. Each row carries the product name, direction, local add time, remaining amount
 * and a normal-or-revoked status. The collection is observable and is bound before the fetch, so
 * the grid follows the Clear and each Add as they happen.
 */
using System;
using System.Collections.ObjectModel;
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
    /// today_order_window.xaml 的交互逻辑
    /// </summary>
    public partial class Today_Order_Window : UserControl
    {
        /// <summary>
        /// Matches the void, parameterless get_revoke_list, so it can be handed to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void NextPrimeDelegate();


      

        /// <summary>
        /// Owned by this control alone and bound to the grid once in the constructor, so later
        /// refills need no rebinding.
        /// </summary>
        ObservableCollection<useclass.Order_List> Revokeorderlist = new ObservableCollection<useclass.Order_List>();
        
        /// <summary>
        /// Converts a Unix time in whole seconds, given as a decimal string, to local time. The
        /// seven appended zeros turn seconds into ticks, so "90" becomes 90 seconds after the
        /// epoch.
        /// </summary>
        DateTime StampToDateTime(string timeStamp)
        {
            DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); 
            long lTime = long.Parse(timeStamp + "0000000"); 
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow).ToLocalTime();
        }

        /// <summary>
        /// Fetches the user's orders since today's UTC midnight into Revokeorderlist. Any failure,
        /// including no response, shows one failure message.
        /// </summary>
        private void get_revoke_list()
        {
            try
            {
                PostHelper mess_post = new PostHelper();
                string str_service = "Commission.ShowList";
                string url = (Application.Current as App).getip() + "service=" + str_service;

                string user_id = (Application.Current as App).user_id;
                // One reading of the clock, so the parts below come from the same moment.
                DateTime now = DateTime.UtcNow;
                int hour = now.Hour;
                int minute = now.Minute;
                int second = now.Second;

                // Leaves the days since the epoch plus the sub-second part of now, so
                // str_start_time is today's UTC midnight in seconds, rounded by Convert.ToInt64.
                TimeSpan ts1 = now - new DateTime(1970, 1, 1, hour, minute, second, 0);
                string str_start_time = Convert.ToInt64(ts1.TotalSeconds).ToString();
                // Same sign recipe as the trade list, with this service's name as the first part.
                string str_sign = str_service + str_start_time + (Application.Current as App).token + user_id;
                str_sign = mess_post.getmd5(str_sign);
                StringBuilder param = new StringBuilder();
                Console.WriteLine(str_sign);
                param.Append("sign=" + str_sign);
                param.Append("&user_id=" + user_id);
                param.Append("&token=" + (Application.Current as App).token);
                param.Append("&start_time=" + str_start_time);

                string ret = mess_post.PostHttp(url, param.ToString());
                ret = mess_post.ConvertJsonString(ret);
                // A response that is not a JSON object makes this cast throw, which ends in the
                // failure message.
                JObject jj = (JObject)JsonConvert.DeserializeObject(ret);

                if (jj["ret"].ToString() == "200")
                {
                    if (jj["data"]["code"].ToString() == "0")
                    {
                        int count = jj["data"]["info"].Count();

                        // Cleared only once both status codes have passed, so a rejected request
                        // keeps the previous rows on screen.
                        Revokeorderlist.Clear();
                        for (int i = 0; i < count; i++)
                        {
                            useclass.Order_List temp_orderlist = new useclass.Order_List();

                            string str_id = jj["data"]["info"][i]["id"].ToString();
                            string str_item_id = jj["data"]["info"][i]["item_id"].ToString();
                            // The order's price and amount come from the commission_* fields in
                            // this service's records.
                            string str_order_price = jj["data"]["info"][i]["commission_price"].ToString();
                            string str_order_amount = jj["data"]["info"][i]["commission_amount"].ToString();

                            string str_direction = jj["data"]["info"][i]["direction"].ToString();
                            string str_add_time = jj["data"]["info"][i]["add_time"].ToString();
                            string str_status = jj["data"]["info"][i]["status"].ToString();
                            string str_remain_amount = jj["data"]["info"][i]["remain_amount"].ToString();

                            temp_orderlist.str_id = str_id;
                            temp_orderlist.str_item_id_show = (Application.Current as App).getout_id(str_item_id);
                            temp_orderlist.str_item_name = (Application.Current as App).getproduct_name(temp_orderlist.str_item_id_show);
                            temp_orderlist.str_amount = str_order_amount;
                            temp_orderlist.str_price = str_order_price;
                            // This format puts two spaces between the date and the time.
                            temp_orderlist.str_add_time = StampToDateTime(str_add_time).ToString("yyyy-MM-dd  HH:mm:ss");
                            temp_orderlist.str_remain_amount = str_remain_amount;
                            if (str_direction == "0")
                            {
                                temp_orderlist.str_direction = "买";
                            }
                            else
                            {
                                temp_orderlist.str_direction = "卖";
                            }

                            // Only status "0" counts as a normal order; every other value is shown
                            // as revoked.
                            if (str_status == "0")
                            {
                                temp_orderlist.str_revoke_status = "正常订单";
                            }
                            else
                            {
                                temp_orderlist.str_revoke_status = "已撤单";
                            }

                            temp_orderlist.settextcolor();
                            Revokeorderlist.Add(temp_orderlist);
                        }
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
                MessageBox.Show("当日委托获取失败");
            }
        }

       
        public Today_Order_Window()
        {
            InitializeComponent();
            // Bound before the fetch is queued, so the grid is attached to the empty collection
            // from the start.
            DataGridList.DataContext = Revokeorderlist;
            // Queued at Normal priority, so the request runs on the dispatcher's thread after the
            // constructor has returned.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(get_revoke_list));

        }


     
    }
}
