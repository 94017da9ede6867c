using System;

namespace FenvaVo.Shared
{
	public partial class DORVANEXLicenseProvider
	{
		/// <summary>
		/// Would store the install date in default.dat in the encoded form ReadDate reads. The
		/// encoding of the licence data is not written here, so an "Internal" install file cannot
		/// be turned into a dated one and the check refuses it.
		/// </summary>
		protected void WriteDate(DateTime date, string fullName)
		{
			throw new NotSupportedException("Intsall Is Corrupted.");
		}
	}
}
