/*
 * Application-wide singleton that turns the shared GlobalsBasic state into display values: a
 * banner text, an environment brush and a zoom factor. The private constructor subscribes to
 * GlobalsBasic.PropertyChanged, so the first read of Instance starts the forwarding. Changes to
 * the relevant properties there are raised again here as SessionText and SessionColor, whose
 * getters rebuild their values from GlobalsBasic on every read. ZoomFactor is the only value
 * stored in this class.
 */
namespace RalraTra.ClientWpf.Util
{
    using System;
    using System.ComponentModel;
    using RalraTra.Basic.Layer;
    using RalraTra.Basic.Util;
    using System.Windows.Media;

    /// <summary>
    /// Diverse information til at kører hele applikationen
    /// </summary>
    public class GlobalsClient : NotifyChanges
    {
        // Singleton basic implementation
        private static GlobalsClient instance;
        private System.Windows.Media.Brush _sessionColor;
        private double _zoomFactor;


        private GlobalsClient()
        {
            GlobalsBasic.Instance.PropertyChanged += GlobalsBasicOnPropertyChanged;
        }

        public static GlobalsClient Instance
        {
            // The instance is created lazily on the first read, without locking.
            get { return instance ?? (instance = new GlobalsClient()); }
        }

        void GlobalsBasicOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var name = propertyChangedEventArgs.PropertyName;
            // Product name, company name, version and environment feed the banner text, so only
            // these re-raise SessionText; the environment also sets SessionColor.
            if ((name == DotNetUtil.GetMemberName(() => GlobalsBasic.Instance.ProductName)) ||
                (name == DotNetUtil.GetMemberName(() => GlobalsBasic.Instance.CompanyName)) ||
                (name == DotNetUtil.GetMemberName(() => GlobalsBasic.Instance.AppVersion)) ||
                (name == DotNetUtil.GetMemberName(() => GlobalsBasic.Instance.IsDataProduction)))
            {
                RaisePropertyChanged(() => SessionText);
            }
            if (name == DotNetUtil.GetMemberName(() => GlobalsBasic.Instance.IsDataProduction))
                RaisePropertyChanged(() => SessionColor);
        }

        public System.Windows.Media.Brush SessionColor
        {
            get
            {
                // A new brush is built on every read; green marks the live environment, red the
                // test one.
                if (GlobalsBasic.Instance.IsDataProduction) 
                    _sessionColor = new SolidColorBrush(System.Windows.Media.Colors.Green); 
                else
                {
                    _sessionColor = new SolidColorBrush(System.Windows.Media.Colors.Red);
                }
                return _sessionColor;
            }
        }

        public double ZoomFactor
        {
            get
            {
                return _zoomFactor;
            }
            set
            {
                // Setting an equal value returns early, so bindings are notified only on a real
                // change. The field starts at 0.
                if (_zoomFactor == value) return;
                _zoomFactor = value;
                RaisePropertyChanged(() => ZoomFactor);
            }
        }
        public string SessionText
        {
            get
            {
                // Without a version, the text ends after the company name and leaves out the
                // version and the environment.
                if (GlobalsBasic.Instance.AppVersion != null)
                {
                    string[] as1 = GlobalsBasic.Instance.AppVersion.Split('.');
                    string version = as1[0] + "." + as1[1] + "." + as1[2];
                    return string.Format("{0} - {1} - version {2} - miljø {3}", GlobalsBasic.Instance.ProductName,
                        GlobalsBasic.Instance.CompanyName, version,
                        GlobalsBasic.Instance.IsDataProduction ? "prod" : "Test");
                }
                else
                    return string.Format("{0} - {1} - ", GlobalsBasic.Instance.ProductName,
                        GlobalsBasic.Instance.CompanyName);
            }
        }
       
    }
}
