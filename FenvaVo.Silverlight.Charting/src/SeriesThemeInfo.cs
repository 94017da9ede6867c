/*
 * Holds the brushes and color used to draw a chart series and raises PropertyChanged from every
 * property setter so that listeners can react. Merge fills the fields from a base theme and lets a
 * custom theme override them one by one. Clone copies the current values into a new instance
 * through the setters. LoadDefaults supplies only a fill, taken from the application resources,
 * when none is set. Merge and LoadDefaults write the fields directly, so neither raises change
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;

namespace FenvaVo.Silverlight.Charting
{
    public class SeriesThemeInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; the custom add and remove accessors update it
        /// without taking a lock.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;


        private Brush _fill;
        public Brush Fill
        {
            get { return _fill; }
            set
            {
                // Every assignment raises PropertyChanged, even when the new value equals the old
                // one.
                this._fill = value;
                OnPropertyChanged("Fill");
            }
        }

        private Brush _stroke;
        public Brush Stroke
        {
            get { return _stroke; }
            set
            {
                this._stroke = value;
                OnPropertyChanged("Stroke");
            }
        }

        private Color _gradientColor;
        public Color GradientColor
        {
            get { return _gradientColor; }
            set
            {
                this._gradientColor = value;
                OnPropertyChanged("GradientColor");
            }
        }


        private Brush _foreground;
        public Brush Foreground
        {
            get { return _foreground; }
            set
            {
                this._foreground = value;
                OnPropertyChanged("Foreground");
            }
        }

        private Brush _altFill;
        public Brush AlternativeFill
        {
            get { return _altFill; }
            set
            {
                this._altFill = value;
                OnPropertyChanged("AlternativeFill");
            }
        }

        private Brush _altStroke;
        public Brush AlternativeStroke
        {
            get { return _altStroke; }
            set
            {
                this._altStroke = value;
                OnPropertyChanged("AlternativeStroke");
            }
        }

        /// <summary>
        /// The clone starts with no subscribers, so its setter notifications reach no one. Brushes
        /// are shared by reference, so both instances point to the same Brush objects.
        /// </summary>
        public SeriesThemeInfo Clone()
        {
            SeriesThemeInfo ret = new SeriesThemeInfo();
            ret.Fill = this._fill;
            ret.Foreground = this._foreground;
            ret.Stroke = this._stroke;
            ret.GradientColor = this._gradientColor;
            ret.AlternativeFill = this._altFill;
            ret.AlternativeStroke = this._altStroke;

            return ret;
        }

        public void Merge(SeriesThemeInfo org, SeriesThemeInfo custom)
        {
            // With a null base theme every field keeps its current value, even if a custom theme
            // is given.
            if (org == null) return;

            _fill = org.Fill;
            if (custom != null && custom.Fill != null)
                _fill = custom.Fill;

            _stroke = org.Stroke;
            if (custom != null && custom.Stroke != null)
                _stroke = custom.Stroke;

            // Color is a struct and cannot be null, so any non-null custom theme overrides the
            // base color. A custom theme whose GradientColor was never set replaces a base red
            // with default(Color).
            _gradientColor = org.GradientColor;
            if (custom != null)
            {
                _gradientColor = custom.GradientColor;
            }

            _foreground = org.Foreground;
            if (custom != null && custom.Foreground != null)
                _foreground = custom.Foreground;

            _altFill = org.AlternativeFill;
            if (custom != null && custom.AlternativeFill != null)
                _altFill = custom.AlternativeFill;

            _altStroke = org.AlternativeStroke;
            if (custom != null && custom.AlternativeStroke != null)
                _altStroke = custom.AlternativeStroke;
        }

        /// <summary>
        /// Only Fill gets a default. The other brushes and the gradient color stay as they are, and
        /// no PropertyChanged is raised.
        /// </summary>
        internal void LoadDefaults()
        {
            if (_fill == null)
                _fill = (Brush)(Application.Current.Resources["PhoneAccentBrush"]);

        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: the loop reads the current delegate and builds a new combined
                // one. CompareExchange stores it only if the field still holds what was read; if
                // another thread changed it in between, the loop retries with the newer value.
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                // Same retry loop as add. Delegate.Remove drops the last matching handler, and
                // removing the only handler leaves the field null.
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Each setter calls this with its own property name. When there are no subscribers,
        /// nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string prop)
        {
            if (this._propertyChanged != null)
                this._propertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        
    }



}
