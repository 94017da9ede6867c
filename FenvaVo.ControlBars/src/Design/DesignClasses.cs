/*
 * Design-time CodeDOM serializers and toolbox items for the toolbar controls. Each Deserialize
 * takes the designer's statement list for one component and scans it once, collecting assignments
 * to listed properties (and, for some button types, calls made on PopupMenuButtons). It then
 * removes those statements from the same list in a second pass and hands the pruned list to a
 * serializer the manager returns for a base type. The toolbar serializer also writes dock and
 * float layout into the bar and takes customize buttons out of its items before delegating. The
 * toolbox items create a toolbar or menu bar, adding a CommandBarManager when the design surface
 * has none.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Remoting.Messaging;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using System.CodeDom;
using System.Collections.Generic;

namespace FenvaVo.ControlBars.Design
{
	/// <summary>
	/// Summary description for ToolbarEditBoxButtonSerializer.
	/// </summary>
	public class ToolbarEditBoxButtonSerializer : DORVANEXToolbarButtonSerializer
	{
		/// <summary>
		/// Basic custom serialization method. 
		/// Serializers are stateless so this method should not save any state.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// The serializer is asked from the manager for the button's base class. After the
			// button-specific statements are pruned, that serializer rebuilds the component from
			// whatever statements remain.
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(ToolbarEditBoxButton).BaseType, typeof(CodeDomSerializer)));

			// The value must be a CodeStatementCollection, or the cast throws
			// InvalidCastException. The list is edited in place, so the caller's collection loses
			// the removed statements too.
			CodeStatementCollection statements = (CodeStatementCollection)value;
			// Matches are gathered here instead of being removed inside the indexed loop. Removing
			// at index i would shift the next statement into slot i, and the loop would then step
			// past it unchecked.
			ArrayList removeList = new ArrayList();
			for (int i = 0; i < statements.Count; i++)
			{
				// This handles statements that call a method on the PopupMenuButtons property. For
				// example, a statement of the form button.PopupMenuButtons.Add(item) has a
				// CodePropertyReferenceExpression as its method target named PopupMenuButtons, so
				// it is queued for removal.
				CodeExpressionStatement exefunc = statements[i] as CodeExpressionStatement;
				if (null != exefunc)
				{
					CodeMethodInvokeExpression func = exefunc.Expression as CodeMethodInvokeExpression;
					if (null != func)
					{
						CodePropertyReferenceExpression propertyreference = func.Method.TargetObject as CodePropertyReferenceExpression;
						if (null != propertyreference && (0 == string.Compare(propertyreference.PropertyName, "PopupMenuButtons")))
						{
							removeList.Add(exefunc);
						}
					}
				}

				// Only assignments whose left side is a property reference are inspected, so field
				// assignments and other shapes pass through untouched. string.Compare here is
				// case-sensitive, and a property name matches at most one entry in this list, so
				// each statement is queued no more than once.
				CodeAssignStatement assignment = statements[i] as CodeAssignStatement;
				if (null != assignment)
				{
					CodePropertyReferenceExpression property = assignment.Left as CodePropertyReferenceExpression;
					if (null != property)
					{
						if (0 == string.Compare(property.PropertyName, "PopupMenuButtons"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "DisabledMenuImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIDisabledMenuImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ColdImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIColdImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "LargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPILargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "DisabledLargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIDisabledLargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "LowColorImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IsSeparator"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MenuImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIMenuImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "TextImagePosition"))
						{
							removeList.Add(assignment);
						}

						if (0 == string.Compare(property.PropertyName, "Checked"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IsItemList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IsWindowPositionMenu"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MaxItemListDisplayedItems"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MaxItemListItems"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "NumberItemList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ReplaceDefaultCommand"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ExtraTextToControlSpacing"))
						{
							removeList.Add(assignment);
						}

						if (0 == string.Compare(property.PropertyName, "MenuAlwaysBelow"))
						{
							removeList.Add(assignment);
						}

						if (0 == string.Compare(property.PropertyName, "ClosePopupMenuOnClick"))
						{
							removeList.Add(assignment);
						}

						if (0 == string.Compare(property.PropertyName, "Exclusive"))
						{
							removeList.Add(assignment);
						}
					}
				}
			}
			// Each queued statement appears once in removeList. Remove therefore never meets a
			// statement that an earlier iteration already took out.
			for (int i = 0; i < removeList.Count; i++)
			{
				CodeStatement statementtoremove = removeList[i] as CodeStatement;
				statements.Remove(statementtoremove);
			}

			// The base-type serializer receives the same collection object, now pruned, and its
			// result is returned unchanged.
			return baseclass.Deserialize(manager, value);
		}

		/// <summary>
		/// Serializes the specified value into a CodeDom object.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			// Serialization is left to DORVANEXToolbarButtonSerializer; only reading code back is
			// customized in this class.
			return base.Serialize(manager, value);
		}
	}

	/// <summary>
	/// Summary description for ColorButtonSerializer.
	/// </summary>
	public class ColorButtonSerializer : DORVANEXToolbarButtonSerializer
	{
		/// <summary>
		/// Basic custom serialization method. 
		/// Serializers are stateless so this method should not save any state.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// This follows the same two-pass pattern as ToolbarEditBoxButtonSerializer, with the
			// serializer taken for the base class of ColorButton.
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(ColorButton).BaseType, typeof(CodeDomSerializer)));

			CodeStatementCollection statements = (CodeStatementCollection)value;
			ArrayList removeList = new ArrayList();
			for (int i = 0; i < statements.Count; i++)
			{
				CodeExpressionStatement exefunc = statements[i] as CodeExpressionStatement;
				if (null != exefunc)
				{
					CodeMethodInvokeExpression func = exefunc.Expression as CodeMethodInvokeExpression;
					if (null != func)
					{
						CodePropertyReferenceExpression propertyreference = func.Method.TargetObject as CodePropertyReferenceExpression;
						if (null != propertyreference && (0 == string.Compare(propertyreference.PropertyName, "PopupMenuButtons")))
						{
							removeList.Add(exefunc);
						}
					}
				}

				// For color buttons, a shorter set of assignments is dropped: resize, item-list,
				// window-position and menu-placement settings.
				CodeAssignStatement assignment = statements[i] as CodeAssignStatement;
				if (null != assignment)
				{
					CodePropertyReferenceExpression property = assignment.Left as CodePropertyReferenceExpression;
					if (null != property)
					{
						if (0 == string.Compare(property.PropertyName, "ResizeType"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IsWindowPositionMenu"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ReplaceDefaultCommand"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "SerializeItemList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MaxItemListDisplayedItems"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MaxItemListItems"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "NumberItemList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MenuAlwaysBelow"))
						{
							removeList.Add(assignment);
						}
					}
				}
			}
			for (int i = 0; i < removeList.Count; i++)
			{
				CodeStatement statementtoremove = removeList[i] as CodeStatement;
				statements.Remove(statementtoremove);
			}

			return baseclass.Deserialize(manager, value);
		}

		/// <summary>
		/// Serializes the specified value into a CodeDom object.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			return base.Serialize(manager, value);
		}
	}

	/// <summary>
	/// Summary description for ToolbarGalleryButtonSerializer.
	/// </summary>
	public class ToolbarGalleryButtonSerializer : DORVANEXToolbarButtonSerializer
	{
		/// <summary>
		/// Basic custom serialization method. 
		/// Serializers are stateless so this method should not save any state.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// Gallery buttons use the same pattern, with the serializer taken for the base class
			// of ToolbarGalleryButton.
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(ToolbarGalleryButton).BaseType, typeof(CodeDomSerializer)));

			CodeStatementCollection statements = (CodeStatementCollection)value;
			ArrayList removeList = new ArrayList();
			for (int i = 0; i < statements.Count; i++)
			{
				// No method-call check runs here, so statements that call methods on
				// PopupMenuButtons stay in the collection. Only assignments are examined.
				CodeAssignStatement assignment = statements[i] as CodeAssignStatement;
				if (null != assignment)
				{
					CodePropertyReferenceExpression property = assignment.Left as CodePropertyReferenceExpression;
					if (null != property)
					{
						if (0 == string.Compare(property.PropertyName, "ExtraTextToControlSpacing"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ControlText"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HorzOnly"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ExecuteCommandOnLostFocus"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MenuAlwaysBelow"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "Width"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "WidthOnPopupMenu"))
						{
							removeList.Add(assignment);
						}
						// A ResizeType assignment is kept rather than removed. Its UserData
						// dictionary receives the key "Gellary" with value "1", which any later
						// reader of this statement object can detect.
						if (0 == string.Compare(property.PropertyName, "ResizeType"))
						{
							assignment.UserData.Add("Gellary", "1");
						}
					}
				}
			}
			for (int i = 0; i < removeList.Count; i++)
			{
				CodeStatement statementtoremove = removeList[i] as CodeStatement;
				statements.Remove(statementtoremove);
			}

			return baseclass.Deserialize(manager, value);
		}

		/// <summary>
		/// Serializes the specified value into a CodeDom object.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			return base.Serialize(manager, value);
		}
	}

	/// <summary>
	/// Summary description for SmartComboBoxButtonSerializer.
	/// </summary>
	public class SmartComboBoxButtonSerializer : DORVANEXToolbarButtonSerializer
	{
		/// <summary>
		/// Basic custom serialization method. 
		/// Serializers are stateless so this method should not save any state.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// No statements are removed for this button type. The pass only tags ResizeType
			// assignments, and the pruning serializer is the one the manager returns for the base
			// class of ToolbarGalleryButton.
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(ToolbarGalleryButton).BaseType, typeof(CodeDomSerializer)));

			CodeStatementCollection statements = (CodeStatementCollection)value;
			for (int i = 0; i < statements.Count; i++)
			{
				CodeAssignStatement assignment = statements[i] as CodeAssignStatement;
				if (null != assignment)
				{
					CodePropertyReferenceExpression property = assignment.Left as CodePropertyReferenceExpression;
					if (null != property)
					{
						if (0 == string.Compare(property.PropertyName, "ResizeType"))
						{
							// UserData.Add throws ArgumentException if the key is already present.
							// Running the same statement object through this method a second time
							// would therefore fail at this line.
							assignment.UserData.Add("SmartCombo", "1");							
						}
					}
				}
			}

			return baseclass.Deserialize(manager, value);
		}

		/// <summary>
		/// Serializes the specified value into a CodeDom object.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			return base.Serialize(manager, value);
		}
	}

	/// <summary>
	/// Summary description for ToolbarProgressBarButtonSerializer.
	/// </summary>
	public class ToolbarProgressBarButtonSerializer : DORVANEXToolbarButtonSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// There is no filtering for progress bars. The lookup uses the base class of this
			// serializer type itself, and the statements go to it untouched.
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(ToolbarProgressBarButtonSerializer).BaseType, typeof(CodeDomSerializer)));
			return baseclass.Deserialize(manager, value);
		}

		/// <summary>
		/// Serializes the specified value into a CodeDom object.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			return base.Serialize(manager, value);
		}
	}

	/// <summary>
	/// Summary description for ToolbarLabelButtonSerializer.
	/// </summary>
	public class ToolbarLabelButtonSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// Unlike the other button serializers, this one derives directly from
			// CodeDomSerializer. Both directions reach the label's base-class serializer only
			// through the manager.
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(ToolbarLabelButton).BaseType, typeof(CodeDomSerializer)));

			CodeStatementCollection statements = (CodeStatementCollection)value;
			ArrayList removeList = new ArrayList();
			for (int i = 0; i < statements.Count; i++)
			{
				CodeExpressionStatement exefunc = statements[i] as CodeExpressionStatement;
				if (null != exefunc)
				{
					CodeMethodInvokeExpression func = exefunc.Expression as CodeMethodInvokeExpression;
					if (null != func)
					{
						CodePropertyReferenceExpression propertyreference = func.Method.TargetObject as CodePropertyReferenceExpression;
						if (null != propertyreference && (0 == string.Compare(propertyreference.PropertyName, "PopupMenuButtons")))
						{
							removeList.Add(exefunc);
						}
					}
				}

				CodeAssignStatement assignment = statements[i] as CodeAssignStatement;
				if (null != assignment)
				{
					CodePropertyReferenceExpression property = assignment.Left as CodePropertyReferenceExpression;
					if (null != property)
					{
						// Labels drop the widest set of properties: command metadata, every image
						// variant, visual state, menu behaviour and item-list settings.
						if (0 == string.Compare(property.PropertyName, "BasicCommand"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "CanAddToCustomizeList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "CanStretch"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "CanUpdateCommandUI"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "CommandDescription"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "CommandIndexInCommandList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "CommandName"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "CommandText"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "DisabledImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIDisabledImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "DisabledLargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIDisabledLargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "Enabled"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "Exclusive"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "Group"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "GroupIndexInCategoryList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HiColorImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIHiColorImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IgnoreImageArea"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ReplaceDefaultCommand"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "SerializeItemList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ShortcutsCollection"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ShowImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ShowText"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ToolTipText"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "VisualState"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "TransparentColor"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ClosePopupMenuOnClick"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "FixedPopupMenuTop"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "LargeImageMode"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MenuAlwaysBelow"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "DisabledMenuImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIDisabledMenuImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ColdImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIColdImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "LargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPILargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "DisabledLargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "HDPIDisabledLargeImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "LowColorImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IsSeparator"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MenuImage"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "TextImagePosition"))
						{
							removeList.Add(assignment);
						}

						if (0 == string.Compare(property.PropertyName, "Checked"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IsItemList"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "IsWindowPositionMenu"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MaxItemListDisplayedItems"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "MaxItemListItems"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "NumberItemList"))
						{
							removeList.Add(assignment);
						}
					}
				}
			}
			for (int i = 0; i < removeList.Count; i++)
			{
				CodeStatement statementtoremove = removeList[i] as CodeStatement;
				// DisabledLargeImage and HDPIDisabledLargeImage each appear twice in the name list
				// above, so a matching assignment is queued twice. For example, the first entry
				// removes it, and the second finds it absent and is skipped. Without this check,
				// CodeStatementCollection.Remove throws when asked to remove a statement it no
				// longer holds.
				if (statements.Contains(statementtoremove))
				{
					statements.Remove(statementtoremove);
				}
			}

			return baseclass.Deserialize(manager, value);
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			// Output comes from the serializer for the base class of ToolbarLabelButton, not from
			// CodeDomSerializer's own handling.
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(ToolbarLabelButton).BaseType, typeof(CodeDomSerializer)));
			return baseclass.Serialize(manager, value);
		}
	}

	/// <summary>
	/// This is the code serializer for Toolbar. It prunes layout and container properties when
	/// reading code back, and records docking state when writing.
	/// </summary>
	public class DORVANEXToolBarSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object value)
		{
			// Whenever the static CommandBarManager.SerializationComplete holds any nonzero value,
			// no statements are read or pruned, and null is returned in place of a deserialized
			// object.
			if (CommandBarManager.SerializationComplete != 0)
				return null;

			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(Toolbar).BaseType, typeof(CodeDomSerializer)));

			CodeStatementCollection statements = (CodeStatementCollection)value;
			ArrayList removeList = new ArrayList();
			for (int i = 0; i < statements.Count; i++)
			{
				CodeAssignStatement assignment = statements[i] as CodeAssignStatement;
				if (null != assignment)
				{
					CodePropertyReferenceExpression property = assignment.Left as CodePropertyReferenceExpression;
					if (null != property)
					{
						// These container, tab and docking assignments are removed before the base
						// serializer applies the rest.
						if (0 == string.Compare(property.PropertyName, "BackgroundImageLayout"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "BorderStyle"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "UseWaitCursor"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "SmartMode"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ContextMenuStrip"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ScrollChange"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "TabIndex"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "TabStop"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "DefaultObjectPadding"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ObjectAreaPadding"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "ParentContainer"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "PreferredObjectSize"))
						{
							removeList.Add(assignment);
						}
						if (0 == string.Compare(property.PropertyName, "Dock"))
						{
							removeList.Add(assignment);
						}
					}
				}
			}
			for (int i = 0; i < removeList.Count; i++)
			{
				CodeStatement statementtoremove = removeList[i] as CodeStatement;
				statements.Remove(statementtoremove);
			}

			return baseclass.Deserialize(manager, value);
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			manager.GetService(typeof(CodeTypeDeclaration));
			CodeDomSerializer baseclass = (CodeDomSerializer)(manager.GetSerializer(typeof(Toolbar).BaseType, typeof(CodeDomSerializer)));
			Toolbar bar = value as Toolbar;
			CommandBarManager manger = bar.ParentCommandBarManager;

			if (bar != null)
			{
				// Floating state, dock row index and dock edge are packed into a CommandBarInfo
				// and stored on the bar before the base serializer runs, so LayoutInfo holds the
				// current placement when it is written out.
				FenvaVo.Design.Shared.CommandBarInfo info = new FenvaVo.Design.Shared.CommandBarInfo(bar.IsFloating, bar.CurrentDockRowIndex, bar.CurrentDockEdge);
				bar.LayoutInfo = info;

				// The offset is taken along the bar's orientation. For example, a horizontal bar
				// whose VirtualRect starts at x = 120, y = 4 gets InternalOffset 120, and a
				// vertical bar at the same rectangle gets 4.
				if (bar.IsHorizontal)
				{
					Rectangle rec = bar.VirtualRect;
					bar.InternalOffset = rec.Left;
				}
				else
				{
					Rectangle rec = bar.VirtualRect;
					bar.InternalOffset = rec.Top;
				}
			}

			// Items that are DORVANEXToolbarDesignButton or CustomizeButton are removed from the
			// bar's own ItemCollection, not from a copy. The live control therefore no longer
			// holds them after this method returns.
			for (int i = 0; i < bar.ItemCollection.Count; i++)
			{
				DORVANEXToolbarDesignButton customizebutton = bar.ItemCollection[i] as DORVANEXToolbarDesignButton;
				CustomizeButton orgcustomizebutton = bar.ItemCollection[i] as CustomizeButton;
				if (customizebutton != null)
				{
					bar.ItemCollection.Remove(customizebutton);
				}

				if (orgcustomizebutton != null)
				{
					bar.ItemCollection.Remove(orgcustomizebutton);
				}

			}


			// The base-class serializer emits code for the bar with its updated layout fields and
			// trimmed item collection.
			return baseclass.Serialize(manager, value);
		}
	}

	/// <summary>
	/// This toolbox entry places a Toolbar on a design surface, bringing along a CommandBarManager
	/// when none is present.
	/// </summary>
	[Serializable()]
	public class CyteTiaItem : ToolboxItem
	{
		/// <summary>
		/// The deserialization constructor starts from a ToolboxItem for Toolbar, then restores the
		/// stored toolbox state through Deserialize.
		/// </summary>
		protected CyteTiaItem(SerializationInfo info, StreamingContext context) : base(typeof(Toolbar))
		{
			this.Deserialize(info, context);
		}

		public CyteTiaItem()
			: base()
		{
		}

		protected override void Serialize(SerializationInfo info, StreamingContext context)
		{
			base.Serialize(info, context);
		}

		protected override void Deserialize(SerializationInfo info, StreamingContext context)
		{
			base.Deserialize(info, context);
		}

		public override void Initialize(Type type)
		{
			base.Initialize(type);
		}

		/// <summary>
		/// Callers must hold full trust under code access security for this method to run.
		/// </summary>
		[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
		protected override System.ComponentModel.IComponent[] CreateComponentsCore(System.ComponentModel.Design.IDesignerHost host)
		{
			// The container is scanned for a CommandBarManager, and the loop stops at the first
			// one found. With a manager present, only a new Toolbar is created and returned.
			if (null != host)
			{
				// search for an existing CommandBarManager component
				for (int i = 0; i < host.Container.Components.Count; i++)
				{
					if (host.Container.Components[i] is CommandBarManager)
					{
						IComponent toolbar = host.CreateComponent(typeof(Toolbar));

						if (null != toolbar)
							return new IComponent[] { toolbar };
						// If the host returns no toolbar, creation falls back to the default
						// ToolboxItem behaviour.
						return base.CreateComponentsCore(host);
					}
				}
				// When no manager exists, a manager and a toolbar are created together and
				// returned in that order. If either comes back null, the default behaviour below
				// is used instead.
				IComponent manager = host.CreateComponent(typeof(CommandBarManager));
				IComponent toolbarnew = host.CreateComponent(typeof(Toolbar));
				if (null != manager && null != toolbarnew)
					return new IComponent[] { manager, toolbarnew };
			}

			// This is also reached when host is null.
			return base.CreateComponentsCore(host);
		}
	}

	[Serializable()]
	public class CyteTiaMenubarItem : ToolboxItem
	{
		/// <summary>
		/// This constructor implicitly calls the parameterless ToolboxItem constructor. All stored
		/// state, including the item's type, is restored by Deserialize.
		/// </summary>
		protected CyteTiaMenubarItem(SerializationInfo info, StreamingContext context)
		{
			this.Deserialize(info, context);
		}

		public CyteTiaMenubarItem()
			: base()
		{
			// The description is set only on the parameterless path, not when the item is rebuilt
			// from serialization data.
			base.Description = "FenvaVo MenuBar Control";
		}

		protected override void Serialize(SerializationInfo info, StreamingContext context)
		{
			base.Serialize(info, context);
		}

		protected override void Deserialize(SerializationInfo info, StreamingContext context)
		{
			base.Deserialize(info, context);
		}

		[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
		protected override System.ComponentModel.IComponent[] CreateComponentsCore(System.ComponentModel.Design.IDesignerHost host)
		{
			// This uses the same manager search as CyteTiaItem, but creates a MenuBar where that
			// class creates a Toolbar.
			if (null != host)
			{
				// search for an existing CommandBarManager component
				for (int i = 0; i < host.Container.Components.Count; i++)
				{
					if (host.Container.Components[i] is CommandBarManager)
					{
						IComponent toolbar = host.CreateComponent(typeof(MenuBar));

						if (null != toolbar)
							return new IComponent[] { toolbar };
						return base.CreateComponentsCore(host);
					}
				}
				IComponent manager = host.CreateComponent(typeof(CommandBarManager));
				IComponent toolbarnew = host.CreateComponent(typeof(MenuBar));
				if (null != manager && null != toolbarnew)
					return new IComponent[] { manager, toolbarnew };
			}

			return base.CreateComponentsCore(host);
		}

		public override void Initialize(Type type)
		{
			base.Initialize(type);
		}
	}
}
