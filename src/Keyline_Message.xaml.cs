/*
 * A window the user can drag by pressing the left mouse button anywhere on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SybeLio
{
    /// <summary>
    /// Interaction logic for Keyline_Message.xaml
    /// </summary>
    public partial class Keyline_Message : Window
    {
        public Keyline_Message()
        {
            InitializeComponent();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
