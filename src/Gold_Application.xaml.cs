/*
 * Sends a cash transfer request and shows the result. Clicking the button checks that the amount
 * box has text and queues getgoldfun on the dispatcher. getgoldfun MD5-signs the amount, service
 * name, app token and user id, posts them as form fields to the app's server address, and reports
 * the JSON reply in a message box. On load, the bank labels are filled from the app's stored user
 * message.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace SybeLio
{
    /// <summary>
    /// Interaction logic for Gold_Application.xaml
    /// </summary>
    public partial class Gold_Application : UserControl
    {
        private delegate void NextPrimeDelegate();

        public Gold_Application()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (price_num.Text.Length == 0)
            {
                System.Windows.MessageBox.Show("出金金额为空", "Northwind Exchange");
                return;
            }
            // BeginInvoke lets the click handler return first, but getgoldfun still runs on the UI
            // thread that owns price_num, so the post happens on that thread.
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new NextPrimeDelegate(getgoldfun));
        }
        public void getgoldfun()
        {
            PostHelper postnet = new PostHelper();
            string service = "Fundflow.Transfer";
            string url = (System.Windows.Application.Current as App).getip() + "service=" + service;
            string user_id = (System.Windows.Application.Current as App).user_id;

            string cash = price_num.Text;

            // Field order matters: cash "100" gives "100Fundflow.Transfer", then the token and
            // user_id are appended before hashing.
            string sign = cash + service + (Application.Current as App).token + user_id;//签名
            sign = postnet.getmd5(sign);

            StringBuilder str_str = new StringBuilder();

            Console.WriteLine(sign);

            // The box is cleared only after its text has been read into cash, so the posted amount
            // is still the typed value.
            price_num.Text = "";

            str_str.Append("sign=" + sign);
            str_str.Append("&user_id=" + user_id);
            str_str.Append("&token=" + (Application.Current as App).token);
            str_str.Append("&cash=" + cash);


            String str_json = postnet.PostHttp(url, str_str.ToString());
            str_json = postnet.ConvertJsonString(str_json);
            // An empty converted reply ends the method without showing any message.
            if (str_json == "")
            {
                return;
            }
            Console.Write(str_json);


            JObject jd = (JObject)JsonConvert.DeserializeObject(str_json);
            // When ret is "200", a data.code of "0" means success and any other code shows
            // data.msg; any other ret shows the top-level msg.
            if (jd["ret"].ToString() == "200")
            {
                if (jd["data"]["code"].ToString() == "0")
                {
                    System.Windows.MessageBox.Show("出金成功");
                }
                else
                {
                    System.Windows.MessageBox.Show(jd["data"]["msg"].ToString());
                }

            }
            else
            {
                System.Windows.MessageBox.Show(jd["msg"].ToString());
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            bank_id.Content = (System.Windows.Application.Current as App).usermessage.bank_id;
            bank_type.Content = (System.Windows.Application.Current as App).usermessage.bank_type;

        }

    }
}
