using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LinesAndAlerts
{
	/// <summary>
	/// The panel in each line's menu: colour swatches, the global line and alert switches, the
	/// alert sound, and OK / Cancel.
	/// </summary>
	public class LineSettings : UserControl
	{
		private static readonly Color[] fColors =
			{
				Color.Red, Color.Orange, Color.Yellow, Color.Lime,
				Color.Cyan, Color.Blue, Color.Magenta, Color.White
			};
		private CheckBox fGlobalLine;
		private CheckBox fAlert;
		private ComboBox fAlertSound;

		public event SettingsChangedEventHandler SettingsChanged;
		public event ColorSelectedEventHandler ColorSelected;

		public LineSettings()
		{
			// The hosting menu item does not size itself, so the panel keeps this size.
			Size = new Size(190, 112);
			for (int i = 0; i < fColors.Length; i++)
			{
				Button swatch = new Button();
				swatch.FlatStyle = FlatStyle.Flat;
				swatch.BackColor = fColors[i];
				swatch.Bounds = new Rectangle(4 + i * 23, 4, 20, 20);
				swatch.Click += OnSwatchClick;
				Controls.Add(swatch);
			}

			fGlobalLine = new CheckBox();
			fGlobalLine.Text = "Global line";
			fGlobalLine.Bounds = new Rectangle(4, 30, 106, 22);
			Controls.Add(fGlobalLine);

			fAlert = new CheckBox();
			fAlert.Text = "Alert";
			fAlert.Bounds = new Rectangle(114, 30, 72, 22);
			Controls.Add(fAlert);

			// Lists the sounds that alerts play from; a name may also be typed.
			fAlertSound = new ComboBox();
			fAlertSound.Bounds = new Rectangle(4, 56, 182, 22);
			string folder = NinjaTrader.Cbi.Core.InstallDir + "sounds";
			if (Directory.Exists(folder))
				foreach (string file in Directory.GetFiles(folder, "*.wav"))
					fAlertSound.Items.Add(Path.GetFileName(file));
			Controls.Add(fAlertSound);

			Button ok = new Button();
			ok.Text = "OK";
			ok.Bounds = new Rectangle(4, 84, 88, 24);
			ok.Click += delegate { OnSettingsChanged(true); };
			Controls.Add(ok);

			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.Bounds = new Rectangle(98, 84, 88, 24);
			cancel.Click += delegate { OnSettingsChanged(false); };
			Controls.Add(cancel);
		}

		private void OnSwatchClick(object sender, EventArgs e)
		{
			if (ColorSelected != null)
				ColorSelected(this, new ColorSelectedEventArgs(((Button)sender).BackColor));
		}

		private void OnSettingsChanged(bool ok)
		{
			if (SettingsChanged != null)
				SettingsChanged(this, new SettingsChangedEventArgs(ok, fGlobalLine.Checked, fAlert.Checked, fAlertSound.Text));
		}
	}
}
