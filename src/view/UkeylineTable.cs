/*
 * Shows a product's market data in a user control, with three DispatcherTimers polling an HTTP
 * service on the UI thread. The trade list is polled every 5 s, the intraday price line every 10 s
 * and the candlestick bars every minute. Each request carries an MD5 sign made from its parameter
 * values followed by the service name, and results go into lists held by the App object
 * (keylinedatalist) or into historylsit. The App field informationorkeyvalue_num, set by the tab
 * Selected handlers, decides which chart timer does any work, and currrent_keykine_type, set by
 * the combo box, picks one of eleven candle lists. CandleGraph and HourGraph assign the panel IDs
 * that the Update methods later write to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ImageOfStock;
using Newtonsoft.Json;
using SybeLio.model;
using SybeLio.useclass;
using MessageBox = System.Windows.MessageBox;

namespace SybeLio.view
{
	public partial class UkeylineTable : UserControl
	{
		/// <summary>
		/// Bound as the DataContext of tardmorelist in the constructor and refilled in place by
		/// updatechengjiaomingxi, so this same instance has to stay the one that is bound.
		/// </summary>
		private List<Market_History> historylsit = new List<Market_History>();

		/// <summary>
		/// Interval of one minute; each tick runs updatedayline_model.
		/// </summary>
		private DispatcherTimer tradKeyline_message;

		/// <summary>
		/// Interval of 10 s; each tick runs updatehourline_model, and it is stopped while that
		/// method shows an error box.
		/// </summary>
		private DispatcherTimer tradprice_message;

		/// <summary>
		/// Interval of 5 s; each tick runs updatechengjiaomingxi whichever tab is selected.
		/// </summary>
		private DispatcherTimer tradchengjiaomingxi;

		/// <summary>
		/// Panel IDs stay -1 until CandleGraph or HourGraph assigns them; the Update methods pass
		/// them straight to SetTitle and SetIntervalType.
		/// </summary>
		private int mainPanelID = -1;

		/// <summary>
		/// Shared by both charts: CandleGraph and HourGraph each overwrite it with the ID of their
		/// own volume panel, so it holds the value from whichever of the two ran last.
		/// </summary>
		private int volumePanelID = -1;

		private int kdjPanelID = -1;

		private int macdPanelID = -1;

		private int hourPanelID = -1;

		public UkeylineTable()
		{
			InitializeComponent();
			// The timers start here, when the control is constructed. The first ticks come one
			// full interval later, at 10 s, 60 s and 5 s.
			tradprice_message = new DispatcherTimer();
			tradprice_message.Tick += updatehourline_model;
			tradprice_message.Interval = new TimeSpan(0, 0, 0, 10);
			tradprice_message.Start();
			tradKeyline_message = new DispatcherTimer();
			tradKeyline_message.Tick += updatedayline_model;
			tradKeyline_message.Interval = new TimeSpan(0, 0, 1, 0);
			tradKeyline_message.Start();
			tradchengjiaomingxi = new DispatcherTimer();
			tradchengjiaomingxi.Tick += updatechengjiaomingxi;
			tradchengjiaomingxi.Interval = new TimeSpan(0, 0, 0, 5);
			tradchengjiaomingxi.Start();
			tardmorelist.DataContext = historylsit;
		}

		/// <summary>
		/// Turns a Unix time in whole seconds into local time. Seven appended zeros multiply by
		/// 10^7, giving 100 ns ticks; "60" becomes 600000000 ticks, one minute after the
		/// epoch. A non-numeric or fractional value makes long.Parse throw.
		/// </summary>
		private DateTime StampToDateTime(string timeStamp)
		{
			// The epoch is built as UTC so that ToLocalTime applies the machine's offset exactly
			// once.
			DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			long lTime = long.Parse(timeStamp + "0000000");
			TimeSpan toNow = new TimeSpan(lTime);
			return dateTimeStart.Add(toNow).ToLocalTime();
		}

		/// <summary>
		/// Posts to Market.History with by_limit and last_id both "0", then replaces the whole
		/// contents of historylsit with the returned info array.
		/// </summary>
		public void updatechengjiaomingxi(object sender, System.EventArgs e)
		{
			PostHelper helper = new PostHelper();
			string servicetype = "Market.History";
			string url = (System.Windows.Application.Current as App).getip() + "service=" + servicetype;
			string by_limit = "0";
			string last_id = "0";
			// The sign is the MD5 of by_limit, item id, last_id and service name concatenated in
			// that order. For item id 12 that is the text "0120Market.History".
			string sign = by_limit + (System.Windows.Application.Current as App).current_item_id + last_id + servicetype;
			sign = helper.getmd5(sign);
			StringBuilder sb = new StringBuilder();
			sb.Append("sign=" + sign);
			sb.Append("&item_id=" + (System.Windows.Application.Current as App).current_item_id);
			sb.Append("&by_limit=" + by_limit);
			sb.Append("&last_id=" + last_id);
			string response = helper.PostHttp(url, sb.ToString());
			response = helper.ConvertJsonString(response);
			// An empty converted response ends the tick early and leaves the previous trade list
			// on screen.
			if (response == "")
			{
				return;
			}
			Newtonsoft.Json.Linq.JObject jo = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(response);
			// ret "200" and data.code "0" both mean success; any other value shows the server
			// message in a modal box, and the poll waits until it is closed.
			if (jo["ret"].ToString() == "200")
			{
				if (jo["data"]["code"].ToString() == "0")
				{
					int num = jo["data"]["info"].Count();
					// The list is cleared before the refill, so it only ever holds the latest
					// response and never accumulates across ticks.
					historylsit.Clear();
					for (int j = 0; j < num; j++)
					{
						Market_History item = new Market_History();
						string trade_price = jo["data"]["info"][j]["trade_price"].ToString();
						string trade_amount = jo["data"]["info"][j]["trade_amount"].ToString();
						string trade_time = jo["data"]["info"][j]["trade_time"].ToString();
						// flag must be integer text, or int.Parse throws.
						int flag = int.Parse(jo["data"]["info"][j]["flag"].ToString());
						// Only the local hour and minute are kept, zero-padded, so a trade at 9:05
						// local time shows as "09:05".
						item.trade_time = StampToDateTime(trade_time).Hour.ToString("00") + ":" + StampToDateTime(trade_time).Minute.ToString("00");
						item.trade_price = trade_price;
						item.trade_amount = trade_amount;
						item.flag = flag;
						historylsit.Add(item);
					}
					// The list raises no change events, so the trade list rereads it after the refill.
					tardmorelist.tradlist.Items.Refresh();
				}
				else
				{
					// MessageBox.Show runs a nested message loop, so without the Stop the timer
					// could tick again and stack further boxes. Start then restarts the full 5 s
					// interval after the box is closed.
					tradchengjiaomingxi.Stop();
					MessageBox.Show(jo["data"]["msg"].ToString());
					tradchengjiaomingxi.Start();
				}
			}
			else
			{
				tradchengjiaomingxi.Stop();
				MessageBox.Show(jo["msg"].ToString());
				tradchengjiaomingxi.Start();
			}
		}

		/// <summary>
		/// Runs only while informationorkeyvalue_num is 1. It posts Lines.TimeLine with a sign that
		/// is the MD5 of the item id followed by the service name, and appends the new points to
		/// the current product's hourrlinecloumnvalueList.
		/// </summary>
		public void updatehourline_model(object sender, System.EventArgs e)
		{
			// The `as` cast yields null when Application.Current is not an App, and `null is App`
			// is false, so the tick returns.
			if (!((System.Windows.Application.Current as App) is App))
			{
				return;
			}
			if ((System.Windows.Application.Current as App).informationorkeyvalue_num != 1)
			{
				return;
			}
			PostHelper helper = new PostHelper();
			string servicetype = "Lines.TimeLine";
			string url = (System.Windows.Application.Current as App).getip() + "service=" + servicetype;
			string sign = (System.Windows.Application.Current as App).current_item_id + servicetype;
			sign = helper.getmd5(sign);
			StringBuilder sb = new StringBuilder();
			sb.Append("sign=" + sign);
			sb.Append("&item_id=" + (System.Windows.Application.Current as App).current_item_id);
			int filtration = 0;
			int list_num = (System.Windows.Application.Current as App).product_type_num;
			// The scan has no break, so the last matching entry wins. filtration stays 0 when no
			// entry matches the current item id.
			for (int i = 0; i < list_num; i++)
			{
				if ((System.Windows.Application.Current as App).keylinedatalist[i].curr_product_id == (System.Windows.Application.Current as App).current_item_id)
				{
					filtration = i;
				}
			}
			string response = helper.PostHttp(url, sb.ToString());
			response = helper.ConvertJsonString(response);
			if (response == "")
			{
				return;
			}
			Newtonsoft.Json.Linq.JObject jo = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(response);
			if (jo["ret"].ToString() == "200")
			{
				if (jo["data"]["code"].ToString() == "0")
				{
					int num = jo["data"]["info"].Count();
					// A null list stops the tick before anything is added or drawn.
					if ((System.Windows.Application.Current as App).keylinedatalist[filtration].hourrlinecloumnvalueList == null)
					{
						return;
					}
					// The response is treated as the full series from its start, and only indices
					// past the stored count are appended. With 30 stored points and 32 returned,
					// indices 30 and 31 are added; if fewer are returned than are stored, nothing
					// is added.
					for (int i2 = (System.Windows.Application.Current as App).keylinedatalist[filtration].hourrlinecloumnvalueList.Count; i2 < num; i2++)
					{
						model.date_value item = new model.date_value();
						string timer = jo["data"]["info"][i2]["time"].ToString();
						string volume = jo["data"]["info"][i2]["vol"].ToString();
						string avg_price = jo["data"]["info"][i2]["avg_price"].ToString();
						string price = jo["data"]["info"][i2]["price"].ToString();
						// These two reads are discarded, but a missing field still makes ToString
						// throw.
						jo["data"]["info"][i2]["updown"].ToString();
						jo["data"]["info"][i2]["updown_point"].ToString();
						float price_value = float.Parse(price);
						float avg_price_value = float.Parse(avg_price);
						item.time = StampToDateTime(timer);
						item.value = price_value;
						item.avgvalue = avg_price_value;
						// vol must be integer text, so "12.5" throws.
						item.vol = int.Parse(volume);
						(System.Windows.Application.Current as App).keylinedatalist[filtration].hourrlinecloumnvalueList.Add(item);
					}
					// The chart is redrawn from the whole stored list on every successful tick,
					// even when no points were added.
					UpdateDataToHourGraph();
				}
				else
				{
					tradprice_message.Stop();
					MessageBox.Show(jo["data"]["msg"].ToString());
					tradprice_message.Start();
				}
			}
			else
			{
				tradprice_message.Stop();
				MessageBox.Show(jo["msg"].ToString());
				tradprice_message.Start();
			}
		}

		/// <summary>
		/// Runs only while informationorkeyvalue_num is 2. It posts Lines.KLine for the current
		/// candle type and rebuilds that type's list for the current product. Unlike the other two
		/// polls, a failed ret or code returns without a message.
		/// </summary>
		public void updatedayline_model(object sender, System.EventArgs e)
		{
			if (!((System.Windows.Application.Current as App) is App))
			{
				return;
			}
			if ((System.Windows.Application.Current as App).informationorkeyvalue_num != 2)
			{
				return;
			}
			PostHelper helper = new PostHelper();
			string servicetype = "Lines.KLine";
			string url = (System.Windows.Application.Current as App).getip() + "service=" + servicetype;
			int filtration = 0;
			int list_num = (System.Windows.Application.Current as App).product_type_num;
			for (int i = 0; i < list_num; i++)
			{
				if ((System.Windows.Application.Current as App).keylinedatalist[i].curr_product_id == (System.Windows.Application.Current as App).current_item_id)
				{
					filtration = i;
				}
			}
			int curr_keykine_type = (System.Windows.Application.Current as App).currrent_keykine_type;
			// The sign is the MD5 of item id, line type and service name, so item 12 with type 7
			// hashes "127Lines.KLine".
			string sign = (System.Windows.Application.Current as App).current_item_id + curr_keykine_type.ToString() + servicetype;
			sign = helper.getmd5(sign);
			StringBuilder sb = new StringBuilder();
			sb.Append("sign=" + sign);
			sb.Append("&item_id=" + (System.Windows.Application.Current as App).current_item_id);
			sb.Append("&line_type=" + curr_keykine_type.ToString());
			string response = helper.PostHttp(url, sb.ToString());
			response = helper.ConvertJsonString(response);
			if (response == "")
			{
				return;
			}
			Newtonsoft.Json.Linq.JObject jo = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(response);
			if (jo["ret"].ToString() != "200" || jo["data"]["code"].ToString() != "0")
			{
				return;
			}
			int num = jo["data"]["info"].Count();
			if (num > 0)
			{
				All_Message_With_Keyline keyline = (System.Windows.Application.Current as App).keylinedatalist[filtration];
				// Types 1 to 11 map to daylinelist1 to daylinelist11 through the index type - 1;
				// any other type throws here. The list is cleared only when bars came back, so an
				// empty info array keeps the old bars.
				new[] { keyline.daylinelist1, keyline.daylinelist2, keyline.daylinelist3, keyline.daylinelist4, keyline.daylinelist5, keyline.daylinelist6, keyline.daylinelist7, keyline.daylinelist8, keyline.daylinelist9, keyline.daylinelist10, keyline.daylinelist11 }[curr_keykine_type - 1].Clear();
			}
			// The loop walks from the last entry to the first, so info[num-1] is stored at index 0
			// and the stored order is the reverse of the response.
			for (int i2 = num - 1; i2 >= 0; i2--)
			{
				CandleStickViewModel item = new CandleStickViewModel();
				double open_value = double.Parse(jo["data"]["info"][i2]["open_price"].ToString());
				double close_value = double.Parse(jo["data"]["info"][i2]["close_price"].ToString());
				double High_value = double.Parse(jo["data"]["info"][i2]["max_price"].ToString());
				double Low_value = double.Parse(jo["data"]["info"][i2]["min_price"].ToString());
				// These parses and reads are discarded; they still throw on missing or malformed
				// fields.
				double.Parse(jo["data"]["info"][i2]["dealed_value"].ToString());
				int dealed_amount = int.Parse(jo["data"]["info"][i2]["dealed_amount"].ToString());
				string add_timer = jo["data"]["info"][i2]["add_time"].ToString();
				jo["data"]["info"][i2]["updown_point"].ToString();
				jo["data"]["info"][i2]["swing_point"].ToString();
				jo["data"]["info"][i2]["change_point"].ToString();
				item.High = High_value;
				item.Low = Low_value;
				item.Open = open_value;
				item.Close = close_value;
				item.Volume = dealed_amount;
				item.Date = StampToDateTime(add_timer);
				// For types 1 to 11 this appends to the same list that was cleared above. Any
				// other type already threw at the clear when bars were present.
				switch ((System.Windows.Application.Current as App).currrent_keykine_type)
				{
				case 1:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist1.Add(item);
					break;
				case 2:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist2.Add(item);
					break;
				case 3:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist3.Add(item);
					break;
				case 4:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist4.Add(item);
					break;
				case 5:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist5.Add(item);
					break;
				case 6:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist6.Add(item);
					break;
				case 7:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist7.Add(item);
					break;
				case 8:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist8.Add(item);
					break;
				case 9:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist9.Add(item);
					break;
				case 10:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist10.Add(item);
					break;
				case 11:
					(System.Windows.Application.Current as App).keylinedatalist[filtration].daylinelist11.Add(item);
					break;
				}
			}
			// The redraw runs even when num is 0, showing whatever bars the list still holds.
			UpdateDataToGraph();
		}

		private void shichangzoushi_Selected(object sender, System.Windows.RoutedEventArgs e)
		{
			(System.Windows.Application.Current as App).informationorkeyvalue_num = 1;
			startdrawHourgraph();
		}

		private void shichangfenxi_Selected(object sender, System.Windows.RoutedEventArgs e)
		{
			(System.Windows.Application.Current as App).informationorkeyvalue_num = 2;
			startdrawgraph();
		}

		private void jibenziliao_Selected(object sender, System.Windows.RoutedEventArgs e)
		{
			(System.Windows.Application.Current as App).informationorkeyvalue_num = 3;
		}

		private void chengjiaomingxi_Selected(object sender, System.Windows.RoutedEventArgs e)
		{
			(System.Windows.Application.Current as App).informationorkeyvalue_num = 4;
		}

		/// <summary>
		/// Rebuilds the candle chart from empty into four panels: candles with Bollinger bands,
		/// volume with three moving averages, KDJ, and MACD. The field keys OPEN, HIGH, LOW, CLOSE,
		/// VOL and "(CLOSE+HIGH+LOW)/3" are the names UpdateDataToGraph fills through SetValue, so
		/// the two methods must keep them identical.
		/// </summary>
		public void CandleGraph()
		{
			DayLineChart.ResetNullGraph();
			DayLineChart.UseScrollAddSpeed = true;
			DayLineChart.SetXScaleField("\u65e5期");
			DayLineChart.CanDragSeries = false;
			DayLineChart.SetSrollStep(10, 10);
			DayLineChart.ShowLeftScale = true;
			DayLineChart.ShowRightScale = true;
			DayLineChart.LeftPixSpace = 50;
			DayLineChart.RightPixSpace = 50;
			mainPanelID = DayLineChart.AddChartPanel(40);
			string candlename = "K线图-1";
			DayLineChart.AddCandle(candlename, "OPEN", "HIGH", "LOW", "CLOSE", mainPanelID, true);
			// The signal reads the "(CLOSE+HIGH+LOW)/3" field, which UpdateDataToGraph fills with
			// the average of close, high and low for each bar.
			DayLineChart.YMBuySellSignal(mainPanelID, candlename, "BUYEMA", "(CLOSE+HIGH+LOW)/3", "SELLEMA", "BUYEMA");
			DayLineChart.AddBollingerBands("MID", "UP", "DOWN", "CLOSE", 20, 2, mainPanelID);
			DayLineChart.SetYScaleField(mainPanelID, new string[2]
			{
				"HIGH",
				"LOW"
			});
			volumePanelID = DayLineChart.AddChartPanel(20);
			DayLineChart.AddHistogram("VOL", "\u6210交量", candlename, volumePanelID);
			DayLineChart.SetHistogramStyle("VOL", Color.Red, Color.Green, 1, selfcolor: false);
			// The averages of 5, 10 and 20 match the "VOL(5,10,20)" title set in
			// UpdateDataToGraph.
			DayLineChart.AddSimpleMovingAverage("VOL-MA1", "MA5", "VOL", 5, volumePanelID);
			DayLineChart.SetTrendLineStyle("VOL-MA1", Color.White, Color.White, 1, DashStyle.Solid);
			DayLineChart.AddSimpleMovingAverage("VOL-MA2", "MA10", "VOL", 10, volumePanelID);
			DayLineChart.SetTrendLineStyle("VOL-MA2", Color.Yellow, Color.Yellow, 1, DashStyle.Solid);
			DayLineChart.AddSimpleMovingAverage("VOL-MA3", "MA20", "VOL", 20, volumePanelID);
			DayLineChart.SetTrendLineStyle("VOL-MA3", Color.FromArgb(255, 0, 255), Color.FromArgb(255, 0, 255), 1, DashStyle.Solid);
			DayLineChart.SetTick(volumePanelID, 1.0);
			DayLineChart.SetDigit(volumePanelID, 0);
			kdjPanelID = DayLineChart.AddChartPanel(20);
			DayLineChart.AddStochasticOscillator("K", "D", "J", 9, "CLOSE", "HIGH", "LOW", kdjPanelID);
			macdPanelID = DayLineChart.AddChartPanel(20);
			DayLineChart.AddMacd("MACD", "DIFF", "DEA", "CLOSE", 26, 12, 9, macdPanelID);
		}

		/// <summary>
		/// Rebuilds the intraday chart with a price panel and a volume panel. PRICE, AVGPRICE,
		/// HIGHPRICE, LOWPRICE and VOL are the keys UpdateDataToHourGraph fills, and this method
		/// also overwrites volumePanelID.
		/// </summary>
		public void HourGraph()
		{
			hourlinechart.ResetNullGraph();
			hourlinechart.UseScrollAddSpeed = true;
			hourlinechart.SetXScaleField("\u5206\u65f6");
			hourlinechart.CanDragSeries = false;
			hourlinechart.SetSrollStep(10, 10);
			hourlinechart.ShowLeftScale = true;
			hourlinechart.ShowRightScale = true;
			hourlinechart.LeftPixSpace = 70;
			hourPanelID = hourlinechart.AddChartPanel(60);
			string name = "\u5206\u65f6线";
			hourlinechart.AddHourline(name, "PRICE", "AVGPRICE", "HIGHPRICE", "LOWPRICE", hourPanelID, true);
			volumePanelID = hourlinechart.AddChartPanel(40);
			hourlinechart.AddHistogramhour("VOL", "\u6210交量", name, volumePanelID);
			hourlinechart.SetHistogramStyle("VOL", Color.Red, Color.Green, 1, selfcolor: false);
		}

		public void startdrawgraph()
		{
			CandleGraph();
			DayLineChart.Enabled = true;
			// BeginInvoke queues the data fill behind the work now running on the dispatcher, so
			// the panels built by CandleGraph exist before any values are set.
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(UpdateDataToGraph));
		}

		public void startdrawHourgraph()
		{
			HourGraph();
			hourlinechart.Enabled = true;
			// Queued the same way as in startdrawgraph, so HourGraph's panels exist before
			// UpdateDataToHourGraph runs.
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NextPrimeDelegate(UpdateDataToHourGraph));
		}

		/// <summary>
		/// Fills the candle chart from the stored list that matches the current product and candle
		/// type, then refreshes it. The lookup breaks on the first match, unlike the timers' scan,
		/// which keeps the last match. If nothing matches, arraynum and PId come from the last
		/// entry.
		/// </summary>
		private void UpdateDataToGraph()
		{
			int PId = 0;
			int arraynum = 0;
			int list_num = (System.Windows.Application.Current as App).product_type_num;
			for (int w = 0; w < list_num; w++)
			{
				PId = (System.Windows.Application.Current as App).keylinedatalist[w].curr_product_id;
				arraynum = w;
				if (PId == (System.Windows.Application.Current as App).current_item_id)
				{
					break;
				}
			}
			List<CandleStickViewModel> CandleStickList = new List<CandleStickViewModel>();
			string watch_name = "";
			int currrent_keykine_type = (System.Windows.Application.Current as App).currrent_keykine_type;
			// A type outside 1 to 11 leaves an empty list and an empty watch_name. Only the titles
			// are set, and no case of the later switches matches.
			switch (currrent_keykine_type)
			{
			case 1:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist1;
				watch_name = "\u5206钟";
				break;
			case 2:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist2;
				watch_name = "5\u5206钟";
				break;
			case 3:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist3;
				watch_name = "15\u5206钟";
				break;
			case 4:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist4;
				watch_name = "30\u5206钟";
				break;
			case 5:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist5;
				watch_name = "60\u5206钟";
				break;
			case 6:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist6;
				watch_name = "120\u5206钟";
				break;
			case 7:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist7;
				watch_name = "\u65e5线";
				break;
			case 8:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist8;
				watch_name = "\u5468线";
				break;
			case 9:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist9;
				watch_name = "\u6708线";
				break;
			case 10:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist10;
				watch_name = "\u5b63线";
				break;
			case 11:
				CandleStickList = (System.Windows.Application.Current as App).keylinedatalist[arraynum].daylinelist11;
				watch_name = "\u5e74线";
				break;
			}
			// The title's name and out_id are looked up from PId as text, so they follow the entry
			// the loop stopped on.
			string out_id = (System.Windows.Application.Current as App).getout_id(PId.ToString());
			string product_name = (System.Windows.Application.Current as App).getproduct_name(PId.ToString());
			DayLineChart.SetTitle(mainPanelID, product_name + "(" + out_id + ") " + watch_name);
			DayLineChart.SetTitle(kdjPanelID, "KDJ(9,3,3)");
			DayLineChart.SetTitle(volumePanelID, "VOL(5,10,20)");
			DayLineChart.SetTitle(macdPanelID, "MACD(12,26,9)");
			// Each period sets its interval type, quarterly and yearly the month one; the
			// MACD panel is never set.
			switch (watch_name)
			{
			case "\u5206钟":
			case "5\u5206钟":
			case "15\u5206钟":
			case "30\u5206钟":
			case "60\u5206钟":
			case "120\u5206钟":
				DayLineChart.SetIntervalType(mainPanelID, ChartGraph.IntervalType.Min);
				DayLineChart.SetIntervalType(volumePanelID, ChartGraph.IntervalType.Min);
				DayLineChart.SetIntervalType(kdjPanelID, ChartGraph.IntervalType.Min);
				break;
			case "\u65e5线":
				DayLineChart.SetIntervalType(mainPanelID, ChartGraph.IntervalType.Day);
				DayLineChart.SetIntervalType(volumePanelID, ChartGraph.IntervalType.Day);
				DayLineChart.SetIntervalType(kdjPanelID, ChartGraph.IntervalType.Day);
				break;
			case "\u5468线":
				DayLineChart.SetIntervalType(mainPanelID, ChartGraph.IntervalType.Week);
				DayLineChart.SetIntervalType(volumePanelID, ChartGraph.IntervalType.Week);
				DayLineChart.SetIntervalType(kdjPanelID, ChartGraph.IntervalType.Week);
				break;
			case "\u6708线":
			case "\u5b63线":
			case "\u5e74线":
				DayLineChart.SetIntervalType(mainPanelID, ChartGraph.IntervalType.Month);
				DayLineChart.SetIntervalType(volumePanelID, ChartGraph.IntervalType.Month);
				DayLineChart.SetIntervalType(kdjPanelID, ChartGraph.IntervalType.Month);
				break;
			}
			// The first refresh runs before any SetValue, with the new titles and interval types
			// only.
			DayLineChart.RefreshGraph();
			for (int i = 0; i < CandleStickList.Count; i++)
			{
				int Xyear = 1970;
				int Xmonth = 1;
				int Xday = 1;
				int Xhour = 0;
				int Xmin = 0;
				// Each point's time is cut down to the period's resolution. Minute periods keep
				// year through minute, day and week keep the date, month, quarter and year keep year
				// and month with day 1.
				switch (watch_name)
				{
				case "\u5206钟":
				case "5\u5206钟":
				case "15\u5206钟":
				case "30\u5206钟":
				case "60\u5206钟":
				case "120\u5206钟":
					Xyear = CandleStickList[i].Date.Year;
					Xmonth = CandleStickList[i].Date.Month;
					Xday = CandleStickList[i].Date.Day;
					Xhour = CandleStickList[i].Date.Hour;
					Xmin = CandleStickList[i].Date.Minute;
					break;
				case "\u65e5线":
				case "\u5468线":
					Xyear = CandleStickList[i].Date.Year;
					Xmonth = CandleStickList[i].Date.Month;
					Xday = CandleStickList[i].Date.Day;
					break;
				case "\u6708线":
				case "\u5b63线":
				case "\u5e74线":
					Xyear = CandleStickList[i].Date.Year;
					Xmonth = CandleStickList[i].Date.Month;
					break;
				}
				DateTime dateTime = new DateTime(Xyear, Xmonth, Xday, Xhour, Xmin, 0);
				DayLineChart.SetValue("OPEN", CandleStickList[i].Open, dateTime);
				DayLineChart.SetValue("HIGH", CandleStickList[i].High, dateTime);
				DayLineChart.SetValue("LOW", CandleStickList[i].Low, dateTime);
				DayLineChart.SetValue("CLOSE", CandleStickList[i].Close, dateTime);
				DayLineChart.SetValue("VOL", CandleStickList[i].Volume, dateTime);
				// Example: close 10, high 12 and low 8 give (10 + 12 + 8) / 3 = 10.
				double valu1 = (CandleStickList[i].Close + CandleStickList[i].High + CandleStickList[i].Low) / 3.0;
				DayLineChart.SetValue("(CLOSE+HIGH+LOW)/3", valu1, dateTime);
			}
			DayLineChart.Enabled = true;
			// This blocks the UI thread for 20 ms between enabling the chart and the final
			// refresh.
			Thread.Sleep(20);
			DayLineChart.RefreshGraph();
		}

		/// <summary>
		/// Fills the intraday chart from the current product's hourrlinecloumnvalueList. The high
		/// and low values come from product_list at the same index, so product_list and
		/// keylinedatalist are indexed in parallel. If nothing matches, the list at index 0 is
		/// drawn with empty high and low values.
		/// </summary>
		private void UpdateDataToHourGraph()
		{
			string highpriceValue = "";
			string lowpriceValue = "";
			int PId = 0;
			int filtration = 0;
			int list_num = (System.Windows.Application.Current as App).product_type_num;
			for (int v = 0; v < list_num; v++)
			{
				PId = (System.Windows.Application.Current as App).keylinedatalist[v].curr_product_id;
				if (PId == (System.Windows.Application.Current as App).current_item_id)
				{
					highpriceValue = (System.Windows.Application.Current as App).product_list[v].extend_22;
					lowpriceValue = (System.Windows.Application.Current as App).product_list[v].extend_23;
					filtration = v;
					break;
				}
			}
			// This method itself has no null check; updatehourline_model checks for null before it
			// calls here.
			List<model.date_value> HourLineList = (System.Windows.Application.Current as App).keylinedatalist[filtration].hourrlinecloumnvalueList;
			string watch_name = "\u5206时";
			string out_id = (System.Windows.Application.Current as App).getout_id(PId.ToString());
			string product_name = (System.Windows.Application.Current as App).getproduct_name(PId.ToString());
			hourlinechart.SetTitle(hourPanelID, product_name + "(" + out_id + ") " + watch_name);
			hourlinechart.SetTitle(volumePanelID, "VOL");
			hourlinechart.SetIntervalType(hourPanelID, ChartGraph.IntervalType.Min);
			hourlinechart.SetIntervalType(volumePanelID, ChartGraph.IntervalType.Min);
			hourlinechart.RefreshGraph();
			for (int i = 0; i < HourLineList.Count; i++)
			{
				int Xyear = 1970;
				int Xmonth = 1;
				int Xday = 1;
				int Xhour = 0;
				int Xmin = 0;
				Xyear = HourLineList[i].time.Year;
				Xmonth = HourLineList[i].time.Month;
				Xday = HourLineList[i].time.Day;
				Xhour = HourLineList[i].time.Hour;
				Xmin = HourLineList[i].time.Minute;
				// Seconds are dropped, so every point sits on a whole minute.
				DateTime dateTime = new DateTime(Xyear, Xmonth, Xday, Xhour, Xmin, 0);
				hourlinechart.SetValue("PRICE", HourLineList[i].value, dateTime);
				hourlinechart.SetValue("AVGPRICE", HourLineList[i].avgvalue, dateTime);
				hourlinechart.SetValue("VOL", HourLineList[i].vol, dateTime);
				// The same high and low values, as strings, are set at every time point.
				hourlinechart.SetValue("HIGHPRICE", highpriceValue, dateTime);
				hourlinechart.SetValue("LOWPRICE", lowpriceValue, dateTime);
			}
			hourlinechart.Enabled = true;
			Thread.Sleep(20);
			hourlinechart.RefreshGraph();
		}

		/// <summary>
		/// Maps the selected label to candle type 1 to 11 and selects the matching tab. The
		/// intraday label selects shichangzoushi and sets no type.
		/// </summary>
		private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				if (keylinetype.SelectedItem == null)
				{
					return;
				}
				if (keylinetype == null)
				{
					return;
				}
				// Only one label can match, so at most one branch below runs.
				string selectiontext = (keylinetype.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString();
				if (selectiontext == "\u5206时")
				{
					shichangzoushi.IsSelected = true;
				}
				if (selectiontext == "\u5206钟")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 1;
					// Setting IsSelected raises the tab's Selected handler only when the tab was
					// not already selected. That handler also calls startdrawgraph, so the chart
					// can be built twice for one change.
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "5\u5206钟")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 2;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "15\u5206钟")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 3;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "30\u5206钟")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 4;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "60\u5206钟")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 5;
					shichangfenxi.IsSelected = true;
				}
				// The label matched for type 6 differs from the title string UpdateDataToGraph
				// uses for type 6.
				if (selectiontext == "2\u5c0f时")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 6;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "\u65e5线")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 7;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "\u5468线")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 8;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "\u6708线")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 9;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "\u5b63线")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 10;
					shichangfenxi.IsSelected = true;
				}
				if (selectiontext == "\u5e74线")
				{
					(System.Windows.Application.Current as App).currrent_keykine_type = 11;
					shichangfenxi.IsSelected = true;
				}
				// This runs for every non-null selection, including the intraday label, after any
				// Selected handler has run. Any exception raised here is discarded without a
				// message.
				startdrawgraph();
			}
			catch
			{
			}
		}
	}
}
