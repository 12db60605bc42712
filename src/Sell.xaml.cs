/*
 * Provides a WPF window for selling an item: it shows the user's cash and the amount returned for
 * the entered item, fills in the item's name, and posts a sale order with price and quantity. Each
 * server call (getava_money, getava_product_num, sellfun_thread) follows the same steps. It joins
 * the request values, the service name, the App's token and user_id into one string, hashes it
 * with PostHelper.getmd5, posts it as form data with PostHttp, and reads a JSON reply. Every call
 * is queued on the window's Dispatcher, so it runs on the UI thread and can set controls directly.
 * The quick-fill buttons derive the order quantity from the amount shown in canbuy_num.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Input;

namespace SybeLio
{
    /// <summary>
    /// Sell.xaml 的交互逻辑
    /// </summary>
    public partial class Sell : Window
    {
        public Sell()
        {
            InitializeComponent();
            // Both lookups are queued rather than called directly, so they run after the
            // constructor returns. At that point item_id comes from getuse_id of whatever text
            // product_ID holds, which may be empty.
            Dispatcher.BeginInvoke(new NextPrimeDelegate(getava_money), System.Windows.Threading.DispatcherPriority.Normal);

            Dispatcher.BeginInvoke(new NextPrimeDelegate(getava_product_num), System.Windows.Threading.DispatcherPriority.Normal);
        }
        /// <summary>
        /// A parameterless delegate, used only to wrap the methods passed to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void NextPrimeDelegate();
        /// <summary>
        /// Looks up the item that getuse_id maps from the product_ID text and shows the reply's
        /// "amount" in canbuy_num. It is queued again after a successful sale, when product_ID
        /// loses focus, and by the update button.
        /// </summary>
        public void getava_product_num()
        {
            PostHelper ph = new PostHelper();

            string service = "Assets.ShowItemInfoById";
            string uri = ((App)System.Windows.Application.Current).getip()+ "service=" + service;
            string user_id = ((App)System.Windows.Application.Current).user_id;
            string item_id = ((App)System.Windows.Application.Current).getuse_id(product_ID.Text);
            // The signature string for this service is item_id, service, token and user_id, joined
            // in that order with no separators. The other two methods differ only in which request
            // values come before the service name.
            string sign_null_md5 = item_id+ service+ ((App)System.Windows.Application.Current).token + user_id;
            sign_null_md5 = ph.getmd5(sign_null_md5);

            StringBuilder paramPostdatas = new StringBuilder();
            System.Console.WriteLine(sign_null_md5);
            paramPostdatas.Append("sign=" + sign_null_md5);
            paramPostdatas.Append("&item_id=" + item_id);
            paramPostdatas.Append("&user_id=" + user_id);
            paramPostdatas.Append("&token=" + ((App)System.Windows.Application.Current).token);
            string strresult = ph.PostHttp(uri, paramPostdatas.ToString());
            strresult = ph.ConvertJsonString(strresult);
            // If ConvertJsonString returns an empty result, the method ends without a message and
            // canbuy_num keeps its previous content.
            if (strresult == "")
            {
                return;
            }

            JObject jbjson = (JObject)JsonConvert.DeserializeObject(strresult);
            // The status is read on two levels: "ret" of "200" is the outer success, and
            // "data.code" of "0" is the inner one. A failure on either level shows the matching
            // "msg" in a message box.
            if (jbjson["ret"].ToString() == "200")
            {
                if (jbjson["data"]["code"].ToString() == "0")
                {

                    canbuy_num.Content = jbjson["data"]["amount"].ToString();
                }
                else
                {
                    System.Windows.MessageBox.Show(jbjson["data"]["msg"].ToString());
                }
            }
            else
            {
                System.Windows.MessageBox.Show(jbjson["msg"].ToString());
            }
        }
        /// <summary>
        /// Reads the user's cash, stores it in App.available_money and also shows it in the
        /// Available_money label.
        /// </summary>
        public void getava_money()
        {
            PostHelper ph = new PostHelper();

            string service = "Assets.ShowCashByUserId";
            string uri = ((App)System.Windows.Application.Current).getip() + "service=" + service;
            string user_id = ((App)System.Windows.Application.Current).user_id;
            string sign_null_md5 =  service + ((App)System.Windows.Application.Current).token + user_id;
            sign_null_md5 = ph.getmd5(sign_null_md5);

            StringBuilder paramPostdatas = new StringBuilder();
            System.Console.WriteLine(sign_null_md5);
            paramPostdatas.Append("sign=" + sign_null_md5);
            paramPostdatas.Append("&user_id=" + user_id);
            paramPostdatas.Append("&token=" + ((App)System.Windows.Application.Current).token);
            string strresult = ph.PostHttp(uri, paramPostdatas.ToString());
            strresult = ph.ConvertJsonString(strresult);
            if (strresult == "")
            {
                return;
            }

            JObject jbjson = (JObject)JsonConvert.DeserializeObject(strresult);
            if (jbjson["ret"].ToString() == "200")
            {
                if (jbjson["data"]["code"].ToString() == "0")
                {
                    double available_money = 0;
                    // double.Parse reads the cash text using the current culture; a value it
                    // cannot parse throws out of this method.
                    available_money = double.Parse(jbjson["data"]["cash"].ToString());
                    ((App)System.Windows.Application.Current).available_money = available_money;
                    Available_money.Content = available_money.ToString();
                }
                else
                {
                    System.Windows.MessageBox.Show(jbjson["data"]["msg"].ToString());
                }
            }
            else
            {
                System.Windows.MessageBox.Show(jbjson["msg"].ToString());
            }
        }
        /// <summary>
        /// Takes the name from App.getproduct_name for the current product_ID text. An empty name
        /// leaves the label's previous content in place.
        /// </summary>
        public void set_product_name()
        {
            string name = ((App)System.Windows.Application.Current).getproduct_name(product_ID.Text);
            if (name.Length == 0)
            {
                return;
            }
            product_name.Content = name;
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove needs the left button to be held down, so it is only started for a
                // left-button press.
                this.DragMove();
            }
        }
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Checks only that the three boxes are non-empty, not that they hold numbers. The sale
        /// itself is queued rather than run inside the click handler.
        /// </summary>
        private void Ok_btn_Click(object sender, RoutedEventArgs e)
        {
            if (product_ID.Text.Length == 0)
            {
                System.Windows.MessageBox.Show("产品序号不能为空");
                return;
            }
            if (product_price.Text.Length == 0)
            {
                System.Windows.MessageBox.Show("产品价格不能为空");
                return;
            }
            if (product_num.Text.Length == 0)
            {
                System.Windows.MessageBox.Show("委托数量不能为空");
                return;
            }
            Ok_btn.Dispatcher.BeginInvoke(new NextPrimeDelegate(sellfun_thread), System.Windows.Threading.DispatcherPriority.Normal);
        }
        public void sellfun_thread()
        {
            PostHelper ph = new PostHelper();
            string service = "Commission.Sale";
            string uri = ((App)System.Windows.Application.Current).getip()+ "service=" + service;
            if(product_ID.Text=="") { return; }
            System.Console.WriteLine("卖出窗口：" + uri);
            string user_id = ((App)System.Windows.Application.Current).user_id;
            string sell_price = product_price.Text;
            string sell_amount = product_num.Text;
            string item_id = ((App)System.Windows.Application.Current).getuse_id(product_ID.Text);
            // The sale signature joins amount, item_id, price, service, token and user_id in that
            // order. The form fields below carry the same text-box strings, so the hash and the
            // posted values match.
            string sign_null_md5 = sell_amount+item_id+sell_price+ service + ((App)System.Windows.Application.Current).token + user_id;
            sign_null_md5 = ph.getmd5(sign_null_md5);

            StringBuilder paramPostdatas = new StringBuilder();
            System.Console.WriteLine(sign_null_md5);
            paramPostdatas.Append("sign=" + sign_null_md5);
            paramPostdatas.Append("&user_id=" + user_id);
            paramPostdatas.Append("&token=" + ((App)System.Windows.Application.Current).token);
            paramPostdatas.Append("&amount=" + sell_amount);
            paramPostdatas.Append("&item_id=" + item_id);
            paramPostdatas.Append("&price=" + sell_price);
            string strresult = ph.PostHttp(uri, paramPostdatas.ToString());
           
                strresult = ph.ConvertJsonString(strresult);
          
            if (strresult == "")
            {
                return;
            }
            JObject jbjson = (JObject)JsonConvert.DeserializeObject(strresult);
            if (jbjson["ret"].ToString() == "200")
            {
                if (jbjson["data"]["code"].ToString() == "0")
                {
                    // On success the server's message is shown and the item amount is queued for
                    // refresh. Cash is not fetched again here.
                    System.Windows.MessageBox.Show(jbjson["data"]["msg"].ToString());
                    Dispatcher.BeginInvoke(new NextPrimeDelegate(getava_product_num), System.Windows.Threading.DispatcherPriority.Normal);
                }
                else
                {
                    System.Windows.MessageBox.Show(jbjson["data"]["msg"].ToString());
                }
            }
            else
            {
                System.Windows.MessageBox.Show(jbjson["msg"].ToString());
            }
        }
        /// <summary>
        /// Returns true only for a non-empty string in which every character passes Char.IsDigit.
        /// For example, "120" gives true, while "1.5", "-3" and "" give false. Char.IsDigit also
        /// accepts decimal digits from other Unicode scripts.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;
            foreach (char c in _string)
            {
                if (!Char.IsDigit(c))
                    return false;
            }
            return true;
        }

        private void product_price_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Fills the quantity with half of the amount in canbuy_num, using integer division: 7
        /// gives 3. It does nothing until a price has been entered.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }
            // Does nothing while canbuy_num still shows its initial "-", or after a lookup that
            // failed and left it unset.
            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            product_num.Text = (num / 2).ToString();
        }

        /// <summary>
        /// Fills the quantity with a third of the shown amount, truncated: 10 gives 3. Like btn2,
        /// it needs a price first and a parsable amount.
        /// </summary>
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }
            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            product_num.Text = (num / 3).ToString();
        }

        /// <summary>
        /// Fills the quantity with a quarter of the shown amount, truncated: 10 gives 2, and 3
        /// gives 0.
        /// </summary>
        private void btn4_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }
            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            product_num.Text = (num / 4).ToString();
        }

        /// <summary>
        /// Fills the quantity with a fifth of the shown amount, truncated: 9 gives 1.
        /// </summary>
        private void btn5_Click(object sender, RoutedEventArgs e)
        {
            if (product_price.Text.Length == 0)
            {
                return;
            }
            ulong num;
            if (!ulong.TryParse(canbuy_num.Content.ToString(), out num))
                return;
            product_num.Text = (num / 5).ToString();
        }

        /// <summary>
        /// Double-clicking copies the shown amount into the quantity box as it is, unless the label
        /// still shows "-". Unlike the division buttons, it needs no price and does not check that
        /// the text is numeric.
        /// </summary>
        private void canbuy_num_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(canbuy_num.Content.ToString() != "-")
            {
                product_num.Text = canbuy_num.Content.ToString();
            }
        }

        private void product_ID_LostFocus(object sender, RoutedEventArgs e)
        {
            // The amount lookup is queued while the name is set at once, so the name label updates
            // before canbuy_num does.
            Dispatcher.BeginInvoke(new NextPrimeDelegate(getava_product_num), System.Windows.Threading.DispatcherPriority.Normal);
            set_product_name();
        }

        private void update_btn_Click(object sender, RoutedEventArgs e)
        {
            // Re-queries only the item amount for the current product_ID; the cash shown in
            // Available_money is not refreshed.
            Dispatcher.BeginInvoke(new NextPrimeDelegate(getava_product_num), System.Windows.Threading.DispatcherPriority.Normal);
        }
    }
}
