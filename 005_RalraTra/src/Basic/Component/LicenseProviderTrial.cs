/*
 * Grants a trial license only at design time, and only when a stored key verifies for the Trial
 * edition; at run time it reports the trial-release message. Each step runs only while message is
 * still empty, so the first failure skips the rest. A failure throws LicenseException when
 * allowExceptions is set and returns null otherwise.
 */
using System;
using System.ComponentModel;
using RalraTra.Basic.Message;

namespace RalraTra.Basic.Component
{
    public sealed class LicenseProviderTrial : LicenseProviderBase
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            string message = string.Empty;
            LicenseableComp lcw = instance as LicenseableComp;

			if ( lcw == null )
				message = Res1.LicType;

			if (message == string.Empty && !IsDesigntime(context, lcw))
				message = Res1.LicTrialRelease;

			// An instance that is not a LicenseableComp has no component info and no key.
			ComponentInfo compInfo = lcw?.GetCompInfo();

			// A non-LicenseableComp instance yields an empty key and skips reading the license
			// file.
			string key = lcw == null ? string.Empty : LicenseUtil.LicFileReadKey(compInfo);

			if (message == string.Empty && string.IsNullOrEmpty(key))
				message = Res1.LicKeyNotFound;

			string pcIdent = string.Empty;

			if ( message == string.Empty )
				message = LicenseUtil.LicFileVerifyLicense(key, compInfo.CompId, Edition.Trial, compInfo.LicMinVersion, ref pcIdent);

			if (message == string.Empty)
				return LicenseMo.CreateLicense(key);

			if (allowExceptions)
				throw new LicenseException(type, lcw, Res1.LicFault + message);

			return null;
        }
    }
}
