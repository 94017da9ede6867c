/*
 * Reads and writes MainRibbonButton designer code by handing both directions to the CodeDom
 * serializer registered for MainRibbonButton's base type. Before reading, it strips from the
 * statement collection every plain assignment to one of 41 property names, so those values in
 * generated code are never applied to the component. Writing is passed through unchanged. The
 * stripped names are the same ones MainRibbonButtonDesigner hides from the property grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace FenvaVo.ControlBars.Ribbon
{
    public class MainRibbonButtonSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object value)
        {
            // The serializer is requested for MainRibbonButton's base type, so the actual work
            // goes to the base class's serializer rather than back to this one.
            CodeDomSerializer base_serializer = (CodeDomSerializer)
                manager.GetSerializer(typeof(MainRibbonButton).BaseType, typeof(CodeDomSerializer));


            // value is cast directly, so anything other than a CodeStatementCollection throws
            // InvalidCastException here.
            CodeStatementCollection statements = (CodeStatementCollection)value;
            // Matches are collected during the scan and removed afterwards. Removing while
            // indexing forward would skip a statement: after removing index 3, the old index 4
            // moves to 3 and the loop goes on to 4.
            System.Collections.ArrayList removeValues = new System.Collections.ArrayList();
            for (int i = 0; i < statements.Count; i++)
            {
                // Only assignments whose left side is a property reference, such as an assignment
                // to some object's Enabled, are checked. Method calls, field assignments and other
                // statements pass through. Only the property name is compared, not the object on
                // the left.
                CodeAssignStatement statement = statements[i] as CodeAssignStatement;
                if (statement != null)
                {
                    CodePropertyReferenceExpression propRefExpression = statement.Left as CodePropertyReferenceExpression;
                    if (propRefExpression != null)
                    {
                        // Two-argument String.Compare is case-sensitive, and 0 means equal. Every
                        // name below differs, so at most one test matches and a statement is
                        // queued at most once.
                        if (String.Compare(propRefExpression.PropertyName, "NumberItemList") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "MaxItemListItems") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "MaxItemListDisplayedItems") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "MenuImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HDPIMenuImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "LargeImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HDPILargeImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HiColorImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HDPIHiColorImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "DisabledMenuImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HDPIDisabledMenuImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "DisabledLargeImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HDPIDisabledLargeImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "DisabledImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HDPIDisabledImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "ColdImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "HDPIColdImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "ShowTextWithDescription") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "Wrap") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "Visible") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "ShowText") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "ShowImage") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "SerializeItemList") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "ReplaceDefaultCommand") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "MessageString") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "IsWindowPositionMenu") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "IsSeparator") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "IsItemList") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "IgnoreImageArea") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "Group") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "Exclusive") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "Enabled") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "CommandText") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "CommandName") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "CommandIndexInCommandList") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "CommandDescription") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "Checked") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "CanUpdateCommandUI") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "CanStretch") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "BasicCommand") == 0)
                            removeValues.Add(statement);
                        if (String.Compare(propRefExpression.PropertyName, "CanExecuteDefaultCommand") == 0)
                            removeValues.Add(statement);
                    }
                }
            }
            // Each queued statement came from this collection and is removed once; the Contains
            // check skips any that are no longer present.
            for (int i = 0; i < removeValues.Count; i++)
            {
                CodeStatement exp = removeValues[i] as CodeStatement;
                if (statements.Contains(exp))
                    statements.Remove(exp);
            }
            // The same collection object, now pruned, is passed on. The listed properties
            // therefore keep whatever values the component has after construction.
            return base_serializer.Deserialize(manager, value);
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer base_serializer = (CodeDomSerializer)
                manager.GetSerializer(typeof(MainRibbonButton).BaseType, typeof(CodeDomSerializer));

            // Nothing is filtered on write. Any assignments the base serializer emits for the
            // listed names are dropped only when the code is read back.
            return base_serializer.Serialize(manager, value);
        }
    }
}
