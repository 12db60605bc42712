/*
 * Lets a signed-in user change their password. After checking that all three boxes are filled and
 * both new entries match, the click handler salts and double-hashes each entry, signs the request,
 * posts it to the Members.UpdateCode service and shows the server's answer in a message box. It
 * reads the server address, user id, sign and token from the running App, and writes the new
 * password back to it on success.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace SybeLio
{
    /// <summary>
    /// change_pasword.xaml 的交互逻辑
    /// </summary>
    public partial class Change_Pasword : UserControl
    {
        public Change_Pasword()
        {
            InitializeComponent();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {  
            // Empty fields or mismatched new entries stop here, before any request is sent.
            if((this.oldpassword.Password.Length==0)||(this.newpassword.Password.Length==0)||(this.newpassword2.Password.Length==0))
            {
                MessageBox.Show("输入不能为空");
                return;
            }
            if(this.newpassword.Password!=this.newpassword2.Password)
            {
                MessageBox.Show("新密码两次输入不一致"); return;
            }
            PostHelper ph=new PostHelper();
            string service = "Members.UpdateCode";
            string url = (Application.Current as App).getip() + "service=" + service;
            string user_id = (Application.Current as App).user_id;
            string oldpassword =this.oldpassword.Password;
            string newpassword = this.newpassword.Password;
            string newpassword2 = this.newpassword2.Password;
            string sign = (Application.Current as App).sign;
            // Each password becomes "###" followed by getmd5 applied twice to the App's sign value
            // joined with the typed text; for a typed "abc" that is "###" + getmd5(getmd5(sign +
            // "abc")).
            oldpassword = sign + oldpassword;
            oldpassword = "###" + ph.getmd5(ph.getmd5(oldpassword));
            newpassword = sign + newpassword;
            newpassword = "###" + ph.getmd5(ph.getmd5(newpassword));
            newpassword2 = sign + newpassword2;
            newpassword2 = "###" + ph.getmd5(ph.getmd5(newpassword2));
            // The request sign is getmd5 of this exact concatenation, so reordering its parts
            // gives a different sign value.
            string mm = newpassword + oldpassword + newpassword2 + service + (Application.Current as App).token + user_id;
            mm = ph.getmd5(mm);
            StringBuilder strbul = new StringBuilder();
            Console.WriteLine(mm);
            strbul.Append("sign=" + mm);
            strbul.Append("&user_id=" + user_id);
            strbul.Append("&token=" + (Application.Current as App).token);
            strbul.Append("&old_passwd=" + oldpassword);
            strbul.Append("&new_passwd=" + newpassword);
            strbul.Append("&re_passwd=" + newpassword2);
            string info = ph.PostHttp(url, strbul.ToString());
            info = ph.ConvertJsonString(info);
            JObject jo = (JObject)JsonConvert.DeserializeObject(info);
            // Success needs both ret "200" and data.code "0"; any other result shows the msg field
            // at that level.
            if (jo["ret"].ToString() == "200")
            {
                // On success the App keeps the plain typed new password, not its hashed form.
                if (jo["data"]["code"].ToString() == "0")
                {
                    (Application.Current as App).user_password = this.newpassword2.Password;

                    MessageBox.Show("更新成功");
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

    }
}
