/*
 * Sends the account and a salted, twice-hashed password to Members.Login with a sign, and on
 * success stores the token, account and password in App. Every failure, whether empty input, no
 * reply or a refusal, shows a message and keeps the dialog open. The App fields are written only
 * in the success branch, so a failed attempt leaves any earlier login state as it was.
 */
using System.Text;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SybeLio
{
    /// <summary>
    /// Re_Longin_Window.xaml 的交互逻辑：登录对话框，登录成功时 DialogResult 为 true
    /// </summary>
    public partial class Re_Longin_Window : Window
    {
        public Re_Longin_Window()
        {
            InitializeComponent();
        }

        private void login_btn_Click(object sender, RoutedEventArgs e)
        {
            if ((this.acount.Text.Length == 0) || (this.passwd.Password.Length == 0))
            {
                MessageBox.Show("输入不能为空");
                return;
            }
            App app = Application.Current as App;
            PostHelper ph = new PostHelper();
            string service = "Members.Login";
            string url = app.getip() + "service=" + service;
            string user_id = this.acount.Text;
            // The plain password is prefixed with app.sign and hashed, the hex result is hashed
            // again, and "###" goes in front; only this string is sent.
            string password = "###" + ph.getmd5(ph.getmd5(app.sign + this.passwd.Password));
            //签名：按参数名排序 passwd、service、user_id
            string mm = ph.getmd5(password + service + user_id);
            StringBuilder strbul = new StringBuilder();
            strbul.Append("sign=" + mm);
            strbul.Append("&user_id=" + user_id);
            strbul.Append("&passwd=" + password);
            string info = ph.PostHttp(url, strbul.ToString());
            info = ph.ConvertJsonString(info);
            // An empty string from ConvertJsonString deserializes to null, and so does JSON that
            // is not an object; both cases land in the "connection failed" branch.
            JObject jo = JsonConvert.DeserializeObject(info) as JObject;
            if (jo == null)
            {
                MessageBox.Show("连接服务器失败");
                return;
            }
            // There are two levels of check: ret "200" for the reply as a whole, then data.code
            // "0" for the login itself; each failure shows the msg from its own level.
            if (jo["ret"].ToString() == "200")
            {
                if (jo["data"]["code"].ToString() == "0")
                {
                    app.user_id = user_id;
                    app.token = jo["data"]["token"].ToString();
                    app.user_password = this.passwd.Password;//锁屏时比对
                    app.IsUserLogin = true;
                    //启动后的登录在此载入资料；启动时的登录由主窗口的 InitEventFuncation 载入
                    if (app.main != null)
                    {
                        app.main.getuserinformationfun();
                    }
                    // Setting DialogResult closes the modal window and makes ShowDialog return
                    // true.
                    this.DialogResult = true;
                }
                else
                {
                    MessageBox.Show(jo["data"]["msg"].ToString());
                }
            }
            else
            {
                MessageBox.Show(jo["msg"].ToString());
            }
        }

        private void cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
