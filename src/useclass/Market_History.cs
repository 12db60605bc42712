/*
 * Holds one trade record as strings plus an integer flag and a text brush; only textcolor calls
 * RaisePropertyChanged when set, while the auto-properties raise nothing.
 */
using System.Windows.Media;
namespace SybeLio.useclass
{
    public class Market_History : NotificationObject
    {
        private Brush _textcolor;

        public string id { get; set; }
        public string trade_price { get; set; }
        public string trade_amount { get; set; }
        public string trade_time { get; set; }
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
        public int flag { get; set; }
    }
}
