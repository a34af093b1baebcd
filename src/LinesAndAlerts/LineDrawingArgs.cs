/*
 * Carries the chart control, bars, bounds, tick size and price-scale position that
 * AlertLine.UpdateLocation reads to place a tag.
 */
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using System.Drawing;

namespace LinesAndAlerts
{
	public class LineDrawingArgs
	{
		public double TickSize
		{
			get;
			set;	
		}

		public int Scaleposition
		{
			get;
			set;
		}

		public ChartControl chartControl
		{
			get;
			set;
		}

		public Rectangle bounds 
		{ 
			get; 
			set; 
		}

		public Bars bars
		{
			get;
			set;
		}
		#region Constructors

		public LineDrawingArgs()
		{
		}

		#endregion
	}
}
