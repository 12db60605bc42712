/*
 * Holds one product's quote row as 112 string properties kept in a single dictionary, so a row can
 * be refreshed in place and only fields whose text actually changed notify the view. Setcolor then
 * derives two brushes from the current text: main_9 against main_8, and main_22 against zero. No
 * setter touches the colours, so callers set the strings first and call Setcolor after them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace SybeLio.useclass
{
    /// <summary>
    /// 行情列表中一个商品的全部字段（见行情接口 Market.MarketList），每 3 秒原地刷新
    /// </summary>
    public class product_detail_list : NotificationObject
    {
        /// <summary>
        /// Keyed by property name; a property that was never set, or was set only to null, has no
        /// entry and reads as null.
        /// </summary>
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// CallerMemberName fills name with the calling member, so Get() and Set(value) must be
        /// called straight from a property's own accessor; called from any other method, they would
        /// use that method's name as the key.
        /// </summary>
        private string Get([CallerMemberName] string name = null)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        private void Set(string value, [CallerMemberName] string name = null)
        {
            // Equal text means nothing is stored and no event fires: a refresh writing main_9
            // "12.30" over "12.30" stays silent, while "12.35" raises PropertyChanged("main_9").
            // The test is plain string equality, so "12.3" and "12.30" count as a change.
            if (Get(name) == value)
            {
                return;
            }
            // Null is stored like any other value, so setting a filled property to null keeps its
            // key with a null value and raises the event.
            values[name] = value;
            // The event carries the property's own name, which is what a binding on that property
            // listens for.
            RaisePropertyChanged(name);
        }

        /// <summary>
        /// Every string property below follows this one-line pattern; a new field needs only such a
        /// line, and its binding name is its own identifier.
        /// </summary>
        public string item_id { get { return Get(); } set { Set(value); } }
        public string item_cate_id { get { return Get(); } set { Set(value); } }
        public string main_1 { get { return Get(); } set { Set(value); } }
        public string main_2 { get { return Get(); } set { Set(value); } }
        public string main_3 { get { return Get(); } set { Set(value); } }
        public string main_4 { get { return Get(); } set { Set(value); } }
        public string main_5 { get { return Get(); } set { Set(value); } }
        public string main_6 { get { return Get(); } set { Set(value); } }
        public string main_7 { get { return Get(); } set { Set(value); } }
        public string main_8 { get { return Get(); } set { Set(value); } }
        public string main_9 { get { return Get(); } set { Set(value); } }
        public string main_10 { get { return Get(); } set { Set(value); } }
        public string main_11 { get { return Get(); } set { Set(value); } }
        public string main_12 { get { return Get(); } set { Set(value); } }
        public string main_13 { get { return Get(); } set { Set(value); } }
        public string main_14 { get { return Get(); } set { Set(value); } }
        public string main_15 { get { return Get(); } set { Set(value); } }
        public string main_16 { get { return Get(); } set { Set(value); } }
        public string main_17 { get { return Get(); } set { Set(value); } }
        public string main_18 { get { return Get(); } set { Set(value); } }
        public string main_19 { get { return Get(); } set { Set(value); } }
        public string main_20 { get { return Get(); } set { Set(value); } }
        public string main_21 { get { return Get(); } set { Set(value); } }
        public string main_22 { get { return Get(); } set { Set(value); } }
        public string main_23 { get { return Get(); } set { Set(value); } }
        public string main_24 { get { return Get(); } set { Set(value); } }
        public string main_25 { get { return Get(); } set { Set(value); } }
        public string main_26 { get { return Get(); } set { Set(value); } }
        public string main_27 { get { return Get(); } set { Set(value); } }
        public string extend_1 { get { return Get(); } set { Set(value); } }
        public string extend_2 { get { return Get(); } set { Set(value); } }
        public string extend_3 { get { return Get(); } set { Set(value); } }
        public string extend_4 { get { return Get(); } set { Set(value); } }
        public string extend_5 { get { return Get(); } set { Set(value); } }
        public string extend_6 { get { return Get(); } set { Set(value); } }
        public string extend_7 { get { return Get(); } set { Set(value); } }
        public string extend_8 { get { return Get(); } set { Set(value); } }
        public string extend_9 { get { return Get(); } set { Set(value); } }
        public string extend_10 { get { return Get(); } set { Set(value); } }
        public string extend_11 { get { return Get(); } set { Set(value); } }
        public string extend_12 { get { return Get(); } set { Set(value); } }
        public string extend_13 { get { return Get(); } set { Set(value); } }
        public string extend_14 { get { return Get(); } set { Set(value); } }
        public string extend_15 { get { return Get(); } set { Set(value); } }
        public string extend_16 { get { return Get(); } set { Set(value); } }
        public string extend_17 { get { return Get(); } set { Set(value); } }
        public string extend_18 { get { return Get(); } set { Set(value); } }
        public string extend_19 { get { return Get(); } set { Set(value); } }
        public string extend_20 { get { return Get(); } set { Set(value); } }
        public string extend_21 { get { return Get(); } set { Set(value); } }
        public string extend_22 { get { return Get(); } set { Set(value); } }
        public string extend_23 { get { return Get(); } set { Set(value); } }
        public string extend_24 { get { return Get(); } set { Set(value); } }
        public string extend_25 { get { return Get(); } set { Set(value); } }
        public string extend_26 { get { return Get(); } set { Set(value); } }
        public string extend_27 { get { return Get(); } set { Set(value); } }
        public string extend_28 { get { return Get(); } set { Set(value); } }
        public string index_1 { get { return Get(); } set { Set(value); } }
        public string index_2 { get { return Get(); } set { Set(value); } }
        public string index_3 { get { return Get(); } set { Set(value); } }
        public string index_4 { get { return Get(); } set { Set(value); } }
        public string bond_1 { get { return Get(); } set { Set(value); } }
        public string bond_2 { get { return Get(); } set { Set(value); } }
        public string futures_1 { get { return Get(); } set { Set(value); } }
        public string futures_2 { get { return Get(); } set { Set(value); } }
        public string futures_3 { get { return Get(); } set { Set(value); } }
        public string futures_4 { get { return Get(); } set { Set(value); } }
        public string futures_5 { get { return Get(); } set { Set(value); } }
        public string futures_6 { get { return Get(); } set { Set(value); } }
        public string futures_7 { get { return Get(); } set { Set(value); } }
        public string futures_8 { get { return Get(); } set { Set(value); } }
        public string futures_9 { get { return Get(); } set { Set(value); } }
        public string fund_1 { get { return Get(); } set { Set(value); } }
        public string gbsj_1 { get { return Get(); } set { Set(value); } }
        public string gbsj_2 { get { return Get(); } set { Set(value); } }
        public string gbsj_3 { get { return Get(); } set { Set(value); } }
        public string gbsj_4 { get { return Get(); } set { Set(value); } }
        public string gbsj_5 { get { return Get(); } set { Set(value); } }
        public string gbsj_6 { get { return Get(); } set { Set(value); } }
        public string gbsj_7 { get { return Get(); } set { Set(value); } }
        public string gbsj_8 { get { return Get(); } set { Set(value); } }
        public string gbsj_9 { get { return Get(); } set { Set(value); } }
        public string finance_1 { get { return Get(); } set { Set(value); } }
        public string finance_2 { get { return Get(); } set { Set(value); } }
        public string finance_3 { get { return Get(); } set { Set(value); } }
        public string finance_4 { get { return Get(); } set { Set(value); } }
        public string finance_5 { get { return Get(); } set { Set(value); } }
        public string finance_6 { get { return Get(); } set { Set(value); } }
        public string finance_7 { get { return Get(); } set { Set(value); } }
        public string finance_8 { get { return Get(); } set { Set(value); } }
        public string finance_9 { get { return Get(); } set { Set(value); } }
        public string finance_10 { get { return Get(); } set { Set(value); } }
        public string finance_11 { get { return Get(); } set { Set(value); } }
        public string finance_12 { get { return Get(); } set { Set(value); } }
        public string finance_13 { get { return Get(); } set { Set(value); } }
        public string finance_14 { get { return Get(); } set { Set(value); } }
        public string finance_15 { get { return Get(); } set { Set(value); } }
        public string finance_16 { get { return Get(); } set { Set(value); } }
        public string finance_17 { get { return Get(); } set { Set(value); } }
        public string finance_18 { get { return Get(); } set { Set(value); } }
        public string finance_19 { get { return Get(); } set { Set(value); } }
        public string finance_20 { get { return Get(); } set { Set(value); } }
        public string finance_21 { get { return Get(); } set { Set(value); } }
        public string finance_22 { get { return Get(); } set { Set(value); } }
        public string finance_23 { get { return Get(); } set { Set(value); } }
        public string finance_24 { get { return Get(); } set { Set(value); } }
        public string finance_25 { get { return Get(); } set { Set(value); } }
        public string finance_26 { get { return Get(); } set { Set(value); } }
        public string pzxg_1 { get { return Get(); } set { Set(value); } }
        public string pzxg_2 { get { return Get(); } set { Set(value); } }
        /// <summary>
        /// The two dates are kept as text like the other fields; nothing here parses them.
        /// </summary>
        public string bonus_date { get { return Get(); } set { Set(value); } }
        public string add_date { get { return Get(); } set { Set(value); } }

        /// <summary>
        /// The two brushes use plain backing fields and raise PropertyChanged on every set, even
        /// when the same brush is assigned again.
        /// </summary>
        private Brush _main_9color;
        public Brush main_9color
        {
            set { _main_9color = value; RaisePropertyChanged("main_9color"); }
            get { return _main_9color; }
        }
        private Brush _main_22color;
        public Brush main_22color
        {
            set { _main_22color = value; RaisePropertyChanged("main_22color"); }
            get { return _main_22color; }
        }

        /// <summary>
        /// 最新价与昨收比较、涨幅按正负着色：涨红、跌绿、平黑；不是数字的值按平处理
        /// </summary>
        public void Setcolor()
        {
            // CompareTo supplies the sign: main_9 "10.50" against main_8 "10.20" gives 1 and the
            // red brush, and equal values give 0 and black.
            main_9color = ColorOf(Parse(main_9).CompareTo(Parse(main_8)));
            // The trailing % is removed first, so "-1.25%" parses as -1.25, compares below 0.0 and
            // gets the green brush.
            main_22color = ColorOf(Parse(main_22).CompareTo(0.0));
        }

        /// <summary>
        /// The invariant culture makes a dot the decimal separator whatever the machine's regional
        /// settings are.
        /// </summary>
        private static double Parse(string text)
        {
            double value;
            // TrimEnd removes every trailing % character. On failure TryParse leaves value at 0,
            // so null, "" and text with a thousands separator such as "1,234.50" (not accepted by
            // NumberStyles.Float) all count as 0. An unparsable main_9 is therefore compared as 0
            // against main_8.
            double.TryParse((text ?? "").TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        private static Brush ColorOf(int sign)
        {
            // Only the sign of the comparison matters here, not its size.
            if (sign > 0)
            {
                // A new brush is built on every call, so each Setcolor call hands both properties
                // fresh objects.
                return new SolidColorBrush(Color.FromRgb(255, 82, 80));
            }
            if (sign < 0)
            {
                return new SolidColorBrush(Color.FromRgb(0, 249, 132));
            }
            // Zero, including two values that both failed to parse, gives black.
            return new SolidColorBrush(Color.FromRgb(0, 0, 0));
        }
    }
}
