using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using Xunit;

// Windows Forms, and the one shared LicenseChecker: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LinesAndAlerts.Tests
{
	/// <summary>
	/// A shown form with a chart of closes from 100 to 110, tick 0.25, and the indicator added,
	/// as the example joins them. The plot bounds are (0, 10, 340, 200), so a price is at
	/// y = 10 + 20 * (110 - price), and the price scale starts at x = 342.
	/// </summary>
	sealed class Chart : IDisposable
	{
		public static readonly Rectangle Bounds = new Rectangle(0, 10, 340, 200);
		public readonly Form Form = new Form();
		public readonly ChartControl Control = new ChartControl(new Bars(new double[] { 100, 105, 110 }), new Instrument(0.25));
		public readonly sbLinesAndAlerts Indicator;

		public Chart(sbLinesAndAlerts indicator = null)
		{
			Indicator = indicator ?? new sbLinesAndAlerts();
			Form.ClientSize = new Size(400, 220);
			Control.Dock = DockStyle.Fill;
			Form.Controls.Add(Control);
			Form.Show();
			Control.AddIndicator(Indicator);
		}

		public Panel Panel { get { return Control.ChartPanel; } }

		public AlertLine[] Lines { get { return Panel.Controls.OfType<AlertLine>().ToArray(); } }

		public static int Y(double price) { return (int)Math.Round(10 + 20 * (110 - price)); }

		/// <summary>Raises Control's OnMouseClick or OnMouseMove on the target, as a user's mouse does.</summary>
		public static void Mouse(Control target, string handler, MouseButtons button, int x, int y)
		{
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(target, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
		}

		public void Click(MouseButtons button, int x, int y) { Mouse(Panel, "OnMouseClick", button, x, y); }

		public void Move(MouseButtons button, int x, int y) { Mouse(Panel, "OnMouseMove", button, x, y); }

		/// <summary>A line placed on the scale at the price and dropped there.</summary>
		public AlertLine Place(double price)
		{
			Click(MouseButtons.Left, 360, Y(price));
			Click(MouseButtons.Left, 360, Y(price));
			return Lines.Single(l => l.Level == price);
		}

		/// <summary>The indicator's Plot into an empty bitmap.</summary>
		public Bitmap Plot()
		{
			Bitmap bitmap = new Bitmap(400, 220);
			using (Graphics graphics = Graphics.FromImage(bitmap))
				Indicator.Plot(graphics, Bounds, 100, 110);
			return bitmap;
		}

		public void Dispose()
		{
			Form.Dispose();
		}
	}
}
