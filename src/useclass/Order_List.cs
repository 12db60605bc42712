/*
 * Holds one order as display strings with a brush for its text color; settextcolor derives that
 * brush from str_direction and has to be called again after the direction changes, because setting
 * str_direction alone updates nothing.
 */
using System.Windows.Media;
namespace SybeLio.useclass
{
    public class Order_List :NotificationObject
    {
        private Brush _textcolor;
        public string str_direction { get; set; }
        public string str_id { get; set; }
        public string str_item_id { get; set; }
        public string str_item_id_show { get; set; }
        public string str_item_name { get; set; }
        public string str_amount { get; set; }
        public string str_price { get; set; }
        public string str_add_time { get; set; }
        public string str_remain_amount { get; set; }
        public string str_revoke_status { get; set; }

        public Brush textcolor
        {
            get
            {
                return _textcolor;
            }
            set
            {
                this._textcolor = value;
                this.RaisePropertyChanged("textcolor");
            }
        }
        /// <summary>
        /// Only the exact text 买 gives red; null, empty or any other text gives black, and each
        /// call assigns a new brush and raises textcolor's notification.
        /// </summary>
        public void settextcolor()
        {
            if(str_direction == "买")
            {
                textcolor = new SolidColorBrush(Colors.Red);
            }
            else
            {
                textcolor = new SolidColorBrush(Colors.Black);
            }
        }
    }
}
