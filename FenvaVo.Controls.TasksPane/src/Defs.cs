using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace FenvaVo.Controls.TasksPane
{
    /// <summary>
    /// Specifies constant values to define the alignment of the icon.
    /// <br></br>
    /// <br> /// Value      /// Description</br>
    /// <br> /// ---------  /// ---------------------------------------------- </br>
    /// <br> /// Bottom    /// Icons are aligned side by side at the bottom.    </br>
    /// <br> /// Center    /// Icons are aligned side by side at the middle.    </br>
    /// <br> /// Top       /// Icons are aligned side by side at the top.       </br>
    /// </summary>
    public enum IconAlignment
    {
        /// <summary>
        /// Order matters: Top is the default value, 0.
        /// </summary>
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// Represents the method that will handle the TaskItemClick event.
    /// </summary>
    public delegate void TaskItemClickHandler(object sender, TaskItemClickEventArgs e);
}
