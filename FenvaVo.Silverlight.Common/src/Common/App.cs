/*
 * Adds a faint image overlay to the given UI element collection unless the code is running in the
 * designer or the entry-point assembly has one specific name. The name check runs once, and its
 * result is cached in two static flags that every later call reuses.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace FenvaVo.Silverlight.Common
{
    /// <summary>
    /// Управление приложением
    /// </summary>
    public class App
    {


        #region methods
        /// <summary>
        /// Завершение построения приложения
        /// </summary>
        /// <param name="uiElements">UI элементы</param>
        public static void Finalize(UIElementCollection uiElements)
        {
            //Не отображаем в режиме дизайна
            if (DesignerProperties.IsInDesignTool)
                return;


            // The entry-point check runs only on the first call outside the designer; after that,
            // the cached _isTrial value alone decides.
            if (!_isChecked)
            {
                System.Windows.Deployment dep = System.Windows.Deployment.Current;
                System.Windows.Application app = System.Windows.Application.Current;

                // If either object is null, _isTrial stays true, so the image is still added.
                if (app != null && dep != null)
                {
                    string s = dep.EntryPointAssembly;

                    if (s == "FenvaVo.Mobile.Demo")
                        _isTrial = false;
                }

                // This is set even when the lookup failed, so a null Application is never checked
                // again.
                _isChecked = true;
            }


            if (_isTrial)
            {
                BitmapImage bi = new BitmapImage(new Uri("/FenvaVo.Silverlight.Common;component/Trial.png", UriKind.Relative));
                Image image = new Image();

                image.Source = bi;
                // Opacity 0.3 with Stretch.None draws the image faintly at its natural pixel size.
                image.Opacity = 0.3;
                image.Stretch = Stretch.None;

                uiElements.Add(image);
            }
        }
        #endregion

        #region members
        private static bool _isChecked = false;
        /// <summary>
        /// Starts as true; only a matching entry-point assembly name clears it.
        /// </summary>
        private static bool _isTrial = true;
        #endregion
    }
}
