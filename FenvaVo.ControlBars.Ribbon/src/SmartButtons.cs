using System;
using System.ComponentModel;
using System.Windows.Forms;
using FenvaVo.ControlBars.Design;

namespace FenvaVo.ControlBars
{
	// The items the ribbon designer's insert menu adds besides the command bar buttons.

	/// <summary>A track bar item of a ribbon group (the toolbar track bar in a ribbon).</summary>
	[ToolboxItem(false)]
	[Designer(typeof(SmartTrackBarButtonDesigner))]
	public class SmartTrackBarButton : ToolbarTrackBarButton
	{
	}

	/// <summary>The undo split button of a ribbon group: its menu lists the steps that can be undone.</summary>
	[ToolboxItem(false)]
	[Designer(typeof(SmartUndoButtonDesigner))]
	public class SmartUndoButton : ToolbarMenuButton
	{
	}

	/// <summary>A progress bar item of a ribbon group.</summary>
	[ToolboxItem(false)]
	[Designer(typeof(SmartProgressBarButtonDesigner))]
	public class SmartProgressBarButton : ToolbarBaseControlButton
	{
		public SmartProgressBarButton()
		{
			Init();
		}

		/// <summary>The progress shown, from 0 to Maximum.</summary>
		[Category("Behavior")]
		[DefaultValue(0)]
		public int Value
		{
			get { return ((ProgressBar)EmbeddedControl).Value; }
			set { ((ProgressBar)EmbeddedControl).Value = value; }
		}

		[Category("Behavior")]
		[DefaultValue(100)]
		public int Maximum
		{
			get { return ((ProgressBar)EmbeddedControl).Maximum; }
			set { ((ProgressBar)EmbeddedControl).Maximum = value; }
		}

		protected override Control CreateEmbeddedControl()
		{
			return new ProgressBar();
		}
	}

	/// <summary>A date picker item of a ribbon group.</summary>
	[ToolboxItem(false)]
	[Designer(typeof(ToolbarDateTimeControlDesigner))]
	public class ToolbarDateTimeControl : ToolbarBaseControlButton
	{
		public ToolbarDateTimeControl()
		{
			Init();
		}

		/// <summary>The date shown.</summary>
		[Category("Behavior")]
		public DateTime Value
		{
			get { return ((DateTimePicker)EmbeddedControl).Value; }
			set { ((DateTimePicker)EmbeddedControl).Value = value; }
		}

		protected override Control CreateEmbeddedControl()
		{
			DateTimePicker picker = new DateTimePicker();
			picker.Format = DateTimePickerFormat.Short;
			return picker;
		}
	}
}
