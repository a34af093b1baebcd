/*
 * A WinForms control that stands for one horizontal price level on a chart. DrawLine paints the
 * level as a gradient band onto the chart's own graphics. The control itself is a small tag beside
 * the price scale that shows the level as text, and UpdateLocation places it there. BeginMove,
 * UpdateValue, EndMove and CancelMove form an edit session in which the level can change and later
 * be kept or restored. A context menu item sets the color, global and alert settings, and ToString
 * and FromString turn the settings into a '#'-separated string and back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace LinesAndAlerts
{
	public class AlertLine : Control
	{
		string fAlertSound;
		bool fIsGlobal;
		bool fIsAlert;
		bool fEditMode;
		double fLevel;
		/// <summary>
		/// Holds the level saved by BeginMove, so that CancelMove can restore it.
		/// </summary>
		double fEditModeLevel;
		int fThickness;
		/// <summary>
		/// Used as the alpha value for both gradient colors in DrawLine.
		/// </summary>
		int fTransperacy;
		string fID;
		/// <summary>
		/// Holds the brush from the last DrawLine, so the next draw can dispose it.
		/// </summary>
		LinearGradientBrush fBrush;


		public double	Level
		{
			get { return fLevel; }
			set { fLevel = value; }
		}

		/// <summary>
		/// The value is limited to 0–255 because DrawLine passes it to Color.FromArgb as alpha.
		/// </summary>
		public int Transperacy
		{
			get	{ return fTransperacy; }
			set
			{
				if ((value < 0) || (value > 255))
				{
					throw new ArgumentOutOfRangeException("Transperacy", "Out of range");
				}
				fTransperacy = value;
			}
		}

		/// <summary>
		/// Gives the band height in ticks, and must be at least 1.
		/// </summary>
		public int	Thickness
		{
			get	{ return fThickness; }
			set	
			{
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("Thickness", "Out of range");
				}
				fThickness = value;
			}
		}

		/// <summary>
		/// The color at the right end of the band, which is also the tag's fill.
		/// </summary>
		public Color Color1
		{
			get { return this.BackColor; }
			set { this.BackColor = value; }
		}

		/// <summary>
		/// The color at the left end of the band; Transparent makes DrawLine use the chart's
		/// background color instead.
		/// </summary>
		public Color Color2
		{
			get { return this.ForeColor; }
			set { this.ForeColor = value; }
		}

		public Rectangle TagRect
		{
			get	{ return ClientRectangle;	}
		}

		public string ID
		{
			get	{ return fID;  }
		}

		public bool InEditMode
		{
			get { return fEditMode; }
		}

		public bool IsAlert
		{
			get { return fIsAlert; }
			set { fIsAlert = value; }
		}

		public string AlertSound
		{
			get { return fAlertSound; }
			set { fAlertSound = value; }
		}
		
		/// <summary>
		/// Creates a one-tick, opaque, non-alert line with a new GUID as its id.
		/// </summary>
		public AlertLine(double level, Color color)
		{
			fThickness = 1;
			fTransperacy = 255;
			fLevel = level;
			fIsAlert = false;
			fEditMode = false;
			fAlertSound = "";
			this.BackColor = color;
			this.ForeColor = Color.Transparent;
			fIsGlobal = false;
			fID = Guid.NewGuid().ToString();
			InitMenu();
		}

		/// <summary>
		/// Used by FromString to rebuild a saved line with a known id. The alert sound starts empty
		/// because ToString does not write it.
		/// </summary>
		private AlertLine(double level, string id, Color color1, Color color2, int thickness, int transperacy, bool isGlobal, bool isAlert)		
		{
			fEditMode = false;
			fLevel = level;
			this.BackColor = color1;
			this.ForeColor = color2;
			fThickness = thickness;
			fTransperacy = transperacy;
			fIsGlobal = isGlobal;
			fID = id;
			fAlertSound = "";
			fIsAlert = isAlert;
			InitMenu();
		}

		
		/// <summary>
		/// Puts the tag one pixel right of Scaleposition, centred on the level's Y and one pixel
		/// taller than the chart font, reaching to the right edge of the panel.
		/// </summary>
		public void UpdateLocation(LineDrawingArgs e)
		{
			int y = e.chartControl.GetYByValue(e.bars, fLevel);
			Location = new Point(e.Scaleposition+1, y - e.chartControl.Font.Height/2 - 1);
			Size = new Size(e.chartControl.ChartPanel.ClientRectangle.Width - e.Scaleposition, e.chartControl.Font.Height + 1);
		}

		public void DrawLine(ChartControl chartControl, Graphics graphics, 
			Rectangle bounds, Bars bars, double min, double max, double tickSize)
		{
			//calculate y position 
			Color clr1;
			int height;
			int yPos;
			Color back = Color.FromArgb(fTransperacy, this.BackColor.R, this.BackColor.G, this.BackColor.B);

			if (this.ForeColor == Color.Transparent)
			{
				clr1 = Color.FromArgb(fTransperacy, chartControl.BackColor.R, 
					chartControl.BackColor.G, chartControl.BackColor.B);
			}
			else
			{
				clr1 = Color.FromArgb(fTransperacy, this.ForeColor.R, 
					this.ForeColor.G, this.ForeColor.B);
			}

			// The band runs from level + half a tick down to level − (Thickness−1) ticks − half a
			// tick. For example, with level 100, tick 0.25 and Thickness 3, it spans 100.125 to
			// 99.375, which is three ticks.
			yPos = chartControl.GetYByValue(bars,
				fLevel + tickSize / 2);
			height = chartControl.GetYByValue(bars,
					fLevel - (fThickness - 1) * tickSize - tickSize / 2) - yPos;
			// Keeps the band at least one pixel high.
			height = (height < 1) ? 1 : height;

			Rectangle lineRect = new Rectangle(bounds.Left, yPos, bounds.Width,
				height);

			// A new brush is made on every draw because the gradient depends on this line's
			// rectangle; the last one is disposed first.
			if (fBrush != null)
				fBrush.Dispose();
			fBrush = new LinearGradientBrush(lineRect, clr1, back, LinearGradientMode.Horizontal); 

			graphics.FillRectangle(fBrush, lineRect);
		}

		/// <summary>
		/// Clips the control to a five-point tag whose left tip is at mid-height, then writes the
		/// level on it. The text is black on the light back colors listed below and white
		/// otherwise.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Color clr = Color.White;
			Color[] exeptionColors = 
				{
					Color.Gold,	Color.Yellow,
					Color.Lime, Color.Cyan,
					Color.LightGreen, 
					Color.LightBlue,
					Color.Gainsboro,
					Color.LightGray,
					Color.Plum,
					Color.Wheat,
					Color.Khaki,
					Color.PaleTurquoise,
					Color.Thistle
				};

			Point[] pts = new Point[5];
			pts[0] = new Point(ClientRectangle.X, ClientRectangle.Y + ClientRectangle.Height / 2);
			pts[1] = new Point(pts[0].X + ClientRectangle.Height / 3, ClientRectangle.Y );
			pts[2] = new Point(ClientRectangle.Right, ClientRectangle.Y);
			pts[3] = new Point(ClientRectangle.Right, ClientRectangle.Bottom);
			pts[4] = new Point(pts[1].X, ClientRectangle.Bottom); 

			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(pts);
			Region = new Region(path);
			path.Dispose();

			foreach (Color c in exeptionColors)
			{
				if (this.BackColor == c)
				{
					clr = Color.Black;
					break;
				}
			}
			
			using (SolidBrush brush = new SolidBrush(clr))
				e.Graphics.DrawString(fLevel.ToString(), this.Font, brush, pts[1]);
		
			base.OnPaint(e);
		}

		/// <summary>
		/// Saves the level only on the first call, so repeated calls keep the level from before the
		/// move.
		/// </summary>
		public void BeginMove()
		{
			if (!fEditMode)
			{
				fEditModeLevel = fLevel;
				fEditMode = true;
			}
		}

		public void EndMove()
		{
			if (fEditMode)
			{
				fEditMode = false;
			}
		}

		/// <summary>
		/// Restores the saved level; it does nothing outside edit mode.
		/// </summary>
		public void CancelMove()
		{
			if (fEditMode)
			{
				fEditMode = false;
				fLevel = fEditModeLevel;
			}
		}

		/// <summary>
		/// Values that arrive outside edit mode are ignored.
		/// </summary>
		public void UpdateValue(double value)
		{
			if (fEditMode)
			{
				fLevel = value;
			}
		}

		/// <summary>
		/// Wires the settings item's color and settings events to this line, and the Opening event
		/// to OnMenuOpening.
		/// </summary>
		protected void InitMenu()
		{
            this.ContextMenuStrip = new ContextMenuStrip();
            ToolStripLineSettings ls = new ToolStripLineSettings();
            ls.SettingsChanged += new SettingsChangedEventHandler(ls_SettingsChanged);
            ls.ColorSelected += new ColorSelectedEventHandler(ls_ColorSelected);
            this.ContextMenuStrip.Items.Add(ls);

			this.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(OnMenuOpening);
		}

		private void OnColor1MenuClick(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = (ToolStripMenuItem)sender;
			this.BackColor = mi.BackColor;
		}

		private void OnColor2MenuClick(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = (ToolStripMenuItem)sender;
			this.ForeColor = mi.BackColor;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.InEditMode)
			{
				PointToClient(e.Location);
			}
			base.OnMouseMove (e);
		}

		/// <summary>
		/// Occurs when the context menu is opening.
		/// </summary>
		protected void OnMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// We don't want the user using the context menu to reposition the tag.
			if (this.InEditMode)
			{
				e.Cancel = true;
			}
		}

		private void ls_ColorSelected(object sender, ColorSelectedEventArgs e)
		{
			BackColor = e.SelectedColor;
		}

		/// <summary>
		/// Applies nothing unless the dialog was confirmed; turning alerts off also clears the
		/// sound.
		/// </summary>
		private void ls_SettingsChanged(object sender, SettingsChangedEventArgs e)
		{
			if (e.OK)
			{
				fIsGlobal = e.IsGlobalLine;
				if (e.AlertsEnabled)
				{
					fIsAlert = true;
					fAlertSound = e.AlertSound;
				}
				else
				{
					fIsAlert = false;
					fAlertSound = "";
				}
			}
		}

		/// <summary>
		/// Writes the settings as a '#'-separated string, for example
		/// "100.25#Red#Transparent#1#255#False#True"; the id and alert sound are not included.
		/// </summary>
		public override string ToString()
		{
			return fLevel.ToString() +	"#" +
				BackColor.Name +			"#" +
                ForeColor.Name +			"#" +
				fThickness.ToString() +		"#" +
				fTransperacy.ToString() +	"#" +
				fIsGlobal.ToString() +		"#" +
				fIsAlert.ToString();
		}

		/// <summary>
		/// Returns null instead of throwing when a field is missing or fails to parse.
		/// </summary>
		public static AlertLine FromString(string id, string value)
		{
			string[] vals = value.Split('#');
			double level;
			Color color1;
		    Color color2;
			int thick, transp;
			bool isg, isa;

			try
			{
				level = double.Parse(vals[0]);
				color1 = Color.FromName(vals[1]);
                color2 = Color.FromName(vals[2]);
				thick = int.Parse(vals[3]);
				transp = int.Parse(vals[4]);
				isg = bool.Parse(vals[5]);
				isa = bool.Parse(vals[6]);
			}
			catch
			{
				return null;
			}

			return new AlertLine(level, id, color1, color2, thick, transp, isg, isa);
		}
	}			
}
