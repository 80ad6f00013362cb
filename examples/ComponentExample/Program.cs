using System;
using System.ComponentModel;
using System.Reflection;
using RalraTra.Basic.Component;

namespace RalraTra.Examples
{
	/// <summary>
	/// A licensed component, as a component assembly writes it.
	/// </summary>
	[LicenseProvider(typeof(LicenseProviderPro))]
	public class ExampleComp : LicenseableComp
	{
		/// <summary>
		/// Version follows the assembly version (1.0.0) that CreateComponent checks.
		/// </summary>
		private readonly ComponentInfo _compInfo = new ComponentInfo(typeof(ExampleComp), 1, "1.0.0", "1.0.0");

		public ExampleComp()
		{
			LicCallingAsm = Assembly.GetCallingAssembly();
			CreateComponent();
		}

		internal override ComponentInfo GetCompInfo()
		{
			return _compInfo;
		}

		public string LicenseKey
		{
			get { return Lic.LicenseKey; }
		}
	}

	public static class Program
	{
		/// <summary>
		/// Creates the component and prints the key granted, or why the licence was refused.
		/// </summary>
		public static int Main()
		{
			try
			{
				var comp = new ExampleComp();
				Console.WriteLine("Licence granted, key: " + comp.LicenseKey);
				return 0;
			}
			catch (LicenseException e)
			{
				Console.WriteLine("Licence refused: " + e.Message);
				return 1;
			}
		}
	}
}
