/*
 * Holds one order's fields as display strings. settextcolor picks a text brush from the direction
 * and assigns it through textcolor, whose setter calls RaisePropertyChanged.
 */
using System.Windows.Media;
namespace SybeLio.useclass
{
    /// <summary>
    /// 当前委托订单的结构
    /// </summary>
    public class Trad_order_list : NotificationObject
    {
        public string str_direction { set; get; }//买卖方向
        public string str_id { set; get; }//委托订单号
        public string str_item_id { set; get; }//商品代码
        public string str_item_id_show { set; get; }//商品展示代码
        public string str_item_name { set; get; }//商品名称
        public string trade_no { set; get; }//成交笔数
        public string str_amount { set; get; }//委托量
        public string str_price { set; get; }//委托价格
        public string str_trade_price { set; get; }//成交均价	stype:str
        public string str_trade_value { set; get; }//成交总额	stype:str
        public string str_trade_amount { set; get; }//成交量	stype:str
        public string str_add_time { set; get; }
        public string str_flag { set; get; }
        public string str_trade_fee { set; get; }
        Brush _textcolor;
        public Brush textcolor
        {
            set { _textcolor = value; RaisePropertyChanged("textcolor"); }
            get { return _textcolor; }
        }
        /// <summary>
        /// Call this after str_direction is set. Only the exact string 买 gives opaque red (alpha
        /// and red both 0xFF); any other value, null included, gives opaque black. Each call
        /// creates a new brush.
        /// </summary>
        public void settextcolor()
        {
            if (str_direction == "买")
            {
                textcolor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0x00, 00));
            }
            else
            {
                textcolor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 00, 00, 0x00));
            }
        }
    }
}
