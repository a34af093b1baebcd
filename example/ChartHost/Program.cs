// The example host: plays the trading platform's part for the indicator. See README.md.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;

namespace ChartHost
{
	static class Program
	{
		/// <summary>
		/// args: BARS (one close a line), TICKSIZE, WORKSPACE (the saved properties, one a line).
		/// </summary>
		[STAThread]
		static void Main( string[] args )
		{
			Bars bars = new Bars( File.ReadAllLines( args[0] ).Where( l => l.Trim() != "" )
				.Select( l => double.Parse( l, CultureInfo.InvariantCulture ) ) );
			ChartControl chart = new ChartControl( bars, new Instrument( double.Parse( args[1], CultureInfo.InvariantCulture ) ) );
			chart.Dock = DockStyle.Fill;
			sbLinesAndAlerts indicator = new sbLinesAndAlerts();
			string workspace = args[2];
			if( File.Exists( workspace ) )
			{
				string[] saved = File.ReadAllLines( workspace );
				indicator.DefaultLineColorSerialize = saved[0];
				indicator.LinesSerialize = saved[1];
			}

			Form form = new Form();
			form.Text = "Lines and alerts";
			form.Size = new Size( 900, 600 );
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Right;
			grid.Width = 280;
			form.Controls.Add( chart );
			form.Controls.Add( grid );
			// The chart repaints as time passes, as well as on each price.
			System.Windows.Forms.Timer repaint = new System.Windows.Forms.Timer();
			repaint.Interval = 5000;
			repaint.Tick += delegate { chart.ChartPanel.Invalidate(); };

			form.Load += delegate
			{
				chart.AddIndicator( indicator );
				grid.SelectedObject = indicator;
				repaint.Start();
				Thread prices = new Thread( delegate()
				{
					string line;
					double price;
					while( ( line = Console.ReadLine() ) != null )
						if( double.TryParse( line, NumberStyles.Float, CultureInfo.InvariantCulture, out price ) )
							form.BeginInvoke( (MethodInvoker)delegate { chart.AddPrice( price ); } );
				} );
				prices.IsBackground = true;
				prices.Start();
			};
			form.FormClosing += delegate
			{
				chart.RemoveIndicator( indicator );
				File.WriteAllLines( workspace, new string[] { indicator.DefaultLineColorSerialize, indicator.LinesSerialize } );
			};
			Application.Run( form );
			// The tags taken off the chart are finalized while the display is still open.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}
}
