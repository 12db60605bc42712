/*
 * Shows a notice web page whose address comes from the notice_url setting in the wangye control.
 * The button closes the window, and ticking the check box records today's date in today_string and
 * saves the settings.
 */
using System.Windows;
using System.Windows.Controls;

namespace SybeLio
{
    /// <summary>
    /// Public_Announcement.xaml 的交互逻辑
    /// </summary>
    public partial class Public_Announcement : Window
    {
        public Public_Announcement()
        {
            InitializeComponent();
            // If notice_url is null, empty or not an absolute URI, the Uri constructor throws, so
            // the window is never built.
            this.wangye.Source = new System.Uri(Properties.Settings.Default.notice_url);
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (checkBox.IsChecked == true)
            {
                Properties.Settings.Default.today_string = System.DateTime.Now.ToString("yyyy年MM月dd日");
                Properties.Settings.Default.Save();
            }
        }
    }
}
