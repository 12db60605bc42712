/*
 * Fetches the logged-in user's holdings from the Assets.UserItemStorage service and shows them.
 * The constructor runs one fetch and then binds the position grid to the application-wide
 * userpositionmessage.product collection, which updatepositionlist clears and refills in place.
 * Account totals are stored both on that shared userpositionmessage object and in this control's
 * labels. The refresh button runs the same fetch again.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SybeLio
{
    /// <summary>
    /// Interaction logic for gold_position_window.xaml
    /// </summary>
    public partial class Gold_Position_Window : UserControl
    {
        public Gold_Position_Window()
        {
            InitializeComponent();
            // Fills the shared collection before the grid is bound to it.
            updatepositionlist();
            this.datagridposition.DataContext =((App)Application.Current).userpositionmessage.product;
        }
        /// <summary>
        /// Posts the user id and token with a sign value. A ret of 200 with a data.code of "0"
        /// rebuilds the shared position list and totals, and any other reply shows its msg in a
        /// message box. Nothing here catches exceptions, so a missing JSON key or a non-integer
        /// amount propagates to the caller.
        /// </summary>
        public void updatepositionlist()
        {
            PostHelper postHper = new PostHelper();
            string method = "Assets.UserItemStorage";
            string URIMETHOD = ((App)Application.Current).getip() + "service=" + method;
            string user_id = ((App)Application.Current).user_id;

            // The sign input joins method, token and user_id in that order, which is the
            // alphabetical order of their parameter names with the method standing for service;
            // changing the order changes the sign sent.
            string msstr = method + ((App)Application.Current).token + user_id;
            msstr = postHper.getmd5(msstr);
            StringBuilder paraUrlCoded = new StringBuilder();
            Console.WriteLine(msstr);
            paraUrlCoded.Append("sign=" + msstr);
            paraUrlCoded.Append("&user_id=" + user_id);
            paraUrlCoded.Append("&token=" + ((App)Application.Current).token);
            string result = postHper.PostHttp(URIMETHOD, paraUrlCoded.ToString());
            result = postHper.ConvertJsonString(result);
            // An empty converted reply ends the refresh silently, leaving the previous rows and
            // labels in place.
            if (result == "")
            {
                return;
            }
            JObject jo = (JObject)JsonConvert.DeserializeObject(result);
            if (jo["ret"].ToString() == "200")
            {
                var ret_data_code = jo["data"]["code"].ToString();//0为正常 其它为失败
                if (ret_data_code == "0")
                {
                    // Read only on success, so a refusal without data.data shows its message.
                    var ret_data_data_num = jo["data"]["data"].Count();
                    var total_assets = jo["data"]["total_assets"].ToString();
                    var market_value = jo["data"]["market_value"].ToString();
                    var fund = jo["data"]["fund"].ToString();
                    var cash = jo["data"]["cash"].ToString();
                    var balance = jo["data"]["balance"].ToString();
                    ((App)Application.Current).userpositionmessage.product.Clear();
                    // The shared collection was emptied just above, so each refresh replaces the
                    // rows instead of appending to them; one userpositionproduct is built per
                    // data.data entry.
                    for (int i = 0; i < ret_data_data_num; i++)
                    {
                        useclass.userpositionproduct temp_product = new useclass.userpositionproduct();
                        var item_id = jo["data"]["data"][i]["item_id"].ToString();
                        var item_name = jo["data"]["data"][i]["item_name"].ToString();
                        var item_id_show = jo["data"]["data"][i]["item_id_show"].ToString();
                        var price =jo["data"]["data"][i]["price"].ToString();
                        var current_price = jo["data"]["data"][i]["current_price"].ToString();
                        var amount = jo["data"]["data"][i]["amount"].ToString();
                        var remain = jo["data"]["data"][i]["remain"].ToString();
                        var market_value1 =jo["data"]["data"][i]["market_value"].ToString();
                        temp_product.item_id = item_id;
                        temp_product.item_show_id = item_id_show;
                        temp_product.str_amount = amount;
                        temp_product.str_datamarket_value = market_value1;
                        temp_product.str_current_price = current_price;
                        // str_remain holds amount minus remain, not remain itself: amount "10" and
                        // remain "3" give "7". int.Parse throws on any value that is not a whole
                        // number, such as "1.5".
                        temp_product.str_remain = (int.Parse(amount)-int.Parse(remain)).ToString();
                        temp_product.item_name = item_name;
                        temp_product.str_price = price;
                        ((App)Application.Current).userpositionmessage.product.Add(temp_product);
                    }
                    ((App)Application.Current).userpositionmessage.total_assets = total_assets;
                    ((App)Application.Current).userpositionmessage.market_value = market_value;
                    ((App)Application.Current).userpositionmessage.fund = fund;
                    ((App)Application.Current).userpositionmessage.cash = cash;
                    ((App)Application.Current).userpositionmessage.balance = balance;
                    // The labels get the same strings just stored on userpositionmessage;
                    // labelblance receives balance.
                    this.labeltotal_assets.Content = total_assets;
                    this.labelmarket_value.Content = market_value;
                    this.labelcash.Content = cash;
                    this.labelfund.Content = fund;
                    this.labelblance.Content = balance;
                }
                else
                {

                    // Here ret is 200 but data.code is not "0", so the reason is read from
                    // data.msg rather than the top-level msg.
                    MessageBox.Show((jo["data"]["msg"]).ToString());
                }
            }
            else
            {
                MessageBox.Show((jo["msg"]).ToString());
            }
        }

        private void updatebtn_Click(object sender, RoutedEventArgs e)
        {
            updatepositionlist();
        }
    }
}
