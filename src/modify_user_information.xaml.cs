/*
 * Lets a logged-in user fill in and submit personal, identity and bank details, then reloads the
 * stored profile. Button_Click checks the typed fields, signs them with an MD5 digest and posts
 * them to the Members.UpdateInfo service. On success it queues getuserinformationfun on the
 * dispatcher, which fetches Members.GetInfo and copies the result into the application-wide
 * usermessage object. Grid_Loaded reads that same object to fill the form, and when is_update is
 * "1" it locks the inputs and hides the submit button. The token, user id and service address all
 * come from the App instance.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace SybeLio
{
    public partial class Modify_User_Information : UserControl
    {
        public Modify_User_Information()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows its message and
        /// sends nothing. Only lengths are tested: the id number must be exactly 18 characters, the
        /// mobile number exactly 11, and the card number at least 14. Id type, id address and phone
        /// are not checked, so they may be empty.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // Values are read as typed, without trimming, so spaces count toward the length checks
            // below; a 17-digit id number with a trailing space passes the 18-character test.
            string realname = username.Text;
            string email = user_emil.Text;
            string idtype = id_type.Text;
            string idno = id_num.Text;
            string idaddr = id_address.Text;
            string phone = user_phone.Text;
            string mobile = user_mobile.Text;
            string paddress = address.Text;
            if (realname.Length == 0)
            {
                MessageBox.Show("客户姓名不能为空");
                return;
            }
            if (email.Length == 0)
            {
                MessageBox.Show("邮箱不能为空");
                return;
            }
            if (idno.Length != 18)
            {
                MessageBox.Show("身份证号码不正确");
                return;
            }
            if (mobile.Length != 11)
            {
                MessageBox.Show("手机号码不正确");
                return;
            }
            if (paddress.Length == 0)
            {
                MessageBox.Show("地址不能为空");
                return;
            }
            if (bank_type.Text.Length == 0)
            {
                MessageBox.Show("银行类型不能为空");
                return;
            }
            if (ban_id.Text.Length < 14)
            {
                MessageBox.Show("银行卡号不正确");
                return;
            }
            // The endpoint is the string from getip() with "service=Members.UpdateInfo" appended,
            // so the method name travels in the URL while the fields go in the POST body.
            PostHelper h_Post = new PostHelper();
            string strMethodName = "Members.UpdateInfo";
            String url = ((App)Application.Current).getip() + "service=" + strMethodName;
            string userid = ((App)Application.Current).user_id;
            // The sign is an MD5 over the values concatenated in alphabetical order of their
            // parameter names: address, card_no, email, id_addr, id_no, id_type, mobile,
            // open_bank_name, phone, realname. The method name, token and user_id follow.
            // Reordering or dropping a piece changes the digest.
            string strOrgCmdtext = paddress+ ban_id.Text+email+ idaddr+idno+ idtype+ mobile+ bank_type.Text+ phone+ realname + strMethodName + ((App)Application.Current).token + userid;
            strOrgCmdtext = h_Post.getmd5(strOrgCmdtext);

            StringBuilder sb = new StringBuilder();

            Console.WriteLine(strOrgCmdtext);
            // Typed values are URL-encoded in the body, so an '&' or '=' in a field reaches the
            // server as the same text that was signed.
            sb.Append("sign=" + strOrgCmdtext);
            sb.Append("&open_bank_name=" + Uri.EscapeDataString(bank_type.Text));
            sb.Append("&card_no=" + Uri.EscapeDataString(ban_id.Text));
            sb.Append("&realname=" + Uri.EscapeDataString(realname));
            sb.Append("&mobile=" + Uri.EscapeDataString(mobile));
            sb.Append("&phone=" + Uri.EscapeDataString(phone));
            sb.Append("&email=" + Uri.EscapeDataString(email));
            sb.Append("&address=" + Uri.EscapeDataString(paddress));
            sb.Append("&id_type=" + Uri.EscapeDataString(idtype));
            sb.Append("&id_no=" + Uri.EscapeDataString(idno));
            sb.Append("&id_addr=" + Uri.EscapeDataString(idaddr));
            // user_id and token are appended without escaping, unlike the typed fields; both come
            // from the App instance, not from the form.
            sb.Append("&user_id=" + userid);
            sb.Append("&token=" + ((App)Application.Current).token);

            // No reply, a reply that is not JSON, or one that lacks ret or data.code shows the same
            // failure message as a null reply.
            try
            {
                var allmess = h_Post.PostHttp(url, sb.ToString());
                if (allmess==null)
                {
                    MessageBox.Show("请求失败!");
                    return ;
                }
                // ConvertJsonString is applied to the raw reply before parsing. The parsed root is
                // cast to JObject, so a reply whose root is an array or a plain value throws and
                // lands in the catch.
                allmess = h_Post.ConvertJsonString(allmess);
                Console.Write(allmess);
                JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(allmess);

                // Success needs two status values: ret must be "200" and data.code must be "0".
                // Any other ret shows the top-level msg, while ret 200 with a different code shows
                // data.msg.
                if (json["ret"].ToString() == "200")
                {
                    if (json["data"]["code"].ToString() == "0")
                    {
                        // The profile reload is queued on this control's dispatcher rather than
                        // called directly, so it does not run inline at this point in the handler.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new NextPrimeDelegate(getuserinformationfun));
                                   
                        MessageBox.Show(json["data"]["msg"].ToString());
                  
                    }
                    else
                    {
                
                    MessageBox.Show(json["data"]["msg"].ToString());
                    }
                }
                else
                {
                    MessageBox.Show(json["msg"].ToString());
               
                }
            }
            catch
            {
                MessageBox.Show("请求失败!");
            }

        }
        /// <summary>
        /// Parameterless delegate used only to hand getuserinformationfun to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void NextPrimeDelegate();
        /// <summary>
        /// Refreshes the shared profile after a successful update. It does nothing when no user is
        /// logged in or the converted reply is empty. Any exception is swallowed, so on failure
        /// usermessage keeps its earlier values. Only a reply with ret "200" and data.code "0"
        /// overwrites it.
        /// </summary>
        private void getuserinformationfun()
        {
            try
            {
                if (!((App)Application.Current).IsUserLogin)
                {

                    return;
                }
                PostHelper h_Post = new PostHelper();
                string strMethodName = "Members.GetInfo";
               
                String strToken = ((App)Application.Current).token;            
                String strUserID = ((App)Application.Current).user_id;
                String url = ((App)Application.Current).getip() + "service=" + strMethodName;
          
                // The GetInfo sign covers just the method name, token and user id, joined in that
                // order, since no other parameters are sent.
                string strOrgCmdtext = strMethodName + strToken + strUserID ;
                strOrgCmdtext = h_Post.getmd5(strOrgCmdtext);
                StringBuilder sb = new StringBuilder();
             
                sb.Append("sign=" + strOrgCmdtext);              
                sb.Append("&user_id=" + strUserID);           
                sb.Append("&token=" + strToken);
                var allmess = h_Post.PostHttp(url, sb.ToString());
                allmess = h_Post.ConvertJsonString(allmess);
                if (allmess =="")
                {
                  
                    return;
                }
                Console.Write(allmess);
                JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(allmess);

                // Server names map to local ones here: open_bank_name becomes bank_type and
                // card_no becomes bank_id, the same pairs Grid_Loaded reads into the bank fields.
                if (json["ret"].ToString() == "200" && json["data"]["code"].ToString() == "0")
                {
                    ((App)Application.Current).usermessage.address = json["data"]["info"]["address"].ToString();
                    ((App)Application.Current).usermessage.realname = json["data"]["info"]["realname"].ToString();
                    ((App)Application.Current).usermessage.mobile = json["data"]["info"]["mobile"].ToString();
                    ((App)Application.Current).usermessage.phone = json["data"]["info"]["phone"].ToString();
                    ((App)Application.Current).usermessage.email = json["data"]["info"]["email"].ToString();
                    ((App)Application.Current).usermessage.id_no = json["data"]["info"]["id_no"].ToString();
                    ((App)Application.Current).usermessage.id_addr = json["data"]["info"]["id_addr"].ToString();
                    ((App)Application.Current).usermessage.is_update = json["data"]["info"]["is_update"].ToString();
                    ((App)Application.Current).usermessage.bank_type = json["data"]["info"]["open_bank_name"].ToString();
                    ((App)Application.Current).usermessage.bank_id = json["data"]["info"]["card_no"].ToString();
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the form from the shared profile each time the grid loads. The name is always
        /// copied. The other fields are copied only when is_update is "1"; in that case the inputs
        /// are disabled and ok_btn is collapsed, so an already-updated profile is shown read-only
        /// and cannot be submitted from here. With any other value the fields keep whatever text
        /// they had and stay editable.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            username.Text = ((App)Application.Current).usermessage.realname;
            if (((App)Application.Current).usermessage.is_update=="1")
            {
                user_emil.Text = ((App)Application.Current).usermessage.email;
                id_num.Text = ((App)Application.Current).usermessage.id_no;
                id_address.Text = ((App)Application.Current).usermessage.id_addr;
                user_phone.Text = ((App)Application.Current).usermessage.phone;
                user_mobile.Text = ((App)Application.Current).usermessage.mobile;
                address.Text = ((App)Application.Current).usermessage.address;
                bank_type.Text = ((App)Application.Current).usermessage.bank_type;
                ban_id.Text = ((App)Application.Current).usermessage.bank_id;
                user_emil.IsEnabled = false;
                id_num.IsEnabled = false;
                id_address.IsEnabled = false;
                user_phone.IsEnabled = false;
                user_mobile.IsEnabled = false;
                address.IsEnabled = false;
                ban_id.IsEnabled = false;
                bank_type.IsEnabled = false;
                ok_btn.Visibility = Visibility.Collapsed;
                username.IsEnabled = false;

            }


        }
    }
}
