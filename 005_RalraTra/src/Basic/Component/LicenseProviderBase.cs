/*
 * Decides whether a license check happens at design time. It stores each step of that decision on
 * the component's ComponentInfo so ToString can report it.
 */
using System.ComponentModel;
using System.Reflection;
using System.Security.Cryptography;

namespace RalraTra.Basic.Component
{
	public abstract class LicenseProviderBase : LicenseProvider
	{
		protected bool IsDesigntime(LicenseContext context, LicenseableComp comp)
		{
			bool dt1 = context.UsageMode == LicenseUsageMode.Designtime;
			bool dt2 = comp == null || comp.LicCallingAsm == null;
			// Because dt2 is evaluated first, IsAssemblyDesigntime is never called with a null
			// calling assembly.
			bool dt3 = dt2 || LicenseUtil.IsAssemblyDesigntime(comp.LicCallingAsm);
			bool dt4 = LicenseUtil.IsAssemblyDesigntime(Assembly.GetEntryAssembly());
			bool dt = dt2 | dt3 | dt4;

			ComponentInfo ci = comp.GetCompInfo();
			ci.Dt1 = dt1;
			ci.Dt2 = dt2;
			ci.Dt3 = dt3;
			ci.Dt4 = dt4;
			ci.DesignTime = dt;
			// Marks the Dt flags and DesignTime as filled in, so they can be told apart from their
			// false defaults.
			ci.DesignTimeSet = true;

			return dt;
		}
	}
}
