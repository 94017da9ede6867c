/*
 * Filters and forwards the designer code for a RibbonControl in both directions. On load,
 * Deserialize removes from the incoming statement collection every assignment to one of a fixed
 * set of property names, then passes the reduced collection to the serializer the manager returns
 * for RibbonControl's base type. On save, Serialize hands the control to that same base-type
 * serializer only while it is alive, and otherwise emits nothing. The class keeps no state; each
 * call asks the manager for the base serializer again.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace FenvaVo.ControlBars.Ribbon
{
	public class RibbonControlSerializer : CodeDomSerializer 
	{

        /// <summary>
        /// The caller's collection is changed in place: matching assignments are taken out of the
        /// same object that is then passed on as value, so the base serializer never applies those
        /// property values when the designer reloads the form.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object value)
        {
            // The lookup uses RibbonControl's base type so that this serializer is not returned
            // for itself. If the manager has no CodeDomSerializer for that type, baseSerializer is
            // null and the final Deserialize call throws.
            CodeDomSerializer baseSerializer = manager.GetSerializer(typeof(RibbonControl).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
            // value is expected to be a CodeStatementCollection; anything else leaves statements
            // null and the Count access below throws.
            CodeStatementCollection statements = value as CodeStatementCollection;
            // Matches are collected first and removed afterwards. Removing inside the index loop
            // would shift the later statements down: removing index 3 moves the old index 4 into
            // slot 3, and i++ would then skip it.
            ArrayList toBeDeleted = new ArrayList();
            int i;
            for (i = 0; i < statements.Count; i++)
            {
                // Only plain assignments are inspected. Other statement kinds, such as event
                // hookups or method calls, pass through unchanged.
                if (statements[i] is CodeAssignStatement)
                {
                    CodeAssignStatement assignment = statements[i] as CodeAssignStatement;
                    // Only property references on the left are matched. The target object of the
                    // reference is not checked, so an assignment in this collection that sets one
                    // of these names on any object is dropped. A field reference on the left never
                    // matches.
                    if (assignment.Left is CodePropertyReferenceExpression)
                    {
                        CodeExpression propertyReferenceExpression =
                            assignment.Left;
                        CodePropertyReferenceExpression propRef =
                            propertyReferenceExpression as CodePropertyReferenceExpression;
                        // string.Compare is case-sensitive here, so only an exact spelling such as
                        // "HasCustomizeButton" matches. "hascustomizebutton" would stay in the
                        // code.
                        if (string.Compare(propRef.PropertyName, "HasCustomizeButton") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ExclusiveRow") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "CurrentDockEdge") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "CurrentDockRowIndex") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "CanBeClosed") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "CaptionButtonGap") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "IgnoreRowHeight") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "IsDialogControl") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "InternalOffset") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "LayoutInfo") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "AlwaysContainerMode") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "BorderStyle") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "DefaultObjectPadding") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "DisableMouseProcessing") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "IsStandAloneMode") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ForceIgnoreRowHeight") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Location") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ObjectArea") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ObjectAreaPadding") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "PreferredObjectSize") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "SmartMode") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "WrapButtonsOffset") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ScrollMaxOffset") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ScrollOffset") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "BackColor") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "BackgroundImage") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "BackgroundImageLayout") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Cursor") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Font") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ForeColor") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ImeMode") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "RightToLeft") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "UseWaitCursor") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "AllowDrop") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Dock") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "IgnoreLargeIconsMode") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ShowAllCommands") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ContextMenuStrip") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Enabled") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "ScrollChange") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Visible") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "CausesValidation") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Anchor") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Margin") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "MaximumSize") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "MinimumSize") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Padding") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        if (string.Compare(propRef.PropertyName, "Size") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                        // To keep another property out of loaded code, add its exact name as one
                        // more test in this chain. The names are all different, so any one
                        // assignment is added to the list at most once, and the order of the tests
                        // has no effect.
                        if (string.Compare(propRef.PropertyName, "NeedUpdateCommonState") == 0)
                        {
                            toBeDeleted.Add(assignment);
                        }
                    }
                }
            }
            // Second pass: it walks the collected list and removes each statement by reference
            // from the original collection.
            int currentIndex;
            for (currentIndex = 0; currentIndex < toBeDeleted.Count; currentIndex++)
            {
                CodeStatement statement = toBeDeleted[currentIndex] as CodeStatement;
                // The Contains check means a statement that is no longer in the collection is
                // skipped, not passed to Remove.
                if (statements.Contains(statement))
                {
                    statements.Remove(statement);
                }
            }
            // The base serializer builds the object from the statements that remain, and its
            // result is returned unchanged.
            object obj = baseSerializer.Deserialize(manager, value);
            return obj;
        }
        
        /// <summary>
        /// The same base-type serializer used for loading writes the code, so the output has the
        /// base type's normal form. This serializer only decides whether any code is written at
        /// all.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer baseSerializer = manager.GetSerializer(typeof(RibbonControl).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
            RibbonControl component = value as RibbonControl;
            // The null test comes first so that IsDisposed and Disposing are never read on a null
            // reference. That null also covers a value that is not a RibbonControl.
            if (component != null && !component.IsDisposed && !component.Disposing)
            {
                object obj = baseSerializer.Serialize(manager, value);
                return obj;
            }
            else
            {
                // Returning null means no code is generated for a control that is missing,
                // disposed or being disposed.
                return null;
            }
        }
    }

}
