using System;

namespace FenvaVo.Controls.Shared
{
    /// <summary>
    /// Describes type of objects which can have tooltips.
    /// </summary>
    [Flags] // Applies to enumerations in which multiple values can be combined.
    public enum TooltipObjectType
    {
        /// <summary>
        /// Undefined type. Used if ControlManager does not know anything about
        /// kind of tooltip's object.
        /// </summary>
        Undefined = 0x00,

        /// <summary>
        /// Operate with CommandBar control's objects.
        /// </summary>
        CommandBar = 0x01,

        /// <summary>
        /// Toolbar objects; the same objects as CommandBar.
        /// </summary>
        Toolbar = CommandBar,

        /// <summary>
        /// Operate with DockingPane control's objects.
        /// </summary>
        DockingPane = 0x02,

        /// <summary>
        /// Operate with all objects
        /// </summary>
        All = 0xff,
    }
}
