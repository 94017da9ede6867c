using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace FenvaVo.Shared
{
    public class GlobalVisualSettings : IDisposable
    {
        private static bool m_useLargeIcons = false;
        public static int AutoHideTextLeftMargin = 2;
        public static int AutoHideTextRightMargin = 11;
        public static int AutoHideBorderWidth = 1;
        public static int AutoHideVertMargin = 1;
        public static int AutoHideLeftMargin = 2;
        public static int AutoHideRightMargin = 4;
        
        public static Size MenuButtonSize = new Size(23, 22);
        public static Size MenuSmartButtonSize = new Size(24, 24);
        public static Size MenuLargeButtonSize = new Size(44, 44);
        public static Size MenuLargeButtonWithDescriptionSize = new Size(52, 52);
        public static Size MenuImageSize = new Size(16, 16);
        public static Size MenuLargeImageSize = new Size(32, 32);
        public static Size ToolbarButtonSize = new Size(23, 22);
        public static Size ToolbarLargeButtonSize = new Size(39, 38);
        public static Size ToolbarImageSize = new Size(16, 16);
        public static Size ToolbarLargeImageSize = new Size(32, 32);
        public static Size ToolbarSmartButtonSize = new Size(22, 22);
        public static Size ToolbarSmartLargeImageSize = new Size(32, 32);
        public static Size ToolbarSmartLargeButtonSize = new Size(42, 66);
        public static Size RibbonStatusBarSize = new Size(19, 19);
        public static int MenuImageMargin = 2;

        public static bool UseLargeIcons
        {
            get
            {
                return m_useLargeIcons;
            }
            set
            {
                if (value != m_useLargeIcons)
                {
                    m_useLargeIcons = value;
                    GlobalNotifier.GetInstance().FireLargeImagesModeChanged();
                }
            }
        }
        public static double LargeIconsScale = 2.0;

        public static int ScaleX(int value)
        {
            return (int)(GlobalVisualData.m_dblRibbonImageScaleX * value + 0.5);
        }
        public static int ScaleY(int value)
        {
            return (int)(GlobalVisualData.m_dblRibbonImageScaleY * value + 0.5);
        }
        public static Rectangle Scale(Rectangle rect)
        {
            rect.Width  = (int)(GlobalVisualData.m_dblRibbonImageScaleX * rect.Width);
            rect.Height = (int)(GlobalVisualData.m_dblRibbonImageScaleY * rect.Height);

            return rect;
        }
        public static Point Scale(Point pt)
        {
            pt.X = (int)(GlobalVisualData.m_dblRibbonImageScaleX * pt.X);
            pt.Y = (int)(GlobalVisualData.m_dblRibbonImageScaleY * pt.Y);

            return pt;
        }
        public static Size Scale(Size size)
        {
            size.Width  = (int)(GlobalVisualData.m_dblRibbonImageScaleX * size.Width);
            size.Height = (int)(GlobalVisualData.m_dblRibbonImageScaleY * size.Height);

            return size;
        }
        public static bool NeedScale()
        {
            return (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0);
        }
        public static Size GetMenuImageSize(bool smartMode)
        {
            return Scale(smartMode ? MenuLargeImageSize : MenuImageSize);
        }
        public static Size GetMenuImageSize(ValueType @params)
        {
            Size sizeButton = new Size();

            CommandObjectParams objParams = (CommandObjectParams)@params;

            if (objParams.UseLargeImage)
            {
                sizeButton = GlobalVisualSettings.MenuLargeImageSize;

                if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
                {
                    return Scale(sizeButton);
                }
                else if (objParams.GlobalTextHeight == 16)
                {
                    sizeButton.Width  += 6;
                    sizeButton.Height += 6;
                }
            }
            else
            {
                sizeButton = GlobalVisualSettings.MenuImageSize;

                if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
                {
                    return Scale(sizeButton);
                }
            }
            return sizeButton;
        }
        public static Size GetMenuButtonSize(bool smartMode)
        {
            return Scale(smartMode ? MenuLargeButtonSize : MenuButtonSize);
        }
        public static Size GetMenuButtonSize(ValueType @params)
        {
            Size sizeButton = new Size();

            CommandObjectParams objParams = (CommandObjectParams)@params;

            int nOffsetLargeText = 6;
            int nOffsetTextWithDescRow = 0;

            if (objParams.ShowTextWithDescription == false)
            {
                if (objParams.UseLargeImage)
                {
                    sizeButton = GlobalVisualSettings.MenuLargeButtonSize;
                }
                else
                {
                    sizeButton = objParams.SmartMode ?
                        GlobalVisualSettings.MenuSmartButtonSize : GlobalVisualSettings.MenuButtonSize;

                    nOffsetLargeText = 2;
                    nOffsetTextWithDescRow = 17;
                }
            }
            else
            {
                sizeButton = GlobalVisualSettings.MenuLargeButtonWithDescriptionSize;
                nOffsetTextWithDescRow = 21;
            }

            if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
            {
                return Scale(sizeButton);
            }
            else if (objParams.SmartMode)
            {
                switch (objParams.GlobalTextHeight)
                {
                case 15:
                    break;
                case 16:
                    sizeButton.Height += nOffsetLargeText;
                    break;
                case 20:
                    sizeButton.Height += nOffsetTextWithDescRow;
                    break;
                default:
                    if (objParams.GlobalTextHeight > 16)
                    {
                        sizeButton.Height = (int)(objParams.GlobalTextHeight * 1.5 - 1);
                    }
                    break;
                }
            }
            return sizeButton;
        }
        public static Size GetButtonSize(bool ignoreLargeIconsMode, bool smartMode)
        {
            if (smartMode)
            {
                return Scale(GlobalVisualSettings.ToolbarSmartLargeButtonSize);
            }

            Size sizeButton = m_useLargeIcons && !ignoreLargeIconsMode ?
                GlobalVisualSettings.ToolbarLargeButtonSize : GlobalVisualSettings.ToolbarButtonSize;

            return Scale(sizeButton);
        }
        public static Size GetButtonSize(ValueType @params)
        {
            Size sizeButton = new Size();

            CommandObjectParams objParams = (CommandObjectParams)@params;

            if (!objParams.SmartMode)
            {
                sizeButton = m_useLargeIcons && !objParams.IgnoreLargeIconsMode ?
                    GlobalVisualSettings.ToolbarLargeButtonSize : GlobalVisualSettings.ToolbarButtonSize;

                if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
                {
                    return Scale(sizeButton);
                }
            }
            if (objParams.SmartMode)
            {
                sizeButton = objParams.UseLargeImage ?
                                GlobalVisualSettings.ToolbarSmartLargeButtonSize :
                                GlobalVisualSettings.ToolbarSmartButtonSize;

                if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
                {
                    double fSmartButtonHorzOffset = sizeButton.Width;
                    double fSmartButtonVertOffset = sizeButton.Height;

                    sizeButton.Width  = (int)(GlobalVisualData.m_dblRibbonImageScaleX * fSmartButtonHorzOffset);
                    sizeButton.Height = (int)(GlobalVisualData.m_dblRibbonImageScaleY * fSmartButtonVertOffset);

                    return sizeButton;
                }

                int nSmartButtonTextHeight;
                switch (objParams.GlobalTextHeight)
                {
                    default:
                        if (objParams.GlobalTextHeight > 16)
                        {
                            nSmartButtonTextHeight = (int)(objParams.GlobalTextHeight * 1.5 - 1);

                            if (objParams.UseLargeImage)
                            {
                                sizeButton.Height = nSmartButtonTextHeight * 3;
                                sizeButton.Width  = sizeButton.Height / 2;
                            }
                            else
                            {
                                sizeButton.Height = nSmartButtonTextHeight;
                                sizeButton.Width  = nSmartButtonTextHeight;
                            }
                        }
                        break;

                    case 16:
                        if (objParams.UseLargeImage)
                        {
                            sizeButton.Width += 6;
                            sizeButton.Height += 12;
                        }
                        else
                        {
                            sizeButton.Width += 3;
                            sizeButton.Height += 3;
                        }
                        break;
                    case 20:
                        if (objParams.UseLargeImage)
                        {
                            sizeButton.Width += 15;
                            sizeButton.Height += 30;
                        }
                        else
                        {
                            sizeButton.Width  += 8;
                            sizeButton.Height += 8;
                        }
                        break;
                }
            }
            return sizeButton;
        }
        /// <summary>
        /// The image size for a CommandObjectParams: the large smart image size for a large smart
        /// button, else the size of its CurrentImageSize as GetImageSize(Size, bool, bool) gives it.
        /// </summary>
        public static Size GetImageSize(ValueType @params)
        {
            CommandObjectParams objParams = (CommandObjectParams)@params;
            return GetImageSize(objParams.CurrentImageSize, objParams.IgnoreLargeIconsMode,
                objParams.SmartMode && objParams.UseLargeImage);
        }
        public static Size GetImageSize(Size imageSize, bool ignoreLargeIconsMode, bool smartMode)
        {
            if (smartMode)
            {
                return Scale(GlobalVisualSettings.ToolbarSmartLargeImageSize);
            }
            if (imageSize.IsEmpty)
            {
                Size sizeImage = m_useLargeIcons && !ignoreLargeIconsMode ?
                    GlobalVisualSettings.ToolbarLargeImageSize : GlobalVisualSettings.ToolbarImageSize;

                return Scale(sizeImage);
            }
            if (m_useLargeIcons && !ignoreLargeIconsMode)
            {
                imageSize.Width  = (int)(GlobalVisualSettings.LargeIconsScale * imageSize.Width);
                imageSize.Height = (int)(GlobalVisualSettings.LargeIconsScale * imageSize.Height);
            }
            return Scale(imageSize);
        }
        public static int GetRibbonTabHeight(int globalTextHeight)
        {
            if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
            {
                return (int)(GlobalVisualData.m_dblRibbonImageScaleY * 23 + 0.5);
            }
            int nTabHeight;
            switch (globalTextHeight)
            {
                default:
                    nTabHeight = (int)(globalTextHeight * 1.5);
                    if (nTabHeight < 23)
                    {
                        nTabHeight = 23;
                    }
                    break;

                case 16:
                    nTabHeight = 28;
                    break;
                case 20:
                    nTabHeight = 34;
                    break;
                case 15:
                    nTabHeight = 23;
                    break;
            }
            return nTabHeight;
        }
        public static int GetQATBackPanelExtraHeight(int globalTextHeight)
        {
            if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
            {
                return (int)(GlobalVisualData.m_dblRibbonImageScaleY + 0.5);
            }
            return 1;
        }
        public static int GetFocusableControlExtraHeight(int globalTextHeight)
        {
            int nExtraHeight = 0;
            switch (globalTextHeight)
            {
                case 15:
                    nExtraHeight = 0;
                    break;
                case 16:
                    nExtraHeight = 1;
                    break;
                case 20:
                    nExtraHeight = 2;
                    break;
                default:
                    break;
            }
            return nExtraHeight;
        }
        public static int GetRibbonPanelMinDefaultHeight(int globalTextHeight)
        {
            if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
            {
                return (int)(GlobalVisualData.m_dblRibbonImageScaleY * 93 + 0.5);
            }
            int nPanelHeight = 93;
            switch (globalTextHeight)
            {
                case 15:
                    break;
                case 16:
                    nPanelHeight = 107;
                    break;
                case 20:
                    nPanelHeight = 130;
                    break;
            }
            return nPanelHeight;
        }
        public static int GetRibbonItemTextAreaExtraHeight(int globalTextHeight)
        {
            if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
            {
                return (int)(GlobalVisualData.m_dblRibbonImageScaleY + 0.5);
            }

            int nTextAreaExtraHeight = 1;

            switch (globalTextHeight)
            {
                case 15:
                    break;
                case 16:
                    nTextAreaExtraHeight = 2;
                    break;
                case 20:
                    nTextAreaExtraHeight = 3;
                    break;
            }
            return nTextAreaExtraHeight;
        }
        public static Size GetRibbonStatusBarDefaultElementSize(int globalTextHeight)
        {
            Size size = GlobalVisualSettings.RibbonStatusBarSize;

            if (GlobalVisualData.m_dblRibbonImageScaleX != 1.0 || GlobalVisualData.m_dblRibbonImageScaleY != 1.0)
            {
                return Scale(size);
            }
            switch (globalTextHeight)
            {
                case 16:
                    size.Width  += 4;
                    size.Height += 4;
                    break;
                case 20:
                    size.Width  += 8;
                    size.Height += 8;
                    break;
            }
            return size;
        }

        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                
            }
            else
            {
#if DEBUG
                Debug.WriteLine("GlobalVisualSettings.Finalize()");
#endif
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
