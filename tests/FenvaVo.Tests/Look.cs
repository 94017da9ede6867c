using System;
using FenvaVo.Visualization;

namespace FenvaVo.Tests
{
	// Test-only: a look set for the span of a using block; the default look comes back at its end.
	sealed class Look : IDisposable
	{
		public Look(VisualStyle style) => VisualManager.SetDefaultManager(style);

		public void Dispose() => VisualManager.SetDefaultManager(VisualStyle.Default);
	}
}
