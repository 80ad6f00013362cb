/*
 * View model for the activation dialog. The constructor reads and verifies any stored license file
 * to set IsActivated and the status text. Its commands either show where the license file is or
 * open EnterSerial with this view model as DataContext. Accepting that dialog sends the PC ident,
 * versions, component id and Serial to SetupService. The callback validates the returned key and
 * signature, writes the license file and sets the shared _state. ShowEnterSerialSTA polls _state
 * and reopens the dialog until the user cancels or activation succeeds.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using RalraTra.Basic.Component;
using RalraTra.Basic.Layer;
using RalraTra.Basic.Message;
using RalraTra.Basic.Util;
using RalraTra.ClientRest.Component;
using RalraTra.ClientWpf.Util;

namespace RalraTra.SelreNo.Activate
{
	public class ActivationVM : NotifyChanges
	{
		public ActivationVM()
		{
			_state = ActivationState.Start;

			SetComponent();

			// Computed once and later passed by ref, so the verification calls may replace it.
			_pcIdent = LicenseUtil.GetPcIdent(_edition);

			ComponentName = _component.Name;
			StatusComp = "Component version: x.y.z\r\nActivation date: yyyymmdd";

			// Inside a design tool only placeholder text is set; no license file is read and both
			// commands stay null.
			if (XamlUtil.IsInDesignTool())
			{
				Serial = _edition == Edition.Trial ? "--- trial ---" : "--- serial ---";
				StatusMsg = "Fault message\r\nNext line of fault message";
			}
			else
			{
				if (_edition == Edition.Trial)
				{
					IsTrial = true;
					Serial = "trial";
				}

				string key = LicenseUtil.LicFileReadKey(LicenseUtil.LicFilepath(ComponentName, _component.CodeBase));
				string message = LicenseUtil.LicFileVerifyLicense(key, _component.CompId, _edition, _component.LicMinVersion, ref _pcIdent);
				IsActivated = string.IsNullOrEmpty(message);

				// Passes the stored key with dateIsJson set, so the activation date is taken out
				// of the verified license.
				SetStatusComp(key, true);

				// A verify message is shown only when a key exists, so a missing license file
				// leaves StatusMsg empty.
				if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(message))
					StatusMsg = "\r\n" + message;

				ShowEnterSerialCommand = new DelegateCommand(ShowEnterSerialFunc);
				ShowIdListCommand = new DelegateCommand(ShowIdListFunc);
			}
		}

		private void Domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			MessageBox.Show("Domain_UnhandledException " + (e.ExceptionObject as Exception)?.Message, ProcesTitle);
		}

		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			MessageBox.Show("App_DispatcherUnhandledException " + e.Exception.Message, ProcesTitle);
		}

		// API
		public bool IsTrial { get; private set; }

		public string ComponentName { get; private set; }

		public string ProcesTitle { get { return "Software Activation"; } }

		private bool _isActivated;

		public bool IsActivated
		{
			get { return _isActivated; }
			set
			{
				if (_isActivated == value)
					return;
				_isActivated = value;
				RaisePropertyChanged(DotNetUtil.GetMemberName(() => IsActivated));
			}
		}

		private string _statusComp;

		public string StatusComp
		{
			get { return _statusComp; }
			set
			{
				if (_statusComp == value)
					return;
				_statusComp = value;
				RaisePropertyChanged(DotNetUtil.GetMemberName(() => StatusComp));
			}
		}

		private string _statusMsg;

		public string StatusMsg
		{
			get { return _statusMsg; }
			set
			{
				if (_statusMsg == value)
					return;
				_statusMsg = value;
				RaisePropertyChanged(DotNetUtil.GetMemberName(() => StatusMsg));
			}
		}

		private string _serial;

		public string Serial
		{
			get { return _serial; }
			set
			{
				if (_serial == value)
					return;
				_serial = value;
				RaisePropertyChanged(DotNetUtil.GetMemberName(() => Serial));
			}
		}

		public DelegateCommand ShowEnterSerialCommand { get; private set; }

		public DelegateCommand ShowIdListCommand { get; private set; }

		public void ShowEnterSerialSTA()
		{
			// If the component is already activated, the loop body never runs.
			_state = IsActivated ? ActivationState.Finished : ActivationState.Start;
			while (_state != ActivationState.Cancel && _state != ActivationState.Finished)
			{
				try
				{
					Thread thread = new Thread(ShowEnterSerial);
					// WPF windows need an STA thread. A foreground thread keeps the process alive
					// while the dialog is open.
					thread.SetApartmentState(ApartmentState.STA);
					thread.IsBackground = false;
					thread.Start();
				}
				catch (Exception except)
				{
					MessageBox.Show("ShowEnterSerialSTA " + except.Message, ProcesTitle);
				}
				// Polls every 200 ms until Cancel or the activation callback moves _state off
				// Start. SomeErr restarts the outer loop with a new dialog.
				while (_state == ActivationState.Start)
					Thread.Sleep(200);
			}
		}

		public void DeleteLicOnUninstall()
		{
			try
			{
				LicenseUtil.LicFileDelete(LicenseUtil.LicFilepath(_component));
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, ProcesTitle);
			}
		}

		/// <summary>
		/// When already activated, this shows where the license file is and sets Cancel to end the
		/// retry loop. Otherwise it clears an earlier "Cancelled" note and reopens the dialog.
		/// </summary>
		private void ShowEnterSerialFunc(CommandInformation ci)
		{
			if (IsActivated)
			{
				string filepath = LicenseUtil.LicFilepath(_component);
				string msg = "The LIC file is located at: {0}\r\nCopy file together with dll.";
				MessageBox.Show(string.Format(msg, filepath), ProcesTitle);
				_state = ActivationState.Cancel;
			}
			else
			{
				if (StatusMsg == Cancell)
					StatusMsg = string.Empty;

				ShowEnterSerial();
			}
		}
		/// <summary>
		/// Shows the full list of PC idents and copies it to the clipboard.
		/// </summary>
		private void ShowIdListFunc(CommandInformation ci)
		{
			XamlUtil.ShowMessageAndCopy(string.Join("\r\n", LicenseUtil.GetPcIdentList(_edition, full: true)), ProcesTitle);
		}

		private void ShowEnterSerial()
		{
			// Resetting to Start makes the polling in ShowEnterSerialSTA wait for this attempt's
			// result.
			_state = ActivationState.Start;
			try
			{
				EnterSerial dlg = new EnterSerial();
				dlg.DataContext = this;

				// EnterSerial's OK button sets DialogResult to true; closing the window any other
				// way cancels.
				if (dlg.ShowDialog() == true)
					Activate();
				else
					Cancel();
			}
			catch (Exception e)
			{
				Cancel();
				MessageBox.Show(e.Message + "\r\n" + e.InnerException?.Message, ProcesTitle);
			}
		}
		private void Cancel()
		{
			_state = ActivationState.Cancel;
			StatusMsg = Cancell;
		}

		/// <summary>
		/// date is either a verified license key (dateIsJson true, date extracted from it) or a
		/// plain date string; when it is empty, only the version line appears.
		/// </summary>
		private void SetStatusComp(string date, bool dateIsJson = false)
		{
			StatusComp = "Component version: " + _component.Version;
			if (!string.IsNullOrEmpty(date))
				StatusComp += "\r\nActivation date: " + (dateIsJson ? LicenseUtil.GetDateFromVerifiedLicense(date, _edition) : date);
		}

		private void Activate()
		{
			StatusMsg = Waiting;

			var setupSvc = new SetupService();
			setupSvc.SessionRest.UrlRoot = _urlRoot;
			// Sets a 5-second timeout only when the client's current timeout differs.
			if (setupSvc.SessionRest.Client.Timeout.TotalSeconds != 5)
				setupSvc.SessionRest.Client.Timeout = new TimeSpan(0, 0, 5);

			SetupRequestDto rqDto = new SetupRequestDto
			{
				PcId = _pcIdent,
				CompVersion = _component.Version,
				MinVersion = _component.LicMinVersion,
				Stats = string.Empty,
				CompId = _component.CompId,
				Serial = Serial
			};
			setupSvc.Activate(rqDto, ActivateReturnAction);
		}
		/// <summary>
		/// Every failure path leaves _state at Start, which is turned into SomeErr at the end so
		/// the retry loop reopens the dialog. Only a validated and written license sets Finished.
		/// </summary>
		private void ActivateReturnAction(SetupResponseDto dto, string svcText)
		{
			string msg = string.Empty;
			if (dto == null || dto.DateString == null)
			{
				msg = dto != null ? dto.ReturnText : "Null svar";
			}
			else
			{
				// A ReturnCode below -99 is treated as a server error, and its ReturnText is shown
				// as it is.
				if (dto.ReturnCode < -99) // Serve error
				{
					msg = dto.ReturnText;
				}
				else
				{
					try
					{
						// Each step returns an empty string on success. The license file is
						// written only after validation passes, and success needs both steps to
						// pass.
						msg = LicenseUtil.ValidateLicense(
							_component.CompId, _edition,
							dto.DateString, Serial, dto.SerialVersion, _component.LicMinVersion,
							dto.ValidKey, dto.ValidSign,
							ref _pcIdent);
						if (msg == string.Empty)
							msg = LicenseUtil.LicFileWrite(
								_edition, LicenseUtil.LicFilepath(_component),
								ComponentName, dto.DateString, Serial, dto.SerialVersion,
								dto.ValidKey, dto.ValidSign);
						if (msg == string.Empty)
						{
							msg = "Activation ok";
							IsActivated = true;
							_state = ActivationState.Finished;
							SetStatusComp(dto.DateString);
						}
						else
							msg = "Activation failure. " + msg;
					}
					catch (System.Security.Cryptography.CryptographicException)
					{
						msg = "Crypto error.";
					}
					catch (FormatException)
					{
						msg = "Format (Base64) error.";
					}
					catch (Exception e)
					{
						msg = "Unhandled error: " + e.GetType().Name;
					}
				}
			}

			if (_state == ActivationState.Start)
				_state = ActivationState.SomeErr;

			StatusMsg = msg;
		}

		private void SetComponent()
		{
			// CompId -1 means a LicenseableComp built from this info skips both the version check
			// and license validation in CreateComponent.
			_component = new ComponentInfo(typeof(ActivationVM), -1, "1.0.0", "1.0.0");
			_edition = Edition.Pro;
			_urlRoot = "https://www.xxx.yyy/";
		}
		// END API

		private ComponentInfo _component;
		private string _pcIdent;
		private Edition _edition;
		private string _urlRoot;
		/// <summary>
		/// Shared between the dialog, the service callback and the polling loop in
		/// ShowEnterSerialSTA.
		/// </summary>
		private ActivationState _state;

		private const string Cancell = "Cancelled";
		private const string Waiting = "Waiting";
	}
}
