using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.PropertyList
{
	/// <summary>
	/// Font entry edited only through the font dialog opened by its button.
	/// </summary>
	public class PropertyListFontItem : PropertyListItem
    {
		public override bool HasButton
		{
			get { return true; }
		}

		private readonly FontDialog  m_fontDialog = new FontDialog();

		private void subDispose()
		{
		}

		/// <summary>
		/// Formats as the font name followed by its point size in brackets, or an empty string when
		/// no font is set.
		/// </summary>
		public override string ToString()
		{
			if (Value != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(((Font) Value).Name);
				builder.AppendFormat("({0})", ((Font) Value).SizeInPoints);
				string text = builder.ToString();
				GC.KeepAlive(this);
				return text;
			}

			GC.KeepAlive(this);
			return "";
		}

		public FontDialog InternalFontDialog
		{
			get { return m_fontDialog;	}
		}

		public override void OnClickButton(Point point)
		{
			m_fontDialog.Font = Value as Font;

			// Value changes only on OK; cancelling keeps the old font.
			if (m_fontDialog.ShowDialog(ParentPropList.Parent) == DialogResult.OK)
			{
				Value = m_fontDialog.Font;
			}
			GC.KeepAlive(this);
        }

		/// <summary>
		/// Typed text is never parsed; this only reports success when an editor exists and a font
		/// is set.
		/// </summary>
		public override bool OnUpdateValue()
		{
			if (m_controlInPlace != null && (Value != null))
			{
				return true;
            }

			return false;
		}


		#region IDisposable Overrides

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// The font dialog is disposed after the base class, inside a finally, so it is
			// released even if the base dispose throws.
			if (disposing)
			{
				try
				{
					subDispose();
					return;
				}
				finally
				{
					try
					{
						// Dispose of managed resources, if the Dispose method was invoked explicitly.
						//If Disposing equals true, dispose all managed and unmanaged resources
						base.Dispose(true);
					}
					finally
					{
						m_fontDialog.Dispose();
					}
				}
			}
			//If disposing equals false, then called by finalizer, and dispose only unmanaged resources
			base.Dispose(false);
		}

        #endregion
    }
}
