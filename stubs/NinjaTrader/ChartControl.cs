// Stand-in for the host trading platform's chart: see README.md.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.Gui.Chart
{
	/// <summary>
	/// Paints the closes as a line inside the plot bounds, with the price scale on the right, and
	/// runs the indicators added to it.
	/// </summary>
	public class ChartControl : Control
	{
		private const int ScaleWidth = 60;
		private Bars fBars;
		private Instrument fInstrument;
		private List<NinjaTrader.Indicator.Indicator> fIndicators;

		public Panel ChartPanel { get; private set; }

		public ChartControl( Bars bars, Instrument instrument )
		{
			fBars = bars;
			fInstrument = instrument;
			fIndicators = new List<NinjaTrader.Indicator.Indicator>();
			BackColor = Color.White;
			ChartPanel = new Panel();
			ChartPanel.Dock = DockStyle.Fill;
			// Subscribed first, so each Plot runs before the indicators' own Paint handlers.
			ChartPanel.Paint += PaintChart;
			ChartPanel.Resize += delegate { ChartPanel.Invalidate(); };
			Controls.Add( ChartPanel );
		}

		private Rectangle PlotBounds()
		{
			Size size = ChartPanel.ClientSize;
			return new Rectangle( 0, 10, size.Width - ScaleWidth, size.Height - 20 );
		}

		public int GetYByValue( Bars bars, double value )
		{
			return ValueToY( PlotBounds(), bars.Closes.Min(), bars.Closes.Max(), value );
		}

		private static int ValueToY( Rectangle bounds, double min, double max, double value )
		{
			return bounds.Y + (int)Math.Round( ( max - value ) * bounds.Height / ( max - min ) );
		}

		private void PaintChart( object sender, PaintEventArgs e )
		{
			Rectangle bounds = PlotBounds();
			List<double> closes = fBars.Closes;
			double min = closes.Min(), max = closes.Max();
			Point[] points = new Point[closes.Count];
			for( int i = 0; i < points.Length; i++ )
				points[i] = new Point( bounds.X + i * bounds.Width / Math.Max( 1, points.Length - 1 ), ValueToY( bounds, min, max, closes[i] ) );
			if( points.Length > 1 )
				e.Graphics.DrawLines( Pens.SteelBlue, points );
			e.Graphics.DrawLine( Pens.Gray, bounds.Right, 0, bounds.Right, ChartPanel.Height );
			for( int i = 0; i <= 4; i++ )
			{
				double price = fInstrument.MasterInstrument.Round2TickSize( min + ( max - min ) * i / 4 );
				int y = ValueToY( bounds, min, max, price );
				e.Graphics.DrawLine( Pens.Gray, bounds.Right, y, bounds.Right + 4, y );
				e.Graphics.DrawString( price.ToString(), Font, Brushes.Black, bounds.Right + 6, y - Font.Height / 2 );
			}
			foreach( NinjaTrader.Indicator.Indicator indicator in fIndicators )
				indicator.Plot( e.Graphics, bounds, min, max );
		}

		/// <summary>
		/// Starts the indicator on this chart and runs it over every bar as history.
		/// </summary>
		public void AddIndicator( NinjaTrader.Indicator.Indicator indicator )
		{
			indicator.ChartControl = this;
			indicator.Bars = fBars;
			indicator.Instrument = fInstrument;
			indicator.Initialize();
			indicator.OnStartUp();
			indicator.Historical = true;
			for( fBars.CurrentBar = 0; fBars.CurrentBar < fBars.Closes.Count; fBars.CurrentBar++ )
				indicator.OnBarUpdate();
			fBars.CurrentBar--;
			fIndicators.Add( indicator );
			ChartPanel.Refresh();
		}

		public void RemoveIndicator( NinjaTrader.Indicator.Indicator indicator )
		{
			fIndicators.Remove( indicator );
			indicator.OnTermination();
			ChartPanel.Refresh();
		}

		/// <summary>
		/// A live price: a new bar that every indicator updates on, then a repaint.
		/// </summary>
		public void AddPrice( double price )
		{
			fBars.Closes.Add( price );
			fBars.CurrentBar = fBars.Closes.Count - 1;
			foreach( NinjaTrader.Indicator.Indicator indicator in fIndicators )
			{
				indicator.Historical = false;
				indicator.OnBarUpdate();
			}
			ChartPanel.Refresh();
		}
	}
}
