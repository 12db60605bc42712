/*
 * Holds the account's money figures as text and its holdings as a collection of rows. Each row
 * stores numbers, parsing text when a value is set and formatting it again when read.
 */
using System.Collections.ObjectModel;
namespace SybeLio.useclass
{
    /// <summary>
    /// The money fields are plain fields that raise no change events.
    /// </summary>
    public class UserPositionMessage
    {
        public string total_assets;
        public string market_value;                    //市值
        public string fund;              //可用资金
        public string balance;               //资金余额
        public string cash;              //可取资金
        /// <summary>
        /// An ObservableCollection, so adding or removing a holding updates a bound list.
        /// </summary>
        public ObservableCollection<userpositionproduct> product = new ObservableCollection<userpositionproduct>();
    }
    public class userpositionproduct : NotificationObject
    {
        string _item_id;
        public string item_id
        {
            set { _item_id = value; RaisePropertyChanged("item_id"); }
            get { return _item_id; }
        }
        string _item_show_id;
        public string item_show_id
        {
            set { _item_show_id = value; RaisePropertyChanged("item_show_id"); }
            get { return _item_show_id; }
        }
        string _item_name;
        public string item_name
        {
            set { _item_name = value; RaisePropertyChanged("item_name"); }
            get { return _item_name; }
        }
        float _price;
        public string str_price
        {
            // float.Parse uses the current culture and throws on null or non-numeric text; the
            // getter formats to two places, so "12.3" reads back as "12.30".
            set { _price = float.Parse(value); RaisePropertyChanged("str_price"); }
            get { return _price.ToString("0.00"); }
        }
        float _current_price;
        public string str_current_price
        {
            set { _current_price = float.Parse(value); RaisePropertyChanged("str_current_price"); }
            // No format is given here, unlike str_price, so the shortest float text comes back:
            // "12.30" reads as "12.3".
            get { return _current_price.ToString(); }
        }
        int _amount;
        public string str_amount
        {
            // int.Parse throws on text with a decimal point such as "10.0", so amounts must arrive
            // as whole numbers.
            set { _amount = int.Parse(value); RaisePropertyChanged("str_amount"); }
            get { return _amount.ToString(); }
        }
        int _remain;
        public string str_remain
        {
            set { _remain = int.Parse(value); RaisePropertyChanged("str_remain"); }
            get { return _remain.ToString(); }
        }
        float _datamarket_value;
        public string str_datamarket_value
        {
            set { _datamarket_value = float.Parse(value); RaisePropertyChanged("str_datamarket_value"); }
            get { return _datamarket_value.ToString("0.00"); }
        }

    }
}
