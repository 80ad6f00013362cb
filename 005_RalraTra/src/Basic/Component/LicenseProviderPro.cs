using System;
using System.ComponentModel;
using RalraTra.Basic.Message;

namespace RalraTra.Basic.Component
{
	public sealed class LicenseProviderPro : LicenseProviderBase
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			string message = string.Empty;
			LicenseableComp lcw = instance as LicenseableComp;

			if (lcw == null)
				message = Res1.LicType;

			// At run time any instance passes without reading the file; only design time needs a
			// verified key.
			if (message == string.Empty && !IsDesigntime(context, lcw))
				return LicenseMo.CreateLicense("Ok"); // legger ikke mærke til den reelle key, kun validieret ok - let licens-check

			// An instance that is not a LicenseableComp has no component info and no key.
			ComponentInfo compInfo = lcw?.GetCompInfo();

			string key = lcw == null ? string.Empty : LicenseUtil.LicFileReadKey(compInfo);

			if (message == string.Empty && string.IsNullOrEmpty(key))
				message = Res1.LicKeyNotFound;


			string pcIdent = string.Empty;

			if (message == string.Empty)
				message = LicenseUtil.LicFileVerifyLicense(key, compInfo.CompId, Edition.Pro, compInfo.LicMinVersion, ref pcIdent);

			if (message == string.Empty)
				return LicenseMo.CreateLicense(key);

			// With allowExceptions false, returning null lets LicenseManager treat the licence as
			// invalid.
			if (allowExceptions)
				throw new LicenseException(type, lcw, Res1.LicFault + message);

			return null;
		}
	}
}
