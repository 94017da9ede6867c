/*
 * Declares one method through which an implementer exposes its VisualManager.
 */
namespace FenvaVo.Visualization
{
	public interface IVisualizationProvider
    {
		VisualManager GetVisualManager();
	}
}
