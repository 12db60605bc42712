/*
 * An observable collection of candles that fills itself with sample data on construction. Every
 * candle goes through the hiding Add, which colors it by comparing open and close and then hands
 * it to base.Add, which raises the collection change.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using System;

namespace SybeLio.model
{
    public class CandleStickViewModelCollection : ObservableCollection<CandleStickViewModel>
    {
        /// <summary>
        /// Only assigned, never read for coloring.
        /// </summary>
        private CandleStickViewModel _previousCandle;
        /// <summary>
        /// Every instance starts with this fixed sample series of 21 candles.
        /// </summary>
        public CandleStickViewModelCollection()
        {
            // These calls go through the coloring Add. This first candle has open equal to close
            // at 25 and gets green, the next (30 to 29) is green, and the third (26 to 27) is red.
            // The seven-candle price pattern repeats three times, with only the volumes differing,
            // so three of the 21 candles are red.
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 4), Open = 25, High = 26, Low = 24, Close = 25, Volume = 30023421 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 5), Open = 30, High = 31, Low = 28, Close = 29, Volume = 20003422 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 6), Open = 26, High = 28, Low = 25, Close = 27, Volume = 2000343 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 7), Open = 26, High = 27, Low = 23, Close = 25, Volume = 2003344 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 8), Open = 26, High = 26, Low = 24, Close = 26, Volume = 1000325 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 9), Open = 25, High = 25, Low = 24, Close = 24, Volume = 2040386 }); 
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 10), Open = 23, High = 23, Low = 20, Close = 20, Volume = 2030341 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 11), Open = 25, High = 26, Low = 24, Close = 25, Volume = 3002342 }); 
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 12), Open = 30, High = 31, Low = 28, Close = 29, Volume = 2000342 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 13), Open = 26, High = 28, Low = 25, Close = 27, Volume = 2000342 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 14), Open = 26, High = 27, Low = 23, Close = 25, Volume = 2003342 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 15), Open = 26, High = 26, Low = 24, Close = 26, Volume = 1000323 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 16), Open = 25, High = 25, Low = 24, Close = 24, Volume = 2040389 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 17), Open = 23, High = 23, Low = 20, Close = 20, Volume = 2030341 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 18), Open = 25, High = 26, Low = 24, Close = 25, Volume = 3002342 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 19), Open = 30, High = 31, Low = 28, Close = 29, Volume = 2000342 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 20), Open = 26, High = 28, Low = 25, Close = 27, Volume = 2000342 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 21), Open = 26, High = 27, Low = 23, Close = 25, Volume = 2003342 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 22), Open = 26, High = 26, Low = 24, Close = 26, Volume = 1000323 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 23), Open = 25, High = 25, Low = 24, Close = 24, Volume = 2040389 });
            this.Add(new CandleStickViewModel() { Date = new DateTime(2008, 8, 24), Open = 23, High = 23, Low = 20, Close = 20, Volume = 2030341 });
        }

        /// <summary>
        /// Adds your candle to the set.
        /// </summary>
        /// <param name="currentCandle">The OHLC values for a certain point.</param>
        public new void Add(CandleStickViewModel currentCandle)
        {
            // This hides rather than overrides Collection.Add, so calls through an
            // ObservableCollection or IList reference skip the coloring.
            if (this._previousCandle == null)
            {
                this._previousCandle = currentCandle;
            }           
            // Uses strict less-than, so rising candles are red while falling and flat ones are
            // green. Each candle gets its own new brush instance. A null candle throws here,
            // before anything is added.
            currentCandle.CandleColor = currentCandle.Open < currentCandle.Close ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Green);
            this._previousCandle = currentCandle;
            // Coloring happens before base.Add, so handlers of the collection change already see
            // the final CandleColor.
            base.Add(currentCandle);
        }
    }
}
