using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

using RalraTra.Basic.Layer;

namespace RalraTra.Basic.Component
{
	/// <summary>
	/// Licens base class
	/// </summary>
	public abstract class LicenseableComp : NotifyChanges, IDisposable
	{
		protected LicenseMo Lic = null;

		/// <summary>
		/// Component implicit creation from ctor
		/// </summary>
		internal void CreateComponent()
		{
			// CompId -1 skips all licence checks.
			if (GetCompInfo().CompId == -1)
				return;

			// Check version equality between Assembly and constant id
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
			// Only major.minor.build is compared; the revision part is ignored.
			string version = string.Format("{0}.{1}.{2}", fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart);
			// A mismatch throws at construction, so Version must follow every assembly version
			// bump.
			if (version != GetCompInfo().Version)
				throw new Exception(string.Format("Programmer: remember set assembly version {0}!={1}", version, GetCompInfo().Version));

			// fetch (or call the cache based ::Validate method to create a new) license 
			Lic = LicenseManager.Validate(GetType(), this) as LicenseMo;
		}

		internal abstract ComponentInfo GetCompInfo();

		internal Assembly LicCallingAsm { get; set; } // Forced in creation -> startup -> ctor -> design time check

		public virtual void Dispose()
		{
		}
	}
}
