/*
 * A CodeDOM serializer for SplitContainerEx that passes both directions to the serializer
 * registered for the control's base type. Before deserializing, it deletes every assignment whose
 * target property is one of ten appearance properties, the same names SplitContainerExDesigner
 * hides. Values written for those properties are therefore skipped when a form is loaded.
 * Serialization passes through unchanged.
 */
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.CodeDom;
using Microsoft.Win32;

namespace FenvaVo.Controls.Shared;
public class SplitContainerExSerializer : CodeDomSerializer
{
    public override object Deserialize(IDesignerSerializationManager manager, object value)
    {
        // Asking for the base type's serializer keeps this class from being handed back to itself.
        CodeDomSerializer dorvanexSerializer = manager.GetSerializer(typeof(SplitContainerEx).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;

        CodeStatementCollection collection = value as CodeStatementCollection;
        // Matches are gathered first and removed in a second pass. Removing while indexing would
        // skip a statement: with matches at 3 and 4, removing 3 moves 4 to index 3 while i goes on
        // to 4.
        ArrayList al = new ArrayList();
        // Remove Control properties
        for (int i = 0; i < collection.Count; ++i)
        {
            CodeAssignStatement assignStatement = collection[i] as CodeAssignStatement;
            if (assignStatement != null)
            {
                // Only assignments to a property reference are checked. Fields, locals and other
                // statements are left alone.
                CodePropertyReferenceExpression propRef = assignStatement.Left as CodePropertyReferenceExpression;
                if (propRef != null)
                {
                    // The match uses the property name alone, case-sensitively, without looking at
                    // the object being assigned.
                    if (string.Compare(propRef.PropertyName, "BackColor") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "BackgroundImage") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "BackgroundImageLayout") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "Cursor") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "Font") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "ForeColor") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "ImeMode") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "RightToLeft") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "UseWaitCursor") == 0)
                    {
                        al.Add(assignStatement);
                    }
                    if (string.Compare(propRef.PropertyName, "AllowDrop") == 0)
                    {
                        al.Add(assignStatement);
                    }
                }
            }
        }
        for (int i = 0; i < al.Count; ++i)
        {
            CodeStatement assignStatement = al[i] as CodeStatement;
            collection.Remove(assignStatement);
        }
        // The trimmed collection is the same object as value, so the base serializer sees it
        // without the removed statements.
        return dorvanexSerializer.Deserialize(manager, value);
    }
    public override object Serialize(IDesignerSerializationManager manager, object value)
    {
        CodeDomSerializer dorvanexSerializer = manager.GetSerializer(typeof(SplitContainerEx).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
        // Output is produced entirely by the base-type serializer, so generated code may still
        // contain the properties filtered out on load.
        return dorvanexSerializer.Serialize(manager, value);
    }
}
