// Stand-in for the ImageOfStock stock-chart library, which no package registry serves.
// It keeps only the members SybeLio calls (src/view/UkeylineTable) and draws only what the
// client needs: stacked panels with titles, candles, lines and histogram bars. Indicator
// declarations (Bollinger, moving averages, KDJ, MACD, buy/sell signals) are recorded but never
// computed, so their fields have no values and draw nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace ImageOfStock
{
	public class ChartGraph : UserControl
	{
		public enum IntervalType { Min, Day, Week, Month }

		private enum Kind { Candle, HourLine, Line, Histogram }

		private class Panel
		{
			public int Weight;
			public string Title = "";
			public int Digit = 2;
			public string[] YScaleFields;
		}

		private class Series
		{
			public string Name;
			public Kind Kind;
			public int PanelId;
			public string[] Fields;   // fields drawn and scaled; OPEN/HIGH/LOW/CLOSE for candles
			public string Link;       // series a histogram takes its up/down colour from
			public Color UpColor = Color.Red;
			public Color DownColor = Color.Green;
			public int LineWidth = 1;
			public DashStyle Dash = DashStyle.Solid;
			public bool SelfColor;
		}

		private static readonly Color[] LineColors = { Color.White, Color.Yellow, Color.Magenta, Color.Cyan };

		private readonly Dictionary<int, Panel> panels = new Dictionary<int, Panel>();
		private readonly List<Series> series = new List<Series>();
		private readonly Dictionary<string, SortedDictionary<DateTime, double>> values =
			new Dictionary<string, SortedDictionary<DateTime, double>>();
		private int nextPanelId;

		public ChartGraph()
		{
			BackColor = Color.Black;
			ForeColor = Color.Silver;
			DoubleBuffered = true;
			ResizeRedraw = true;
		}

		// Scrolling and dragging are not implemented; these two only hold what the caller sets.
		// DefaultValue attributes satisfy the WinForms designer-serialization analyzer (WFO1000).
		[DefaultValue(false)] public bool UseScrollAddSpeed { get; set; }
		[DefaultValue(false)] public bool CanDragSeries { get; set; }
		[DefaultValue(true)] public bool ShowLeftScale { get; set; } = true;
		[DefaultValue(true)] public bool ShowRightScale { get; set; } = true;
		[DefaultValue(50)] public int LeftPixSpace { get; set; } = 50;
		[DefaultValue(50)] public int RightPixSpace { get; set; } = 50;

		/// <summary>Drops all panels, series and values; panel ids start again at 0.</summary>
		public void ResetNullGraph()
		{
			panels.Clear();
			series.Clear();
			values.Clear();
			nextPanelId = 0;
			Invalidate();
		}

		/// <summary>No x-axis labels are drawn, so the field name is not used.</summary>
		public void SetXScaleField(string field) { }

		/// <summary>The stand-in does not scroll.</summary>
		public void SetSrollStep(int leftStep, int rightStep) { }

		public int AddChartPanel(int weight)
		{
			int id = nextPanelId++;
			panels[id] = new Panel { Weight = Math.Max(1, weight) };
			return id;
		}

		public void AddCandle(string name, string openField, string highField, string lowField, string closeField, int panelId, bool displayTitleField)
		{
			series.Add(new Series { Name = name, Kind = Kind.Candle, PanelId = panelId, Fields = new[] { openField, highField, lowField, closeField } });
		}

		public void YMBuySellSignal(int panelId, string candleName, string buyField, string sourceField, string sellField, string compareField)
		{
			series.Add(new Series { Name = candleName + ":signal", Kind = Kind.Line, PanelId = panelId, Fields = new[] { buyField, sellField } });
		}

		public void AddBollingerBands(string midField, string upField, string downField, string closeField, int period, int sigma, int panelId)
		{
			series.Add(new Series { Name = midField, Kind = Kind.Line, PanelId = panelId, Fields = new[] { midField, upField, downField } });
		}

		public void SetYScaleField(int panelId, string[] fields)
		{
			if (panels.TryGetValue(panelId, out Panel p)) p.YScaleFields = fields;
		}

		public void AddHistogram(string name, string title, string linkedSeries, int panelId)
		{
			series.Add(new Series { Name = name, Kind = Kind.Histogram, PanelId = panelId, Fields = new[] { name }, Link = linkedSeries });
		}

		public void AddHistogramhour(string name, string title, string linkedSeries, int panelId)
		{
			AddHistogram(name, title, linkedSeries, panelId);
		}

		public void SetHistogramStyle(string name, Color upColor, Color downColor, int lineWidth, bool selfcolor)
		{
			foreach (Series s in series.Where(s => s.Name == name))
			{
				s.UpColor = upColor; s.DownColor = downColor; s.LineWidth = lineWidth; s.SelfColor = selfcolor;
			}
		}

		public void AddSimpleMovingAverage(string name, string title, string field, int period, int panelId)
		{
			series.Add(new Series { Name = name, Kind = Kind.Line, PanelId = panelId, Fields = new[] { name }, UpColor = Color.White });
		}

		public void SetTrendLineStyle(string name, Color upColor, Color downColor, int lineWidth, DashStyle dashStyle)
		{
			foreach (Series s in series.Where(s => s.Name == name))
			{
				s.UpColor = upColor; s.DownColor = downColor; s.LineWidth = lineWidth; s.Dash = dashStyle;
			}
		}

		public void SetTick(int panelId, double tick)
		{
			// The stand-in's axes do not use the price step.
		}

		public void SetDigit(int panelId, int digit)
		{
			if (panels.TryGetValue(panelId, out Panel p)) p.Digit = Math.Max(0, digit);
		}

		public void AddStochasticOscillator(string kField, string dField, string jField, int period, string closeField, string highField, string lowField, int panelId)
		{
			series.Add(new Series { Name = kField, Kind = Kind.Line, PanelId = panelId, Fields = new[] { kField, dField, jField } });
		}

		public void AddMacd(string macdField, string diffField, string deaField, string closeField, int longCycle, int shortCycle, int signalPeriod, int panelId)
		{
			series.Add(new Series { Name = macdField, Kind = Kind.Line, PanelId = panelId, Fields = new[] { macdField, diffField, deaField } });
		}

		public void AddHourline(string name, string priceField, string avgPriceField, string highPriceField, string lowPriceField, int panelId, bool displayTitleField)
		{
			series.Add(new Series { Name = name, Kind = Kind.HourLine, PanelId = panelId, Fields = new[] { priceField, avgPriceField, highPriceField, lowPriceField } });
		}

		public void SetTitle(int panelId, string title)
		{
			if (panels.TryGetValue(panelId, out Panel p)) p.Title = title ?? "";
		}

		public void SetIntervalType(int panelId, IntervalType intervalType)
		{
			// The stand-in's time axis does not depend on the period.
		}

		public void RefreshGraph()
		{
			Invalidate();
		}

		public void SetValue(string field, double value, DateTime time)
		{
			if (field == null || double.IsNaN(value) || double.IsInfinity(value)) return;
			if (!values.TryGetValue(field, out SortedDictionary<DateTime, double> column))
			{
				column = new SortedDictionary<DateTime, double>();
				values[field] = column;
			}
			column[time] = value;
		}

		/// <summary>Text that does not parse as a number (for example "") is ignored.</summary>
		public void SetValue(string field, string value, DateTime time)
		{
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
				SetValue(field, number, time);
		}

		private bool TryGet(string field, DateTime time, out double value)
		{
			value = 0;
			return field != null && values.TryGetValue(field, out SortedDictionary<DateTime, double> column) && column.TryGetValue(time, out value);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			if (panels.Count == 0) return;

			int left = Math.Max(0, LeftPixSpace), right = Math.Max(left + 1, Width - Math.Max(0, RightPixSpace));
			int plotWidth = right - left;
			// Shown times: the latest ones that fit at 3 pixels per point, over every series field.
			List<DateTime> all = series.SelectMany(s => s.Fields)
				.Where(f => f != null && values.ContainsKey(f))
				.SelectMany(f => values[f].Keys).Distinct().OrderBy(t => t).ToList();
			int count = Math.Min(all.Count, Math.Max(1, plotWidth / 3));
			List<DateTime> shown = all.Skip(all.Count - count).ToList();
			float step = count == 0 ? 0 : plotWidth / (float)count;

			int totalWeight = panels.Values.Sum(p => p.Weight);
			int titleHeight = Font.Height + 2;
			float top = 0;
			using (Pen border = new Pen(Color.DimGray))
			using (Brush text = new SolidBrush(ForeColor))
			{
				foreach (KeyValuePair<int, Panel> entry in panels.OrderBy(p => p.Key))
				{
					Panel panel = entry.Value;
					float height = Height * panel.Weight / (float)totalWeight;
					RectangleF plot = new RectangleF(left, top + titleHeight, plotWidth, Math.Max(1, height - titleHeight - 2));
					g.DrawRectangle(border, plot.X, top, plot.Width, height - 1);
					g.DrawString(panel.Title, Font, text, left + 2, top + 1);
					List<Series> inPanel = series.Where(s => s.PanelId == entry.Key).ToList();

					// Panel range over the shown times; histograms include zero so bars rise from it.
					IEnumerable<string> rangeFields = panel.YScaleFields ?? inPanel.SelectMany(s => s.Fields);
					List<double> seen = new List<double>();
					foreach (string f in rangeFields.Distinct())
						foreach (DateTime t in shown)
							if (TryGet(f, t, out double v)) seen.Add(v);
					if (seen.Count > 0)
					{
						double min = seen.Min(), max = seen.Max();
						if (inPanel.Any(s => s.Kind == Kind.Histogram)) min = Math.Min(min, 0);
						if (max - min < 1e-12) { max += 0.5; min -= 0.5; }
						Func<double, float> y = v => (float)(plot.Bottom - (v - min) / (max - min) * plot.Height);
						string format = "F" + panel.Digit;
						if (ShowLeftScale)
						{
							g.DrawString(max.ToString(format), Font, text, 0, plot.Top);
							g.DrawString(min.ToString(format), Font, text, 0, plot.Bottom - Font.Height);
						}
						if (ShowRightScale)
						{
							g.DrawString(max.ToString(format), Font, text, right + 2, plot.Top);
							g.DrawString(min.ToString(format), Font, text, right + 2, plot.Bottom - Font.Height);
						}
						g.SetClip(plot);
						foreach (Series s in inPanel) DrawSeries(g, s, shown, plot.Left, step, y, min);
						g.ResetClip();
					}
					top += height;
				}
			}
		}

		private void DrawSeries(Graphics g, Series s, List<DateTime> shown, float left, float step, Func<double, float> y, double min)
		{
			float bodyWidth = Math.Max(1, step * 0.6f);
			for (int i = 0; i < shown.Count; i++)
			{
				float x = left + step * (i + 0.5f);
				DateTime t = shown[i];
				if (s.Kind == Kind.Candle)
				{
					if (!TryGet(s.Fields[0], t, out double open) || !TryGet(s.Fields[1], t, out double high)
						|| !TryGet(s.Fields[2], t, out double low) || !TryGet(s.Fields[3], t, out double close)) continue;
					Color c = close >= open ? s.UpColor : s.DownColor;
					using (Pen pen = new Pen(c))
					using (Brush brush = new SolidBrush(c))
					{
						g.DrawLine(pen, x, y(high), x, y(low));
						float bodyTop = y(Math.Max(open, close));
						g.FillRectangle(brush, x - bodyWidth / 2, bodyTop, bodyWidth, Math.Max(1, y(Math.Min(open, close)) - bodyTop));
					}
				}
				else if (s.Kind == Kind.Histogram)
				{
					if (!TryGet(s.Fields[0], t, out double v)) continue;
					float baseY = y(Math.Max(min, 0)), barY = y(v);
					using (Brush brush = new SolidBrush(Rising(s, shown, i) ? s.UpColor : s.DownColor))
						g.FillRectangle(brush, x - bodyWidth / 2, Math.Min(baseY, barY), bodyWidth, Math.Max(1, Math.Abs(baseY - barY)));
				}
			}
			if (s.Kind == Kind.Candle || s.Kind == Kind.Histogram) return;

			// Lines: the price and average fields of an hour line, every field of the rest.
			int lineCount = s.Kind == Kind.HourLine ? 2 : s.Fields.Length;
			for (int f = 0; f < lineCount; f++)
			{
				Color color = s.Kind == Kind.HourLine || s.Fields.Length > 1 ? LineColors[f % LineColors.Length] : s.UpColor;
				using (Pen pen = new Pen(color, s.LineWidth) { DashStyle = s.Dash })
				{
					PointF? last = null;
					for (int i = 0; i < shown.Count; i++)
					{
						if (!TryGet(s.Fields[f], shown[i], out double v)) { last = null; continue; }
						PointF p = new PointF(left + step * (i + 0.5f), y(v));
						if (last.HasValue) g.DrawLine(pen, last.Value, p);
						last = p;
					}
				}
			}
		}

		/// <summary>
		/// Up or down colour for a histogram bar: a linked candle's close against its open, else
		/// the linked hour line's price (or, with selfcolor, the bar's own value) against the
		/// previous shown point.
		/// </summary>
		private bool Rising(Series s, List<DateTime> shown, int i)
		{
			Series link = s.SelfColor ? null : series.FirstOrDefault(o => o.Name == s.Link);
			if (link != null && link.Kind == Kind.Candle)
				return TryGet(link.Fields[3], shown[i], out double close) && TryGet(link.Fields[0], shown[i], out double open) ? close >= open : true;
			string field = link != null && link.Kind == Kind.HourLine ? link.Fields[0] : s.Fields[0];
			if (i == 0 || !TryGet(field, shown[i], out double now) || !TryGet(field, shown[i - 1], out double before)) return true;
			return now >= before;
		}
	}
}
