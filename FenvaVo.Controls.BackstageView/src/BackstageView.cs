/*
 * Declares the enumerations and event delegate types shared by the backstage view controls. The
 * enumerations cover panel, bullet, image-alignment and button modes, each with explicit values
 * starting at zero. The delegates give handler signatures that pair a sender with
 * backstage-specific event arguments for item clicks, recent documents and pin buttons.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;

using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.BackstageView
{       
    #region Constants and Enums   
    public enum PanelMode
    {
        Default = 0,
        Custom = 1,
        List = 2
    };
    public enum BulletType
    {
        Rectangle = 0,
        Circle = 1
    };
    public enum BulletAlign
    {
        Top = 0,
        Center = 1,
        Bottom = 2
    };
    public enum ImageAlignment
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3
    }
    public enum ButtonMode
    {
        Default = 0,
        LongButton = 1
    }
    #endregion
    #region Delegates
    /// <summary>
    /// Each handler follows the usual sender and event-args pattern, so it can back an ordinary
    /// .NET event.
    /// </summary>
    public delegate void BackstageItemClickHandler(object sender, BackstageItemClickEventArgs e);
    public delegate void BackstageRecentDocHandler(object sender, BackstageRecentDocEventArgs e);
    public delegate void BackstagePinButtonHandler(object sender, BackstagePinButtonEventArgs e);
    #endregion
}
