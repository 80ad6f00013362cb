/*
 * Tests the licensing checks on small test components. Each TestComp carries a ComponentInfo built
 * from the type, id and version given to its constructor. LicenseManager.Validate or
 * CreateComponent is then expected to refuse with a LicenseException whose message is
 * Res1.LicFault followed by the reason. The last tests call the LicenseUtil helpers directly:
 * version comparison and key verification.
 */
using System;
using System.ComponentModel;
using System.IO;
using RalraTra.Basic.Component;
using RalraTra.Basic.Message;
using Xunit;

namespace RalraTra.Tests
{
	/// <summary>
	/// Base for the test components: it returns the ComponentInfo made in its constructor and
	/// exposes Lic as License, so a test can see whether a licence was set.
	/// </summary>
	public abstract class TestComp : LicenseableComp
	{
		private readonly ComponentInfo _info;

		protected TestComp(Type compType, int compId, string version)
		{
			_info = new ComponentInfo(compType, compId, version, "1.0.0");
		}

		internal override ComponentInfo GetCompInfo()
		{
			return _info;
		}

		internal LicenseMo License
		{
			get { return Lic; }
		}
	}

	[LicenseProvider(typeof(LicenseProviderPro))]
	public class ProComp : TestComp
	{
		/// <summary>
		/// compType goes into ComponentInfo, so a test can give a ProComp another type such as
		/// Madeup.Keys, which LicenseUtil.LicFilepath then receives through GetCompInfo.
		/// </summary>
		public ProComp(Type compType, int compId = 1, string version = "1.0.0") : base(compType, compId, version)
		{
		}
	}

	[LicenseProvider(typeof(LicenseProviderTrial))]
	public class TrialComp : TestComp
	{
		public TrialComp() : base(typeof(TrialComp), 2, "1.0.0")
		{
		}
	}

	/// <summary>
	/// Carries a licence provider but does not derive from LicenseableComp, so validation is
	/// expected to refuse it with LicType.
	/// </summary>
	[LicenseProvider(typeof(LicenseProviderPro))]
	public class NotComp
	{
	}

	[LicenseProvider(typeof(LicenseProviderTrial))]
	public class NotTrialComp
	{
	}

	/// <summary>
	/// The test host counts as design time, so each check here asks for a verified LIC file.
	/// </summary>
	public class LicensingTests
	{
		/// <summary>
		/// Runs LicenseManager.Validate, which asks the type's LicenseProvider, and returns the
		/// message of the LicenseException. Assert.Throws fails the test if nothing is thrown or
		/// the exception is of another type.
		/// </summary>
		private static string Refusal(Type type, object instance)
		{
			return Assert.Throws<LicenseException>(() => LicenseManager.Validate(type, instance)).Message;
		}

		[Fact]
		public void ProRefusesWithoutLicFile()
		{
			// No LIC file exists for ProComp, so the reason is LicKeyNotFound.
			Assert.Equal(Res1.LicFault + Res1.LicKeyNotFound, Refusal(typeof(ProComp), new ProComp(typeof(ProComp))));
		}

		[Fact]
		public void ProRefusesLicFileWithMadeUpKeys()
		{
			var comp = new ProComp(typeof(Madeup.Keys));
			string path = LicenseUtil.LicFilepath(comp.GetCompInfo());
			// Writes a well-formed LIC file whose key and signature are made up, so the file reads
			// and the refusal comes from the signature check (LicSign).
			File.WriteAllText(path, "{\"Date\":\"20260101\",\"ValidKey\":\"" + Convert.ToBase64String(new byte[128])
				+ "\",\"ValidSign\":\"" + Convert.ToBase64String(new byte[128]) + "\",\"SerialVersion\":\"1.0.0\"}");
			try
			{
				Assert.Equal(Res1.LicFault + Res1.LicSign, Refusal(typeof(ProComp), comp));
			}
			finally
			{
				// Deleted even when the assertion fails, so no later run finds the file.
				File.Delete(path);
			}
		}

		[Fact]
		public void TrialRefusesWithoutLicFile()
		{
			Assert.Equal(Res1.LicFault + Res1.LicKeyNotFound, Refusal(typeof(TrialComp), new TrialComp()));
		}

		[Theory]
		[InlineData(typeof(NotComp))]
		[InlineData(typeof(NotTrialComp))]
		public void InstanceNotLicenseableCompIsRefusedByType(Type type)
		{
			Assert.Equal(Res1.LicFault + Res1.LicType, Refusal(type, Activator.CreateInstance(type)));
		}

		[Fact]
		public void CreateComponentChecksVersionUnlessCompIdIsMinusOne()
		{
			// Version 0.0.1 differs from the assembly's 1.0.0, so CreateComponent throws a plain
			// Exception naming both.
			var wrongVersion = new ProComp(typeof(ProComp), 1, "0.0.1");
			Assert.Contains("remember set assembly version 1.0.0!=0.0.1",
				Assert.Throws<Exception>(() => wrongVersion.CreateComponent()).Message);

			// CompId -1 skips the version check and no licence is set, so License stays null.
			var skipped = new ProComp(typeof(ProComp), -1, "0.0.1");
			skipped.CreateComponent();
			Assert.Null(skipped.License);
		}

		[Fact]
		public void CreateComponentValidatesAtMatchingVersion()
		{
			var comp = new ProComp(typeof(ProComp));
			Assert.Throws<LicenseException>(() => comp.CreateComponent());
			// With matching versions CreateComponent goes on to validation. That fails without a
			// LIC file, but DesignTimeSet is expected to be set already.
			Assert.True(comp.GetCompInfo().DesignTimeSet);
		}

		[Fact]
		public void CompareVersionComparesPartsAsNumbers()
		{
			// Parts compare as numbers, so 10 beats 9 although "10" sorts before "9" as text.
			// Missing parts count as zero, so 2.1 equals 2.1.0.0.
			Assert.True(LicenseUtil.CompareVersion("1.2.10", "1.2.9") > 0);
			Assert.True(LicenseUtil.CompareVersion("1.9", "1.10") < 0);
			Assert.Equal(0, LicenseUtil.CompareVersion("2.1", "2.1.0.0"));
		}

		[Fact]
		public void LicFileVerifyLicenseRefusesEmptyAndNonJsonKeys()
		{
			string pcId = string.Empty;
			// A blank key gives LicInfoNotFound; text that is not JSON gives LicFileRead, then ":
			// " and a detail.
			Assert.Equal(Res1.LicInfoNotFound, LicenseUtil.LicFileVerifyLicense(" ", 1, Edition.Pro, "1.0.0", ref pcId));
			Assert.StartsWith(Res1.LicFileRead + ": ", LicenseUtil.LicFileVerifyLicense("not json", 1, Edition.Pro, "1.0.0", ref pcId));
		}
	}
}

namespace RalraTra.Tests.Madeup
{
	public class Keys
	{
	}
}
