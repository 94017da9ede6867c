/*
 * Code DOM serializer for OutlookBarItem that drops certain property assignments on load and
 * otherwise hands all work to the serializer of OutlookBarItem's base type. Deserialize scans the
 * statement collection, removes each assignment whose target is one of the listed property names,
 * then passes the same collection on, so those properties keep their default values when the form
 * is loaded. Serialize writes code unchanged.
 */
using System;
using FenvaVo.Shared;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Collections;

namespace FenvaVo.Controls.OutlookBar
{
	#region OutlookBarItemSerializer
	public class OutlookBarItemSerializer : CodeDomSerializer
	{
		#region public methods
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// Uses the base type's serializer, so loading and saving follow that type's normal
			// rules.
			CodeDomSerializer toolItemSerializer = manager.GetSerializer(typeof(OutlookBarItem).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			CodeStatementCollection state = value as CodeStatementCollection;
			ArrayList arrList = new ArrayList();
			for(int i = 0; i < state.Count; i++)
			{
				CodeAssignStatement assignStatement = state[i] as CodeAssignStatement;
				if(assignStatement != null)
				{
					// Only assignments whose left side is a property reference are checked, such
					// as this.item1.Visible = false; field or variable assignments are left in
					// place.
					CodePropertyReferenceExpression propertyExpression = assignStatement.Left as CodePropertyReferenceExpression;
					if(propertyExpression != null)
					{
						// String.Compare with two arguments is case-sensitive, so only the exact
						// spelling matches; the names differ, so a statement is added at most
						// once.
						if(String.Compare(propertyExpression.PropertyName, "Checked") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "Enable") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "IsHorizontal") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "IsSeparator") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "Pressed") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "ShowImage") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "ShowText") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "Wrap") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "Visible") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "VisualState") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "Margin") == 0) 
							arrList.Add(assignStatement);
					}
				}
			}
            // Removal is done in a second pass so the forward index loop above is not thrown off
            // by shifting entries.
            for(int i = 0; i < arrList.Count; i++)
			{
				CodeStatement statement = arrList[i] as CodeStatement;
				if(state.Contains( statement ) )
					state.Remove(statement);
			}
			// value is the same object as state, so the delegate receives the reduced collection.
			return toolItemSerializer.Deserialize(manager, value);
		}

		/// <summary>
		/// Saving applies no filtering; the listed assignments can still be written and are then
		/// dropped on the next load.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{ 
			CodeDomSerializer toolItemSerializer = manager.GetSerializer(typeof(OutlookBarItem).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			return toolItemSerializer.Serialize(manager, value);
		}
		#endregion

	}
	#endregion
}
