/*
 * Lists the user's completed trades between two picked dates using the Commission.TradeList
 * service. The refresh click clears the row collection and queues get_revoke_list on the control's
 * dispatcher. That method turns the dates into epoch seconds, posts them with a sign, and rebuilds
 * Revokeorderlist from data.info with readable times and labels. The grid is pointed at that same
 * collection after each successful query. Apart from unpicked dates, which get their own prompt,
 * any exception ends in one generic failure message.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SybeLio
{
    /// <summary>
    /// Interaction logic for history_dealed_window.xaml
    /// </summary>
    public partial class History_Dealed_Window : UserControl
    {
        /// <summary>
        /// Parameterless delegate type used only to hand get_revoke_list to Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void NextPrimeDelegate();
        /// <summary>
        /// Rows shown in DataGridList; the collection is cleared and refilled rather than replaced,
        /// so the grid keeps the same object.
        /// </summary>
        ObservableCollection<useclass.Trad_order_list> Revokeorderlist = new ObservableCollection<useclass.Trad_order_list>();

        /// <summary>
        /// Takes whole seconds since the 1970 UTC epoch as a string and appends seven zeros to turn
        /// them into ticks, since one second is 10,000,000 ticks of 100 ns. It then returns the
        /// result in local time. For "60" the ticks are 600000000, which is one minute past the
        /// epoch before the local shift. A string that is not all digits makes long.Parse throw.
        /// </summary>
        private DateTime StampToDateTime(String timeStamp)
        {

            DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow).ToLocalTime();
        }
        /// <summary>
        /// Queries completed trades between the two picked dates. Any exception shows one failure
        /// message.
        /// </summary>
        private void get_revoke_list()
        {
            try
            {
                PostHelper postHper = new PostHelper();
                string method = "Commission.TradeList";
                string URIMETHOD = ((App)Application.Current).getip() + "service=" + method;
                string user_id = ((App)Application.Current).user_id;

                DateTime beginDate;
                DateTime endDate;

                // Both dates are needed; a cleared picker sends nothing.
                if (this.datepicker1.SelectedDate == null || this.datepicker2.SelectedDate == null)
                {
                    MessageBox.Show("请选择日期");
                    return;
                }
                beginDate = Convert.ToDateTime(this.datepicker1.SelectedDate);
                endDate = Convert.ToDateTime(this.datepicker2.SelectedDate);
                // Moves the end to the next midnight so the whole end day is included; picking the
                // same day in both pickers gives a one-day window, 86,400 seconds wide.
                endDate = endDate.AddDays(1);

                // Picked dates are local midnights; they are turned into UTC before being measured
                // from the 1970 epoch, so the seconds sent are those of the local day.
                TimeSpan startSpan = beginDate.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                TimeSpan endSpan = endDate.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);

                // Convert.ToInt64 rounds the total seconds to a whole number, which is then sent
                // as text.
                var start_time1 = Convert.ToInt64(startSpan.TotalSeconds).ToString();
                var end_time1 = Convert.ToInt64(endSpan.TotalSeconds).ToString();
                // The sign values follow the alphabetical order of their parameter names:
                // end_time, service (the method name), start_time, token, user_id. Reordering them
                // changes the sign sent.
                string msstr = end_time1 + method + start_time1 + ((App)Application.Current).token + user_id;
                msstr = postHper.getmd5(msstr);
                StringBuilder paraUrlCoded = new StringBuilder();
                Console.WriteLine(msstr);
                paraUrlCoded.Append("sign=" + msstr);
                paraUrlCoded.Append("&user_id=" + user_id);
                paraUrlCoded.Append("&token=" + ((App)Application.Current).token);
                paraUrlCoded.Append("&start_time=" + start_time1);
                paraUrlCoded.Append("&end_time=" + end_time1);
                string result = postHper.PostHttp(URIMETHOD, paraUrlCoded.ToString());
                result = postHper.ConvertJsonString(result);
                // An empty converted reply returns without touching the grid; the click handler
                // has already cleared the rows.
                if (result == "") return;
                Console.Write(result);
                JObject jo = (JObject)JsonConvert.DeserializeObject(result);
                if (jo["ret"].ToString() == "200")
                {
                    var ret_data_code = jo["data"]["code"].ToString();//0为正常 其它为失败
                    if (ret_data_code == "0")
                    {
                        // Number of data.info entries; each becomes one Trad_order_list row.
                        var count = jo["data"]["info"].Count();
                        Revokeorderlist.Clear();
                        for(var i=0;i<count;i++)
                        {                           
                            useclass.Trad_order_list temp_order=new useclass.Trad_order_list();
                            var id = jo["data"]["info"][i]["id"].ToString();
                            var item_id = jo["data"]["info"][i]["item_id"].ToString();
                            var order_price = jo["data"]["info"][i]["order_price"].ToString();
                            var order_amount = jo["data"]["info"][i]["order_amount"].ToString();
                            var direction = jo["data"]["info"][i]["direction"].ToString();
                            var trade_time = jo["data"]["info"][i]["trade_time"].ToString();
                            var flag = jo["data"]["info"][i]["flag"].ToString();
                            var trade_fee = jo["data"]["info"][i]["trade_fee"].ToString();
                            var trade_value = jo["data"]["info"][i]["trade_value"].ToString();
                            var trade_amount = jo["data"]["info"][i]["trade_amount"].ToString();
                            var trade_price = jo["data"]["info"][i]["trade_price"].ToString();

                            temp_order.str_id = id;
                            // The shown code comes from the raw item_id, and the name is then
                            // looked up by that shown code, so these two lines must stay in this
                            // order.
                            temp_order.str_item_id_show = ((App)System.Windows.Application.Current).getout_id(item_id);
                            temp_order.str_item_name = ((App)System.Windows.Application.Current).getproduct_name(temp_order.str_item_id_show);
                            temp_order.str_amount = order_amount;
                            temp_order.str_price = order_price;
                            // trade_time is epoch seconds and is shown in local time in this fixed
                            // format.
                            temp_order.str_add_time = StampToDateTime(trade_time).ToString("yyyy-MM-dd HH:mm:ss");
                            // Only "0" gets the first direction label; every other value gets the
                            // second.
                            if (direction == "0")
                            {
                                temp_order.str_direction = "买";
                            }
                            else
                            {
                                temp_order.str_direction = "卖";
                            }
                            // Flags "0", "1" and "2" each map to a label; any other value leaves
                            // str_flag unset.
                            if (flag == "0")
                            {
                                temp_order.str_flag = "否";
                            }
                            else if (flag == "1")
                            {
                                temp_order.str_flag = "主动买";
                            }
                            else if (flag == "2")
                            {
                                temp_order.str_flag =  "主动卖";
                            }
                            temp_order.str_trade_amount = trade_amount;
                             temp_order.str_trade_fee = trade_fee;
                             temp_order.str_trade_value = trade_value;
                             temp_order.str_trade_price = trade_price;
                            // Called only once every field of the row is filled, just before the
                            // row is added.
                            temp_order.settextcolor();
                            Revokeorderlist.Add(temp_order);
                        }
                        DataGridList.DataContext = Revokeorderlist;
                    }
                    else
                    {
                        // When data.code is not "0", the reason comes from data.msg and is shown
                        // with the same caption as the ret failure below.
                        MessageBox.Show((jo["data"]["msg"]).ToString(), "隆邑交易平台");

                    }
                }
                else
                {
                    MessageBox.Show((jo["msg"]).ToString(), "隆邑交易平台");
                }
            }
            catch
            {
                // Reached by any exception in the try, such as a failed parse, a missing JSON key
                // or anything PostHttp throws.
                MessageBox.Show("历史成交获取失败");
            }

        }
        public History_Dealed_Window()
        {
            InitializeComponent();
            // Both pickers start at today, so the first query covers today only.
            this.datepicker1.SelectedDate = DateTime.Today;
            this.datepicker2.SelectedDate = DateTime.Today;
        }

        private void updatebtn_Click(object sender, RoutedEventArgs e)
        {
            // Empties the collection before the query runs; get_revoke_list clears it again before
            // refilling.
            Revokeorderlist.Clear();
            // BeginInvoke queues the query on this control's dispatcher thread and returns, so the
            // click handler finishes before the request is sent; the request itself still runs on
            // that thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new NextPrimeDelegate(get_revoke_list));
        }

    }
}
