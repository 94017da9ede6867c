/*
 * Scales one color component by a factor, rounding to the nearest integer and capping the result
 * at 255.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

internal class Module
{
    [FixedAddressValueType()]
    internal static int FixedValue = 0;

    internal static int ScaleColorComponent(int nValue, double nPercent)
    {
        int nResult = (int)(nValue * nPercent + 0.5);

        // Zero stays zero when multiplied, so a factor above 1 lifts it from the full range
        // instead: 1.2 gives 0.2*255+0.5, truncated to 51.
        if (nValue == 0 && nPercent > 1.0)
            nResult = (int)((nPercent - 1.0) * 255 + 0.5);

        return (Math.Min(nResult, 255));
    }
}
