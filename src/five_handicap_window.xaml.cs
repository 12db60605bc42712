/*
 * Polls the trade history for the current item every three seconds and shows it in trad_grid_list.
 * Each tick posts a signed Market.History request and finds the App.keylinedatalist entry for
 * App.current_item_id. It then replaces that entry's trad_historylist with rows holding an HH:mm
 * time, a price, an amount and a colour chosen by flag. The timer ticks on the UI thread, so the
 * request and the refill briefly block it. A tick does nothing unless
 * App.informationorkeyvalue_num is 1.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using SybeLio.useclass;
using Newtonsoft.Json;

namespace SybeLio
{
    /// <summary>
    /// five_handicap_window.xaml 的交互逻辑
    /// </summary>
    public partial class Five_handicap_Window : UserControl
    {
        DispatcherTimer trad_lisr;

        public Five_handicap_Window()
        {
            InitializeComponent();
            
            // Started in the constructor; DispatcherTimer ticks run on the UI thread, where the
            // grid can be changed directly.
            trad_lisr = new DispatcherTimer();
            trad_lisr.Tick += new EventHandler(Updatetradlist);
            // Days, hours, minutes, seconds, milliseconds: a three-second interval.
            trad_lisr.Interval = new TimeSpan(0, 0, 0, 3, 0);
            trad_lisr.Start();
            
           
           

        }
        /// <summary>
        /// Converts a Unix timestamp in seconds to local time. Appending seven zeros multiplies the
        /// seconds by 10^7, which gives 100-ns ticks. For example, "60" becomes 600000000 ticks,
        /// which is one minute after the epoch.
        /// </summary>
        private DateTime StampToDateTime(string timeStamp)
        {
            DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
             long   lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow).ToLocalTime();
        }


        public void Updatetradlist(object sender, EventArgs e)
        {
            // Every failure inside, from a network error to a missing JSON field, is swallowed, so
            // that tick is skipped and the next one tries again.
            try {

                // Any other value of this App flag skips the tick, though the timer keeps running.
                if ((Application.Current as App).informationorkeyvalue_num != 1)
                {
                    return;
                }

                PostHelper helper = new PostHelper();
                string id = "Market.History";
                string url = (App.Current as App).getip()
               + "service=" + id;
                string by_limit = "1";
                string last_id = "20";
                // The sign is the MD5 of by_limit, item id, last_id and service id; unlike the Buy
                // window's calls it includes no token or user id.
                string key_param = by_limit + (App.Current as App).current_item_id.ToString() +
                                          last_id + id;
                key_param = helper.getmd5(key_param);

                StringBuilder data = new StringBuilder();
                data.Append("sign=" + key_param);
                data.Append("&item_id=" + (App.Current as App).current_item_id.ToString());
                data.Append("&by_limit=" + by_limit);
                data.Append("&last_id=" + last_id);
                string ret = helper.PostHttp(url, data.ToString());
                ret = helper.ConvertJsonString(ret);
                if (ret == "")
                {
                    return;
                }

                JObject stuff = (JObject)JsonConvert.DeserializeObject(ret);

                string ret_msg = stuff["ret"].ToString();



                // The last entry whose curr_product_id matches wins. With no match, index stays 0
                // and the first entry's history is overwritten, and an empty list throws into the
                // catch.
                int index = 0;
                for (int i = 0; i < (Application.Current as App).keylinedatalist.Count; i++)
                {
                    if ((Application.Current as App).current_item_id == (Application.Current as App).keylinedatalist[i].curr_product_id)
                    {

                        index = i;
                    }

                }
                if (ret_msg == "200")
                {
                    if (stuff["data"]["code"].ToString() == "0")
                    {

                        (Application.Current as App).keylinedatalist[index].trad_historylist.Clear();

                        // j takes the row count once, before the loop starts.
                        for (int j = (stuff["data"]["info"].Count()), i = 0; i < j; i++)
                        {

                            Market_History market_history = new Market_History();
                            string trade_price = (stuff["data"]["info"][i]["trade_price"].ToString());
                            string trade_amount = (stuff["data"]["info"][i]["trade_amount"].ToString());
                            string trade_time = (stuff["data"]["info"][i]["trade_time"].ToString());
                            int flag = int.Parse(stuff["data"]["info"][i]["flag"].ToString());



                            // Converts the timestamp twice and keeps the local hour and minute,
                            // zero-padded, so nine past five in the morning reads 05:09.
                            market_history.trade_time = StampToDateTime(trade_time).Hour.ToString("00") + ":" + StampToDateTime(trade_time).Minute.ToString("00");
                            market_history.trade_price = trade_price;
                            market_history.trade_amount = trade_amount;
                            market_history.flag = flag;
                            // flag 1 is drawn in red (255, 82, 80); every other value is drawn in
                            // green (0, 249, 132).
                            if (flag == 1)
                            {
                                market_history.textcolor = new SolidColorBrush(Color.FromRgb(255, 82, 80));

                            }
                            else
                            {
                                market_history.textcolor = new SolidColorBrush(Color.FromRgb(0, 249, 132));

                            }
                            (Application.Current as App).keylinedatalist[index].trad_historylist.Add(market_history);

                        }
                        // The list raises no change events, so the grid rereads it after the refill.
                        trad_grid_list.Items.Refresh();



                    }
                    else
                    {
                        // The poll waits while the box is open, so a lasting refusal shows one box
                        // at a time instead of one per tick.
                        trad_lisr.Stop();
                        MessageBox.Show(stuff["data"]["msg"].ToString());
                        trad_lisr.Start();
                    }
                }
                else
                {
                    trad_lisr.Stop();
                    MessageBox.Show(stuff["msg"].ToString());
                    trad_lisr.Start();

                }




            }
            catch {

            }
           
        }







    }
}
