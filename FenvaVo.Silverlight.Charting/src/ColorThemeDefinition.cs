namespace FenvaVo.Silverlight.Charting
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Resources;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media;

    /// <summary>
    /// Represents the definition of color values for a concrete theme
    /// </summary>
    public class ColorThemeDefinition : DependencyObject, INotifyPropertyChanged
    {
        private Brush _fill;
        private Brush _stroke;
        private Brush _foreground;
        private Brush _plotFill;
        private Brush _axisInerlaceFill;
        private bool _fullOverrideStandardSeriesColors;
        private SeriesThemeInfoCollection _seriesTheme;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorThemeDefinition"/> class.
        /// </summary>
        public ColorThemeDefinition()
        {
            this._seriesTheme = new SeriesThemeInfoCollection();
            // Added entries are hooked through this handler, so item edits reach this object's
            // PropertyChanged.
            this._seriesTheme.CollectionChanged += this.OnSeriesThemeCollectionChanged;
        }

        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        /// <value>The fill.</value>
        public Brush Fill
        {
            get
            {
                return this._fill;
            }

            set
            {
                this._fill = value;
                this.OnPropertyChanged("Fill");
            }
        }

        /// <summary>
        /// Gets or sets the stroke.
        /// </summary>
        /// <value>The stroke.</value>
        public Brush Stroke
        {
            get
            {
                return this._stroke;
            }

            set
            {
                this._stroke = value;
                this.OnPropertyChanged("Stroke");
            }
        }

        /// <summary>
        /// Gets or sets the foreground.
        /// </summary>
        /// <value>The foreground.</value>
        public Brush Foreground
        {
            get
            {
                return this._foreground;
            }

            set
            {
                this._foreground = value;
                this.OnPropertyChanged("Foreground");
            }
        }

        /// <summary>
        /// Gets or sets the plot fill.
        /// </summary>
        /// <value>The plot fill.</value>
        public Brush PlotFill
        {
            get
            {
                return this._plotFill;
            }

            set
            {
                this._plotFill = value;
                this.OnPropertyChanged("PlotFill");
            }
        }

        /// <summary>
        /// Gets or sets the axis interlace fill.
        /// </summary>
        /// <value>The axis inerlace fill.</value>
        public Brush AxisInterlaceFill
        {
            get
            {
                return this._axisInerlaceFill;
            }

            set
            {
                this._axisInerlaceFill = value;
                this.OnPropertyChanged("AxisInterlaceFill");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fully replaced the standard series colors by the values from this instance].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [fully override standard series colors]; otherwise, <c>false</c>.
        /// </value>
        public bool FullOverrideStandardSeriesColors
        {
            get
            {
                return this._fullOverrideStandardSeriesColors;
            }

            set
            {
                this._fullOverrideStandardSeriesColors = value;
                this.OnPropertyChanged("FullOverrideStandardSeriesColors");
            }
        }

        /// <summary>
        /// Gets or sets the series theme.
        /// </summary>
        /// <value>The series theme.</value>
        public SeriesThemeInfoCollection SeriesTheme
        {
            get
            {
                return this._seriesTheme;
            }

            set
            {
                if (this._seriesTheme != value)
                {
                    if (null != this._seriesTheme)
                    {
                        this._seriesTheme.CollectionChanged -= this.OnSeriesThemeCollectionChanged;
                    }

                    this._seriesTheme = value;

                    if (null != this._seriesTheme)
                    {
                        // CollectionChanged reports only later changes, so the items already in
                        // the new collection are hooked here.
                        this._seriesTheme.CollectionChanged += this.OnSeriesThemeCollectionChanged;

                        foreach (SeriesThemeInfo info in this._seriesTheme)
                        {
                            info.PropertyChanged += this.OnSeriesThemePropertyChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Combines a standard theme (org) with user overrides (custom) into this instance. A null
        /// org leaves everything unchanged. Series entries are appended to the current SeriesTheme
        /// collection, so existing entries stay in front of them.
        /// </summary>
        public void Merge(ColorThemeDefinition org, ColorThemeDefinition custom)
        {
            if (null == org)
            {
                return;
            }

            // Each brush takes org's value first, and custom's value replaces it only when it is
            // non-null. A null custom brush therefore never clears a standard one.
            this._fill = org.Fill;

            if (null != custom && null != custom.Fill)
            {
                this._fill = custom.Fill;
            }

            this._stroke = org.Stroke;

            if (null != custom && null != custom.Stroke)
            {
                this._stroke = custom.Stroke;
            }

            this._foreground = org.Foreground;

            if (null != custom && null != custom.Foreground)
            {
                this._foreground = custom.Foreground;
            }

            // This one is set through the property, so it raises a PlotFill notification. The
            // other brushes are written to their fields and raise none.
            this.PlotFill = org.PlotFill;

            if (null != custom && null != custom.PlotFill)
            {
                this._plotFill = custom.PlotFill;
            }

            this._axisInerlaceFill = org.AxisInterlaceFill;

            if (null != custom && null != custom.AxisInterlaceFill)
            {
                this._axisInerlaceFill = custom.AxisInterlaceFill;
            }

            // With no custom series list, org's entries are added as the same instances, not as
            // new ones.
            if (null == custom || null == custom.SeriesTheme)
            {
                foreach (var info in org.SeriesTheme)
                {
                    this._seriesTheme.Add(info);
                }
            }
            else
            {
                // Blend mode: entries are paired by index, and the result is as long as the longer
                // list.
                if (!custom.FullOverrideStandardSeriesColors)
                {
                    // For example, org with 3 entries and custom with 5 gives 5 entries. Indexes 0
                    // to 2 are merged from both lists, and 3 and 4 come from custom alone.
                    int length = Math.Max(org.SeriesTheme.Count, custom.SeriesTheme.Count);

                    for (int i = 0; i < length; i++)
                    {
                        SeriesThemeInfo info = new SeriesThemeInfo();

                        if (i < org.SeriesTheme.Count &&
                            i < custom.SeriesTheme.Count)
                        {
                            info.Merge(org.SeriesTheme[i], custom.SeriesTheme[i]);
                        }
                        else if (i < org.SeriesTheme.Count &&
                                 i >= custom.SeriesTheme.Count)
                        {
                            info.Merge(org.SeriesTheme[i], null);
                        }
                        else
                        {
                            // Here i is past the end of org but within custom, since length is the
                            // larger count.
                            info.Merge(custom.SeriesTheme[i], null);
                        }

                        this._seriesTheme.Add(info);
                    }
                }
                else
                {
                    // Full override: org's series colours are ignored and custom's instances are
                    // added unchanged.
                    foreach (var info in custom.SeriesTheme)
                    {
                        this._seriesTheme.Add(info);
                    }
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="prop">The prop.</param>
        private void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Called when [series theme property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnSeriesThemePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The item's property name is passed on as is, so listeners see names of
            // SeriesThemeInfo properties raised by this object.
            this.OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Called when [series theme collection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnSeriesThemeCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // New items are hooked and removed ones unhooked, so a removed entry stops forwarding
            // its changes.
            if (null != e.NewItems)
            {
                foreach (SeriesThemeInfo info in e.NewItems)
                {
                    info.PropertyChanged += this.OnSeriesThemePropertyChanged;
                }
            }

            if (null != e.OldItems)
            {
                foreach (SeriesThemeInfo info in e.OldItems)
                {
                    info.PropertyChanged -= this.OnSeriesThemePropertyChanged;
                }
            }

            // Any change to the list is reported under the single name SeriesTheme.
            this.OnPropertyChanged("SeriesTheme");
        }

        #endregion
    }
}
