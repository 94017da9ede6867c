/*
 * Hides selected properties of three button types from the designer's property browser. Each
 * designer lets the base class filter the property dictionary first, then removes named entries
 * through its own copy of ClearProperty. The progress-bar and track-bar designers hide the same
 * list of names. The undo-button designer hides a shorter, partly different list. Nothing else is
 * shared between the three classes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.ComponentModel.Design.Serialization;
using System.Collections;

namespace FenvaVo.ControlBars.Design
{
	/// <summary>
	/// Designer for SmartProgressBarButton
	/// </summary>
	public class SmartProgressBarButtonDesigner : ComponentDesigner
	{
		public SmartProgressBarButtonDesigner()
		{
		}

		/// <summary>
		/// Properties filtering
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			// The base filtering runs first, so the removals below work on the dictionary as the
			// base class leaves it.
			base.PostFilterProperties(properties);

			ClearProperty(properties, "Checked");
			ClearProperty(properties, "Exclusive");
			ClearProperty(properties, "IsItemList");
			ClearProperty(properties, "IsSeparator");
			ClearProperty(properties, "IsWindowPositionMenu");
			ClearProperty(properties, "PopupMenuButtons");
			ClearProperty(properties, "ReplaceDefaultCommand");
			ClearProperty(properties, "SerializeItemList");
			ClearProperty(properties, "ShortcutsCollection");
			ClearProperty(properties, "MaxItemListDisplayedItems");
			ClearProperty(properties, "MaxItemListItems");
			ClearProperty(properties, "NumberItemList");
			ClearProperty(properties, "ArrowRect");
			ClearProperty(properties, "LargeIconArea");
			ClearProperty(properties, "VisualState");
			ClearProperty(properties, "CanExecuteDefaultCommand");
			ClearProperty(properties, "CanAddToCustomizeList");
			ClearProperty(properties, "ControlText");
			ClearProperty(properties, "ExecuteCommandOnLostFocus");
			ClearProperty(properties, "ReplaceDefaultCommand");
		}

		/// <summary>
		/// Removes properties from the property browser
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			// The Contains check makes removal a no-op for a name the component does not expose or
			// that was already removed, so listing a name twice is harmless.
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}
	}
	

	/// <summary>
	/// Designer for SmartTrackBarButton
	/// </summary>
	public class SmartTrackBarButtonDesigner : ComponentDesigner
	{
		public SmartTrackBarButtonDesigner()
		{
		}

		/// <summary>
		/// Properties filtering
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			// Same base-then-remove order and same list of names as the progress-bar designer, so
			// the two buttons show the same reduced property set.
			base.PostFilterProperties(properties);

			ClearProperty(properties, "Checked");
			ClearProperty(properties, "Exclusive");
			ClearProperty(properties, "IsItemList");
			ClearProperty(properties, "IsSeparator");
			ClearProperty(properties, "IsWindowPositionMenu");
			ClearProperty(properties, "PopupMenuButtons");
			ClearProperty(properties, "ReplaceDefaultCommand");
			ClearProperty(properties, "SerializeItemList");
			ClearProperty(properties, "ShortcutsCollection");
			ClearProperty(properties, "MaxItemListDisplayedItems");
			ClearProperty(properties, "MaxItemListItems");
			ClearProperty(properties, "NumberItemList");
			ClearProperty(properties, "ArrowRect");
			ClearProperty(properties, "LargeIconArea");
			ClearProperty(properties, "VisualState");
			ClearProperty(properties, "CanExecuteDefaultCommand");
			ClearProperty(properties, "CanAddToCustomizeList");
			ClearProperty(properties, "ControlText");
			ClearProperty(properties, "ExecuteCommandOnLostFocus");
			ClearProperty(properties, "ReplaceDefaultCommand");
		}

		/// <summary>
		/// Removes properties from the property browser
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}
	}
	

	/// <summary>
	/// Designer for SmartUndoButton
	/// </summary>
	public class SmartUndoButtonDesigner : ComponentDesigner
	{
		public SmartUndoButtonDesigner()
		{
		}

		/// <summary>
		/// Properties filtering
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			// Unlike the other two designers, this one keeps Exclusive, ReplaceDefaultCommand,
			// ArrowRect, LargeIconArea, ControlText and the command-related flags visible. It
			// additionally hides Pressed and ShowTextWithDescription.
			base.PostFilterProperties(properties);
			ClearProperty(properties, "Pressed");
			ClearProperty(properties, "Checked");
			ClearProperty(properties, "IsItemList");
			ClearProperty(properties, "IsSeparator");
			ClearProperty(properties, "IsWindowPositionMenu");
			ClearProperty(properties, "PopupMenuButtons");
			ClearProperty(properties, "SerializeItemList");
			ClearProperty(properties, "ShortcutsCollection");
			ClearProperty(properties, "VisualState");

			ClearProperty(properties, "ShowTextWithDescription");
			ClearProperty(properties, "MaxItemListDisplayedItems");
			ClearProperty(properties, "MaxItemListItems");
			ClearProperty(properties, "NumberItemList");
		}

		/// <summary>
		/// Removes properties from the property browser
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			// Absent names are skipped here as well, so this list can name properties the undo
			// button may not have.
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}
	}
}
