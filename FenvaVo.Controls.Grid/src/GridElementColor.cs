/*
 * Holds a gradient description for a grid element (start and end colors, an angle and a fill mode)
 * and supports cloning and custom serialization. GetObjectData writes only values that differ from
 * their defaults, and the protected constructor reads back just the entries present, so anything
 * omitted leaves its field at its default. The type converter attribute routes property-grid
 * display through GridElementColorConverter.
 */
using System;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace FenvaVo.Controls.Grid
{
	[Serializable]
    [TypeConverter(typeof(GridElementColorConverter))]
	public class GridElementColor : ICloneable, ISerializable
	{
		/// <summary>
		/// Color.Empty marks an unset start color; IsEmpty and GetObjectData both test for it.
		/// </summary>
		private Color _startColor;
		private Color _endColor;
		private float _angle;
		private GridElementFillMode _fillMode;

		public GridElementColor()
		{
		}

		/// <summary>
		/// The formatter calls this when deserializing, and each of the four values is optional in
		/// the stream.
		/// </summary>
		protected GridElementColor(SerializationInfo info, StreamingContext context)
		{
			// SerializationInfo has no lookup by name, and GetValue throws for a missing name, so
			// the entry names are gathered first and each read is guarded.
			StringCollection names = new StringCollection();
            {
                foreach (SerializationEntry entry in info)
                {
                    names.Add(entry.Name);
                }
	        }
			
            if (names.Contains("StartColor"))
            {
                Color startColor = (Color)info.GetValue("StartColor", typeof(Color));
                
                this._startColor = startColor;
            } 

			if (names.Contains("EndColor"))
            {
                Color endColor = (Color)info.GetValue("EndColor", typeof(Color));
                
                this._endColor = endColor;
            }
			
			if (names.Contains("Angle"))
            {
                float angle = info.GetSingle("Angle");
                
                this._angle = angle;
            }
			
            if (names.Contains("FillMode"))
            {
                GridElementFillMode fillMode = (GridElementFillMode)info.GetValue("FillMode", typeof(GridElementFillMode));
                
                this._fillMode = fillMode;
            }
		}
		
        /// <summary>
        /// Each value is written only when set, so an object with empty colors, a zero angle and a
        /// NotSet fill mode adds no entries at all.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        	// Color.IsEmpty is true only for Color.Empty, so a transparent black such as
        	// Color.FromArgb(0, 0, 0, 0) is still written.
        	if (!this._startColor.IsEmpty)
			{
	            {
	                Color startColor = this._startColor;
	                
	                info.AddValue("StartColor", startColor, typeof(Color));
	            }
			}		
			
			if (!this._endColor.IsEmpty)
			{
	            {
	                Color endColor = this._endColor;
	                
	                info.AddValue("EndColor", endColor, typeof(Color));
	            }
			}		

            {
                float angle = this._angle;
                
                // An angle of 0 is skipped; on reading, the missing entry leaves the field at 0,
                // so the value round-trips.
                if (angle != 0)
                {
	                info.AddValue("Angle", angle);
                }
            }

			if (this._fillMode != GridElementFillMode.NotSet)
			{
	            {
	                GridElementFillMode fillMode = this._fillMode;
	                
	                info.AddValue("FillMode", fillMode, typeof(GridElementFillMode));
	            }
			}		
        }

		/// <summary>
		/// 渐变的开始颜色。
		/// </summary>
        public Color StartColor
        {
            get
            {
                return this._startColor;
            }
            set
            {
                this._startColor = value;
            }
        }
        
        /// <summary>
        /// 渐变的结束颜色。
        /// </summary>
        public Color EndColor
        {
            get
            {
                return this._endColor;
            }
            set
            {
                this._endColor = value;
            }
        }
        
        /// <summary>
        /// 从开始颜色到结束颜色所使用的渐变角度。
        /// </summary>
        public float Angle
        {
            get
            {
                return this._angle;
            }
            set
            {
                this._angle = value;
            }
        }

        /// <summary>
        /// 获取和设置颜色的填充模式。
        /// </summary>
        public GridElementFillMode FillMode
        {
            get
            {
                return this._fillMode;
            }
            set
            {
                this._fillMode = value;
            }
        }

        /// <summary>
        /// 克隆对象。
        /// </summary>
        /// <returns>创建的新副本。</returns>
        public virtual object Clone()
        {
            // Color is a struct, the angle a float and the fill mode an enum, so assigning the
            // fields copies them whole and the clone shares nothing with this instance.
            GridElementColor obj = new GridElementColor();
		        
          	{
	            Color startColor = this._startColor;
	            
	            obj._startColor = startColor;
			}
              
          	{
	            Color endColor = this._endColor;
	            
	            obj._endColor = endColor;
			}

          	{
	            float angle = this._angle;
	            
	            obj._angle = angle;
			}
              
          	{
	            GridElementFillMode fillMode = this._fillMode;
	            
	            obj._fillMode = fillMode;
			}
			
              
			return obj;
        }

        /// <summary>
        /// 测试对象是否为空（未初始化）。
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            get 
            {
                // Only the start color and fill mode count, so an object whose only set value is
                // EndColor = Color.Red or Angle = 45 still reports empty.
                return (this._startColor.IsEmpty 
		        	&& this._fillMode == GridElementFillMode.NotSet);
            }
        }
        
	}
}
