/*
 * Carries the display settings for a command object in one value: smart mode, large-image use,
 * showing text with its description, ignoring large-icons mode, the current image size and a
 * shared text height. Each constructor fills only some fields.
 */
namespace FenvaVo.Shared
{
using System.Drawing;


public struct CommandObjectParams
{
    public bool SmartMode;
    public bool UseLargeImage;
    public bool ShowTextWithDescription;
    public bool IgnoreLargeIconsMode;
    public Size CurrentImageSize;
    public int GlobalTextHeight;
    /// <summary>
    /// Each constructor chains to this(), so every field it does not set stays at its default:
    /// false for the flags, 0 for the height and an empty Size for the image. For example, this one
    /// leaves SmartMode false.
    /// </summary>
    public CommandObjectParams(bool ignoreLargeIconsMode, int textHeight) : this()
    {
        this.IgnoreLargeIconsMode = ignoreLargeIconsMode;
        this.GlobalTextHeight = textHeight;
    }


    public CommandObjectParams(Size currentImageSize, bool ignoreLargeIconsMode, bool smartMode, bool useLargeImage, int textHeight) : this()
    {
        this.CurrentImageSize = currentImageSize;
        this.IgnoreLargeIconsMode = ignoreLargeIconsMode;
        this.SmartMode = smartMode;
        this.GlobalTextHeight = textHeight;
        this.UseLargeImage = useLargeImage;
    }


    public CommandObjectParams(Size currentImageSize, bool ignoreLargeIconsMode, bool smartMode, int textHeight) : this()
    {
        this.CurrentImageSize = currentImageSize;
        this.IgnoreLargeIconsMode = ignoreLargeIconsMode;
        this.SmartMode = smartMode;
        this.GlobalTextHeight = textHeight;
    }


    public CommandObjectParams(bool smartMode, bool useLargeImage, int textHeight) : this()
    {
        this.SmartMode = smartMode;
        this.UseLargeImage = useLargeImage;
        this.GlobalTextHeight = textHeight;
    }

}

}
