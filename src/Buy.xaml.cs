/*
 * Implements a purchase dialog that shows the user's available cash, works out how many units that
 * cash covers at the typed price, and submits a buy order. Each server call here follows the same
 * steps. It builds an MD5 sign from the service id, the App token and the user id, and sends a
 * form-encoded POST through PostHelper. The JSON reply counts as a success only when ret is "200"
 * and data.code is "0". Shared state lives on the App object (token, user_id, available_money) and
 * in two labels. Available_money holds the cash text that the quantity calculations parse back,
 * and canbuy_num holds the count that the fraction buttons divide. All requests are queued on the
 * window's dispatcher, so network calls run on the UI thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using System.Windows;
using SybeLio.useclass;
using Newtonsoft.Json;
using System.Windows.Input;

namespace SybeLio
{
    /// <summary>
    /// Buy.xaml 的交互逻辑
    /// </summary>
    public partial class Buy : Window
    {

        /// <summary>
        /// Parameterless delegate used to queue methods onto the dispatcher with BeginInvoke.
        /// </summary>
        public delegate void NextPrimeDelegate();

        /// <summary>
        /// Fetches the user's cash from Assets.ShowCashByUserId, stores it in App.available_money
        /// and shows it in Available_money; unlike update_use_money it leaves canbuy_num alone.
        /// </summary>
        private void getava_money()
        {


            PostHelper helper = new PostHelper();
            string id = "Assets.ShowCashByUserId";
            string url = (Application.Current as App).getip()
               + "service=" + id;

            string user_id = (Application.Current as App).user_id;
            // The sign is the MD5 of service id, token and user id joined in that order; the same
            // token and user id go in the body, so changing either changes the digest.
            string srcStr = id + (Application.Current as App).token + user_id;


            srcStr = helper.getmd5(srcStr);

            StringBuilder data = new StringBuilder();

            Console.WriteLine(srcStr);
            data.Append("sign=" + srcStr);
            data.Append("&user_id=" + user_id);
            data.Append("&token=" + (Application.Current as App).token);

            string ret = helper.PostHttp(url, data.ToString());
            ret = helper.ConvertJsonString(ret);
            // An empty string after ConvertJsonString ends the call quietly, with no message and
            // the old cash still shown.
            if (ret == "")
            {
                return;
            }
            JObject stuff = (JObject)JsonConvert.DeserializeObject(ret);

            string ret_msg = stuff["ret"].ToString();
            if (ret_msg == "200")
            {

                // ret "200" only says the request was handled; data.code "0" marks a successful
                // lookup, and any other code shows data.msg instead.
                if (stuff["data"]["code"].ToString() == "0")
                {
                    double cash = 0;
                    cash = double.Parse(stuff["data"]["cash"].ToString());

                    (Application.Current as App).available_money = cash;

                    // update_use_money and the price handlers parse this label back into a number,
                    // so it must hold plain numeric text.
                    Available_money.Content = cash.ToString();

                }
                else
                {
                    MessageBox.Show(stuff["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(stuff["msg"].ToString());

            }

        }


        public Buy()
        {
            InitializeComponent();
            // Queued rather than called so the constructor returns first; the request still runs
            // on the UI thread when the dispatcher reaches it.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(getava_money));


        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // DragMove throws unless the left button is down, so other buttons are filtered out.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();


        }

        private void exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Ok_btn_Click(object sender, RoutedEventArgs e)
        {

            // Only emptiness is checked here; non-numeric text in any of the three boxes is passed
            // on to the server as typed.
            if (productnum.Text.Length == 0)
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
            // buyfun_thread runs later on the dispatcher, that is on the UI thread, not on a
            // worker thread.
            Ok_btn.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(buyfun_thread));


        }

        /// <summary>
        /// Same cash request as getava_money, then recomputes canbuy_num from the fresh cash and
        /// the current price.
        /// </summary>
        public void update_use_money()
        {

            PostHelper helper = new PostHelper();
            string id = "Assets.ShowCashByUserId";
            string url = (Application.Current as App).getip()
               + "service=" + id;

            string user_id = (Application.Current as App).user_id;
            string srcStr = id + (Application.Current as App).token + user_id;


            srcStr = helper.getmd5(srcStr);

            StringBuilder data = new StringBuilder();

            Console.WriteLine(srcStr);
            data.Append("sign=" + srcStr);
            data.Append("&user_id=" + user_id);
            data.Append("&token=" + (Application.Current as App).token);

            string ret = helper.PostHttp(url, data.ToString());
            ret = helper.ConvertJsonString(ret);
            if (ret == "")
            {
                return;
            }
            JObject stuff = (JObject)JsonConvert.DeserializeObject(ret);

            string ret_msg = stuff["ret"].ToString();
            if (ret_msg == "200")
            {

                if (stuff["data"]["code"].ToString() == "0")
                {
                    double cash = 0;
                    cash = double.Parse(stuff["data"]["cash"].ToString());

                    (Application.Current as App).available_money = cash;

                    Available_money.Content = cash.ToString();
                    // isNumberic guards the double.Parse below; an empty or non-numeric price sets
                    // the count to "0".
                    if ((product_price.Text.Length > 0) && isNumberic(product_price.Text))
                    {

                        double mony = double.Parse(Available_money.Content.ToString());
                        double price = double.Parse(product_price.Text);

                        // Returns before dividing when either value lies within
                        // 9.9999997473787516E-06 of 1.0000000116860974E-07; that window contains
                        // zero, so a zero price or zero cash leaves canbuy_num as it was.
                        if ((Math.Abs(mony - 1.0000000116860974E-07) < 9.9999997473787516E-06) || (Math.Abs(price - 1.0000000116860974E-07) < 9.9999997473787516E-06))
                            return;
                        // Divides cash by price, then by about 1.003, and truncates: cash 1000 at
                        // price 10 gives 100 / 1.003 ≈ 99.7, shown as 99.
                        ulong result = (ulong)((mony / price) / (1 + 0.003f));

                        canbuy_num.Content = result.ToString();

                    }
                    else
                    {
                        canbuy_num.Content = "0";
                    }


                }
                else
                {
                    MessageBox.Show(stuff["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(stuff["msg"].ToString());

            }

        }
        //判断字符串是否为数字
        public static bool isNumberic(string _string)
        {
            // Uses the current culture with float and thousands styles, so text such as "1e3" or
            // "1,000" counts as a number.
            double value;
            return double.TryParse(_string, out value);
        }




        /// <summary>
        /// Sends a Commission.Purchase order for the quantity in product_num at the price in
        /// product_price.
        /// </summary>
        public void buyfun_thread()
        {


            PostHelper helper = new PostHelper();
            string id = "Commission.Purchase";
            string url = (Application.Current as App).getip()
               + "service=" + id;
            string user_id = (Application.Current as App).user_id;
            string price = product_price.Text;
            string amount = product_num.Text;
            if (productnum.Text == "")
            {
                return;
            }

            // The box holds what the user typed; App.getuse_id maps it to the item_id that is
            // signed and sent.
            string item_id = (Application.Current as App).getuse_id(productnum.Text);

            // The sign covers amount, item_id, price, service id, token and user id in this exact
            // order, built from the same values appended to the body.
            string srcStr = amount + item_id + price + id + (Application.Current as App).token + user_id;


            srcStr = helper.getmd5(srcStr);

            StringBuilder data = new StringBuilder();

            Console.WriteLine(srcStr);
            data.Append("sign=" + srcStr);
            data.Append("&user_id=" + user_id);
            data.Append("&token=" + (Application.Current as App).token);
            data.Append("&amount=" + amount);
            data.Append("&item_id=" + item_id);
            data.Append("&price=" + price);

            string ret = helper.PostHttp(url, data.ToString());
            ret = helper.ConvertJsonString(ret);
            if (ret == "")
            {
                return;
            }
            JObject stuff = (JObject)JsonConvert.DeserializeObject(ret);

            string ret_msg = stuff["ret"].ToString();

            if (ret_msg == "200")
            {

                if (stuff["data"]["code"].ToString() == "0")
                {

                    MessageBox.Show(stuff["data"]["msg"].ToString());
                    // After a successful order the cash and affordable count are refreshed, queued
                    // so they run once the message box has closed.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(update_use_money));

                }
                else
                {
                    MessageBox.Show(stuff["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(stuff["msg"].ToString());

            }

        }

        private void update_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(update_use_money));
        }

        private void productnum_LostFocus(object sender, RoutedEventArgs e)
        {
            string name = (Application.Current as App).getproduct_name(productnum.Text);
            // An empty lookup result keeps whatever name was shown before.
            if (name.Length == 0)
            {
                return;
            }
            product_name.Content = name;


        }
        /// <summary>
        /// Same name lookup and empty-result rule as productnum_LostFocus.
        /// </summary>
        public void product_price_fun()
        {
            string name = (Application.Current as App).getproduct_name(productnum.Text);
            if (name.Length == 0)
            {
                return;
            }
            product_name.Content = name;

        }

        /// <summary>
        /// Recomputes the affordable quantity on every keystroke in the price box. Like the
        /// refresh path, it accepts decimal prices.
        /// </summary>
        private void product_price_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any parse failure, such as a non-numeric price or an Available_money label that does
            // not hold a number yet, is caught and leaves the previous count shown.
            try
            {
                if ((product_price.Text.Length > 0))
                {

                    double mony = double.Parse(Available_money.Content.ToString());
                    double price = double.Parse(product_price.Text);
                    if ((Math.Abs(mony - 1.0000000116860974E-07) < 9.9999997473787516E-06) || (Math.Abs(price - 1.0000000116860974E-07) < 9.9999997473787516E-06))
                        return;
                    // Divides by price times about 1.003 and truncates, which matches cash / price
                    // / 1.003 up to rounding: cash 50 at price 2.5 gives 50 / 2.5075 ≈ 19.94,
                    // shown as 19.
                    ulong result = (ulong)(mony / (price * (1 + 0.003f)));

                    canbuy_num.Content = result.ToString();

                }
                else
                {
                    canbuy_num.Content = "0";
                }

            }
            catch
            {
                return;
            }


        }
        /// <summary>
        /// Same guard and formula as the count step in update_use_money, using the cash already in
        /// the label rather than fetching it.
        /// </summary>
        private void product_price_Text()
        {
            if ((product_price.Text.Length > 0) && isNumberic(product_price.Text))
            {

                double mony = double.Parse(Available_money.Content.ToString());
                double price = double.Parse(product_price.Text);

                if ((Math.Abs(mony - 1.0000000116860974E-07) < 9.9999997473787516E-06) || (Math.Abs(price - 1.0000000116860974E-07) < 9.9999997473787516E-06))
                    return;
                ulong result = (ulong)(mony / price / (1 + 0.003f));

                canbuy_num.Content = result.ToString();

            }
            else
            {
                canbuy_num.Content = "0";
            }

        }

       

        

        /// <summary>
        /// Fills the quantity with half the affordable count using integer division, so 99 becomes
        /// 49; nothing happens when the price is empty or canbuy_num is not a whole number.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }
            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            product_num.Text = (num / 2).ToString();
        }

        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }

            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            // A third, rounded down: 99 becomes 33.
            product_num.Text = (num / 3).ToString();
        }

        private void btn4_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }
            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            // 99 / 4 gives 24.
            product_num.Text = (num / 4).ToString();
        }

        private void btn5_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }
            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            // 99 / 5 gives 19.
            product_num.Text = (num / 5).ToString();
        }


       

        private void canbuy_num_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Copies the whole affordable count into the quantity box unless the label reads "-".
            if (canbuy_num.Content.ToString() != "-")
                product_num.Text = canbuy_num.Content.ToString();
        }

      
      




    }
}
