using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using FenvaVo.Shared;

namespace FenvaVo.Tests
{
	/// <summary>
	/// Test-only: puts a test LicenseProvider into LicenseManager's provider cache in place of
	/// DORVANEXLicenseProvider, so that tests begin behind the licence check. Call Grant() before a
	/// licensed control is built; it is idempotent. Tests that change the grant hold Sync.
	/// </summary>
	public static class TestLicense
	{
		public static readonly object Sync = new object();

		static readonly FieldInfo providerInstances = typeof(LicenseManager).GetField("s_providerInstances", BindingFlags.Static | BindingFlags.NonPublic);
		static readonly FieldInfo providers = typeof(LicenseManager).GetField("s_providers", BindingFlags.Static | BindingFlags.NonPublic);

		sealed class Provider : LicenseProvider
		{
			public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
			{
				return new TestOnlyLicense();
			}
		}

		sealed class TestOnlyLicense : License
		{
			public override string LicenseKey => "test";
			public override void Dispose() { }
		}

		static readonly Provider provider = new Provider();

		public static bool Granted => Table(providerInstances)[typeof(DORVANEXLicenseProvider)] == provider;

		public static void Grant()
		{
			lock (Sync)
			{
				Hashtable instances = Table(providerInstances);
				lock (instances)
					instances[typeof(DORVANEXLicenseProvider)] = provider;
				ForgetControlTypes();
			}
		}

		public static void Revoke()
		{
			lock (Sync)
			{
				Hashtable instances = Table(providerInstances);
				lock (instances)
					instances.Remove(typeof(DORVANEXLicenseProvider));
				ForgetControlTypes();
			}
		}

		// LicenseManager also caches the provider per control type: drop those, so that the next
		// check looks the provider up again.
		static void ForgetControlTypes()
		{
			Hashtable perType = Table(providers);
			lock (perType)
				perType.Clear();
		}

		static Hashtable Table(FieldInfo field)
		{
			Hashtable table = (Hashtable)field.GetValue(null);
			if (table == null)
			{
				table = new Hashtable();
				field.SetValue(null, table);
			}
			return table;
		}
	}
}
