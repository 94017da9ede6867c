/*
 * Holds TasksPanePage objects for a TasksPaneControl and keeps that control's child Controls in
 * step with the list. Each page inserted into the list is added as a child control unless it is
 * one already. The owner comes from the constructor, and OnInsertComplete reaches it for every
 * insert; the parameterless constructor leaves it unset.
 */
using System;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Controls.TasksPane;

public class TasksPanePagesCollection : CollectionWithEvents
{
    private TasksPaneControl m_taskPane;
    /// <summary>
    /// ctor
    /// </summary>
    public TasksPanePagesCollection(TasksPaneControl taskpane) => m_taskPane = taskpane;

    public TasksPanePagesCollection()
    {
    }

    public virtual TasksPanePage this[int index]
    {
        get
        {
            // The read casts with as, so an entry that is not a TasksPanePage comes back as null
            // instead of throwing.
            var returnValue = List[index] as TasksPanePage;
            GC.KeepAlive(this);
            return returnValue;
        }

        set
        {
            List[index] = value;
            GC.KeepAlive(this);
        }
    }

    protected override void OnInsertComplete(int index, object value)
    {
        base.OnInsertComplete(index, value);
        // The Contains check keeps a page that is already a child of the pane from being added to
        // its Controls a second time.
        if (value is TasksPanePage page && !m_taskPane.Controls.Contains(page))
            m_taskPane.Controls.Add(page);

        GC.KeepAlive(this);
    }

    public override int Add(object @object)
    {
        // Returns the index the inner List reports for the new entry.
        var returnValue = List.Add(@object);
        GC.KeepAlive(this);
        return returnValue;
    }

    public virtual int IndexOf(object @object)
    {
        var returnValue = List.IndexOf(@object);
        GC.KeepAlive(this);
        return returnValue;
    }
}
