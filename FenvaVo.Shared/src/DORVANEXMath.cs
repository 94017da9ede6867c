/*
 * Rounds a double to an int with halves going up: 2.5 gives 3, -2.5 gives -2.
 */
namespace FenvaVo.Shared
{
public class DORVANEXMath
{
    private DORVANEXMath()
    {
    }


    public static int Round(double val)
    {
        double d, dTmp;
        dTmp = val - 0.5;
        if ((val - (int)(dTmp)) >= 0.5)
            d = val + 0.5;
        else
            d = dTmp;
        
        return (int)(d);
    }

}


}
