/*
 * Holds a planner's color sets for items and for the day, week and month views, and fills them
 * from a named PlannerColorTheme entry in a XAML resource dictionary. The enum overload maps a
 * theme to its name and passes it to the string overload. That overload reads and parses the
 * resource, then copies the four color sets from the matching entry onto this instance.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Planner
{
    public sealed class PlannerColorTheme : DependencyObject
    {
        #region Public Methods

        /// <summary>
        /// Creates default color sets so every property is non-null before any Load call.
        /// </summary>
        public PlannerColorTheme()
        {
            Item = new PlannerColorsItem();
            ViewDay = new PlannerColorsViewDay();
            ViewWeek = new PlannerColorsViewWeek();
            ViewMonth = new PlannerColorsViewMonth();
        }

        #endregion //Public Methods

        #region Public Properties

        public PlannerColorsItem Item { get; set; } 
        public PlannerColorsViewDay ViewDay { get; set; } 
        public PlannerColorsViewWeek ViewWeek { get; set; } 
        public PlannerColorsViewMonth ViewMonth { get; set; }

        #endregion //Public Properties

        #region Loading

        public bool Load(ColorThemes theme)
        {
            string themeName = CalendarHelpers.GetColorThemeName(theme);
            // An empty theme name returns false without reading any resource.
            return themeName != string.Empty && Load(themeName);
        }

        /// <summary>
        /// Returns true only when the key names a PlannerColorTheme entry. Any exception, such as a
        /// missing resource, makes it return false.
        /// </summary>
        public bool Load(string key, string path = null)
        {
            bool result = false;

            try
            {
                // With no path given, it uses
                // "/FenvaVo.Silverlight.Planner;component/PlannerColorThemes.xaml" from this
                // assembly.
                if (path == null)
                {
                    const string fileName = "PlannerColorThemes";
                    const string prjName = "FenvaVo.Silverlight.Planner";
                    path = string.Format("/{0};component/{1}.xaml", prjName, fileName);
                }

                var resourceInfo = Application.GetResourceStream(new Uri(path, UriKind.Relative));
                if (resourceInfo.Stream != null)
                {
                    var reader = new StreamReader(resourceInfo.Stream);
                    string s = reader.ReadToEnd();
                    object xaml = XamlReader.Parse(s);
                    if (xaml != null &&
                        xaml is ResourceDictionary &&
                        (((ResourceDictionary)xaml)[key] is PlannerColorTheme))
                    {
                        var plannerColorTheme = (PlannerColorTheme)((ResourceDictionary)xaml)[key];

                        // Only references are copied, so this theme shares its color set objects
                        // with the parsed entry.
                        this.Item = plannerColorTheme.Item;
                        this.ViewDay = plannerColorTheme.ViewDay;
                        this.ViewWeek = plannerColorTheme.ViewWeek;
                        this.ViewMonth = plannerColorTheme.ViewMonth;

                        // If the theme has no day duration background, it gets a white one.
                        if (this.ViewDay.DurationBackground == null)
                        {
                            this.ViewDay.DurationBackground = ColorEx.CreateBrush(ColorsEx.White);
                        }

                        result = true;
                    }
                    reader.Close();
                    resourceInfo.Stream.Close();
                }
            }
            catch
            {
                return false;
            }

            return result;
        }

        #endregion //Loading
    }
}
