/*
 * Implements a toolbar button that hosts a TrackBarEx as its embedded control and forwards its
 * value, range and zoom-button flag to it. Drawing paints the button or menu item, then the track
 * bar inside the embedded border, then the customize selection. Value changes raised by the track
 * bar run the parent bar's command and manager sync, or raise the button's own execute event when
 * there is no parent bar. Beyond the base data only "Value" is serialized, and on deserialization
 * a zero width falls back to 100.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ComponentModel;

using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using System.Data;

namespace FenvaVo.ControlBars
{
	[Serializable]
	[ToolboxItem(false)]
	public class ToolbarTrackBarButton : ToolbarBaseControlButton, ISerializable
	{
		#region IToolbarButton Implementation

		protected override void Dispose (bool A_0)
		{
			if (A_0)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		#endregion

		/// <summary>
		/// Width applied when the width is still 0 after deserialization.
		/// </summary>
		private const int cnstDefaultWidth = 100;

		/// <summary>
		/// Reads the "Value" key written by GetObjectData; the width check runs after the base data
		/// is read.
		/// </summary>
		private void FromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			base.FromSerializationInfo(info, context);
			TrackBar.Value         = (int)info.GetValue("Value", typeof(int));

			if (Width == 0)
			{
				Width = cnstDefaultWidth;
			}
		}

		/// <summary>
		/// Private and hiding the base Init; both constructors call it before any stored state is
		/// applied.
		/// </summary>
		private void Init()
		{
			base.Init();

			HorzOnly = false;
		}

		#region Constructors

		public ToolbarTrackBarButton()
		{
			try
			{
				Init();
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Init runs before the stored state is applied; on any failure the button is disposed and
		/// the exception rethrown.
		/// </summary>
		protected ToolbarTrackBarButton(SerializationInfo info, StreamingContext context)
		{
			try
			{
				Init();
				FromSerializationInfo(info, context);
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

		#endregion

		#region ICloneable Interface

		protected override void CloneFromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			base.CloneFromSerializationInfo (info, context);
		}
		#endregion

		#region Emdedded Control

		/// <summary>
		/// Null when the embedded control is not a TrackBarEx; SetUpEventHandlers checks for that
		/// case.
		/// </summary>
		[Browsable (false)]
		public TrackBarEx TrackBar
		{
			get { return EmbeddedControl as TrackBarEx; }
		} 

		#endregion

		/// <summary>
		/// Reports highlighting only in menu mode; on a toolbar it always returns false, whatever
		/// was set.
		/// </summary>
		public override bool Highlighted
		{
			get
			{
				if (ButtonMode == ToolBarButtonMode.Menu)
				{
					return base.Highlighted;
				}

				return false;
			}

			set
			{
				base.Highlighted = value;
			}
		}

		[Category("Appearance"), DefaultValue (true), Description("Show or hode \"Zoom\" buttons")]		

		public bool ShowButtons
		{
			get { bool ret_ = TrackBar.ShowButtons; GC.KeepAlive(this); return ret_; }
			set { TrackBar.ShowButtons = value; GC.KeepAlive(this); }
		}

		[Category("Behavior"), DefaultValue (0)]
		public int Value
		{
			get { int ret_ = TrackBar.Value; GC.KeepAlive(this); return ret_; }
			set { TrackBar.Value = value; GC.KeepAlive(this); }
		}

		[Category("Behavior"), DefaultValue (0)]
		public int Minimum
		{
			get { int ret_ = TrackBar.Minimum; GC.KeepAlive(this); return ret_; }
			set { TrackBar.Minimum = value; GC.KeepAlive(this); }
		}

		[Category("Behavior"), DefaultValue (100)]
		public int Maximum
		{
			get { int ret_ = TrackBar.Maximum; GC.KeepAlive(this); return ret_; }
			set { TrackBar.Maximum = value; GC.KeepAlive(this); }
		}

		/// <summary>
		/// This button is never a separator, and the property is hidden from the grid.
		/// </summary>
		[Browsable (false),DefaultValue (false)]
		public override bool IsSeparator
		{
			get { return false; }
		}
		
		/// <summary>
		/// A DrawCommandObject handler can set Handled to skip all default drawing; AdjustRect runs
		/// before the embedded border is read and the track bar painted into it.
		/// </summary>
		public override void OnDraw(Graphics grph, Rectangle rect)
		{
			if (Visible && !Hidden)
			{
				DrawCommandObjectEventArgs e = new DrawCommandObjectEventArgs (this, grph, rect);
				OnDrawCommandObject(e);
				
				if (e.Handled)
				{
					GC.KeepAlive(this);
					return;
				}
				
				if (ButtonMode == FenvaVo.Shared.ToolBarButtonMode.Menu)
				{
					DrawMenuItem(grph, rect, DisplayImage);
				}
				else
				{
					base.OnDraw(grph, rect);
				}

				AdjustRect();
				
				Rectangle r = GetEmbeddedControlBorder();
				TrackBar.OnDraw (grph, r);
				
				//Customize mode:
				if (IsCustomizeMode () || Toolbar.IsAltCustomization ())
				{
					OnDrawCustomizeSelection (grph, rect);
				}
			}
		}

		/// <summary>
		/// Sets the track bar orientation first so the size queries match it, then widens the cross
		/// dimension: a base height of 22 with button 16 and thumb 24 gives 24.
		/// </summary>
		public override Size OnCalculateSize(Size sizeDefault)
		{
			bool bIsHorz = IsHorizontal;

			TrackBar.Orientation = (bIsHorz) ?
				Orientation.Horizontal : Orientation.Vertical;

			Size sizeResult = base.OnCalculateSize (sizeDefault);

			Size sizeButton = TrackBar.GetButtonSize(bIsHorz);
			Size sizeThumb = TrackBar.GetThumbSize(bIsHorz);
			
			if (bIsHorz)
			{
				sizeResult.Height = Math.Max (sizeResult.Height, 
					Math.Max(sizeButton.Height, sizeThumb.Height));
			}
			else
			{
				sizeResult.Width = Math.Max (sizeResult.Width, 
					Math.Max(sizeButton.Width, sizeThumb.Width));
			}
			GC.KeepAlive(this);
			return sizeResult;
		}

		/// <summary>
		/// When there is no track bar, neither the base handlers nor ValueChanged are touched;
		/// removing with a new delegate works because delegates compare by target and method.
		/// </summary>
		protected override void SetUpEventHandlers(bool set)
		{
			if (TrackBar != null)
			{
				base.SetUpEventHandlers(set);
			
				if (set)
				{
					TrackBar.ValueChanged += new System.EventHandler(this.OnValueChanged);
				}
				else
				{
					TrackBar.ValueChanged -= new System.EventHandler(this.OnValueChanged);
				}

				GC.KeepAlive(this);
			}

		}

		/// <summary>
		/// Copies only Value, and only from another track-bar button; other sources are ignored.
		/// </summary>
		public override void SyncronizeWith(ISupportCmdUI source)
		{
			ToolbarTrackBarButton src = source as ToolbarTrackBarButton;
			if (src != null)
			{
				this.Value = src.Value;
			}
			GC.KeepAlive(this);
		}
		
		public override object Clone()
		{
			return base.Clone ();
		}

		public override void CopyFrom(ToolbarButton button)
		{
			base.CopyFrom (button);

			ToolbarTrackBarButton b = button as ToolbarTrackBarButton;

			if (b != null)
			{
				// The range is copied before the value, so the value is clamped against the copied
				// minimum and maximum, not this button's old ones.
				Minimum = b.Minimum;
				Maximum = b.Maximum;
				Value = b.Value;
			}
			GC.KeepAlive (this);
		}

		/// <summary>
		/// Ignores the event data and returns whether the track bar's page timer is running.
		/// </summary>
		public override bool OnMouseMove(MouseEventArgs e)
		{
			bool b = TrackBar.IsPageTimerEnabled();
			GC.KeepAlive(this);
			return b;
		}

		/// <summary>
		/// The parent bar becomes the track bar's container (null if it is not a Control), then
		/// layout is redone and any mouse mode cancelled.
		/// </summary>
		protected override void OnParentCommandBarChanged()
		{
			base.OnParentCommandBarChanged ();

			TrackBar.ParentContainer = ParentCommandBar as Control;
			TrackBar.AdjustLayout ();
			TrackBar.OnCancelMode ();
			GC.KeepAlive (this);
		}

		/// <summary>
		/// Mouse input to the track bar is off while hidden, invisible or customizing, recomputed
		/// only when Hidden or Visible changes.
		/// </summary>
		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Hidden" ||
				e.PropertyName == "Visible")
			{
				TrackBar.DisableMouseProcessing = !Visible || 
					Hidden || IsCustomizeMode();
			}

			base.OnPropertyChanged (e);
		}

		/// <summary>
		/// Built invisible and transparent; OnDraw paints it through TrackBar.OnDraw.
		/// </summary>
		protected override Control CreateEmbeddedControl()
		{
			TrackBarEx trackBarEx = new TrackBarEx();
			trackBarEx.AlwaysContainerMode = true;
			trackBarEx.Visible = false;
			trackBarEx.IsTransparent = true;

			GC.KeepAlive(this);
			return trackBarEx;
		}

		/// <summary>
		/// Shifts the control rectangle 2 pixels up when horizontal, or 2 pixels left when
		/// vertical.
		/// </summary>
		protected override Rectangle CalcEmbeddedControlRect()
		{
			Rectangle r = base.CalcEmbeddedControlRect();

			if (IsHorizontal)
			{
				r.Y -= 2;
			}
			else
			{
				r.X -= 2;
			}
			GC.KeepAlive(this);
			return r;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			OnValueChanged ();
		}

		/// <summary>
		/// Without a parent bar, which can happen in stand-alone mode, the button raises its own
		/// execute event with its ID.
		/// </summary>
		protected virtual void OnValueChanged()
		{
			if (ParentCommandBar != null)
			{
				//Can be null in the stand alone mode
				ParentCommandBar.ExecuteButtonCommand (this);

				if (ParentCommandBar.ParentCommandBarManager != null)
				{
					ParentCommandBar.ParentCommandBarManager.SyncCommandObjects (this);
				}
			}
			else
			{
				OnExecuteCommand (new ExecuteCommandEventArgs (this, ID));
			}
		}

		/// <summary>
		/// Writes "Value" after the base data; FromSerializationInfo reads it back by the same key.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue ("Value", TrackBar.Value);
			GC.KeepAlive(this);
		}
	}
}
