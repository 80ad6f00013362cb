using RalraTra.Basic.Layer;

namespace RalraTra.Basic.Util
{
	/// <summary>
	/// Information about the running application, shared by all its parts.
	/// </summary>
	public class GlobalsBasic : NotifyChanges
	{
		private static GlobalsBasic instance;
		private string _productName;
		private string _companyName;
		private string _appVersion;
		private bool _isDataProduction;

		private GlobalsBasic()
		{
		}

		public static GlobalsBasic Instance
		{
			get { return instance ?? (instance = new GlobalsBasic()); }
		}

		public string ProductName
		{
			get { return _productName; }
			set
			{
				if (_productName == value) return;
				_productName = value;
				RaisePropertyChanged(() => ProductName);
			}
		}

		public string CompanyName
		{
			get { return _companyName; }
			set
			{
				if (_companyName == value) return;
				_companyName = value;
				RaisePropertyChanged(() => CompanyName);
			}
		}

		/// <summary>
		/// Dotted version, e.g. "1.2.3.4".
		/// </summary>
		public string AppVersion
		{
			get { return _appVersion; }
			set
			{
				if (_appVersion == value) return;
				_appVersion = value;
				RaisePropertyChanged(() => AppVersion);
			}
		}

		/// <summary>
		/// True when the application works on production data, false on test data.
		/// </summary>
		public bool IsDataProduction
		{
			get { return _isDataProduction; }
			set
			{
				if (_isDataProduction == value) return;
				_isDataProduction = value;
				RaisePropertyChanged(() => IsDataProduction);
			}
		}
	}
}
