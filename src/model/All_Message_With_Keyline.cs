/*
 * Holds data for one product: an id, a string, hourly time-line points, trade history, and eleven
 * numbered pairs of a candle list and a BOLLEntity, all starting empty. Although the class derives
 * from NotificationObject, these are plain public fields, so assigning them raises no change
 * notification.
 */
using System.Collections.Generic;
using SybeLio.useclass;
using SybeLio.chart;

namespace SybeLio.model
{
    public class All_Message_With_Keyline : NotificationObject
    {
        //存稳定数据的成员
        public int curr_product_id = 0;
        public string webstring = "";
        public List<date_value> hourrlinecloumnvalueList = new List<date_value>();
        public List<Market_History> trad_historylist = new List<Market_History>();

        /*用来存日k线图的数据*/
        public List<CandleStickViewModel> daylinelist1 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity1 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist2 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity2 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist3 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity3 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist4 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity4 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist5 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity5 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist6 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity6 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist7 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity7 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist8 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity8 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist9 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity9 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist10 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity10 = new BOLLEntity();
        public List<CandleStickViewModel> daylinelist11 = new List<CandleStickViewModel>();
        public BOLLEntity bollentity11 = new BOLLEntity();

    }
}
