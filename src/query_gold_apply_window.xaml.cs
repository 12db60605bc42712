/*
 * Declares an empty user control whose only behaviour is loading its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Newtonsoft.Json.Linq;

namespace SybeLio
{
    public partial class Query_Gold_Apply_Window : UserControl
    {
       
       
        public Query_Gold_Apply_Window()
        {
            InitializeComponent();
        }
        
    }
}
