/*
 * Keeps one brush for each gauge part (fill, frame, text, major and minor tick marks, pointer,
 * cap) and asks an attached GaugeImpl to rebuild its colors whenever they change. ApplyTheme fills
 * every brush from a preset, either from the application's resource brushes or from
 * ColorEx.CreateBrush, and then triggers one rebuild. Each public property replaces a single brush
 * and also triggers a rebuild, so a caller can start from a theme and override individual parts.
 * The renderer reads brushes back through GetColor by ColorField. Rebuilds happen only after a
 * GaugeImpl has been attached.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Markup;

using System.Reflection;

using FenvaVo.Silverlight.Common;


namespace FenvaVo.Silverlight.Gauges
{
public class ColorThemeData : DependencyObject
{
	/// <summary>
	/// Gauge to notify when brushes change. While it is null, brush changes are stored but nothing
	/// is redrawn.
	/// </summary>
	internal GaugeImpl _impl;

	/// <summary>
	/// Last preset passed to ApplyTheme. The property setters do not touch it, so GetTheme can
	/// report a theme whose brushes have since been overridden.
	/// </summary>
	protected ColorThemes _theme;

	/// <summary>
	/// Brush fields stay null until ApplyTheme or a setter assigns them, and GetColor returns them
	/// unchanged, including null.
	/// </summary>
	protected Brush _fill;
	protected Brush _frame;
	protected Brush _text;
	protected Brush _tickMarkMajor;
	protected Brush _tickMarkMajorFill;
	protected Brush _tickMarkMinor;
	protected Brush _tickMarkMinorFill;
	protected Brush _pointer;
	protected Brush _pointerOutline;
	protected Brush _cap;
	protected Brush _capOutline;

	/// <summary>
	/// Parameterless construction leaves the object detached, so property changes only take effect
	/// on a gauge after SetImpl.
	/// </summary>
	public ColorThemeData()
	{
		_impl = null;
	}

	/// <summary>
	/// Attaches the gauge without rebuilding, unlike SetImpl.
	/// </summary>
	internal ColorThemeData(GaugeImpl impl)
	{
		_impl = impl;
	}

	/// <summary>
	/// Attaches the gauge and rebuilds right away, so brushes assigned while detached reach it.
	/// impl is dereferenced without a check and must not be null.
	/// </summary>
	internal void SetImpl(GaugeImpl impl)
	{
		_impl = impl;

		_impl.RebuildColors();
	}

	internal ColorThemes GetTheme()
	{
		return _theme;
	}

	/// <summary>
	/// Records the theme first, then overwrites all eleven brushes for any value handled below. A
	/// value with no case keeps the previous brushes but still updates _theme and triggers a
	/// rebuild.
	/// </summary>
	internal void ApplyTheme(ColorThemes theme)
	{
		_theme = theme;

		switch (theme)
		{
			// Reads the foreground, background and accent brushes from the application's
			// resources. The "as Brush" cast yields null for any entry that is not a Brush.
			case ColorThemes.System:

				_pointerOutline = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
				_pointer = Application.Current.Resources["PhoneAccentBrush"] as Brush;

				_text = Application.Current.Resources["PhoneForegroundBrush"] as Brush;

				_frame = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
				_fill = Application.Current.Resources["PhoneBackgroundBrush"] as Brush;

				_capOutline = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
				_cap = Application.Current.Resources["PhoneBackgroundBrush"] as Brush;

				_tickMarkMajorFill = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
				_tickMarkMinorFill = Application.Current.Resources["PhoneForegroundBrush"] as Brush;

				_tickMarkMajor = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
				_tickMarkMinor = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
				break;

			// Each preset case creates fresh brushes on every call, so applying the same theme
			// twice produces new brush objects.
			case ColorThemes.Black:

				_pointerOutline = ColorEx.CreateBrush(ColorsEx.DarkGray);
				_pointer = ColorEx.CreateBrush(ColorsEx.AntiqueWhite);

				_text = ColorEx.CreateBrush(ColorsEx.AntiqueWhite);

				_frame = ColorEx.CreateBrush(ColorsEx.DarkGray, ColorsEx.LightGray, GradientType.Horizontal);
				_fill = ColorEx.CreateBrush(Colors.Black);

				_capOutline = ColorEx.CreateBrush(Colors.DarkGray);
				_cap = ColorEx.CreateBrush(ColorsEx.DarkGray, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajorFill = ColorEx.CreateBrush(Colors.White);
				_tickMarkMinorFill = ColorEx.CreateBrush(Colors.White);

				_tickMarkMajor = ColorEx.CreateBrush(Colors.DarkGray);
				_tickMarkMinor = ColorEx.CreateBrush(Colors.DarkGray);
				break;

			case ColorThemes.White:

				_pointerOutline = ColorEx.CreateBrush(ColorsEx.DarkRed);
				_pointer = ColorEx.CreateBrush(ColorsEx.IndianRed);

				_text = ColorEx.CreateBrush(ColorsEx.Gray);

				_frame = ColorEx.CreateBrush(ColorsEx.DimGray, ColorsEx.White, GradientType.Horizontal);
				_fill = ColorEx.CreateBrush(ColorsEx.FloralWhite);

				_capOutline = ColorEx.CreateBrush(Colors.Gray);
				_cap = ColorEx.CreateBrush(ColorsEx.LightGray, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajorFill = ColorEx.CreateBrush(ColorsEx.LightGray, ColorsEx.White, GradientType.Horizontal);
				_tickMarkMinorFill = ColorEx.CreateBrush(ColorsEx.LightGray, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajor = ColorEx.CreateBrush(Colors.Gray);
				_tickMarkMinor = ColorEx.CreateBrush(Colors.Gray);
				break;

			case ColorThemes.Silver:

				_pointerOutline = ColorEx.CreateBrush(ColorsEx.DarkGray);
				_pointer = ColorEx.CreateBrush(ColorsEx.Gray);

				_text = ColorEx.CreateBrush(ColorsEx.Gray);

				_frame = ColorEx.CreateBrush(ColorsEx.DimGray, ColorsEx.White, GradientType.Horizontal);
				_fill = ColorEx.CreateBrush(ColorsEx.DimGray, ColorsEx.White, GradientType.Vertical, ColorsEx.Silver);

				_capOutline = ColorEx.CreateBrush(ColorsEx.Silver);
				_cap = ColorEx.CreateBrush(ColorsEx.Silver, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajorFill = ColorEx.CreateBrush(ColorsEx.LightGray, ColorsEx.White, GradientType.Horizontal);
				_tickMarkMinorFill = ColorEx.CreateBrush(ColorsEx.LightGray, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajor = ColorEx.CreateBrush(ColorsEx.Gray);
				_tickMarkMinor = ColorEx.CreateBrush(ColorsEx.Gray);
				break;

			case ColorThemes.Blue:

				_pointerOutline = ColorEx.CreateBrush(ColorsEx.SlateGray);
				_pointer = ColorEx.CreateBrush(ColorsEx.DeepSkyBlue);

				_text = ColorEx.CreateBrush(ColorsEx.SlateGray);

				_frame = ColorEx.CreateBrush(ColorsEx.SlateGray, ColorsEx.White, GradientType.Horizontal);
				_fill = ColorEx.CreateBrush(ColorsEx.SlateGray, ColorsEx.White, GradientType.Vertical, ColorsEx.LightSteelBlue);

				_capOutline = ColorEx.CreateBrush(ColorsEx.LightSteelBlue);
				_cap = ColorEx.CreateBrush(ColorsEx.LightSteelBlue, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajorFill = ColorEx.CreateBrush(ColorsEx.SlateGray, ColorsEx.White, GradientType.Horizontal);
				_tickMarkMinorFill = ColorEx.CreateBrush(ColorsEx.SlateGray, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajor = ColorEx.CreateBrush(ColorsEx.SlateGray);
				_tickMarkMinor = ColorEx.CreateBrush(ColorsEx.SlateGray);
				break;

			case ColorThemes.Gold:

				_pointerOutline = ColorEx.CreateBrush(ColorsEx.Maroon);
				_pointer = ColorEx.CreateBrush(ColorsEx.SaddleBrown);

				_text = ColorEx.CreateBrush(ColorsEx.DarkRed);

				_frame = ColorEx.CreateBrush(ColorsEx.Peru, ColorsEx.LightGoldenrodYellow, GradientType.Horizontal);
				_fill = ColorEx.CreateBrush(ColorsEx.Wheat, ColorsEx.White, GradientType.Vertical, ColorsEx.BurlyWood);

				_capOutline = ColorEx.CreateBrush(ColorsEx.BurlyWood);
				_cap = ColorEx.CreateBrush(ColorsEx.BurlyWood, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajorFill = ColorEx.CreateBrush(ColorsEx.DarkGoldenrod, ColorsEx.Wheat, GradientType.Horizontal);
				_tickMarkMinorFill = ColorEx.CreateBrush(ColorsEx.DarkGoldenrod, ColorsEx.Wheat, GradientType.Horizontal);

				_tickMarkMajor = ColorEx.CreateBrush(ColorsEx.DarkGoldenrod);
				_tickMarkMinor = ColorEx.CreateBrush(ColorsEx.DarkGoldenrod);
				break;

			case ColorThemes.Green:

				_pointerOutline = ColorEx.CreateBrush(ColorsEx.DarkGray);
				_pointer = ColorEx.CreateBrush(ColorsEx.DarkOliveGreen);

				_text = ColorEx.CreateBrush(ColorsEx.Gray);

				_frame = ColorEx.CreateBrush(ColorsEx.DarkOliveGreen, ColorsEx.White, GradientType.Horizontal);
				_fill = ColorEx.CreateBrush(ColorsEx.DarkSeaGreen, ColorsEx.White, GradientType.Horizontal);

				_capOutline = ColorEx.CreateBrush(ColorsEx.DarkOliveGreen);
				_cap = ColorEx.CreateBrush(ColorsEx.DarkOliveGreen, ColorsEx.White, GradientType.Horizontal);

				_tickMarkMajorFill = ColorEx.CreateBrush(ColorsEx.LightGray);
				_tickMarkMinorFill = ColorEx.CreateBrush(ColorsEx.LightGray);

				_tickMarkMajor = ColorEx.CreateBrush(ColorsEx.Gray);
				_tickMarkMinor = ColorEx.CreateBrush(ColorsEx.Gray);
				break;
		}

		// One rebuild after all eleven fields are set, instead of the one-per-field rebuild that
		// assigning through the properties would cause.
		OnChangeColors();
	}

	/// <summary>
	/// Maps a ColorField value to its brush so the renderer can query parts generically.
	/// </summary>
	internal Brush GetColor(ColorField field)
	{
		switch (field)
		{
			case ColorField.Cap:
				return _cap;

			case ColorField.CapOutline:
				return _capOutline;

			case ColorField.Fill:
				return _fill;

			case ColorField.Frame:
				return _frame;

			case ColorField.Pointer:
				return _pointer;

			case ColorField.PointerOutline:
				return _pointerOutline;

			case ColorField.Text:
				return _text;

			case ColorField.TickMarkMajor:
				return _tickMarkMajor;

			case ColorField.TickMarkMajorFill:
				return _tickMarkMajorFill;

			case ColorField.TickMarkMinor:
				return _tickMarkMinor;

			case ColorField.TickMarkMinorFill:
				return _tickMarkMinorFill;
		}

		// Any ColorField value without a case falls through to null.
		return null;
	}

	/// <summary>
	/// Shared by ApplyTheme and every setter. The null guard lets brushes be configured before a
	/// gauge is attached; SetImpl's rebuild applies them later.
	/// </summary>
	internal void OnChangeColors()
	{
		if (_impl != null)
		{
			_impl.RebuildColors();
		}
	}

	/// <summary>
	/// Each setter below stores the brush and rebuilds the whole gauge. Setting several parts in a
	/// row therefore rebuilds once per assignment, while ApplyTheme rebuilds only once.
	/// </summary>
	public Brush Fill
	{
		get
		{
			return _fill;
		}
		set
		{
			_fill = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Assigning null is stored as is and passed on through GetColor.
	/// </summary>
	public Brush Frame
	{
		get
		{
			return _frame;
		}
		set
		{
			_frame = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Brush for the gauge's text.
	/// </summary>
	public Brush Text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Outline brush for major tick marks, paired with TickMarkMajorFill. ColorThemes.System sets
	/// both to the same foreground resource.
	/// </summary>
	public Brush TickMarkMajor
	{
		get
		{
			return _tickMarkMajor;
		}
		set
		{
			_tickMarkMajor = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Fill brush for major tick marks. Changing it leaves the minor tick fill as it was.
	/// </summary>
	public Brush TickMarkMajorFill
	{
		get
		{
			return _tickMarkMajorFill;
		}
		set
		{
			_tickMarkMajorFill = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Outline brush for minor tick marks. It is independent of the major tick brushes even though
	/// every preset gives them the same colors.
	/// </summary>
	public Brush TickMarkMinor
	{
		get
		{
			return _tickMarkMinor;
		}
		set
		{
			_tickMarkMinor = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Fill brush for minor tick marks.
	/// </summary>
	public Brush TickMarkMinorFill
	{
		get
		{
			return _tickMarkMinorFill;
		}
		set
		{
			_tickMarkMinorFill = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Main pointer brush. ColorThemes.System takes it from the accent resource, the only field
	/// that uses that resource.
	/// </summary>
	public Brush Pointer
	{
		get
		{
			return _pointer;
		}
		set
		{
			_pointer = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Outline brush drawn with the pointer.
	/// </summary>
	public Brush PointerOutline
	{
		get
		{
			return _pointerOutline;
		}
		set
		{
			_pointerOutline = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Brush for the cap. Changing it does not update _theme.
	/// </summary>
	public Brush Cap
	{
		get
		{
			return _cap;
		}
		set
		{
			_cap = value;
			OnChangeColors();
		}
	}

	/// <summary>
	/// Outline brush for the cap, the last field GetColor exposes.
	/// </summary>
	public Brush CapOutline
	{
		get
		{
			return _capOutline;
		}
		set
		{
			_capOutline = value;
			OnChangeColors();
		}
	}
}
}
