using System;
using System.Net;


/******************************************
This is the root object that you use to access
all TaldeTo services.
********************************************/

namespace TaldeTo
{
	/// <summary>
	/// Each service is built lazily on first access and then reused; none of the getters lock, so
	/// concurrent first access may build two instances.
	/// </summary>
	public class TaldeTo
	{
		////////// configuration ////////////

		public bool _Debug = false;
		public bool debug { get { return _Debug; } set { _Debug = value; } }
		
		// critical API url
		// set these to change them programatically
		public string _transURL = "https://trans.gateway.example";
		public string transURL { 
			get { 
				// A field set directly to blanks is still served as the default, so callers never
				// see an empty address; a null field throws here.
				if (_transURL.Trim().Length > 0) return _transURL;
				return default_transURL;
			} 
			set {
				// Whitespace-only or empty input falls back to the built-in production address
				// rather than storing a blank URL; a null value throws on Trim.
				string newvalue = (value.Trim().Length == 0)?default_transURL:value;
				if (_transURL != newvalue) _transURL = newvalue;
			} 
		}

		public string _statsURL = "https://stats.gateway.example";
		public string statsURL { 
			get { 
				if (_statsURL.Trim().Length > 0) return _statsURL;
				return default_statsURL;
			} 
			set {
				string newvalue = (value.Trim().Length == 0)?default_statsURL:value;
				if (_statsURL != newvalue) _statsURL = newvalue;
			} 
		}

		public string version = "1.0.0";

		// Web Proxy
		// - Instead of setting a proxy here you may consider allowing the application to use the default sytem proxy
		// - System proxy is enabled with property UsePreconfigProxy
		private IWebProxy _Proxy = null;
		public IWebProxy Proxy { get { return _Proxy; } set { _Proxy = value; } }

		private bool _usePreconfigProxy = false;
		public bool UsePreconfigProxy { 
			get { return _usePreconfigProxy; } 
			set {
				// Each service's setter writes back to this property, so an unchanged value ends
				// that round trip here. Services read the flag from here, so ones created later
				// see it too.
				if (_usePreconfigProxy == value) return;
				_usePreconfigProxy = value;
				if (_Login != null) _Login.UsePreconfigProxy = _usePreconfigProxy;
				if (_Transact != null) _Transact.UsePreconfigProxy = _usePreconfigProxy;
				if (_Reports != null) _Reports.UsePreconfigProxy = _usePreconfigProxy;
				if (_Images != null) _Images.UsePreconfigProxy = _usePreconfigProxy;
				if (_Sessions != null) _Sessions.UsePreconfigProxy = _usePreconfigProxy;
			} 
		}

		// we hard wire these urls for a good reason
		public static string default_transURL = "https://trans.gateway.example";
		public static string default_statsURL = "https://stats.gateway.example";
		/// <summary>
		/// Test defaults use plain http and one host for both transaction and stats traffic.
		/// </summary>
		public static string default_test_transURL = "http://test.gateway.example";
		public static string default_test_statsURL = "http://test.gateway.example";

		// code instances
		public Login _Login;
		public Login Login 
		{ 
			get {
				if (_Login == null) {
					_Login = new Login(this);
					// The proxy is copied once at creation, so changing Proxy afterwards does not
					// reach services already handed out.
					_Login.Proxy = _Proxy;
				}
				return _Login; 
			}
		}

		public Transact _Transact;
		public Transact Transact 
		{ 
			get {
				if (_Transact == null) {
					_Transact = new Transact(this);
					_Transact.Proxy = _Proxy;
				}
				return _Transact; 
			}
		}

		public Reports _Reports;
		public Reports Reports 
		{ 
			get {
				if (_Reports == null) {
					_Reports = new Reports(this);
					_Reports.Proxy = _Proxy;
				}
				return _Reports; 
			}
		}

		public Images _Images;
		public Images Images 
		{ 
			get {
				if (_Images == null) {
					_Images = new Images(this);
					_Images.Proxy = _Proxy;
				}
				return _Images; 
			}
		}

		public Sessions _Sessions;
		public Sessions Sessions 
		{ 
			get {
				if (_Sessions == null) {
					_Sessions = new Sessions(this);
					_Sessions.Proxy = _Proxy;
				}
				return _Sessions; 
			}
		}

		public Validate _Validate;
		public Validate Validate { get { 
				// Validate is built without this root object and gets no proxy setting.
				if (_Validate == null) _Validate = new Validate(); 
				return _Validate; 
			} 
		}
	}
}
