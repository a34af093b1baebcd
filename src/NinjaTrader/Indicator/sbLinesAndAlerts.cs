/*
 * Draws user-placed horizontal price lines on a chart and plays a sound when a real-time close
 * equals an alert line's level. Lines are controls kept in fLines, keyed by their ID, and hosted
 * on the chart panel. They are saved through LinesSerialize and reattached to the panel and their
 * handlers in OnStartUp. Plot caches the price range and chart bounds that ChartYToPrice and the
 * Paint handler use, so mouse positions are converted with the values from the last plot. A click
 * in the price-scale strip creates a line and starts moving it. fCurrentEditLine holds the one
 * line being moved: mouse moves drag it, a later left click drops it, and a click with another
 * button removes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Drawing;
using NinjaTrader.Cbi;
using NinjaTrader.Indicator;
using NinjaTrader.Data;
using System.ComponentModel;
using System.Management;
using telveLin.HardwareID;
using telveLin;
using LinesAndAlerts;

namespace NinjaTrader.Indicator
{
    [Description("Lines and alerts indicator by Elvetro \ne-mail: elvetro@example.com skype: elvetro")]
    public class sbLinesAndAlerts : Indicator
    {
        #region Variables
        /// <summary>
        /// Key under which this indicator's status is stored in the license checker; it is
        /// registered in OnStartUp and passed to each CheckLicense call.
        /// </summary>
        private const int ProductId = 2004287490;
        private double fMax, fMin;
        /// <summary>
        /// Last panel Y used for a price update; moves that stay on the same Y skip recomputing the
        /// price and refreshing the panel.
        /// </summary>
        private int oldY;
        private string fAlertSound;	
		private Color fDefaultLineColor;
		private bool isChartScaled;
		private Graphics fGraph;
		private LinesAndAlerts.LineDrawingArgs fDrawingArgs;
		private Rectangle fChartBounds;
		private Rectangle fScaleBounds;	
		private LinesAndAlerts.AlertLine fCurrentEditLine;
		/// <summary>
		/// Keyed by each line's ID; while the indicator runs, each value is also a child control of
		/// the chart panel.
		/// </summary>
		private Dictionary<string, LinesAndAlerts.AlertLine> fLines;
        private string fHardwareKey;
        private telveLin.LicenseChecker fLicense;
        #endregion
        
		#region Parameters
        [NinjaTrader.Gui.Design.DisplayName("Hardware key")]
        public string HWKey
        {
        	get { return fHardwareKey; }
        }
		
		[Browsable( true )]
		public Color DefaultLineColor
		{
			get { return fDefaultLineColor; }
			set{ fDefaultLineColor = value; }
		}

		[Browsable( false )]
		public string DefaultLineColorSerialize
		{
			get { return NinjaTrader.Gui.Design.SerializableColor.ToString( fDefaultLineColor ); }
			set { fDefaultLineColor = NinjaTrader.Gui.Design.SerializableColor.FromString( value ); }
		}
		
		/// <summary>
		/// Setting this replaces the whole dictionary, so restored lines must be in place before
		/// OnStartUp adds them to the panel and attaches their handlers.
		/// </summary>
		[Browsable( true )]
		public string LinesSerialize
		{
			get{ return LinesAndAlerts.SerializebleDictionary.ToString( fLines ); }
			set{ fLines = LinesAndAlerts.SerializebleDictionary.FromString( value ); }
		}
	#endregion

		public sbLinesAndAlerts() : base()
		{
			fMax = 0;
			fMin = 0;
			oldY = 0;
			fGraph = null;
			fCurrentEditLine = null; 			
			fDrawingArgs = null;
			isChartScaled = false;
			fDefaultLineColor = Color.Lime;
			// 1x1 placeholder bounds keep the height nonzero for ChartYToPrice until the first
			// Plot supplies real bounds.
			fChartBounds = new Rectangle( 0, 0, 1, 1 );
			fScaleBounds = new Rectangle( 0, 0, 1, 1 );
        	fLines = new Dictionary<string, LinesAndAlerts.AlertLine>();
		}

        protected override void Initialize()
        {
            Overlay = true;
            CalculateOnBarClose = false;
            ZOrder = 20;
            // The checker is a process-wide singleton, so every indicator instance shares one
            // product table and one hardware ID.
            fLicense = LicenseChecker.Instance;
            fHardwareKey = fLicense.HWID;
        }

        protected override void OnTermination()
        {
        	// Removes the panel handlers added in OnStartUp and takes the line controls off the
        	// panel, so a removed indicator leaves no lines or handlers on the chart.
        	ChartControl.ChartPanel.MouseMove -= chartControlMouseMove;
			ChartControl.ChartPanel.MouseClick -= chartControlMouseClick;
			ChartControl.ChartPanel.Paint -= chartControlPaint;
        	foreach( KeyValuePair<string, LinesAndAlerts.AlertLine> kvp in fLines )
				ChartControl.ChartPanel.Controls.Remove( kvp.Value );
        }

        protected override void OnBarUpdate()
        {
            if( !Historical )
            	foreach( KeyValuePair<string, LinesAndAlerts.AlertLine> kvp in fLines )
                {
                	// Compared on each tick, because CalculateOnBarClose is false, and only for
                	// lines flagged as alerts; the close must equal the level exactly.
                	if( kvp.Value.IsAlert && Close[0] == kvp.Value.Level )
                	{
						// The sound file name is resolved inside the sounds subfolder of the
						// platform install directory.
						PlaySound( NinjaTrader.Cbi.Core.InstallDir + @"sounds\" + kvp.Value.AlertSound );
                	}
				}
        }
        #region OnStartUp
        protected override void OnStartUp()
        {
            // The first registration stores Pending; registering the same ID again keeps whatever
            // status is already stored.
            fLicense.RegisterProduct(ProductId);
			foreach( Control item in fLines.Values )
			{
				item.MouseClick += OnLineClick;
				item.MouseMove += OnLineMouseMove;
				item.BackColorChanged += OnLineColorChanged;
				item.ForeColorChanged += OnLineColorChanged;
				ChartControl.ChartPanel.Controls.Add( item );
			}
			ChartControl.ChartPanel.MouseMove += chartControlMouseMove;
			ChartControl.ChartPanel.MouseClick += chartControlMouseClick;
			ChartControl.ChartPanel.Paint += chartControlPaint;
        }
		#endregion
		#region Chart and mouse events
		private double ChartYToPrice( int y )
		{
			// Linear map from the plot's top edge (fMax) to its bottom edge (fMin). For example,
			// with fMax 110, fMin 100, bounds Y 0 and height 200, y 50 gives 110 - 10*50/200 =
			// 107.5, which is then rounded to the tick size.
			double price = fMax - ( ( fMax - fMin ) * ( y - fChartBounds.Y ) ) / fChartBounds.Height;
			return Instrument.MasterInstrument.Round2TickSize( price );
		}

		public override void Plot( Graphics graphics, Rectangle bounds, double min, double max )
		{
            // Only an Invalid status stops drawing; Pending and Valid both draw.
            if (fLicense.CheckLicense(ProductId) == LicenseStatus.Invalid)
                return;
			fChartBounds = bounds;
			// The scale strip starts just right of the plot area and runs to the panel's right
			// edge; its top is 10 pixels below the plot top.
			fScaleBounds.X = bounds.Width + 2;
			fScaleBounds.Y = bounds.Top + 10;
			fScaleBounds.Width = ChartControl.ChartPanel.ClientRectangle.Width - fScaleBounds.X;
			fScaleBounds.Height = bounds.Bottom - fScaleBounds.Y;
			fMax = max;
			fMin = min;
			// Created lazily. Until the first Plot, the Paint handler returns without placing any
			// lines.
			if( fDrawingArgs == null )
				fDrawingArgs = new LinesAndAlerts.LineDrawingArgs();
			fDrawingArgs.bars = Bars;
			fDrawingArgs.chartControl = ChartControl;
			fDrawingArgs.Scaleposition = fChartBounds.Width + 1;
			fDrawingArgs.bounds = ChartControl.ChartPanel.ClientRectangle;
			fDrawingArgs.TickSize = Instrument.MasterInstrument.TickSize;

        	foreach( KeyValuePair<string, LinesAndAlerts.AlertLine> kvp in fLines )
				kvp.Value.DrawLine( ChartControl, graphics, bounds, Bars, fMin, fMax, Instrument.MasterInstrument.TickSize );
        }
		
		void chartControlMouseMove( object sender, MouseEventArgs e )
		{
			if( fCurrentEditLine != null && oldY != e.Y )
			{
				double price = ChartYToPrice( e.Y );
				fCurrentEditLine.UpdateValue( price );
				ChartControl.ChartPanel.Refresh();
				oldY = e.Y;
			}
			// A move with the left button held marks a chart drag. The click raised on release
			// then skips the place, drop and remove logic below.
			if( e.Button == System.Windows.Forms.MouseButtons.Left )
				isChartScaled = true;
		}
		
		void chartControlMouseClick( object sender, MouseEventArgs e )
		{
			if( e.Button == System.Windows.Forms.MouseButtons.Left && !isChartScaled )
			{
				// Clicks in the scale strip toggle: the first click creates a line at the clicked
				// price and starts moving it, and the next click drops it.
				if( fScaleBounds.Contains( e.Location ) )
				{
					if( fCurrentEditLine == null )
					{
						double price = ChartYToPrice( e.Y );
						fCurrentEditLine = new LinesAndAlerts.AlertLine( price, fDefaultLineColor );
						fCurrentEditLine.MouseClick += OnLineClick;
						fCurrentEditLine.MouseMove += OnLineMouseMove;
						fCurrentEditLine.BackColorChanged += OnLineColorChanged;
						fCurrentEditLine.ForeColorChanged += OnLineColorChanged;
						fCurrentEditLine.BeginMove();
						fLines.Add( fCurrentEditLine.ID, fCurrentEditLine );
						ChartControl.ChartPanel.Controls.Add( fCurrentEditLine );
					}
					else
					{
						fCurrentEditLine.EndMove();	
						fCurrentEditLine = null;
					}
				}
				else if( fCurrentEditLine != null )
				{
					fCurrentEditLine.EndMove();
					fCurrentEditLine = null;
				}
			}
			else if( !isChartScaled && fCurrentEditLine != null )
			{
				fLines.Remove( fCurrentEditLine.ID );
				ChartControl.ChartPanel.Controls.Remove( fCurrentEditLine );
				fCurrentEditLine = null;
			}				
			// Reset after every click, so the next click is judged on its own.
			isChartScaled = false;
		}
		
		void chartControlPaint( object sender, PaintEventArgs e )
		{
			if( fDrawingArgs == null )
				return;
			foreach( KeyValuePair<string, AlertLine> kvp in fLines )
			{
			    // Hides each line when the status is Invalid; nothing here makes a line visible
			    // again.
			    if (fLicense.CheckLicense(ProductId) == LicenseStatus.Invalid)
					kvp.Value.Visible = false;
				kvp.Value.UpdateLocation( fDrawingArgs );
			}
		}
		
		void OnLineClick( object sender, MouseEventArgs e )
		{
			AlertLine line = (AlertLine)sender;
			if( line.InEditMode )
			{
				if( e.Button == System.Windows.Forms.MouseButtons.Right )
				{
					fLines.Remove( line.ID );
					ChartControl.ChartPanel.Controls.Remove( line );
					fCurrentEditLine = null;
				}
				else
				{
					line.EndMove();	
					fCurrentEditLine = null;
				}
			}
			else if( !line.InEditMode && e.Button == System.Windows.Forms.MouseButtons.Left )
			{
				fCurrentEditLine = line;
				fCurrentEditLine.BeginMove();
			}
		}
		
		void OnLineMouseMove( object sender, MouseEventArgs e )
		{
			AlertLine line = (AlertLine)sender;
			if( line.InEditMode )
			{
				// e is relative to the line control, so it is converted through screen coordinates
				// into panel coordinates, the frame ChartYToPrice expects.
				Point p = ChartControl.ChartPanel.PointToClient( line.PointToScreen( e.Location ) );
				if( oldY != p.Y )
				{
					double price = ChartYToPrice( p.Y );
					line.UpdateValue( price );
					ChartControl.ChartPanel.Refresh();
					oldY = p.Y;
				}	
			}
		}
		
		void OnLineColorChanged( object sender, EventArgs e )
		{
			ChartControl.ChartPanel.Refresh();
		}
		#endregion
    }
}
