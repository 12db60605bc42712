/*
 * Row type for the parked-order list: every field is text, and only isselect notifies bound
 * controls when it changes.
 */
namespace SybeLio.useclass
{
    /// <summary>
    /// 预埋单列表的绑定类
    /// </summary>
    public class GetBuriedList : NotificationObject
    {
        public string str_id { set; get; }//预埋单号
        public string str_item_id { set; get; }//商品代码
        public string str_item_id_show { set; get; }//商品展示代码
        public string str_item_name { set; get; }//商品名称
        public string str_amount { set; get; }//数量
        public string str_price { set; get; }//价格
        public string str_current_price { set; get; }//现价
        public string str_direction { set; get; }//买卖方向
        public string str_add_time { set; get; }//添加时间
        private bool _isselect;
        public bool isselect
        {
            // Raising the event here lets a change to the selection made in code update bound
            // controls; the other properties are plain and should be set before binding.
            set { _isselect = value; RaisePropertyChanged("isselect"); }
            get { return _isselect; }
        }
    }
}
