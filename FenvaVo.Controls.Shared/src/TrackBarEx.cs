/*
 * Hides twelve inherited properties of TrackBarEx at design time. The designer drops them from the
 * property grid, and the serializer strips assignments to the same names from designer code before
 * the base type's serializer deserializes what remains. Serialization itself passes straight to
 * the base type's serializer. Both name lists must stay in step, or a property hidden in the grid
 * could still be read from saved code, or the reverse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Shared
{
//Exclude BorderStyle; BackColor; BackgroundImage; BackgroundImageLayout; Cursor; Font; ForeColor; ImeMode; RightToLeft; UseWaitCursor; AllowDrop; AlwaysSelectOnMouseUp

public class TrackBarExSerializer : System.ComponentModel.Design.Serialization.CodeDomSerializer
{

	/// <summary>
	/// Works in two passes: it first queues the matching assignments, then removes them. Removing
	/// while indexing through the collection would shift later statements down and skip some. Only
	/// assignments whose left side is a property reference are checked, and names match
	/// case-sensitively.
	/// </summary>
	public override object Deserialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
	{
		// Uses the serializer registered for the base type, so the remaining statements are read
		// as they would be for that control.
		System.ComponentModel.Design.Serialization.CodeDomSerializer baseSerializer = manager.GetSerializer(typeof(TrackBarEx).BaseType, typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer)) as System.ComponentModel.Design.Serialization.CodeDomSerializer;
		System.CodeDom.CodeStatementCollection statements = value as System.CodeDom.CodeStatementCollection;
		System.Collections.ArrayList toRemove = new System.Collections.ArrayList();
		int index = 0;
		// The guard before the do-while makes an empty collection skip the loop entirely.
		if (index < statements.Count)
		{
			do
			{
				System.CodeDom.CodeAssignStatement assign = statements[index] as System.CodeDom.CodeAssignStatement;
				if (assign != null)
				{
					System.CodeDom.CodePropertyReferenceExpression property = assign.Left as System.CodeDom.CodePropertyReferenceExpression;
					if (property != null)
					{
						// For example, "trackBar1.Font = ..." is queued and later removed, while
						// "trackBar1.Value = 5" is left in place.
						if (System.String.Compare(property.PropertyName, "BorderStyle") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "BackColor") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "BackgroundImage") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "BackgroundImageLayout") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "Cursor") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "Font") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "ForeColor") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "ImeMode") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "RightToLeft") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "UseWaitCursor") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "AllowDrop") == 0)
							toRemove.Add(assign);
						if (System.String.Compare(property.PropertyName, "AlwaysSelectOnMouseUp") == 0)
							toRemove.Add(assign);
					}
				}
				index += 1;
			}
			while (index < statements.Count);
		}
		int removeIndex = 0;
		if (removeIndex < toRemove.Count)
		{
			do
			{
				System.CodeDom.CodeStatement statement = toRemove[removeIndex] as System.CodeDom.CodeStatement;
				// Removes the statement from the same collection the caller passed in, so the
				// caller's code statements are changed as well.
				statements.Remove(statement);
				removeIndex += 1;
			}
			while (removeIndex < toRemove.Count);
		}
		// The base serializer receives the reduced collection and returns its result unchanged.
		return baseSerializer.Deserialize(manager, value);
	}

	public override object Serialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
	{
		// Nothing is filtered on output, so the properties hidden here are filtered only when code
		// is read back.
		return (manager.GetSerializer(typeof(TrackBarEx).BaseType, typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer)) as System.ComponentModel.Design.Serialization.CodeDomSerializer).Serialize(manager, value);
	}

}

/// <summary>
/// Hides the same properties in the property grid. As a ParentControlDesigner, it also lets the
/// control host child controls at design time.
/// </summary>
internal class TrackBarExDesigner : System.Windows.Forms.Design.ParentControlDesigner
{

	public TrackBarExDesigner(): base()
	{
	}

	/// <summary>
	/// Removal runs after base.PostFilterProperties, so it acts on the property set the base has
	/// finished filtering.
	/// </summary>
	protected override void PostFilterProperties(System.Collections.IDictionary properties)
	{
		base.PostFilterProperties(properties);
		this.ClearProperty(properties, "BorderStyle");
		this.ClearProperty(properties, "BackColor");
		this.ClearProperty(properties, "BackgroundImage");
		this.ClearProperty(properties, "BackgroundImageLayout");
		this.ClearProperty(properties, "Cursor");
		this.ClearProperty(properties, "Font");
		this.ClearProperty(properties, "ForeColor");
		this.ClearProperty(properties, "ImeMode");
		this.ClearProperty(properties, "RightToLeft");
		this.ClearProperty(properties, "UseWaitCursor");
		this.ClearProperty(properties, "AllowDrop");
		this.ClearProperty(properties, "AlwaysSelectOnMouseUp");
	}

	/// <summary>
	/// Removes the named entry only if it is present, so a name that is not in the dictionary is
	/// skipped without error.
	/// </summary>
	protected void ClearProperty(System.Collections.IDictionary properties, string propName)
	{
		if (properties.Contains(propName))
		{
			properties.Remove(propName);
		}
		GC.KeepAlive(this);
	}

}

}
