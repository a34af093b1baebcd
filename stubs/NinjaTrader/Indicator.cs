// Stand-in for the host trading platform's indicator base class: see README.md.
using System;
using System.ComponentModel;
using System.Drawing;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The base of every indicator. The chart it is added to sets the chart, bars and instrument,
	/// then runs Initialize, OnStartUp and OnBarUpdate.
	/// </summary>
	public class Indicator
	{
		[Browsable( false )]
		public bool Overlay { get; set; }

		[Browsable( false )]
		public bool CalculateOnBarClose { get; set; }

		[Browsable( false )]
		public int ZOrder { get; set; }

		[Browsable( false )]
		public bool Historical { get; internal set; }

		/// <summary>
		/// Close[barsAgo] is the close of the bar being updated, barsAgo bars back.
		/// </summary>
		[Browsable( false )]
		public Bars Close
		{
			get { return Bars; }
		}

		[Browsable( false )]
		public ChartControl ChartControl { get; internal set; }

		[Browsable( false )]
		public Bars Bars { get; internal set; }

		[Browsable( false )]
		public Instrument Instrument { get; internal set; }

		/// <summary>
		/// No sound device here: the path is written to standard output.
		/// </summary>
		public void PlaySound( string path )
		{
			Console.WriteLine( "PlaySound: " + path );
		}

		protected internal virtual void Initialize()
		{
		}

		protected internal virtual void OnStartUp()
		{
		}

		protected internal virtual void OnBarUpdate()
		{
		}

		protected internal virtual void OnTermination()
		{
		}

		public virtual void Plot( Graphics graphics, Rectangle bounds, double min, double max )
		{
		}
	}
}
