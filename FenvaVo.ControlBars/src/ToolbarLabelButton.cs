/*
 * Defines a menu label: a toolbar menu entry that only shows text and takes no part in commands.
 * It draws a label background and then its text in the regular or bold font. Its getters turn off
 * highlighting, popups, the image, the default command and its ID, and fix every collapse-state
 * getter to Intermediate. BoldText is the only state it adds, and it is carried through copying
 * and serialization.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
    [DesignerSerializer(typeof(FenvaVo.ControlBars.Design.ToolbarLabelButtonSerializer), typeof(CodeDomSerializer))]
	[Serializable]
	public class ToolbarLabelButton : ToolbarMenuButton, ISerializable
	{
		/// <summary>
		/// Chooses the bold or regular font in DrawMenuItem; CopyFrom copies it and serialization
		/// stores it under the key "BoldText".
		/// </summary>
		private bool m_boldText;
		private void CleanUpMembers()
		{
		}

		public ToolbarLabelButton() : base()
		{
			try
			{
				this.ClosePopupMenuOnClick = false;
				this.m_boldText = false; 
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}
		#region ISerializable Members

		/// <summary>
		/// Reads the "BoldText" value that GetObjectData writes; if reading fails, the object is
		/// disposed and the exception is rethrown.
		/// </summary>
		protected ToolbarLabelButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			try
			{
				this.BoldText = info.GetBoolean("BoldText");
				GC.KeepAlive(this);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}
		#endregion
		[Browsable(false)]
		public bool BoldText
		{
			get
			{
				return this.m_boldText;
			}
			set
			{
				// Assigning the value it already holds skips Redraw, so setting false on a new
				// label does nothing.
				if( value!=this.m_boldText)
				{
					this.m_boldText = value; 
					this.Redraw();
				}
			}
		}

		
		[Browsable(false)]
		public override int ID
		{
			get
			{
				// Every label reports -1, and the setter throws away any assigned ID.
				return -1;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public override bool Highlighted
		{
			get
			{
				return false; 
			}
			set
			{
			}
		}

		[Browsable(false)]
		public override bool Popup
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		protected override bool IsDrawArrow()
		{
			return false;
		}

		[Browsable(false)]
		public override bool CanExecuteDefaultCommand
		{
			get
			{
				return false;
			}
		}


		public override bool ShowImage
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		/// These overrides have getters only, so the state reported is always Intermediate whatever
		/// the base class stores.
		/// </summary>
		public override ToolbarButtonCollapseState CollapseState
		{
			get
			{
                return ToolbarButtonCollapseState.Intermediate;
			}
		}

		public override ToolbarButtonCollapseState MaxAllowedCollapseState
		{
			get
			{
                return ToolbarButtonCollapseState.Intermediate;
			}
		}

		public override ToolbarButtonCollapseState MinAllowedCollapseState
		{
			get
			{
                return ToolbarButtonCollapseState.Intermediate;
			}
		}

		public override PopupMenuBar ShowPopupMenu(Point location)
		{
			// return null to make sure menu isn't shown...
			return null;
		}

		public override void DrawMenuItem(Graphics graphics, Rectangle rect, Image image)
		{
			// draw the label...

			// first, draw the label rect
			Rectangle theRectLabel = rect;
			// Narrows the background by 1 pixel on each side: a rect at x=10 with width 100
			// becomes x=11 with width 98.
			theRectLabel.Inflate(-1, 0);
			VisualizationDefBase visualizationDef = new VisualizationDefBase(graphics, theRectLabel, this);
			FenvaVo.Visualization.VisualManager.GetInstance().OnDrawMenuLabel(visualizationDef);

			// draw the text

			//shorten the height a bit
			rect.Height -= 2; 
			// The text colour is taken for a rect 2 pixels shorter than the background, for
			// example height 20 becomes 18.
			FenvaVo.Visualization.DrawButtonDef visualizationDefDI = new FenvaVo.Visualization.DrawButtonDef(graphics, rect, this);
			Color crText = FenvaVo.Visualization.VisualManager.GetInstance().GetMenuItemTextColor(visualizationDefDI);
			// The text starts 5 pixels in from the left edge.
			Rectangle textRect = new Rectangle(rect.Left + 5, rect.Top, rect.Width, rect.Height);
			Font visualFont;
			if( this.BoldText ) 
				visualFont = FenvaVo.Visualization.VisualManager.GetInstance().VisualData.FontBold; 
			else
                visualFont = FenvaVo.Visualization.VisualManager.GetInstance().VisualData.FontRegular; 

			// The text is drawn on one line and centred vertically; if it is too long it ends in
			// an ellipsis, and the existing clip region is kept.
			TextRenderer.DrawText(graphics, this.Text, visualFont, textRect, crText, 
				TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine 
				| TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping );
			GC.KeepAlive(this);
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
			// we want a height with an extra heigt...
			Size sz = base.OnCalculateSize (sizeDefault);
			// In SmartMode the height grows by 1 pixel, for example a base height of 22 becomes
			// 23.
			if( this.SmartMode )
			{
				int extra = 1;
				sz.Height = sz.Height+extra;
			}
			GC.KeepAlive(this);
			return sz;
		}

		public override void CopyFrom(ToolbarButton srcButton)
		{
			ToolbarLabelButton src = srcButton as ToolbarLabelButton;

			base.CopyFrom(srcButton);
			if( src != null )
			{
				this.BoldText = src.BoldText; 
			}
			GC.KeepAlive(this);
		}

		
		/// <summary>
		/// Both mouse handlers return true and act on nothing else.
		/// </summary>
		public override bool OnMouseDown(MouseEventArgs e)
		{
			// except for function keys, we're done with all mouse messages..`
			return true;
			
		}

		public override bool OnMouseUp(MouseEventArgs e)
		{
			// don't do anything ehre
			return true;
		}

		#region ISerializable Members

		/// <summary>
		/// Writes the base data first and then "BoldText", the same key the serialization
		/// constructor reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("BoldText", this.BoldText);
			GC.KeepAlive(this);

		}

		#endregion

        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
		{
			// When disposing, the finally block makes base.Dispose(true) run even if
			// CleanUpMembers throws.
			if( disposing )
			{
				try
				{
					this.CleanUpMembers();
				}
				finally
				{
					base.Dispose (true);
				}
			}
			else
			{
				base.Dispose (false);
			}
		}
	} 
}
