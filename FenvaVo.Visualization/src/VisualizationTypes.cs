using System;

namespace FenvaVo.Visualization
{
	// Office 2007 application styles
	///////////////////////////////////////////////////////////////////////////////
	public enum Office2007Style
	{
		None = 0,

		/// <summary>
		/// Zero is kept for None, so styles count from 1 and Silver is 4.
		/// </summary>
		LunaBlue = 1,
		ObsidianBlack,
		Aqua,
		Silver
	};

	// Office 2010 application styles
	///////////////////////////////////////////////////////////////////////////////
	public enum Office2010Style
	{
		Blue = 0,
		Black,
		Silver
	};

	// Visual Studio 2013 application styles
	///////////////////////////////////////////////////////////////////////////////
	public enum VisualStudio2013Style
	{
		Blue = 0,
		Dark,
		Light
	};

	// Office 2013 application styles
	///////////////////////////////////////////////////////////////////////////////
	public enum Office2013Style
	{
		/// <summary>
		/// No explicit values, so White is 0 and DarkGray is 2.
		/// </summary>
		White,
		LightGray,
		DarkGray
	};

	// Office 2016 application styles
	///////////////////////////////////////////////////////////////////////////////
	public enum Office2016Style
	{
		Colorful,
		DarkGray,
		White
	};

	// Ribbon category colors
	///////////////////////////////////////////////////////////////////////////////
	public enum SYVANIARibbonCategoryColor
	{
		/// <summary>
		/// Numbers are explicit, so reordering keeps each color's value; None is 0, the default of
		/// an unset field.
		/// </summary>
		SYVANIACategoryColor_None = 0,
		SYVANIACategoryColor_Red = 1,
		SYVANIACategoryColor_Orange = 2,
		SYVANIACategoryColor_Yellow = 3,
		SYVANIACategoryColor_Green = 4,
		SYVANIACategoryColor_Blue = 5,
		SYVANIACategoryColor_Indigo = 6,
		SYVANIACategoryColor_Violet = 7
	};

	// Visual styles
	///////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public enum VisualStyle
	{
		/// <summary>
		/// Values are implicit and the enum is serializable, so inserting or reordering a member
		/// shifts every later number and changes what previously saved values mean.
		/// </summary>
		Default,
		Inherit,
		OfficeXP,
		WinXP,
		Office2003,
		VisualStudio2005,
		VisualStudio2008,
		Office2007_Luna,
		Office2007_Obsidian,
		Office2007_Aqua,
		Office2007_Silver,
		Carbon,
		Office2010_Blue,
		Office2010_Black,
		Office2010_Silver,
		VisualStudio2013_Blue,
		VisualStudio2013_Dark,
		VisualStudio2013_Light,
		Office2013_White,
		Office2013_LightGray,
		Office2013_DarkGray,
		Office2016_Colorful,
		Office2016_DarkGray,
		Office2016_White,
		Custom,
		ExplorerDenali,
		// Not set: a command object without a style of its own.
		None,
		ShadesOfBlue,
		// The names TabDrawManager asks by: the three first Office 2007 schemes and Office 2010.
		Office2007_1 = Office2007_Luna,
		Office2007_2 = Office2007_Obsidian,
		Office2007_3 = Office2007_Aqua,
		Office2010 = Office2010_Blue,
		// The command bars' names: Office = Office2003, RIBBON = the first ribbon style (every style
		// from it on draws like the ribbon), WINDOWS_7_LUNA = the Windows 7 scheme (no manager of its own).
		[System.ComponentModel.Browsable(false)]
		Office = Office2003,
		[System.ComponentModel.Browsable(false)]
		RIBBON = Office2007_Luna,
		[System.ComponentModel.Browsable(false)]
		WINDOWS_7_LUNA = ShadesOfBlue + 1,
		// The ribbon designer's names: the first two Office 2007 schemes, the VS2012 (Metro)
		// light, dark and blue schemes.
		[System.ComponentModel.Browsable(false)]
		Office2007_LunaBlue = Office2007_Luna,
		[System.ComponentModel.Browsable(false)]
		Office2007_ObsidianBlack = Office2007_Obsidian,
		[System.ComponentModel.Browsable(false)]
		VS2012_Light = VisualStudio2013_Light,
		[System.ComponentModel.Browsable(false)]
		VS2012_Dark = VisualStudio2013_Dark,
		[System.ComponentModel.Browsable(false)]
		Metro = VisualStudio2013_Blue
	};

	// Accent colors
	///////////////////////////////////////////////////////////////////////////////
	public enum AccentColor
	{
		/// <summary>
		/// Blue is 0, so an unset AccentColor reads as Blue.
		/// </summary>
		VS2012_Blue = 0,
		VS2012_Brown,
		VS2012_Green,
		VS2012_Lime,
		VS2012_Magenta,
		VS2012_Orange,
		VS2012_Pink,
		VS2012_Purple,
		VS2012_Red,
		VS2012_Teal
	};
}
