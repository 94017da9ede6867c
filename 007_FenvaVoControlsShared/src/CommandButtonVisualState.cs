using FenvaVo.Shared;
using System.Windows.Forms;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization.ApplicationVisuals;

namespace FenvaVo.Controls.Shared
{
/// <summary>
/// Chooses whether command buttons show text, image or both.
/// </summary>
public enum CommandButtonVisualState
{
	Default = 0,
	TextOnlyAlways = 1,
	TextOnlyMenus = 2,
	ImageAndText = 3,
}

}
