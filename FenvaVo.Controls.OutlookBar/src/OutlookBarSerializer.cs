/*
 * Code DOM serializer for OutlookBarControl that removes assignments to hidden appearance
 * properties and to the two image list properties when loading, then delegates to the serializer
 * of OutlookBarControl's base type. Deserialize collects matching assignments in one pass and
 * removes them in a second, so the statements that remain are applied by the base serializer.
 * Serialize passes straight through. The first twelve names are the ones OutlookBarDesigner hides
 * from the property grid, so values for them in existing code are ignored on load.
 */
using System;
using FenvaVo.Shared;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Collections;

namespace FenvaVo.Controls.OutlookBar
{
	#region OutlookBarSerializer
	public class OutlookBarSerializer : CodeDomSerializer
	{
		#region public methods
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// Fetched for the base type, so all real reading and writing is done by that type's
			// serializer.
			CodeDomSerializer toolItemSerializer = manager.GetSerializer(typeof(OutlookBarControl).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			CodeStatementCollection state = value as CodeStatementCollection;
			ArrayList arrList = new ArrayList();
			for(int i = 0; i < state.Count; i++)
			{
				CodeAssignStatement assignStatement = state[i] as CodeAssignStatement;
				if(assignStatement != null)
				{
					// Only assignments to a property reference are checked; this.bar.Font = ...
					// matches, while a field or local assignment does not.
					CodePropertyReferenceExpression propertyExpression = assignStatement.Left as CodePropertyReferenceExpression;
					if(propertyExpression != null)
					{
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

						// The image list properties are also dropped, so their assignments in
						// existing code are not applied on load.
						if(String.Compare(propertyExpression.PropertyName, "PageButtonImages") == 0) 
							arrList.Add(assignStatement);

						if(String.Compare(propertyExpression.PropertyName, "ToolbarImages") == 0) 
							arrList.Add(assignStatement);
					}
				}
			}
            // A separate removal pass keeps the index loop above from skipping statements as the
            // collection shrinks.
            for(int i = 0; i < arrList.Count; i++)
			{
				CodeStatement statement = arrList[i] as CodeStatement;
				if(state.Contains( statement ) )
					state.Remove(statement);
			}
			// The collection passed on is value itself, now without the removed statements.
			return toolItemSerializer.Deserialize(manager, value);
		}

		/// <summary>
		/// Saving is not filtered; dropped properties can reappear in generated code and are
		/// removed again on load.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{ 
			CodeDomSerializer toolItemSerializer = manager.GetSerializer(typeof(OutlookBarControl).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
			return toolItemSerializer.Serialize(manager, value);
		}
		#endregion

	}
	#endregion
}
