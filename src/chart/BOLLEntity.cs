/*
 * Computes Bollinger-style bands from candle closes. AverageClose fills the mid array with a
 * rolling N-bar mean of Close. Calculate then keeps a sliding sum of the last N squared deviations
 * of Close from that mean, and sets upper and lower to mid plus or minus 1.805 times the root of
 * that sum over N. Results from index N-1 onward are appended to the three public lists, each
 * paired with its candle's Date. setbollmodel only forwards to Calculate.
 */
using System;
using System.Collections.Generic;

namespace SybeLio.chart
{
    public class BOLLEntity
    {
        public List<KeyValuePair<DateTime, double>> MID;
        public List<KeyValuePair<DateTime, double>> UPPER;
        public List<KeyValuePair<DateTime, double>> LOWER;
        /// <summary>
        /// N is the window length for both the mean and the deviation sum. Calculate needs at least
        /// 2N-1 candles, which is 19 with the value 10.
        /// </summary>
        int m_iParam = 10;
        public BOLLEntity()
        {
            this.MID = new List<KeyValuePair<DateTime, double>>();
            this.UPPER = new List<KeyValuePair<DateTime, double>>();
            this.LOWER = new List<KeyValuePair<DateTime, double>>();
        }

        public void setbollmodel(List<CandleStickViewModel> OHLCData)
        {
            Calculate(OHLCData);
        }

        /// <summary>
        /// Calculate BOOL
        /// </summary>
        public void Calculate(List<CandleStickViewModel> OHLCData)
        {
            if (OHLCData == null || OHLCData.Count <= 0)
                return;

            int iParam = m_iParam;      //选取参数,N = 10,MA。通常为10。

            // Returns without touching the lists unless there are at least 2N-1 candles, because
            // the first full deviation window ends at index 2N-2.
            if (iParam > OHLCData.Count || iParam < 1
                || iParam + iParam - 2 >= OHLCData.Count)
                return;

            double[] mid = new double[OHLCData.Count];      //序列
            double[] upper = new double[OHLCData.Count];
            double[] lower = new double[OHLCData.Count];

            for (int i = 0; i < OHLCData.Count; ++i)
            {
                mid[i] = 0;
                upper[i] = 0;
                lower[i] = 0;
            }

            /* 中轨线（MID）= 前N-1日的收盘价之和÷N;  */
            double dSum = 0, diff;
            AverageClose(iParam, mid, OHLCData);      //均价中轨线(for i = 0; i < N-1; ++i ; Sum += Close[i])

            /* 上轨线（UPPER）=  中轨线 + 1.805×标准差  */
            /* 下轨线（LOWER）=  中轨线 - 1.805×标准差  */
            {
                // Seeds the deviation sum with the N-1 squared deviations at indices N-1 to 2N-3.
                // Bands for these indices are never set and stay 0.
                for (int i = iParam - 1; i < (iParam + iParam - 2); ++i)
                {
                    float tmp = (float)(OHLCData[i].Close - mid[i]);
                    dSum += tmp * tmp;
                }

                diff = 0;

                // Each step first drops the squared deviation that left the window (diff, which is
                // 0 on the first pass) and then adds the newest one, so dSum spans the last N
                // indices. At i = 2N-2 that is indices N-1 to 2N-2.
                for (int i = iParam + iParam - 2; i < OHLCData.Count; ++i)
                {
                    dSum -= diff;
                    float tmp = (float)(OHLCData[i].Close - mid[i]);
                    dSum += tmp * tmp;

                    tmp = (float)Math.Sqrt(dSum / iParam) * 1.805f;
                    upper[i] = mid[i] + tmp;
                    lower[i] = mid[i] - tmp;

                    // Saves the oldest term of the current window, index i-N+1, so the next step
                    // can subtract it.
                    tmp = (float)(OHLCData[i + 1 - iParam].Close - mid[i - iParam + 1]);   //N
                    diff = tmp * tmp;
                }
            }

            // Appends rather than replaces, so a second Calculate on the same instance adds
            // another run to the lists. The first N-1 UPPER and LOWER points are 0.
            for (int i = iParam - 1; i < OHLCData.Count; ++i)
            {
                DateTime Item = OHLCData[i].Date;
                this.MID.Add(new KeyValuePair<DateTime, double>(Item, mid[i]));
                this.UPPER.Add(new KeyValuePair<DateTime, double>(Item, upper[i]));
                this.LOWER.Add(new KeyValuePair<DateTime, double>(Item, lower[i]));
            }
        }

        /// <summary>
        /// Average of Close
        /// </summary>
        protected void AverageClose(int iParam, double[] data, List<CandleStickViewModel> OHLCData)
        {
            if (OHLCData == null || OHLCData.Count <= 0)
                return;

            if (iParam > OHLCData.Count || iParam < 1)
                return;

            float leaveout = 0;
            double sum = 0;

            for (int i = 0; i < iParam - 1; ++i)
                sum += OHLCData[i].Close;

            // Running sum: N-1 closes are preloaded, then each step adds Close[j] and removes the
            // close that fell out. With N = 3 and closes 1, 2, 3, 4, this writes 2 at index 2 and
            // 3 at index 3 and leaves indices 0 and 1 untouched.
            for (int j = iParam - 1; j < OHLCData.Count; ++j)
            {
                sum -= leaveout;
                sum += OHLCData[j].Close;
                data[j] = sum / iParam;
                leaveout = (float)OHLCData[j - iParam + 1].Close;
            }
        }
    }
}
