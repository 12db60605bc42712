/*
 * A lock screen that shows the current user id and hides itself once the typed password equals the
 * one held on App; it can also clear the box or hide the trading grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace SybeLio.view
{
    /// <summary>
    /// Locking_Window.xaml 的交互逻辑
    /// </summary>
    public partial class Locking_Window : UserControl
    {
        public Locking_Window()
        {
            InitializeComponent();
            // App must already hold user_id when this control is built.
            acount.Text = (Application.Current as App).user_id;
        }

        private void excel_btn_Click(object sender, RoutedEventArgs e)
        {
            passwd.Password = "";
        }

        private void exit_btn_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).main.showgrid.RowDefinitions.RemoveAt(1);
            (Application.Current as App).main.tradinggrid.Visibility = Visibility.Collapsed;
        }

        private void login_btn_Click(object sender, RoutedEventArgs e)
        {
            // Plain string comparison with App's stored password.
            if (passwd.Password == (Application.Current as App).user_password)
            {
                // Cleared before hiding so the next lock starts empty.
                passwd.Password = "";
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                MessageBox.Show("账号密码不正确");
            }
        }
    }
}
