/*
 * Lists the user's open commissions and lets the user cancel one. initdatagridlist queues
 * get_revoke_list, which runs only while App.trad_window_num is 4. It fetches the list with a
 * time-based signed request, keeps entries whose status is "0", and binds Revokeorderlist to
 * DataGridList. The cancel button signs a request with the selected row's id and, on success,
 * removes that row from the same collection. The grid shows the removal because the collection is
 * an ObservableCollection. Either request failing shows a message box.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SybeLio
{
    /// <summary>
    /// revoke_window.xaml 的交互逻辑
    /// </summary>
    public partial class Revoke_Window : UserControl
    {
        /// <summary>
        /// Seconds to ticks by appending seven zeros, e.g. "3600" becomes 36000000000 ticks, one
        /// hour after the epoch. Non-numeric input throws.
        /// </summary>
        private DateTime StampToDateTime(String timeStamp)
        {
            DateTime dtstart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtstart.Add(toNow).ToLocalTime();
        }
        /// <summary>
        /// Lets get_revoke_list be passed to Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void NextPrimeDelegate();
        private  void get_revoke_list()
        {

            try
            {
                // The check runs when the queued call executes, so the window number at that
                // moment decides, not the number at queue time.
                if ((System.Windows.Application.Current as App).trad_window_num != 4)  //不是撤单窗口返回
                {
                    return;
                }
                PostHelper post = new PostHelper();
                string service = "Commission.ShowList";
                string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
                string uid = (System.Windows.Application.Current as App).user_id;
                // One reading of the clock, so the parts below come from the same moment.
                DateTime now = DateTime.UtcNow;
                int hour = now.Hour;
                int minute = now.Minute;
                int second = now.Second;
                // The time parts cancel, leaving whole days since 1970 plus the current
                // milliseconds. After rounding, start_time is today's midnight UTC stamp, or one
                // second more when past half a second.
                TimeSpan ts1 = now - new DateTime(1970, 1, 1, hour, minute, second, 0);
                string start_time = Convert.ToInt64(ts1.TotalSeconds).ToString();
                // The list request is signed over service, start_time, token and uid, in that
                // order.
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
                // Writes the raw reply to the console before it is parsed.
                Console.Write(output);
                JObject jo2 = (JObject)JsonConvert.DeserializeObject(output);
                if (jo2["ret"].ToString() == "200")
                {
                    if (jo2["data"]["code"].ToString() == "0")
                    {
                        // Counts the elements of the info array. A missing info key throws and
                        // lands in the catch.
                        var count = jo2["data"]["info"].Count();

                        // Cleared in place rather than replaced, so a grid already bound to this
                        // instance keeps tracking it.
                        Revokeorderlist.Clear();
                        for (int i = 0; i < count; i++)
                        {
                            useclass.Order_List order = new useclass.Order_List();
                            string id = jo2["data"]["info"][i]["id"].ToString();
                            string item_id = jo2["data"]["info"][i]["item_id"].ToString();
                            string commission_price = jo2["data"]["info"][i]["commission_price"].ToString();
                            string commission_amount = jo2["data"]["info"][i]["commission_amount"].ToString();
                            string remain_amount = jo2["data"]["info"][i]["remain_amount"].ToString();
                            string direction = jo2["data"]["info"][i]["direction"].ToString();
                            string add_time = jo2["data"]["info"][i]["add_time"].ToString();

                            // All fields above are read before this status check. A row that lacks
                            // a key aborts the list even if it would have been skipped.
                            if (jo2["data"]["info"][i]["status"].ToString() == "0")
                            {
                                order.str_id = id;
                                // The item id is mapped through App.getout_id, and that mapped
                                // value is both displayed and passed to getproduct_name.
                                order.str_item_id_show = (System.Windows.Application.Current as App).getout_id(item_id);
                                order.str_item_name = (System.Windows.Application.Current as App).getproduct_name(order.str_item_id_show);
                                order.str_amount = commission_amount;
                                order.str_remain_amount = remain_amount;
                                order.str_price = commission_price;
                                // add_time is Unix seconds, shown in local time with a 24-hour
                                // clock.
                                order.str_add_time = StampToDateTime(add_time).ToString("yyyy-MM-dd HH:mm:ss");
                                // Only "0" shows as 买; any other direction shows as 卖.
                                if (direction == "0")
                                {
                                    order.str_direction = "买";
                                }
                                else
                                {
                                    order.str_direction = "卖";
                                }
                                order.settextcolor();
                                Revokeorderlist.Add(order);
                            }
                        }
                        // Assigning DataContext on each run is harmless because after the first
                        // run it is the same instance. Later Add and Remove calls reach the grid
                        // through change notices.
                        DataGridList.DataContext = Revokeorderlist;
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
                MessageBox.Show("撤单列表获取失败");
            }


        }

        ObservableCollection<useclass.Order_List> Revokeorderlist = new ObservableCollection<useclass.Order_List>();
        public Revoke_Window()
        {
            InitializeComponent();
        }

        private void revoke_btn_Click(object sender, RoutedEventArgs e)
        {
            // When no user is logged in, the click does nothing and sends no request.
            if (!(System.Windows.Application.Current as App).IsUserLogin)
            {
                return;
            }
            PostHelper post = new PostHelper();
            string service = "Commission.Repeal";
            string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
            //获取撤单ID
            useclass.Order_List selected = DataGridList.SelectedItem as useclass.Order_List;
            // With no row selected, nothing is sent and no message is shown.
            if (selected == null)
            {
                return;
            }
            string id = selected.str_id;
            string uid = (System.Windows.Application.Current as App).user_id;
            // Unlike the list request, the cancel signature has no time part. It joins id,
            // service, token and uid in that order.
            string signstr = id + service + (System.Windows.Application.Current as App).token + uid;
            signstr = post.getmd5(signstr);
            StringBuilder str2 = new StringBuilder();
            Console.WriteLine(signstr);
            str2.Append("sign=" + signstr);
            str2.Append("&user_id=" + uid);
            str2.Append("&token=" + (System.Windows.Application.Current as App).token);
            str2.Append("&id=" + id);

            // This request runs synchronously on the UI thread. No reply, or one that is not the
            // expected JSON, shows that the cancel failed.
            try
            {
                string output = post.PostHttp(url, str2.ToString());
                output = post.ConvertJsonString(output);

                JObject jo2 = (JObject)JsonConvert.DeserializeObject(output);
                if (jo2["ret"].ToString() == "200")
                {
                    if (jo2["data"]["code"].ToString() == "0")
                    {
                        // Removing the matching row from the bound collection updates the grid
                        // without refetching the list.
                        for (int i = 0; i < Revokeorderlist.Count; i++)
                        {
                            if (Revokeorderlist[i].str_id == id)
                            {
                                Revokeorderlist.Remove(Revokeorderlist[i]);
                            }
                        }
                        MessageBox.Show("成功");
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
                MessageBox.Show("撤单失败");
            }
        }

        /// <summary>
        /// This is the entry point for loading. It queues the fetch at Normal priority so it runs
        /// after the current dispatcher work, and the fetch itself returns early unless
        /// trad_window_num is 4.
        /// </summary>
        public void initdatagridlist()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(get_revoke_list));
        }
    }
}
