/*
 * Keeps a fixed set of layout and appearance properties out of designer-loaded code for
 * CategoryPanel. Deserialize strips every assignment to one of the listed property names from the
 * incoming statement collection, then hands what is left to the serializer registered for
 * CategoryPanel's base type. Serialize passes straight through to that same base serializer, so
 * the filtering happens only when code is read back.
 */
using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using FenvaVo.ControlBars.Ribbon;
using System.CodeDom;

namespace FenvaVo.ControlBars.Ribbon
{
    public class CategoryPanelSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Property names whose assignments are dropped on deserialization, matched on the property
        /// name alone, so the object that owns the property does not matter.
        /// </summary>
        private static readonly string[] s_ignoredProperties = new string[]
        {
            "AlwaysContainerMode",
            "BorderStyle",
            "ForceIgnoreRowHeight",
            "DefaultObjectPadding",
            "HasCustomizeButton",
            "DisableMouseProcessing",
            "InternalOffset",
            "ExclusiveRow",
            "LayoutInfo",
            "CurrentDockEdge",
            "CurrentDockRowIndex",
            "CanBeClosed",
            "CaptionButtonGap",
            "IgnoreRowHeight",
            "IsDialogControl",
            "Location",
            "ObjectArea",
            "ObjectAreaPadding",
            "PreferredObjectSize",
            "SmartMode",
            "WrapButtonsOffset",
            "ScrollMaxOffset",
            "ScrollOffset",
            "IsStandAloneMode",
            "Hidden",
            "BackColor",
            "BackgroundImage",
            "BackgroundImageLayout",
            "Cursor",
            "Font",
            "ForeColor",
            "ImeMode",
            "RightToLeft",
            "UseWaitCursor",
            "AllowDrop",
            "Dock",
            "IgnoreLargeIconsMode",
            "ShowAllCommands",
            "ContextMenuStrip",
            "Enabled",
            "ScrollChange",
            "Visible",
            "CausesValidation",
            "Anchor",
            "Margin",
            "MaximumSize",
            "MinimumSize",
            "Padding",
            "Size",
            "NeedUpdateCommonState",
            "ShowToolTips",
            "ContextCategoryGroup",
            "IsVisible",
            "TabIndex",
            "TabStop"
        };

        /// <summary>
        /// Linear, case-sensitive scan that returns true on the first exact match; for example
        /// "Size" matches but "size" does not.
        /// </summary>
        private static bool IsIgnoredProperty(string propertyName)
        {
            foreach (string name in s_ignoredProperties)
            {
                if (string.Compare(propertyName, name) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override object Deserialize(IDesignerSerializationManager manager, object value)
        {
            // The remaining statements are interpreted by the base-class serializer logic. value
            // is expected to be a CodeStatementCollection, because the loop below reads its Count
            // directly.
            CodeDomSerializer baseSerializer = manager.GetSerializer(typeof(CategoryPanel).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
            CodeStatementCollection statements = value as CodeStatementCollection;
            ArrayList statementsToRemove = new ArrayList();

            // This first pass only collects matches, since removing inside this index loop would
            // shift later statements down and skip the one after each removal.
            for (int i = 0; i < statements.Count; i++)
            {
                CodeAssignStatement assignStatement = statements[i] as CodeAssignStatement;
                if (assignStatement == null)
                {
                    continue;
                }

                // Only assignments whose left side is a property reference are candidates; field
                // and variable assignments and all other statement kinds pass through untouched.
                CodePropertyReferenceExpression propertyReference = assignStatement.Left as CodePropertyReferenceExpression;
                if (propertyReference != null && IsIgnoredProperty(propertyReference.PropertyName))
                {
                    statementsToRemove.Add(assignStatement);
                }
            }

            for (int i = 0; i < statementsToRemove.Count; i++)
            {
                CodeStatement statement = statementsToRemove[i] as CodeStatement;
                if (statements.Contains(statement))
                {
                    statements.Remove(statement);
                }
            }

            // The collection was changed in place, so the caller's statements no longer include
            // the removed assignments either.
            return baseSerializer.Deserialize(manager, value);
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer baseSerializer = manager.GetSerializer(typeof(CategoryPanel).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
            return baseSerializer.Serialize(manager, value);
        }
    }
}
