/*
 * A CodeDOM designer serializer for StatusBarControl that defers to the serializer registered for
 * the control's base type. Deserialize scans the incoming statements, collects assignments to any
 * of eighteen fixed property names (BackColor, Dock, Font, Padding and others), removes them, and
 * passes the rest to the base serializer. Serialize passes straight through unchanged, and no
 * state is kept between calls.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;

namespace FenvaVo.ControlBars.Design
{
	public class StatusBarSerializer : CodeDomSerializer
	{
		public override object Deserialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
		{
			// The lookup uses the base type of StatusBarControl, so the kept statements follow the
			// base type's serializer rather than coming back to this one.
			CodeDomSerializer codeDomSerializer = manager.GetSerializer(typeof(StatusBarControl).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			CodeStatementCollection codeStatementCollection = value as CodeStatementCollection;
			// Matches are gathered first and removed afterwards, because removing while indexing
			// forward would shift later statements down and skip the one after each removal.
			ArrayList arrayList = new ArrayList();
			int num = 0;
			// This guard keeps an empty collection from running the do-while body even once.
			if(num < codeStatementCollection.Count)
			{
				do
				{
					CodeAssignStatement codeAssignStatement = codeStatementCollection[num] as CodeAssignStatement;
					if(codeAssignStatement != null)
					{
						CodePropertyReferenceExpression codePropertyReferenceExpression = codeAssignStatement.Left as CodePropertyReferenceExpression;
						if(codePropertyReferenceExpression != null)
						{
							// The names are matched case-sensitively and must be exact. For
							// example, "this.statusBar1.Dock = ..." is collected, while
							// "this.statusBar1.Text = ..." stays.
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "BackColor") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "BackgroundImage") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "BackgroundImageLayout") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "Cursor") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "Font") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "ForeColor") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "ImeMode") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "RightToLeft") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "UseWaitCursor") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "AllowDrop") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "CausesValidation") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "Anchor") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "AutoScroll") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "AutoScrollMargin") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "Dock") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "MaximumSize") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "MinimumSize") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
							if(string.Compare(codePropertyReferenceExpression.PropertyName, "Padding") == 0)
							{
								arrayList.Add(codeAssignStatement);
							}
						}
					}
					num++;
				}
				while(num < codeStatementCollection.Count);
			}
			// Each collected statement is removed by reference. The object the property belongs to
			// is never checked, so an assignment to one of these names on any target in the
			// collection is dropped.
			int num3 = 0;
			if(0 < arrayList.Count)
			{
				do
				{
					CodeStatement codeStatement2 = arrayList[num3] as CodeStatement;
					codeStatementCollection.Remove(codeStatement2);
					num3++;
				}
				while(num3 < arrayList.Count);
			}
			// The base serializer receives the reduced collection, so none of the filtered
			// properties are set from the designer code.
			return codeDomSerializer.Deserialize(manager, codeStatementCollection);
		}
		public override object Serialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
		{
			// Output is not filtered, so these assignments can still be written out; they are only
			// skipped when the code is loaded again.
			CodeDomSerializer codeDomSerializer = manager.GetSerializer(typeof(StatusBarControl).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			return codeDomSerializer.Serialize(manager, value);
		}
	}
}
