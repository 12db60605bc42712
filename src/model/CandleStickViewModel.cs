/*
 * Plain data for one candle; it raises no change notifications, so a property changed after
 * binding does not update the display.
 */
using System;
using System.Windows.Media;

namespace SybeLio
{
    /// <summary>
    /// 一根K线：日期、开高低收、成交量和颜色
    /// </summary>
    public class CandleStickViewModel
    {
        public DateTime Date { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public int Volume { get; set; }
        public Brush CandleColor { get; set; }
    }
}
