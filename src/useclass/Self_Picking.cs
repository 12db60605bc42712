/*
 * A bindable row for a picked product. Only the two brush properties call RaisePropertyChanged;
 * the others are auto-properties whose setters raise nothing.
 */
using System.Windows.Media;

namespace SybeLio.useclass
{
    /// <summary>
    /// 自选商品的绑定类
    /// </summary>
    public class Self_Picking : NotificationObject
    {
        public string self_picking_id { set; get; }
        public string item_id_show { set; get; }
        public string item_id { set; get; }
        public string item_name { set; get; }
        /// <summary>
        /// Computed on each read as the display code, a newline, then the name. It has no setter
        /// and raises no notification of its own, so it shows new item_id_show or item_name values
        /// only when read again.
        /// </summary>
        public string item_id_name { get { return item_id_show + "\n" + item_name; } }
        public string last_price { set; get; }
        private Brush _last_pricecolor;
        public Brush last_pricecolor
        {
            set { _last_pricecolor = value; RaisePropertyChanged("last_pricecolor"); }
            get { return _last_pricecolor; }
        }
        private Brush _up_limit_percolor;
        public Brush up_limit_percolor
        {
            set { _up_limit_percolor = value; RaisePropertyChanged("up_limit_percolor"); }
            get { return _up_limit_percolor; }
        }
        public string up_limit { set; get; }
        public string up_limit_per { set; get; }
        public string total { set; get; }
    }
}
