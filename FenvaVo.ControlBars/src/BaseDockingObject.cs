/*
 * Models one node of a docking layout: a bounds rectangle, a percent share of its parent, a parent
 * link and a remembered size. Its virtual members default to empty bodies or fixed values such as
 * false, null or DockStyle.None. GetObjectData and the protected constructor form a serialization
 * pair that shares the keys Percent, Bounds, RecentSize and ParentObject. Both store the rectangle
 * and size as strings in GlobalSettings.SerializationCulture, so a change to a key or the culture
 * must be made on both sides. CalcPercent turns the node's size into a share of its parent's
 * length.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
namespace FenvaVo.ControlBars
{
	[Serializable]
	public class BaseDockingObject : ISerializable , IDisposable
	{
		/// <summary>
		/// A struct field: the Top, Left, Width, Height, Location and Size setters change it in
		/// place, while Bounds and GetBounds hand out copies that don't write back to it.
		/// </summary>
		private Rectangle m_bounds = new Rectangle();
		/// <summary>
		/// Share of the parent's length, in percent; CalcPercent sets it, and a node without a
		/// parent gets 100.
		/// </summary>
		private double m_percent = 100;
		private BaseDockingObject m_parent;
		private Size m_sizeRecent;
		public double Percent
		{
			get
			{
				return m_percent;
			}
			set
			{
				m_percent = value;
			}
		}
		public virtual bool Visible
		{
			get
			{
				return false;
			}
		}
		public BaseDockingObject ParentObject
		{
			get
			{
				return m_parent;
			}
			set
			{
				m_parent = value;
			}
		}
		public Rectangle Bounds
		{
			get
			{
				return m_bounds;
			}
		}
		public int Top
		{
			get
			{
				int ret_ = m_bounds.Top;
				GC.KeepAlive(this);
				return ret_;
			}
			set
			{
				m_bounds.Y = value;
				GC.KeepAlive(this);
			}
		}
		public int Left
		{
			get
			{
				int ret_ = m_bounds.Left;
				GC.KeepAlive(this);
				return ret_;
			}
			set
			{
				m_bounds.X = value;
				GC.KeepAlive(this);
			}
		}
		public int Height
		{
			get
			{
				int ret_ = m_bounds.Height;
				GC.KeepAlive(this);
				return ret_;
			}
			set
			{
				m_bounds.Height = value;
				GC.KeepAlive(this);
			}
		}
		public int Width
		{
			get
			{
				int ret_ = m_bounds.Width;
				GC.KeepAlive(this);
				return ret_;
			}
			set
			{
				m_bounds.Width = value;
				GC.KeepAlive(this);
			}
		}
		public Point Location
		{
			get
			{
				Point ret_ = m_bounds.Location;
				GC.KeepAlive(this);
				return ret_;
			}
			set
			{
				m_bounds.Location = value;
				GC.KeepAlive(this);
			}
		}
		public Size Size
		{
			get
			{
				Size ret_ = m_bounds.Size;
				GC.KeepAlive(this);
				return ret_;
			}
			set
			{
				m_bounds.Size = value;
				GC.KeepAlive(this);
			}
		}
		public virtual bool IsVertical
		{
			get
			{
				return false;
			}
		}
		public Size RecentSize
		{
			get
			{
				return m_sizeRecent;
			}
			set
			{
				m_sizeRecent = value;
			}
		}
		public virtual Control Parent
		{
			get
			{
				return null;
			}
			set{}
		}
		public virtual DockStyle Dock
		{
			get
			{
				return DockStyle.None;
			}
			set{}
		}
		public virtual bool IsEmpty
		{
			get
			{
				return false;
			}
		}
		public BaseDockingObject(BaseDockingObject parent)
		{
			m_percent = 100;
			m_parent = parent;
		}
		/// <summary>
		/// Reads back the four keys written by GetObjectData; the parent is restored as an object
		/// value rather than parsed from a string.
		/// </summary>
		protected BaseDockingObject(SerializationInfo info, StreamingContext context)
		{
			m_percent = info.GetDouble("Percent");
			RectangleConverter rc = new RectangleConverter();
			m_bounds = (Rectangle)rc.ConvertFromString(null, FenvaVo.Shared.GlobalSettings.SerializationCulture, info.GetString("Bounds"));
			SizeConverter sc = new SizeConverter();
			Size tmp = (Size)sc.ConvertFromString(null, FenvaVo.Shared.GlobalSettings.SerializationCulture, info.GetString("RecentSize"));
			m_sizeRecent = tmp;
			m_parent = info.GetValue("ParentObject", typeof(BaseDockingObject)) as BaseDockingObject;
			GC.KeepAlive(this);
		}
		public virtual void InitBounds()
		{
		}
		protected void InitBounds(Rectangle rect)
		{
			m_bounds = rect;
		}
		protected Rectangle GetBounds()
		{
			return m_bounds;
		}
		/// <summary>
		/// Compares by reference only, so two nodes with equal bounds and percent still count as
		/// different.
		/// </summary>
		public virtual bool Equals(BaseDockingObject value)
		{
			return ((object)value == (object)this);
		}
		public virtual bool Equals(Control value)
		{
			return false;
		}
		public virtual void Resize(Rectangle rectNew)
		{
		}
		public virtual void GetBarsAndSplitters(ArrayList lstBars, ArrayList lstSplitters, int startCell, int endCell)
		{
		}
		public virtual void AlignSplittersToLeftBars()
		{
		}
		public virtual void CalcPercent()
		{
			BaseDockingObject parent = m_parent;
			if (parent == null)
			{
				m_percent = 100;
			}
			else
			{
				// One less than the parent's visible count, and each such extra child takes 4
				// pixels (cVisible << 2) off the parent's length before dividing. Example: a
				// horizontal parent 404 wide with 2 visible children gives 404 - 4 = 400, and a
				// child 100 wide gets 100 / 400 = 0.25, so 25 percent.
				int cVisible = m_parent.NumberOfVisibleObjects() - 1;
				Size Size = parent.m_bounds.Size;
				double value;
				// A vertical parent divides along height, any other along width.
				if (m_parent.IsVertical)
				{
					double height = m_bounds.Height;
					value = (height / (double)(Size.Height - (cVisible << 2)));
				}
				else
				{
					double width = m_bounds.Width;
					value = (width / (double)(Size.Width - (cVisible << 2)));
				}
				// Only NaN is replaced: 0 / 0, a zero-length node whose parent's length equals the
				// deducted pixels, counts as the whole parent, 100 percent.
				if (double.IsNaN(value))
				{
					value = 1;
				}
				m_percent = value * 100;
			}
		}
		/// <summary>
		/// A plain node counts as one; CalcPercent asks the parent for this count.
		/// </summary>
		public virtual int NumberOfVisibleObjects()
		{
			return 1;
		}
		public virtual bool CheckSplitterVisibility()
		{
			return false;
		}
		public virtual void RemoveDuplicate(Control control)
		{
		}
		public virtual void CommitBounds()
		{
		}
		public virtual void UpdateTableBounds()
		{
		}
		public virtual void FixUpDockingInfo(DockManager manager)
		{
		}
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Percent", m_percent);
			RectangleConverter rc = new RectangleConverter();
			info.AddValue("Bounds", rc.ConvertToString(null, FenvaVo.Shared.GlobalSettings.SerializationCulture, m_bounds));
			SizeConverter sc = new SizeConverter();
			Size tmp = m_sizeRecent;
			info.AddValue("RecentSize", sc.ConvertToString(null, FenvaVo.Shared.GlobalSettings.SerializationCulture, tmp));
			BaseDockingObject values = m_parent;
			info.AddValue("ParentObject", values, typeof(BaseDockingObject));
			GC.KeepAlive(this);
		}
		protected virtual void Dispose(bool disposing)
		{
		}
		/// <summary>
		/// Usual dispose pattern: subclasses release resources in Dispose(bool), and finalization
		/// is suppressed afterwards.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
