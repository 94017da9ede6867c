/*
 * Declares one method that takes a Type and returns an object.
 */
using System;

namespace FenvaVo.Design
{
	public interface IServiceProviderEx
	{
		object GetServiceEx(Type serviceType);
	}
}
