/*
 * Shows the executing assembly's name and version, both filled once in the constructor; OK only
 * closes the window.
 */
using System.Reflection;
using System.Windows;

namespace SybeLio
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑：程序名称和版本
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            name_text.Text = name.Name;
            version_text.Text = "版本 " + name.Version;
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
