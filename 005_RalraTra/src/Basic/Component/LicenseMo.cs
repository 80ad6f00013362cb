/*
 * A minimal License that stores the key it was created with and returns it unchanged. Dispose has
 * nothing to release.
 */
using System.ComponentModel;

namespace RalraTra.Basic.Component
{
	public class LicenseMo : License
	{
		private readonly string _licenseKey;

		private LicenseMo(string key)
		{
			_licenseKey = key;
		}

		public static LicenseMo CreateLicense(string key)
		{
			return new LicenseMo(key);
		}

		public override string LicenseKey
		{
			get { return _licenseKey; }
		}

		public override void Dispose()
		{
		}
	}
}
