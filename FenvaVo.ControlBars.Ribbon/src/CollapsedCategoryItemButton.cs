using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon;

/// <summary>
/// Summary description for CollapsedCategoryItemButton.
/// </summary>
public partial class CollapsedCategoryItemButton : ToolbarMenuButton
{
    /// <summary>
    /// Specifies the distance between the button text or icon and the edge of the button.
    /// </summary>
    public static int DefaultIconMargin = 5; // pixels

    /// <summary>
    /// Initializes a new instance of the <see cref="T:FenvaVo.ControlBars.Ribbon.CollapsedCategoryItemButton" /> class.
    /// </summary>
    public CollapsedCategoryItemButton()
    {
    }

    CategoryItem _relatedCategoryItem;

#region Properties
    /// <summary> Related RibbonCategory</summary>
    [Browsable(false)]
    public CategoryItem RelatedCategoryItem
    {
        get { return _relatedCategoryItem; }
        set { _relatedCategoryItem = value; }
    }

    /// <summary>
    /// Gets button image.
    ///</summary>
    [Browsable(false)]
    public override Image DisplayImage
    {
        get
        {
            if (RelatedCategoryItem != null)
            {
                // The simplified icon is used only on a non-popup quick access toolbar, and only
                // when the visual style asks for it and an image exists.
                if (VisualManager.GetInstance().IsSimplifiedRibbonQATIcon(null) &&
                    RelatedCategoryItem.DefaultImage != null && ParentCommandBar != null &&
                    ParentCommandBar.IsQAT() && !ParentCommandBar.IsPopupQAT())
                {
                    return VisualManager.GetInstance().Simplify(RelatedCategoryItem.DefaultImage);
                }
                return RelatedCategoryItem.DefaultImage; // default icon
            }
            return null;
        }
    }

    /// <summary>
    /// Return true if command have a default action.
    /// </summary>
    [Browsable(false)]
    public override bool CanExecuteDefaultCommand
    {
        get { return false; }
    }

    /// <summary>
    /// Return true if draw the default image for the command on the Options dialog.
    /// </summary>
    [Browsable(false)]
    public override bool DrawDefaultImageOnCustomizeList
    {
        get { return false; }
    }
#endregion

// Operations
    /// <summary>
    /// Gets the size of the toolbar button.
    /// </summary>
    /// <param name="sizeDefault">Default button's dimension.</param>
    /// <returns>Size.</returns>
    /// <remarks>
    /// To change the size of the toolbar button, override the method OnCalculateSize of the class that defines it.
    /// </remarks>
    public override Size OnCalculateSize(Size sizeDefault)
    {
        // Only a button hosted directly in a ribbon category gets the ribbon layout; in any other
        // bar the base sizing applies.
        if (typeof(CategoryItem).IsInstanceOfType(ParentCommandBar))
        {
            int width;
            Size size;
            Size minSize = GlobalVisualSettings.Scale(GetTextSize());

            // The width is the larger of the scaled icon and the scaled text, plus
            // DefaultIconMargin on both sides. For example, a 32-pixel icon and 20-pixel text give
            // 5 + 32 + 5 = 42.
            Size optimalSizeIcon = GlobalVisualSettings.Scale(VisualManager.GetInstance().GetRibbonDefaultIconSize());
            width = DefaultIconMargin * 2 + optimalSizeIcon.Width;
            if (width < DefaultIconMargin * 2 + minSize.Width)
            {
                width = DefaultIconMargin * 2 + minSize.Width;
            }
            // The height always follows the parent bar, so the button fills the full ribbon row.
            size = new Size(width, ParentCommandBar.Height);
            return size;
        }
        return base.OnCalculateSize(sizeDefault);
    }

    /// <summary>
    /// Create popup menu for button, called when pressed button.
    /// </summary>
    /// <returns>The popup holding a copy of the related category item.</returns>
    public override PopupMenuBar CreatePopupMenu()
    {
        // No popup opens while the toolbar is being customized.
        if (IsCustomizeMode())
        {
            return null;
        }
        // A collapsed button without a related category has nothing to show, so this fails loudly
        // instead of opening an empty popup.
        if (RelatedCategoryItem == null)
        {
            CultureInfo uiCulture = Thread.CurrentThread.CurrentCulture;
            throw new InvalidDataException(LocalizeManager.GetResourceString("ID_RIBBON_COLLAPSBUTTON_EXEPTION", uiCulture));
        }
        CategoryItem relatedCategoryItem = RelatedCategoryItem;
        // Layout adjustment is suppressed here and run once at the end, after the copied category
        // has been added and sized.
        RibbonPopupBar ribbonPopup = new RibbonPopupBar(ParentCommandBar, this)
        {
            IgnoreAdjustLayout = true
        };
        m_popupMenuBar = ribbonPopup as PopupMenuBar;

        // Create a CategoryItem from the related CategoryItem
        CategoryItem ribbonCat = new CategoryItem {IsStandAloneMode = true};
        ribbonCat.CopyFrom(relatedCategoryItem);
        m_popupMenuBar.AddInternalControl(ribbonCat);
        // The parent is set after the control is added and before initialization, so the copy
        // initializes against the popup.
        ribbonCat.ParentContainer = m_popupMenuBar;
        ribbonCat.OnInitComplete();
        Rectangle bounds = new Rectangle(0, 0, ribbonCat.Width, ribbonCat.Height);
        ribbonCat.Bounds = bounds;
        // The copy is first given its own natural size and then stretched, so the popup layout
        // that follows measures the final size.
        ribbonCat.Stretch(-1, false, false);

        m_popupMenuBar.AdjustLayout();

        return m_popupMenuBar;
    }

    /// <summary>
    /// Return drop down state.
    /// </summary>
    /// <returns>
    /// true if the button is drawing arrow.
    /// </returns>
    protected override bool IsDrawArrow()
    {
        // The drop-down arrow is drawn only where the button stands for a collapsed group inside a
        // category.
        return (typeof(CategoryItem).IsInstanceOfType(ParentCommandBar));
    }

    /// <summary>
    /// Gets the image from the store.
    /// </summary>
    /// <param name="canSimplify"></param>
    /// <returns></returns>
    public override Image GetDisplayImage(bool canSimplify)
    {
        // Unlike DisplayImage, this never simplifies the icon and ignores canSimplify.
        if (RelatedCategoryItem != null)
        {
            return RelatedCategoryItem.DefaultImage;
        }
        return null;
    }

    /// <summary>
    /// Copy the content from another CollapsedCategoryItemButton.
    /// </summary>
    /// <param name="srcButton">Source button.</param>
    public override void CopyFrom(ToolbarButton srcButton)
    {
        base.CopyFrom(srcButton);
        if (srcButton is CollapsedCategoryItemButton collapsedCategoryItemButton)
        {
            // Both buttons then share the same category reference; the category is not copied.
            RelatedCategoryItem = collapsedCategoryItemButton.RelatedCategoryItem;
        }
    }

    /// <summary>
    /// Dispose all used safe Objects!
    /// </summary>
    /// <param name="disposing">Indicates if unmanaged resources should be released.</param>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The finally block makes sure the base class releases its resources even if Cleanup
            // throws.
            try
            {
                Cleanup();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
