/*
 * Shows the text label for a data point. The label is built from a DataTemplate with the key
 * "DataLabel", which is parsed from a XAML resource dictionary in the assembly and cached in a
 * static field that every instance shares. Each instance creates its own visual tree from that
 * template the first time it is needed. The label text, foreground and font settings are all read
 * and written through the TextBlock named PART_Text in that tree. Foreground and font choices fall
 * back from the data point to the series, and then to the colour set or the series' own values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.IO;
using System.Windows.Resources;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// The visual element class, represents a data point.
	/// </summary>
	public class DataLabelUIElement : TemplatedUIElement, IUIProvider
	{
		/// <summary>
		/// The first constructor that finds this null fills it. A failed load leaves it null, so
		/// the next construction tries again.
		/// </summary>
		private static DataTemplate _cachedTemplate;

		public DataLabelUIElement()
		{
			if (_cachedTemplate == null)
			{
				DataLabelUIElement.LoadDefaultTemplate(ref _cachedTemplate, "DataLabel");
			}
		}

		public override int GetZIndex()
		{
			return PlotArea.DATA_LABEL_LAYER;
		}

		public override UIElement LayoutRoot
		{
			get
			{
				// The tree is created on first access and reused afterwards, so every lookup of
				// PART_Text works on the same tree.
				if (_rootElement == null)
				{
					_rootElement = _cachedTemplate.LoadContent() as FrameworkElement;
				}
				return _rootElement;
			}
		}

		public string LabelText
		{
			get
			{
				FrameworkElement g = this.LayoutRoot as FrameworkElement;
				// A template without a TextBlock named PART_Text makes the getter return null and
				// the setter do nothing.
				TextBlock tblk = g.FindName("PART_Text") as TextBlock;
				if (tblk == null)
				{
					return null;
				}
				return tblk.Text;
			}
			set
			{
				FrameworkElement g = this.LayoutRoot as FrameworkElement;
				TextBlock tblk = g.FindName("PART_Text") as TextBlock;
				if (tblk != null)
				{
					tblk.Text = value;
				}
			}
		}

		/// <summary>
		/// With no path given, this reads /FenvaVo.Silverlight.Charting;component/DataLabel.xaml.
		/// It returns false only when reading or parsing throws. The template is replaced only when
		/// the parsed root is a ResourceDictionary; any other root leaves it unchanged and still
		/// returns true.
		/// </summary>
		internal static bool LoadDefaultTemplate(ref DataTemplate template, string key, string path = null)
		{
			try
			{
				string resourceName = "DataLabel";
				string assemblyName = "FenvaVo.Silverlight.Charting";

				if (path == null)
				{
					path = string.Format("/{0};component/{1}.xaml", assemblyName, resourceName);
				}
				StreamResourceInfo sri = System.Windows.Application.GetResourceStream(new Uri(path, UriKind.Relative));

				if (sri.Stream != null)
				{
					StreamReader sr = new StreamReader(sri.Stream);
					string xaml = sr.ReadToEnd();

					object obj = System.Windows.Markup.XamlReader.Parse(xaml);

					if (obj != null && obj is ResourceDictionary)
					{
						template = (DataTemplate)((ResourceDictionary)obj)[key];
					}
					sr.Close();
					sri.Stream.Close();
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		public void ApplyForegroundColor(LogicalSeriesChartElement series, LogicalSeriesChartElement dataPoint, SeriesColors si)
		{
			Grid theRoot = this.LayoutRoot as Grid;
			// Nothing changes when the template's root is not a Grid.
			if (theRoot == null)
			{
				return;
			}
			TextBlock textblk = theRoot.FindName("PART_Text") as TextBlock;

			if (textblk != null)
			{
				// The data point's own DataLabelForeground comes first, then the series' value,
				// then the colour set's value.
				if (dataPoint.ElementFormat.DataLabelForeground != null)
				{
					textblk.Foreground = dataPoint.ElementFormat.DataLabelForeground;
				}
				else if (series.ElementFormat.DataLabelForeground != null)
				{
					textblk.Foreground = series.ElementFormat.DataLabelForeground;
				}
				else
				{
					textblk.Foreground = si.DataLabelForeground;
				}
			}
		}

		public void ApplyTextStyle(LogicalSeriesChartElement series, LogicalSeriesChartElement dataPoint)
		{
			TextBlock tb = (this.LayoutRoot as FrameworkElement).FindName("PART_Text") as TextBlock;
			if (tb == null)
			{
				return ;
			}

			// The point's size is used only when it differs from the series' size and is not
			// DATA_LABEL_FONT_SIZE. For example, with a series size of 12, a point left at the
			// default gets 12 and a point set to 14 gets 14.
			if (series.ElementFormat.DataLabelFontSize != dataPoint.ElementFormat.DataLabelFontSize
					&& dataPoint.ElementFormat.DataLabelFontSize != SeriesChartElement.DATA_LABEL_FONT_SIZE)
			{
				tb.FontSize = dataPoint.ElementFormat.DataLabelFontSize;
			}
			else
			{
				tb.FontSize = series.ElementFormat.DataLabelFontSize;
			}

			// The font family follows the same rule, and a null point family also falls back to
			// the series' family.
			if (series.ElementFormat.DataLabelFontFamily != dataPoint.ElementFormat.DataLabelFontFamily
				&& dataPoint.ElementFormat.DataLabelFontFamily != null
				&& dataPoint.ElementFormat.DataLabelFontFamily != SeriesChartElement.DEFAULT_FONT_FAMILY)
			{
				tb.FontFamily = dataPoint.ElementFormat.DataLabelFontFamily;
			}
			else
			{
				tb.FontFamily = series.ElementFormat.DataLabelFontFamily;
			}

			// Stretch, style and weight have no default check: any difference from the series lets
			// the point's value win.
			if (series.ElementFormat.DataLabelFontStretch != dataPoint.ElementFormat.DataLabelFontStretch)
			{
				tb.FontStretch = dataPoint.ElementFormat.DataLabelFontStretch;
			}
			else
			{
				tb.FontStretch = series.ElementFormat.DataLabelFontStretch;
			}

			if (series.ElementFormat.DataLabelFontStyle != dataPoint.ElementFormat.DataLabelFontStyle)
			{
				tb.FontStyle = dataPoint.ElementFormat.DataLabelFontStyle;
			}
			else
			{
				tb.FontStyle = series.ElementFormat.DataLabelFontStyle;
			}

			if (series.ElementFormat.DataLabelFontWeight != dataPoint.ElementFormat.DataLabelFontWeight)
			{
				tb.FontWeight = dataPoint.ElementFormat.DataLabelFontWeight;
			}
			else
			{
				tb.FontWeight = series.ElementFormat.DataLabelFontWeight;
			}
		}

	}
}
