/*
 * Lists animation choices: none, unfold, slide, fade, and a system default.
 */
namespace FenvaVo.Controls.Shared
{
public enum ANIMATION_TYPE
{
	NO_ANIMATION = 0,
	UNFOLD = 1,
	SLIDE = 2,
	FADE = 3,
	SYSTEM_DEFAULT_ANIMATION = 999,
}

}
