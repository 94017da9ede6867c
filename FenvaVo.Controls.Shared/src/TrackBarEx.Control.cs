using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;

using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// A slider drawn through the visual manager: a channel with a thumb between a "-" and a "+"
	/// button. The value moves by the buttons, by dragging the thumb, by pressing the channel
	/// (a page at a time, repeated while the button is held) and by the keys, always within
	/// Minimum..Maximum. It can stand on a form or be drawn inside a toolbar (component mode).
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(TrackBarEx))]
	[DefaultEvent("ValueChanged")]
	[Designer(typeof(TrackBarExDesigner))]
	[DesignerSerializer(typeof(TrackBarExSerializer), typeof(CodeDomSerializer))]
	public class TrackBarEx : CommandPanel
	{
		private readonly TrackBarButton m_leftButton;
		private readonly TrackBarButton m_rightButton;
		private readonly TrackBarButton m_thumb;
		private readonly Timer m_pageTimer;
		private Rectangle m_channel;
		private int m_minimum;
		private int m_maximum;
		private int m_value;
		private int m_smallChange;
		private int m_largeChange;
		private Orientation m_orientation;
		private bool m_showButtons;
		private TrackBarHitTest m_pressedPart;
		private int m_thumbDragOffset;
		private Point m_pagePoint;

		public TrackBarEx()
		{
			m_minimum = 0;
			m_maximum = 100;
			m_smallChange = 1;
			m_largeChange = 10;
			m_orientation = Orientation.Horizontal;
			m_showButtons = true;
			m_leftButton = new TrackBarButton();
			m_rightButton = new TrackBarButton();
			m_thumb = new TrackBarButton();
			m_thumb.TrackThumb = true;
			ItemCollection.Add(m_leftButton);
			ItemCollection.Add(m_rightButton);
			ItemCollection.Add(m_thumb);
			m_pageTimer = new Timer();
			m_pageTimer.Interval = 100;
			m_pageTimer.Tick += new EventHandler(OnPageTimerTick);
			HighlightMode = CommandPanelHighlightMode.ToolBarBehavior;
			Size = new Size(150, 22);
		}

		/// <summary>
		/// Occurs when Value changes.
		/// </summary>
		public event EventHandler ValueChanged;

		#region Properties

		[Category("Behavior")]
		[DefaultValue(0)]
		public int Value
		{
			get { return m_value; }
			set
			{
				// Value is always clamped to Minimum..Maximum, and ValueChanged is raised only if
				// the clamped value differs. With 0..100, setting 150 gives 100.
				int newValue = Math.Max(m_minimum, Math.Min(m_maximum, value));
				if (newValue != m_value)
				{
					m_value = newValue;
					AdjustLayout();
					OnValueChanged(EventArgs.Empty);
				}
			}
		}

		[Category("Behavior")]
		[DefaultValue(0)]
		public int Minimum
		{
			get { return m_minimum; }
			set
			{
				m_minimum = value;
				// This keeps Minimum <= Maximum by pushing Maximum up with it.
				if (m_maximum < value)
				{
					m_maximum = value;
				}
				// Reassigning re-clamps the current value to the new range. With Value 5, setting
				// Minimum to 20 gives Value 20 and raises ValueChanged.
				Value = m_value;
				// The thumb's position depends on the range, so layout is redone even when Value
				// is unchanged.
				AdjustLayout();
			}
		}

		[Category("Behavior")]
		[DefaultValue(100)]
		public int Maximum
		{
			get { return m_maximum; }
			set
			{
				m_maximum = value;
				// This keeps Minimum <= Maximum by pulling Minimum down with it.
				if (m_minimum > value)
				{
					m_minimum = value;
				}
				Value = m_value;
				AdjustLayout();
			}
		}

		/// <summary>
		/// Gets or sets the step of the buttons and the arrow keys.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(1)]
		public int SmallChange
		{
			get { return m_smallChange; }
			set { m_smallChange = value; }
		}

		/// <summary>
		/// Gets or sets the step of a press on the channel and of the PageUp/PageDown keys.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(10)]
		public int LargeChange
		{
			get { return m_largeChange; }
			set { m_largeChange = value; }
		}

		[Category("Appearance")]
		[DefaultValue(Orientation.Horizontal)]
		public Orientation Orientation
		{
			get { return m_orientation; }
			set
			{
				m_orientation = value;
				AdjustLayout();
			}
		}

		/// <summary>
		/// Gets or sets whether the "-" and "+" buttons are shown.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool ShowButtons
		{
			get { return m_showButtons; }
			set
			{
				m_showButtons = value;
				AdjustLayout();
			}
		}

		private bool IsHorz
		{
			get { return m_orientation == Orientation.Horizontal; }
		}

		#endregion

		#region Layout and hit test

		public Size GetButtonSize(bool horz)
		{
			return VisualManager.GetInstance().GetTrackBarButtonSize(horz);
		}

		public Size GetThumbSize(bool horz)
		{
			return VisualManager.GetInstance().GetTrackBarThumbSize(horz);
		}

		/// <summary>
		/// Places the buttons at both ends, the channel between them and the thumb on the channel
		/// at the position of Value.
		/// </summary>
		public override void AdjustLayout()
		{
			bool horz = IsHorz;
			Rectangle rect = VisibleRect;
			// Without buttons the size is empty, so the channel reaches the ends of the rectangle.
			Size sizeButton = m_showButtons ? GetButtonSize(horz) : Size.Empty;
			Size sizeThumb = GetThumbSize(horz);

			m_leftButton.Visible = m_showButtons;
			m_rightButton.Visible = m_showButtons;
			if (horz)
			{
				int y = rect.Top + (rect.Height - sizeButton.Height) / 2;
				m_leftButton.Bounds = new Rectangle(rect.Left, y, sizeButton.Width, sizeButton.Height);
				m_rightButton.Bounds = new Rectangle(rect.Right - sizeButton.Width, y, sizeButton.Width, sizeButton.Height);
				// The channel is 4 px thick across the middle, and it is inset by half a thumb at
				// each end so the thumb stays inside at either extreme.
				m_channel = Rectangle.FromLTRB(rect.Left + sizeButton.Width + sizeThumb.Width / 2,
					rect.Top + rect.Height / 2 - 2, rect.Right - sizeButton.Width - sizeThumb.Width / 2, rect.Top + rect.Height / 2 + 2);
				// The thumb is centred on its offset along the channel.
				int x = m_channel.Left + ThumbOffset(m_channel.Width) - sizeThumb.Width / 2;
				m_thumb.Bounds = new Rectangle(x, rect.Top + (rect.Height - sizeThumb.Height) / 2, sizeThumb.Width, sizeThumb.Height);
			}
			else
			{
				// Vertically the minimum is at the bottom.
				int x = rect.Left + (rect.Width - sizeButton.Width) / 2;
				m_rightButton.Bounds = new Rectangle(x, rect.Top, sizeButton.Width, sizeButton.Height);
				m_leftButton.Bounds = new Rectangle(x, rect.Bottom - sizeButton.Height, sizeButton.Width, sizeButton.Height);
				m_channel = Rectangle.FromLTRB(rect.Left + rect.Width / 2 - 2, rect.Top + sizeButton.Height + sizeThumb.Height / 2,
					rect.Left + rect.Width / 2 + 2, rect.Bottom - sizeButton.Height - sizeThumb.Height / 2);
				// The offset is measured up from the bottom, because the minimum is at the bottom.
				int y = m_channel.Bottom - ThumbOffset(m_channel.Height) - sizeThumb.Height / 2;
				m_thumb.Bounds = new Rectangle(rect.Left + (rect.Width - sizeThumb.Width) / 2, y, sizeThumb.Width, sizeThumb.Height);
			}
			Invalidate();
			Control container = VisibleContainer;
			// In component mode the bar is drawn by its container, so the container's area must be
			// repainted as well.
			if (container != null && container != this)
			{
				container.Invalidate(rect);
			}
		}

		private int ThumbOffset(int length)
		{
			int range = m_maximum - m_minimum;
			// The product is computed in long so a large range times the length cannot overflow.
			// An empty range or channel puts the thumb at the start. For 0..100, Value 25 and a
			// length of 200, the offset is 50.
			return (range <= 0 || length <= 0) ? 0 : (int)((long)(m_value - m_minimum) * length / range);
		}

		private int ValueFromPosition(Point point)
		{
			int length = IsHorz ? m_channel.Width : m_channel.Height;
			int offset = IsHorz ? point.X - m_channel.Left : m_channel.Bottom - point.Y;
			if (length <= 0)
			{
				return m_minimum;
			}
			// The result is not clamped here; the Value setter clamps it. For 0..100, a length of
			// 200 and an offset of 50, the value is 25.
			return m_minimum + (int)Math.Round((double)offset * (m_maximum - m_minimum) / length);
		}

		/// <summary>
		/// Tells which part of the track bar is at the point.
		/// </summary>
		public TrackBarHitTest HitTest(Point point)
		{
			// The thumb is tested first, so it wins wherever it overlaps a button or the channel.
			if (m_thumb.Bounds.Contains(point))
			{
				return TrackBarHitTest.Thumb;
			}
			if (m_showButtons && m_leftButton.Bounds.Contains(point))
			{
				return TrackBarHitTest.LeftButton;
			}
			if (m_showButtons && m_rightButton.Bounds.Contains(point))
			{
				return TrackBarHitTest.RightButton;
			}
			// The channel's hit area is widened to the thumb's thickness, because the drawn
			// channel is only 4 px thick.
			Rectangle channel = m_channel;
			Rectangle thumb = m_thumb.Bounds;
			if (IsHorz)
			{
				channel.Y = thumb.Y;
				channel.Height = thumb.Height;
			}
			else
			{
				channel.X = thumb.X;
				channel.Width = thumb.Width;
			}
			return channel.Contains(point) ? TrackBarHitTest.Channel : TrackBarHitTest.None;
		}

		public bool IsPageTimerEnabled()
		{
			return m_pageTimer.Enabled;
		}

		#endregion

		#region Painting

		public override void OnDraw(Graphics grph, Rectangle rect)
		{
			if (Hidden)
			{
				return;
			}
			VisualManager manager = VisualManager.GetInstance();
			// The background is filled only when the bar stands on its own and is not transparent.
			if (!IsTransparent && !IsComponentMode)
			{
				manager.OnFillBarBackground(new ControlVisualDef(grph, ClientRectangle, this));
			}

			TrackBarVisualDef channel = new TrackBarVisualDef(grph, m_channel, this);
			channel.IsHorizontal = IsHorz;
			manager.OnDrawTrackBarChannel(channel);

			if (m_showButtons)
			{
				manager.OnDrawTrackBarButton(CreateButtonDef(grph, m_leftButton, true));
				manager.OnDrawTrackBarButton(CreateButtonDef(grph, m_rightButton, false));
			}
			// The thumb is drawn last so it lies over the channel.
			manager.OnDrawTrackBarThumb(CreateButtonDef(grph, m_thumb, false));
		}

		private TrackBarButtonVisualDef CreateButtonDef(Graphics grph, TrackBarButton button, bool left)
		{
			TrackBarButtonVisualDef def = new TrackBarButtonVisualDef(grph, button.Bounds, button);
			def.LeftButton = left;
			def.Highlighted = button.Highlighted;
			def.Pressed = button.Pressed;
			def.IsDisabled = !Enabled;
			def.IsHorizontal = IsHorz;
			return def;
		}

		#endregion

		#region Mouse and keys

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (DisableMouseProcessing || Hidden || !Enabled || e.Button != MouseButtons.Left)
			{
				return;
			}
			if (!IsComponentMode && CanFocus)
			{
				Focus();
			}
			m_pressedPart = HitTest(e.Location);
			switch (m_pressedPart)
			{
				case TrackBarHitTest.Thumb:
					// Dragging keeps the distance between the grab point and the thumb centre, so
					// the thumb does not jump to the cursor.
					m_thumbDragOffset = IsHorz ? e.X - (m_thumb.Bounds.Left + m_thumb.Bounds.Width / 2)
						: e.Y - (m_thumb.Bounds.Top + m_thumb.Bounds.Height / 2);
					break;
				case TrackBarHitTest.LeftButton:
				case TrackBarHitTest.RightButton:
				case TrackBarHitTest.Channel:
					m_pagePoint = e.Location;
					// The first step happens at once. The timer then waits 400 ms before
					// repeating, and each tick shortens the interval to 100 ms.
					StepPressedPart();
					m_pageTimer.Interval = 400;
					m_pageTimer.Start();
					break;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_pressedPart == TrackBarHitTest.Thumb && !DisableMouseProcessing)
			{
				Point point = e.Location;
				if (IsHorz)
				{
					point.X -= m_thumbDragOffset;
				}
				else
				{
					point.Y -= m_thumbDragOffset;
				}
				Value = ValueFromPosition(point);
			}
			else if (m_pressedPart == TrackBarHitTest.Channel)
			{
				// While the channel is held, the target follows the mouse.
				m_pagePoint = e.Location;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			EndTracking();
		}

		public override void OnCancelMode()
		{
			base.OnCancelMode();
			EndTracking();
		}

		private void EndTracking()
		{
			m_pageTimer.Stop();
			m_pressedPart = TrackBarHitTest.None;
		}

		private void OnPageTimerTick(object sender, EventArgs e)
		{
			m_pageTimer.Interval = 100;
			StepPressedPart();
		}

		/// <summary>
		/// One step of the pressed part: the buttons move by SmallChange, the channel by
		/// LargeChange towards the point until the thumb reaches it.
		/// </summary>
		private void StepPressedPart()
		{
			switch (m_pressedPart)
			{
				case TrackBarHitTest.LeftButton:
					Value = m_value - m_smallChange;
					break;
				case TrackBarHitTest.RightButton:
					Value = m_value + m_smallChange;
					break;
				case TrackBarHitTest.Channel:
					// Paging stops once the thumb reaches the pressed point.
					if (m_thumb.Bounds.Contains(m_pagePoint))
					{
						m_pageTimer.Stop();
						break;
					}
					int target = ValueFromPosition(m_pagePoint);
					// Each step moves towards the target by at most LargeChange and never passes
					// it. From 20 towards 75 with a LargeChange of 10, the value becomes 30.
					Value = (target < m_value) ? Math.Max(target, m_value - m_largeChange) : Math.Min(target, m_value + m_largeChange);
					break;
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys are claimed as input keys so the form does not use them to move focus.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Left:
				// Down lowers the value, matching the vertical layout where the minimum is at the
				// bottom.
				case Keys.Down:
					Value = m_value - m_smallChange;
					e.Handled = true;
					break;
				case Keys.Right:
				case Keys.Up:
					Value = m_value + m_smallChange;
					e.Handled = true;
					break;
				case Keys.PageDown:
					Value = m_value - m_largeChange;
					e.Handled = true;
					break;
				case Keys.PageUp:
					Value = m_value + m_largeChange;
					e.Handled = true;
					break;
				case Keys.Home:
					Value = m_minimum;
					e.Handled = true;
					break;
				case Keys.End:
					Value = m_maximum;
					e.Handled = true;
					break;
			}
			base.OnKeyDown(e);
		}

		#endregion

		protected virtual void OnValueChanged(EventArgs e)
		{
			EventHandler handler = ValueChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			AdjustLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timer is stopped first so no tick arrives during disposal.
				m_pageTimer.Stop();
				m_pageTimer.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
