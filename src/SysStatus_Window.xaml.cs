/*
 * Shows the server address, the login state and the count of product_list, all read once in the
 * constructor, so an open window does not update.
 */
using System.Windows;

namespace SybeLio
{
    /// <summary>
    /// SysStatus_Window.xaml 的交互逻辑：服务器地址、登录状态和已载入的商品数
    /// </summary>
    public partial class SysStatus_Window : Window
    {
        public SysStatus_Window()
        {
            InitializeComponent();
            App app = Application.Current as App;
            server_text.Text = "服务器：" + app.getip();
            login_text.Text = app.IsUserLogin ? "已登录：" + app.user_id : "未登录";
            product_text.Text = "已载入商品：" + app.product_list.Count;
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
