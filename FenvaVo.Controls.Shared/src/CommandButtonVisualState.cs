using FenvaVo.Shared;
using System.Windows.Forms;
using FenvaVo.Shared.Localization;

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
	// The modes the command bar, outlook bar and backstage buttons use.
	ImageOnly = 4,
	None = 0,
	Text = 5,
	// The outlook toolbar row shows its buttons by their images.
	Regular = ImageOnly,
	Normal = 7,
	NormalToHot = 8,
	Hot = 9,
	Flat = 10,
	FlatText = 11,
	FlatSmallImage = 12,
	Full = 13,
}

}
