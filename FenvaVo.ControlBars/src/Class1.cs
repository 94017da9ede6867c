/*
 * Empty public class with only a parameterless constructor.
 */
namespace FenvaVo.ControlBars
{
	public class Class1
	{
		public Class1()
		{
		}
	}
}
