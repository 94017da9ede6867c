using System.Collections;
using System.ComponentModel.Design;

using FenvaVo.Shared.Design;

namespace FenvaVo.Controls.Shared.Design
{
	/// <summary>
	/// Helpers the designers of the controls share.
	/// </summary>
	public class DesignUtils
	{
		/// <summary>
		/// The designer hosts that already have an ImageListExtender.
		/// </summary>
		private static readonly Hashtable s_extendedHosts = new Hashtable();

		/// <summary>
		/// Gives the image lists of the designer host the StripImage property of
		/// <see cref="ImageListExtender"/>, once per host.
		/// </summary>
		public static void AddImageListExtender(IDesignerHost host)
		{
			if (s_extendedHosts.ContainsKey(host))
			{
				return;
			}
			IExtenderProviderService service = host.GetService(typeof(IExtenderProviderService)) as IExtenderProviderService;
			if (service != null)
			{
				ImageListExtender extender = new ImageListExtender(host);
				service.AddExtenderProvider(extender);
				s_extendedHosts[host] = extender;
			}
		}
	}
}
