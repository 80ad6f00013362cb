/*
 * Describes one licensable component: its id, name, assembly location, version and the lowest
 * version a license must allow, plus the design-time flags that LicenseProviderBase.IsDesigntime
 * fills in later. ToString writes every field through the JsonUtil builder, so the flags show why
 * the component was or was not treated as design time.
 */
using System;
using System.Linq;

using RalraTra.Basic.Util;

namespace RalraTra.Basic.Component
{
	public class ComponentInfo
	{
		public ComponentInfo(Type compType, int compId, string ver, string minVer)
		{
			CompId = compId;
			// Only CompId 2 is a trial component. For that id, the namespace
			// RalraTra.Basic.Component becomes the name "RalraTra.Basic.Component.Trial".
			IsTrial = new[] { 2 }.Contains(CompId);
			Name = compType.Namespace + (IsTrial ? ".Trial" : string.Empty);
			CompType = compType;
			CodeBase = compType.Assembly.CodeBase;
			Version = ver;
			LicMinVersion = minVer;
		}

		public string Name { get; private set; }

		public Type CompType { get; private set; }

		public int CompId { get; private set; }

		internal bool IsTrial { get; set; }

		public string CodeBase { get; internal set; }

		public bool DesignTime { get; internal set; }

		public bool DesignTimeSet { get; internal set; }

		public bool Dt1 { get; internal set; }

		public bool Dt2 { get; internal set; }

		public bool Dt3 { get; internal set; }

		public bool Dt4 { get; internal set; }

		public string LicMinVersion { get; private set; }

		public string Version { get; private set; }

		public override string ToString()
		{
			// The Dt labels say what each flag tested: the license context, a missing calling
			// assembly, the calling assembly and the entry assembly.
			var staff = new JsonUtil()
				.AddValue("Name", Name)
				.AddValue("Type", CompType.ToString())
				.AddValue("CompId", CompId.ToString())
				.AddValue("CodeBase", CodeBase)
				.AddValue("Version", Version)
				.AddValue("LicMinVersion", LicMinVersion)
				.AddValue("Dt1Context", Dt1.ToString())
				.AddValue("Dt2Null", Dt2.ToString())
				.AddValue("Dt3Calling", Dt3.ToString())
				.AddValue("Dt4Entry", Dt4.ToString())
				.AddValue("DesignTime", DesignTime.ToString())
				.AddValue("DesignTimeSet", DesignTimeSet.ToString());
			return staff.ToString();
		}
	}
}
