/*
 * Code DOM serializer for OutlookBarPane that strips appearance and behaviour property assignments
 * when loading and otherwise relies on the serializer of OutlookBarPane's base type. Deserialize
 * first collects every matching assignment, then removes them, then passes the reduced collection
 * on, so the listed properties keep their defaults when the form is loaded. Serialize forwards
 * unchanged, so those assignments may be written but are discarded on the next load.
 */
using System;
using FenvaVo.Shared;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Collections;

namespace FenvaVo.Controls.OutlookBar
{
	#region OutlookBarPaneSerializer
	public class OutlookBarPaneSerializer : CodeDomSerializer
	{
		#region public methods
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// Looked up on the base type, so it is the serializer that would normally handle this
			// pane type's base class.
			CodeDomSerializer toolItemSerializer = manager.GetSerializer(typeof(OutlookBarPane).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			CodeStatementCollection state = value as CodeStatementCollection;
			ArrayList arrList = new ArrayList();
			for(int i = 0; i < state.Count; i++)
			{
				CodeAssignStatement assignStatement = state[i] as CodeAssignStatement;
				if(assignStatement != null)
				{
					// Only property-reference targets are matched, for example
					// this.pane1.BackColor = ...; other kinds of assignment stay in place.
					CodePropertyReferenceExpression propertyExpression = assignStatement.Left as CodePropertyReferenceExpression;
					if(propertyExpression != null)
					{
						// Case-sensitive exact matches; the first twelve names match those the
						// bar's designer hides, and the rest cover settings specific to the pane's
						// base type.
						if(String.Compare(propertyExpression.PropertyName, "AllowDrop") == 0) 
							arrList.Add(assignStatement);
						
						if(String.Compare(propertyExpression.PropertyName, "Enabled") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "ImeMode") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "BackColor") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "BackgroundImage") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "BackgroundImageLayout") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "Cursor") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "Font") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "ForeColor") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "RightToLeft") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "UseWaitCursor") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "CausesValidation") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "IsDialogControl") == 0) 
							arrList.Add(assignStatement);

                        if(String.Compare(propertyExpression.PropertyName, "BorderStyle") == 0) 
							arrList.Add(assignStatement);

                        if(String.Compare(propertyExpression.PropertyName, "SizeToObjectArea") == 0) 
							arrList.Add(assignStatement);
                        
                        if(String.Compare(propertyExpression.PropertyName, "ScrollChange") == 0) 
							arrList.Add(assignStatement);

                        if(String.Compare(propertyExpression.PropertyName, "AlwaysSelectOnMouseUp") == 0) 
							arrList.Add(assignStatement);
					}
				}
			}
            // Removing in a separate pass avoids skipping entries while indexing the collection
            // forward.
            for(int i = 0; i < arrList.Count; i++)
			{
				CodeStatement statement = arrList[i] as CodeStatement;
				if(state.Contains( statement ) )
					state.Remove(statement);
			}
			// state and value refer to the same collection, so the base serializer sees it without
			// the removed assignments.
			return toolItemSerializer.Deserialize(manager, value);
		}

		/// <summary>
		/// No filtering on save; output is whatever the base type's serializer produces.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{ 
			CodeDomSerializer toolItemSerializer = manager.GetSerializer(typeof(OutlookBarPane).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			return toolItemSerializer.Serialize(manager, value);
		}
		#endregion

	}
	#endregion
}
