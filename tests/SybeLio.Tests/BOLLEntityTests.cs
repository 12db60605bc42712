using System;
using System.Collections.Generic;
using System.Linq;
using SybeLio.chart;
using Xunit;

namespace SybeLio.Tests
{
    public class BOLLEntityTests
    {
        private const int N = 10;

        private static List<CandleStickViewModel> Candles(int count)
        {
            var candles = new List<CandleStickViewModel>();
            for (int i = 0; i < count; i++)
            {
                double close = 380 + 5 * Math.Sin(i) + i * 0.5;
                candles.Add(new CandleStickViewModel() { Date = new DateTime(2026, 1, 1).AddDays(i), Open = close, High = close + 1, Low = close - 1, Close = close });
            }
            return candles;
        }

        [Fact]
        public void FewerThanTwoNMinusOneCandlesLeaveTheBandsEmpty()
        {
            var boll = new BOLLEntity();
            boll.setbollmodel(Candles(2 * N - 2));
            Assert.Empty(boll.MID);
            Assert.Empty(boll.UPPER);
            Assert.Empty(boll.LOWER);
        }

        [Fact]
        public void MidIsTheMeanOfTheLastNClosesAndTheBandsLieSymmetricAroundIt()
        {
            var candles = Candles(30);
            var boll = new BOLLEntity();
            boll.setbollmodel(candles);

            Assert.Equal(30 - N + 1, boll.MID.Count);
            for (int k = 0; k < boll.MID.Count; k++)
            {
                int i = k + N - 1;
                Assert.Equal(candles[i].Date, boll.MID[k].Key);
                double mean = candles.Skip(i - N + 1).Take(N).Average(c => c.Close);
                Assert.Equal(mean, boll.MID[k].Value, 3);
            }
            var last = boll.MID.Count - 1;
            double width = boll.UPPER[last].Value - boll.MID[last].Value;
            Assert.True(width > 0);
            Assert.Equal(width, boll.MID[last].Value - boll.LOWER[last].Value, 3);
        }
    }
}
