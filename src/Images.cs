using System;
using System.Net;
using System.Web;
using System.IO;
using System.Net.Sockets;
using System.Drawing;

namespace TaldeTo
{
	/// <summary>
	/// Images provides the methods DownloadCheck, DownloadSignature, DownloadReceipt, UploadCheck, UploadSignature, UploadReceipt, GetSignatureImage, GetReceipt, GetEMVReceiptData, and SendReceipt.
	/// </summary>
	public class Images
	{
		/// <summary>
		/// Parent is a reference to the TaldeTo class that owns this Images class
		/// </summary>
		public TaldeTo Parent;
		/// <summary>
		/// The URL of the transaction server
		/// </summary>
		public string transURL { 
			get {
				// Reading or writing any shared setting creates a parent on first use, so an
				// Images built without one still has somewhere to keep its URLs, proxy and debug
				// flag. The same rule holds in each accessor below.
				if (Parent == null) Parent = new TaldeTo();
				return Parent.transURL;
			}
			set {
				if (Parent == null) Parent = new TaldeTo();
				Parent.transURL = value;
			}
		}
		/// <summary>
		/// The URL of the statistics server
		/// </summary>
		public string statsURL {
			get {
				if (Parent == null) Parent = new TaldeTo();
				return Parent.statsURL;
			}
			set {
				if (Parent == null) Parent = new TaldeTo();
				Parent.statsURL = value;
			}
		}
		/// <summary>
		/// The IWebProxy value 
		/// </summary>
		public IWebProxy Proxy {
			get {
				if (Parent == null) Parent = new TaldeTo();
				return Parent.Proxy;
			}
			set {
				if (Parent == null) Parent = new TaldeTo();
				Parent.Proxy = value;
			}
		}
		/// <summary>
		/// Defaults to false, if set to true will use the proxy that was set up in your system preferences.
		/// </summary>
		public bool UsePreconfigProxy {
			get {
				if (Parent == null) Parent = new TaldeTo();
				return Parent.UsePreconfigProxy;
			}
			set {
				if (Parent == null) Parent = new TaldeTo();
				Parent.UsePreconfigProxy = value;
			}
		}
		/// <summary>
		/// Debug flag, if set, will put the raw communications data in the senddata and recvdata fields of returned response classes.
		/// </summary>
		public bool debug {
			get {
				if (Parent == null) Parent = new TaldeTo();
				return Parent.debug;
			}
			set {
				if (Parent == null) Parent = new TaldeTo();
				Parent.debug = value;
			}
		}
		/// <summary>
		/// Creates a new Images class
		/// </summary>
		public Images()
		{
		}
		/// <summary>
		/// Creates a new Images class
		/// </summary>
		/// <param name="Debug">Enables the debug flag</param>
		public Images(bool Debug)
		{
			// This goes through the debug property, so it creates the parent before storing the
			// flag.
			debug = Debug;
		}
		/// <summary>
		/// Creates a new Images class
		/// </summary>
		/// <param name="transurl">The URL of the transaction server.</param>
		/// <param name="statsurl">URL for statistic servers</param>
		public Images(string transurl, string statsurl)
		{
			// Each assignment goes through its property; the first one creates the parent and the
			// second reuses it, so both URLs end up on the same parent.
			transURL = transurl;
			statsURL = statsurl;
		}
		/// <summary>
		/// Creates a new Images class
		/// </summary>
		/// <param name="transurl">The URL of the transaction server</param>
		/// <param name="statsurl">URL for statistic servers</param>
		/// <param name="Debug">Enables the debug flag</param>
		public Images(string transurl, string statsurl, bool Debug)
		{
			transURL = transurl;
			statsURL = statsurl;
			debug = Debug;
		}
		public Images(TaldeTo parent)
		{
			// A shared parent means settings changed through this Images are also seen by every
			// other user of that parent, and the reverse. A null parent is replaced lazily on
			// first property access.
			Parent = parent;
		}
		#region Requests
		/// <summary>
		/// DownloadCheckRequest carries the data for the Images.DownloadCheck method.
		/// </summary>
		public class DownloadCheckRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// The GateId
			/// </summary>
			public int gateid;
    		/// <summary>
    		/// Creates a new DownloadCheckRequest
    		/// </summary>
    		public DownloadCheckRequest()
			{
				// Starts every field from a known empty value, so Serialize never sees null for a
				// field the caller left unset.
				Clear();
			}
    		/// <summary>
    		/// Creates a new DownloadCheckRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="Gateid">The GateId</param>
			public DownloadCheckRequest(string Username,  string Password,  int Gateid)
			{
				// Clear runs first so any field not passed here keeps its empty default; the
				// assignments that follow overwrite those defaults.
				Clear();
				username = Username;
				password = Password;
				gateid = Gateid;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				gateid = 0;
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				)) ; 
			}
		};
		/// <summary>
		/// DownloadReceiptRequest carries the data for the Images.DownloadReceipt method.
		/// </summary>
		public class DownloadReceiptRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// The GateId
			/// </summary>
			public int gateid;
    		/// <summary>
    		/// Creates a new DownloadReceiptRequest
    		/// </summary>
    		public DownloadReceiptRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new DownloadReceiptRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="Gateid">The GateId</param>
			public DownloadReceiptRequest(string Username,  string Password,  int Gateid)
			{
				Clear();
				username = Username;
				password = Password;
				gateid = Gateid;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				gateid = 0;
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				)) ; 
			}
		};
		/// <summary>
		/// DownloadSignatureRequest carries the data for the Images.DownloadSignature method.
		/// </summary>
		public class DownloadSignatureRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// The GateId
			/// </summary>
			public int gateid;
    		/// <summary>
    		/// Creates a new DownloadSignatureRequest
    		/// </summary>
    		public DownloadSignatureRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new DownloadSignatureRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="Gateid">The GateId</param>
			public DownloadSignatureRequest(string Username,  string Password,  int Gateid)
			{
				Clear();
				username = Username;
				password = Password;
				gateid = Gateid;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				gateid = 0;
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				)) ; 
			}
		};
		/// <summary>
		/// UploadCheckRequest carries the data for the Images.UploadCheck method.
		/// </summary>
		public class UploadCheckRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// Client Id 
			/// </summary>
			public int siteid;
			/// <summary>
			/// The GateId.
			/// </summary>
			public int gateid;
			/// <summary>
			/// Image File Type
			/// </summary>
			public string filetype;
			/// <summary>
			/// Stream of Image Data
			/// </summary>
			public string imagedata;
    		/// <summary>
    		/// Creates a new UploadCheckRequest
    		/// </summary>
    		public UploadCheckRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new UploadCheckRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="Siteid">Client Id </param>
    		/// <param name="Gateid">The GateId.</param> 
    		/// <param name="Filetype">Image File Type</param> 
    		/// <param name="Imagedata">Stream of Image Data</param> 
			public UploadCheckRequest(string Username,  string Password,  int Siteid,  int Gateid,  string Filetype,  string Imagedata)
			{
				Clear();
				username = Username;
				password = Password;
				siteid = Siteid;
				gateid = Gateid;
				filetype = Filetype;
				imagedata = Imagedata;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
				gateid = 0;
				filetype = "";
				imagedata = "";
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("siteid", Utility.UrlEncode(siteid.ToString())))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				 +Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype)))
				 +Utility.and(Utility.required("imagedata", Utility.UrlEncode(imagedata)))
				)) ; 
			}
		};
		/// <summary>
		/// UploadReceiptRequest carries the data for the Images.UploadReceipt method.
		/// </summary>
		public class UploadReceiptRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// Client Id 
			/// </summary>
			public int siteid;
			/// <summary>
			/// The GateId.
			/// </summary>
			public int gateid;
			/// <summary>
			/// Image File Type
			/// </summary>
			public string filetype;
			/// <summary>
			/// Stream of Image Data
			/// </summary>
			public string imagedata;
    		/// <summary>
    		/// Creates a new UploadReceiptRequest
    		/// </summary>
    		public UploadReceiptRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new UploadReceiptRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="Siteid">Client Id </param>
    		/// <param name="Gateid">The GateId.</param> 
    		/// <param name="Filetype">Image File Type</param> 
    		/// <param name="Imagedata">Stream of Image Data</param> 
			public UploadReceiptRequest(string Username,  string Password,  int Siteid,  int Gateid,  string Filetype,  string Imagedata)
			{
				Clear();
				username = Username;
				password = Password;
				siteid = Siteid;
				gateid = Gateid;
				filetype = Filetype;
				imagedata = Imagedata;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
				gateid = 0;
				filetype = "";
				imagedata = "";
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("siteid", Utility.UrlEncode(siteid.ToString())))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				 +Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype)))
				 +Utility.and(Utility.required("imagedata", Utility.UrlEncode(imagedata)))
				)) ; 
			}
		};
		/// <summary>
		/// UploadSignatureRequest carries the data for the Images.UploadSignature method.
		/// </summary>
		public class UploadSignatureRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// Client Id 
			/// </summary>
			public int siteid;
			/// <summary>
			/// The GateId.
			/// </summary>
			public int gateid;
			/// <summary>
			/// Image File Type
			/// </summary>
			public string filetype;
			/// <summary>
			/// Stream of Image Data
			/// </summary>
			public string imagedata;
    		/// <summary>
    		/// Creates a new UploadSignatureRequest
    		/// </summary>
    		public UploadSignatureRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new UploadSignatureRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="Siteid">Client Id </param>
    		/// <param name="Gateid">The GateId.</param> 
    		/// <param name="Filetype">Image File Type</param> 
    		/// <param name="Imagedata">Stream of Image Data</param> 
			public UploadSignatureRequest(string Username,  string Password,  int Siteid,  int Gateid,  string Filetype,  string Imagedata)
			{
				Clear();
				username = Username;
				password = Password;
				siteid = Siteid;
				gateid = Gateid;
				filetype = Filetype;
				imagedata = Imagedata;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				siteid = 0;
				gateid = 0;
				filetype = "";
				imagedata = "";
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("siteid", Utility.UrlEncode(siteid.ToString())))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				 +Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype)))
				 +Utility.and(Utility.required("imagedata", Utility.UrlEncode(imagedata)))
				)) ; 
			}
		};
		/// <summary>
		/// GetSignatureImageRequest carries the data for the Images.GetSignatureImage method.
		/// </summary>
		public class GetSignatureImageRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// The GateId.
			/// </summary>
			public int gateid;
			/// <summary>
			/// The file type. (JPG, PNG or GIF)
			/// </summary>
			public string filetype;
			/// <summary>
			/// The width of the image
			/// </summary>
			public int width;
			/// <summary>
			/// The height of the image
			/// </summary>
			public int height;
			/// <summary>
			/// The width of the pen that created the signature
			/// </summary>
			public int penwidth;
			/// <summary>
			/// Image should be transparent
			/// </summary>
			public bool transparent;
			/// <summary>
			/// Number of pixels from edge to show signature
			/// </summary>
			public int edge;
			/// <summary>
			/// Show input border
			/// </summary>
			public bool border;
			/// <summary>
			/// Use the SignatureTest image
			/// </summary>
			public bool testmode;
    		/// <summary>
    		/// Creates a new GetSignatureImageRequest
    		/// </summary>
    		public GetSignatureImageRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new GetSignatureImageRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="Gateid">The GateId.</param> 
    		/// <param name="FileType">The file type. (JPG, PNG or GIF)</param> 
    		/// <param name="Width">The width of the image</param> 
    		/// <param name="Height">The height of the image</param> 
    		/// <param name="PenWidth">The width of the pen that created the signature</param> 
    		/// <param name="Transparent">Image should be transparent</param> 
    		/// <param name="Edge">Number of pixels from edge to show signature</param> 
    		/// <param name="Border">Show input border</param> 
    		/// <param name="TestMode">Use the SignatureTest image</param> 
			public GetSignatureImageRequest(string Username,  string Password,  int Gateid,  string FileType,  int Width,  int Height,  int PenWidth,  bool Transparent,  int Edge,  bool Border,  bool TestMode)
			{
				Clear();
				username = Username;
				password = Password;
				gateid = Gateid;
				filetype = FileType;
				width = Width;
				height = Height;
				penwidth = PenWidth;
				transparent = Transparent;
				edge = Edge;
				border = Border;
				testmode = TestMode;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				gateid = 0;
				// Defaults to JPG with a pen width of 1; width, height and edge start at 0, and
				// the server is left to decide what 0 means.
				filetype = "JPG";
				width = 0;
				height = 0;
				penwidth = 1;
				transparent = false;
				edge = 0;
				border = false;
				testmode = false;
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				 +Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype)))
				 +Utility.and(Utility.required("width", Utility.UrlEncode(width.ToString())))
				 +Utility.and(Utility.required("height", Utility.UrlEncode(height.ToString())))
				 +Utility.and(Utility.required("penwidth", Utility.UrlEncode(penwidth.ToString())))
				 +Utility.and(Utility.required("transparent", Utility.UrlEncode(transparent?"Yes":"No")))
				 +Utility.and(Utility.required("edge", Utility.UrlEncode(edge.ToString())))
				 +Utility.and(Utility.required("border", Utility.UrlEncode(border?"Yes":"No")))
				 +Utility.and(Utility.required("testmode", Utility.UrlEncode(testmode?"Yes":"No")))
				)) ; 
			}
		};
		/// <summary>
		/// GetReceiptRequest carries the data for the Images.GetReceipt method.
		/// </summary>
		public class GetReceiptRequest
		{
			/// <summary>
			/// the username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// the password
			/// </summary>
			public string password;
			/// <summary>
			/// The GateId.
			/// </summary>
			public int gateid;
    		/// <summary>
    		/// Creates a new GetReceiptRequest
    		/// </summary>
    		public GetReceiptRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new GetReceiptRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="GateId">The GateId.</param> 
			public GetReceiptRequest(string Username,  string Password,  int GateId)
			{
				Clear();
				username = Username;
				password = Password;
				gateid = GateId;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				gateid = 0;
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				)) ; 
			}
		};
		/// <summary>
		/// GetEMVReceiptDataRequest carries the data for the Images.GetEMVReceiptData method.
		/// </summary>
		public class GetEMVReceiptDataRequest
		{
			/// <summary>
			/// The username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// The client ID
			/// </summary>
			public string clientid;
			/// <summary>
			/// The password
			/// </summary>
			public string password;
			/// <summary>
			/// The GateId.
			/// </summary>
			public int gateid;
			/// <summary>
			/// Defaulting to Yes, specifies that the output should be returned as xml instead of text data. Use Yes, 1 or anything beginning with Y or T.  Use No, 0 or anything begining with N or F. when not specified, returns xml.
			/// </summary>
			public string xml;
    		/// <summary>
    		/// Creates a new GetEMVReceiptDataRequest
    		/// </summary>
    		public GetEMVReceiptDataRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new GetEMVReceiptDataRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="ClientId">The client ID</param> 
    		/// <param name="Password">The password.</param> 
    		/// <param name="GateId">The GateId.</param> 
    		/// <param name="xml">Defaulting to Yes, specifies that the output should be returned as xml instead of text data. Use Yes, 1 or anything beginning with Y or T.  Use No, 0 or anything begining with N or F. when not specified, returns xml.</param> 
			public GetEMVReceiptDataRequest(string Username,  string ClientId,  string Password,  int GateId,  string xml)
			{
				Clear();
				username = Username;
				clientid = ClientId;
				password = Password;
				gateid = GateId;
				this.xml = xml;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				clientid = "";
				password = "";
				gateid = 0;
				xml = "";
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.defaulted("clientid", String.IsNullOrEmpty(clientid)?"0":Utility.UrlEncode(clientid), "0"))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				 +Utility.and(Utility.required("xml", Utility.UrlEncode(xml)))
				)) ; 
			}
		};
		/// <summary>
		/// SendReceiptRequest carries the data for the Images.SendReceipt method.
		/// </summary>
		public class SendReceiptRequest
		{
			/// <summary>
			/// the username to access the service
			/// </summary>
			public string username;
			/// <summary>
			/// the password
			/// </summary>
			public string password;
			/// <summary>
			/// The GateId.
			/// </summary>
			public int gateid;
			/// <summary>
			/// whether or not to send the receipt by SMS
			/// </summary>
			public string send_sms;
			/// <summary>
			/// the Phone number to send as SMS
			/// </summary>
			public string phone;
			/// <summary>
			/// whether or not to send the receipt by email
			/// </summary>
			public string send_email;
			/// <summary>
			/// The email address to send the receipt to
			/// </summary>
			public string email;
			/// <summary>
			/// whether or not to send a copy of the receipt to ccemail
			/// </summary>
			public string send_cc;
			/// <summary>
			/// CCEmail of receipt to send
			/// </summary>
			public string ccemail;
    		/// <summary>
    		/// Creates a new SendReceiptRequest
    		/// </summary>
    		public SendReceiptRequest()
			{
				Clear();
			}
    		/// <summary>
    		/// Creates a new SendReceiptRequest
    		/// </summary>
    		/// <param name="Username">The username to access the service.</param>
    		/// <param name="Password">The password.</param> 
    		/// <param name="GateId">The GateId.</param> 
    		/// <param name="Send_SMS">whether or not to send the receipt by SMS</param> 
    		/// <param name="Phone">the Phone number to send as SMS</param> 
    		/// <param name="Send_Email">whether or not to send the receipt by email</param> 
    		/// <param name="Email">The email address to send the receipt to</param> 
    		/// <param name="Send_CC">whether or not to send a copy of the receipt to CCEmail</param> 
    		/// <param name="CCEmail">CCEmail of receipt to send</param> 
			public SendReceiptRequest(string Username,  string Password,  int GateId,  string Send_SMS,  string Phone,  string Send_Email,  string Email,  string Send_CC,  string CCEmail)
			{
				Clear();
				username = Username;
				password = Password;
				gateid = GateId;
				send_sms = Send_SMS;
				phone = Phone;
				send_email = Send_Email;
				email = Email;
				send_cc = Send_CC;
				ccemail = CCEmail;
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear()
			{
				username = "";
				password = "";
				gateid = 0;
				send_sms = "";
				phone = "";
				send_email = "";
				email = "";
				send_cc = "";
				ccemail = "";
			}
    		/// <summary>
    		/// Used internally to serialize the object.
    		/// </summary>
    		/// <returns>String containing serialized object</returns>
			public string Serialize()
			{
				return (
				  Utility.parameters(Utility.required("username", Utility.UrlEncode(username))
				 +Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
				 +Utility.and(Utility.required("send_email", Utility.UrlEncode(Utility.yesno(send_email))))
				 +Utility.and(Utility.required("send_sms", Utility.UrlEncode(Utility.yesno(send_sms))))
				 +Utility.and(Utility.required("send_cc", Utility.UrlEncode(Utility.yesno(send_cc))))
				 +Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))
				 +Utility.and(Utility.defaulted("email", Utility.UrlEncode(email), ""))
				 +Utility.and(Utility.defaulted("phone", Utility.UrlEncode(phone), ""))
				 +Utility.and(Utility.defaulted("cc_email", Utility.UrlEncode(ccemail), ""))
				)) ; 
			}
		};
		#endregion
		#region Responses
		/// <summary>
		/// DownloadCheckReply is the response class for the Images.DownloadCheck method.
		/// </summary>
		public class DownloadCheckReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// Image File type
			/// </summary>
			public string filetype;
			/// <summary>
			/// Image File Format
			/// </summary>
			public string fileformat;
			/// <summary>
			/// Stream of the image data
			/// </summary>
			public string imagedata;
			/// <summary>
			/// senddata and recvdata are filled only when debug is set on the owning Images;
			/// otherwise they stay empty as left by Clear.
			/// </summary>
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new DownloadCheckReply
        	/// </summary>
    		public DownloadCheckReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				filetype = "";
				fileformat = "";
				imagedata = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// DownloadReceiptReply is the response class for the Images.DownloadReceipt method.
		/// </summary>
		public class DownloadReceiptReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// Image File type
			/// </summary>
			public string filetype;
			/// <summary>
			/// Image File Format
			/// </summary>
			public string fileformat;
			/// <summary>
			/// Stream of the image data
			/// </summary>
			public string imagedata;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new DownloadReceiptReply
        	/// </summary>
    		public DownloadReceiptReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				filetype = "";
				fileformat = "";
				imagedata = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// DownloadSignatureReply is the response class for the Images.DownloadSignature method.
		/// </summary>
		public class DownloadSignatureReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// Image File type
			/// </summary>
			public string filetype;
			/// <summary>
			/// Image File Format
			/// </summary>
			public string fileformat;
			/// <summary>
			/// Stream of the image data
			/// </summary>
			public string imagedata;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new DownloadSignatureReply
        	/// </summary>
    		public DownloadSignatureReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				filetype = "";
				fileformat = "";
				imagedata = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// UploadCheckReply is the response class for the Images.UploadCheck method.
		/// </summary>
		public class UploadCheckReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// Stream of Result Data
			/// </summary>
			public string datablock;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new UploadCheckReply
        	/// </summary>
    		public UploadCheckReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				datablock = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// UploadReceiptReply is the response class for the Images.UploadReceipt method.
		/// </summary>
		public class UploadReceiptReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// Stream of Result Data
			/// </summary>
			public string datablock;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new UploadReceiptReply
        	/// </summary>
    		public UploadReceiptReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				datablock = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// UploadSignatureReply is the response class for the Images.UploadSignature method.
		/// </summary>
		public class UploadSignatureReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// Stream of Result Data
			/// </summary>
			public string datablock;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new UploadSignatureReply
        	/// </summary>
    		public UploadSignatureReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				datablock = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// GetSignatureImageReply is the response class for the Images.GetSignatureImage method.
		/// </summary>
		public class GetSignatureImageReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// Image Data
			/// </summary>
			public Image image;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new GetSignatureImageReply
        	/// </summary>
    		public GetSignatureImageReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				description = "";
				responseurl = "";
				// image starts as null, not empty, because it is an Image object rather than a
				// string.
				image = null;
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// GetReceiptReply is the response class for the Images.GetReceipt method.
		/// </summary>
		public class GetReceiptReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// Receipt text
			/// </summary>
			public string receipttext;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new GetReceiptReply
        	/// </summary>
    		public GetReceiptReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				responseurl = "";
				description = "";
				receipttext = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// GetEMVReceiptDataReply is the response class for the Images.GetEMVReceiptData method.
		/// </summary>
		public class GetEMVReceiptDataReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// Formal EMV-spec receipt data, specify xml=no to receive text.
			/// </summary>
			public string receipttext;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new GetEMVReceiptDataReply
        	/// </summary>
    		public GetEMVReceiptDataReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				responseurl = "";
				description = "";
				receipttext = "";
				senddata = "";
				recvdata = "";
			}
		};
		/// <summary>
		/// SendReceiptResult is used to carry the status of the attempt
		/// </summary>
		public class SendReceiptResult
		{
			/// <summary>
			/// status of the attempt
			/// </summary>
			public string status;
			/// <summary>
			/// additional info on the attempt
			/// </summary>
			public string info;
        	/// <summary>
        	/// Creates a new SendReceiptResult
        	/// </summary>
    		public SendReceiptResult()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				status = "";
				info = "";
			}
		};
		/// <summary>
		/// SendReceiptReply is the response class for the Images.SendReceipt method.
		/// </summary>
		public class SendReceiptReply
		{
			/// <summary>
			/// The human readable description of the responsecode.
			/// </summary>
			public string response;
			/// <summary>
			/// A numeric code indicating error general or specific
			/// </summary>
			public string responsecode;
			/// <summary>
			/// A formal internet URL allowing for the displaying of the error in a web browser.
			/// </summary>
			public string responseurl;
			/// <summary>
			/// A human readable description of the response code
			/// </summary>
			public string description;
			/// <summary>
			/// Results of the email attempt
			/// </summary>
			public SendReceiptResult email_result;
			/// <summary>
			/// Results of the ccemail attempt
			/// </summary>
			public SendReceiptResult cc_result;
			/// <summary>
			/// Results of the sms attempt
			/// </summary>
			public SendReceiptResult sms_result;
			public string senddata;
			public string recvdata;
			   
        	/// <summary>
        	/// Creates a new SendReceiptReply
        	/// </summary>
    		public SendReceiptReply()
			{
				Clear ();
			}
    		/// <summary>
    		/// Used internally to clear the object.
    		/// </summary>
			public void Clear ()
			{
				response = "";
				responsecode = "";
				responseurl = "";
				description = "";
				// The three result objects stay null unless a SUCCESS reply is parsed, so callers
				// must check them for null on a failed send.
				email_result = null;
				cc_result = null;
				sms_result = null;
				senddata = "";
				recvdata = "";
			}
		};
		#endregion
		/// <summary>
		/// Downloads the check image stored for a transaction.
		/// </summary>
		/// <param name="request">DownloadCheckRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public DownloadCheckReply DownloadCheck(DownloadCheckRequest request, int timeout=60)
		{
			DownloadCheckReply reply = new DownloadCheckReply();
			// Image and receipt calls go to statsURL, not transURL.
			string url = statsURL + "/wswebservices/images.asmx/DownloadCheck";
			string senddata = request.Serialize();
			// A timeout of 0 is treated as the 60-second default, while a negative value is passed
			// through unchanged.
			if (timeout == 0) timeout = 60;
			HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
			// Copies the raw exchange before the status check, so debug data is available even on
			// failure.
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			// Any response other than SUCCESS, ignoring case and surrounding spaces, returns only
			// the transport's status fields; the image fields stay empty.
			if (repl.response.Trim().ToUpper() != "SUCCESS") {
				reply.response = repl.response;
				reply.responsecode = repl.responsecode;
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				return reply;
			}
			// On success every field is read again from the received XML, so the server's own
			// response and responsecode replace the transport's values.
			String xml = repl.recvdata;
			reply.response = Utility.XMLExtract(xml,"response");
			reply.responsecode = Utility.XMLExtract(xml,"responsecode");
			reply.description = Utility.XMLExtract(xml,"description");
			reply.responseurl = Utility.XMLExtract(xml,"responseurl");
			reply.filetype = Utility.XMLExtract(xml,"filetype");
			reply.fileformat = Utility.XMLExtract(xml,"fileformat");
			// imagedata stays as the string found in the XML; it is not decoded into bytes here.
			reply.imagedata = Utility.XMLExtract(xml,"imagedata");
			return reply;
		}
		/// <summary>
		/// Downloads the signature image stored for a transaction.
		/// </summary>
		/// <param name="request">DownloadSignatureRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public DownloadSignatureReply DownloadSignature(DownloadSignatureRequest request, int timeout=60)
		{
			DownloadSignatureReply reply = new DownloadSignatureReply();
			string url = statsURL + "/wswebservices/images.asmx/DownloadSignature";
			string senddata = request.Serialize();
			// A timeout of 0 is replaced by 60 seconds; other values are passed through.
			if (timeout == 0) timeout = 60;
			HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			// Only a SUCCESS transport status leads to parsing the reply body.
			if (repl.response.Trim().ToUpper() != "SUCCESS") {
				reply.response = repl.response;
				reply.responsecode = repl.responsecode;
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				return reply;
			}
			String xml = repl.recvdata;
			reply.response = Utility.XMLExtract(xml,"response");
			reply.responsecode = Utility.XMLExtract(xml,"responsecode");
			reply.description = Utility.XMLExtract(xml,"description");
			reply.responseurl = Utility.XMLExtract(xml,"responseurl");
			reply.filetype = Utility.XMLExtract(xml,"filetype");
			reply.fileformat = Utility.XMLExtract(xml,"fileformat");
			reply.imagedata = Utility.XMLExtract(xml,"imagedata");
			return reply;
		}
		/// <summary>
		/// Downloads the receipt image stored for a transaction.
		/// </summary>
		/// <param name="request">DownloadReceiptRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public DownloadReceiptReply DownloadReceipt(DownloadReceiptRequest request, int timeout=60)
		{
			DownloadReceiptReply reply = new DownloadReceiptReply();
			string url = statsURL + "/wswebservices/images.asmx/DownloadReceipt";
			string senddata = request.Serialize();
			// A timeout of 0 is replaced by 60 seconds; other values are passed through.
			if (timeout == 0) timeout = 60;
			HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			// Only a SUCCESS transport status leads to parsing the reply body.
			if (repl.response.Trim().ToUpper() != "SUCCESS") {
				reply.response = repl.response;
				reply.responsecode = repl.responsecode;
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				return reply;
			}
			String xml = repl.recvdata;
			reply.response = Utility.XMLExtract(xml,"response");
			reply.responsecode = Utility.XMLExtract(xml,"responsecode");
			reply.description = Utility.XMLExtract(xml,"description");
			reply.responseurl = Utility.XMLExtract(xml,"responseurl");
			reply.filetype = Utility.XMLExtract(xml,"filetype");
			reply.fileformat = Utility.XMLExtract(xml,"fileformat");
			reply.imagedata = Utility.XMLExtract(xml,"imagedata");
			return reply;
		}
		/// <summary>
		/// Uploads a check image for a transaction.
		/// </summary>
		/// <param name="request">UploadCheckRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public UploadCheckReply UploadCheck(UploadCheckRequest request, int timeout=60)
		{
			UploadCheckReply reply = new UploadCheckReply();
			string url = statsURL + "/wswebservices/images.asmx/UploadCheck";
			string senddata = request.Serialize();
			// A timeout of 0 is replaced by 60 seconds; other values are passed through.
			if (timeout == 0) timeout = 60;
			HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			// On a failed transport the datablock field stays empty.
			if (repl.response.Trim().ToUpper() != "SUCCESS") {
				reply.response = repl.response;
				reply.responsecode = repl.responsecode;
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				return reply;
			}
			String xml = repl.recvdata;
			reply.response = Utility.XMLExtract(xml,"response");
			reply.responsecode = Utility.XMLExtract(xml,"responsecode");
			reply.description = Utility.XMLExtract(xml,"description");
			reply.responseurl = Utility.XMLExtract(xml,"responseurl");
			reply.datablock = Utility.XMLExtract(xml,"datablock");
			return reply;
		}
		/// <summary>
		/// Uploads a signature image for a transaction.
		/// </summary>
		/// <param name="request">UploadSignatureRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public UploadSignatureReply UploadSignature(UploadSignatureRequest request, int timeout=60)
		{
			UploadSignatureReply reply = new UploadSignatureReply();
			string url = statsURL + "/wswebservices/images.asmx/UploadSignature";
			string senddata = request.Serialize();
			// A timeout of 0 is replaced by 60 seconds; other values are passed through.
			if (timeout == 0) timeout = 60;
			HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			// On a failed transport the datablock field stays empty.
			if (repl.response.Trim().ToUpper() != "SUCCESS") {
				reply.response = repl.response;
				reply.responsecode = repl.responsecode;
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				return reply;
			}
			String xml = repl.recvdata;
			reply.response = Utility.XMLExtract(xml,"response");
			reply.responsecode = Utility.XMLExtract(xml,"responsecode");
			reply.description = Utility.XMLExtract(xml,"description");
			reply.responseurl = Utility.XMLExtract(xml,"responseurl");
			reply.datablock = Utility.XMLExtract(xml,"datablock");
			return reply;
		}
		/// <summary>
		/// Uploads a receipt image for a transaction.
		/// </summary>
		/// <param name="request">UploadReceiptRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public UploadReceiptReply UploadReceipt(UploadReceiptRequest request, int timeout=60)
		{
			UploadReceiptReply reply = new UploadReceiptReply();
			string url = statsURL + "/wswebservices/images.asmx/UploadReceipt";
			string senddata = request.Serialize();
			// A timeout of 0 is replaced by 60 seconds; other values are passed through.
			if (timeout == 0) timeout = 60;
			HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			// On a failed transport the datablock field stays empty.
			if (repl.response.Trim().ToUpper() != "SUCCESS") {
				reply.response = repl.response;
				reply.responsecode = repl.responsecode;
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				return reply;
			}
			String xml = repl.recvdata;
			reply.response = Utility.XMLExtract(xml,"response");
			reply.responsecode = Utility.XMLExtract(xml,"responsecode");
			reply.description = Utility.XMLExtract(xml,"description");
			reply.responseurl = Utility.XMLExtract(xml,"responseurl");
			reply.datablock = Utility.XMLExtract(xml,"datablock");
			return reply;
		}
		/// <summary>
		/// Renders the signature of a transaction as an image.
		/// </summary>
		/// <param name="request">GetSignatureImageRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public GetSignatureImageReply GetSignatureImage(GetSignatureImageRequest request, int timeout=60)
		{
			GetSignatureImageReply reply = new GetSignatureImageReply();
			string url = statsURL + "/wswebservices/GetSignatureImage.ashx";
			string senddata = request.Serialize();
			if (timeout == 0) timeout = 60;
			// The image endpoint returns binary data, so this uses the image variant of the post,
			// and there is no SUCCESS branch; the transport's own status is copied across as is.
			HttpPostReplyImage repl = Utility.HttpPostImage(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			reply.response = repl.response;
			// The image and text replies carry responsecode as a non-string, so it is converted
			// here to match the string field.
			reply.responsecode = repl.responsecode.ToString();
			reply.description = repl.description;
			reply.responseurl = repl.responseurl;
			// image is whatever the transport decoded and may be null when no image came back.
			reply.image = repl.datablock;
			return reply;
		}
		/// <summary>
		/// Retrieves the receipt text of a transaction.
		/// </summary>
		/// <param name="request">GetReceiptRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public GetReceiptReply GetReceipt(GetReceiptRequest request, int timeout=60)
		{
			GetReceiptReply reply = new GetReceiptReply();
			string url = statsURL + "/wswebservices/getreceipt.asp";
			string senddata = request.Serialize();
			if (timeout == 0) timeout = 60;
			// getreceipt returns plain text, so the text variant of the post is used and its
			// datablock becomes receipttext directly.
			HttpPostReplyText repl = Utility.HttpPostText(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			reply.response = repl.response;
			// Converted to a string to match the field's type.
			reply.responsecode = repl.responsecode.ToString();
			reply.description = repl.description;
			reply.responseurl = repl.responseurl;
			reply.receipttext = repl.datablock;
			return reply;
		}
		/// <summary>
		/// Retrieves the EMV receipt data of a transaction, as xml or as text.
		/// </summary>
		/// <param name="request">GetEMVReceiptDataRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public GetEMVReceiptDataReply GetEMVReceiptData(GetEMVReceiptDataRequest request, int timeout=60)
		{
			GetEMVReceiptDataReply reply = new GetEMVReceiptDataReply();
			string url = statsURL + "/wswebservices/GetEMVReceiptData.asp";
			string senddata = request.Serialize();
			if (timeout == 0) timeout = 60;
			// As the field's contract says, 0 or anything beginning with N or F is read as text;
			// every other value, the empty default included, takes the xml path.
			if (Utility.safe_str_to_bool(request.xml, true)) {
				HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
				if (debug) {
					reply.senddata = repl.senddata;
					reply.recvdata = repl.recvdata;
				}
				if (repl.response.Trim().ToUpper() != "SUCCESS") {
					reply.response = repl.response;
					reply.responsecode = repl.responsecode;
					reply.description = repl.description;
					reply.responseurl = repl.responseurl;
					return reply;
				}
				String xml = repl.recvdata;
				reply.response = Utility.XMLExtract(xml,"response");
				reply.responsecode = Utility.XMLExtract(xml,"responsecode");
				reply.description = Utility.XMLExtract(xml,"description");
				reply.responseurl = Utility.XMLExtract(xml,"responseurl");
				// Only the inner text of datablock is extracted, so it is wrapped again to keep
				// receipttext a single well-formed element, e.g. inner "<a/>" becomes
				// "<datablock><a/></datablock>".
				reply.receipttext = "<datablock>" + Utility.XMLExtract(xml,"datablock") + "</datablock>";
			} else {
				// 0, No, False and the like land here, and the reply is treated as plain text.
				HttpPostReplyText repl = Utility.HttpPostText(url, senddata, timeout, Proxy, UsePreconfigProxy);
				if (debug) {
					reply.senddata = repl.senddata;
					reply.recvdata = repl.recvdata;
				}
				reply.response = repl.response;
				reply.responsecode = repl.responsecode.ToString();
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				reply.receipttext = repl.datablock;
			}
			return reply;
		}
		/// <summary>
		/// Sends the receipt of a transaction by email, copy email and/or SMS.
		/// </summary>
		/// <param name="request">SendReceiptRequest specifies the information for the request.</param>
		/// <param name="timeout">Specifies the timeout for any communications in seconds. Defaults to 60 seconds.</param>
		/// <returns>Returns the reply with filled fields specified or empty fields with the specified errors.</returns>
		public SendReceiptReply SendReceipt(SendReceiptRequest request, int timeout=60)
		{
			SendReceiptReply reply = new SendReceiptReply();
			string url = statsURL + "/wswebservices/sendreceipt.asp";
			string senddata = request.Serialize();
			// A timeout of 0 is replaced by 60 seconds; other values are passed through.
			if (timeout == 0) timeout = 60;
			HttpPostReply repl = Utility.HttpPost(url, senddata, timeout, Proxy, UsePreconfigProxy);
			if (debug) {
				reply.senddata = repl.senddata;
				reply.recvdata = repl.recvdata;
			}
			// On a failed transport the three result objects remain null.
			if (repl.response.Trim().ToUpper() != "SUCCESS") {
				reply.response = repl.response;
				reply.responsecode = repl.responsecode;
				reply.description = repl.description;
				reply.responseurl = repl.responseurl;
				return reply;
			}
			String xml = repl.recvdata;
			reply.response = Utility.XMLExtract(xml,"response");
			reply.responsecode = Utility.XMLExtract(xml,"responsecode");
			reply.description = Utility.XMLExtract(xml,"description");
			reply.responseurl = Utility.XMLExtract(xml,"responseurl");
			// Each channel's block is pulled out first and then searched for its own status and
			// info, since all three blocks use the same inner tag names.
			String email_result = Utility.XMLExtract(xml,"email_result");
			String cc_result = Utility.XMLExtract(xml,"cc_result");
			String sms_result = Utility.XMLExtract(xml,"sms_result");
			// On success all three result objects are always created, even for channels that were
			// not requested; their fields are then whatever extraction returns for a missing
			// block.
			reply.email_result = new SendReceiptResult();
			reply.email_result.status = Utility.XMLExtract(email_result,"status");
			reply.email_result.info = Utility.XMLExtract(email_result,"info");
			reply.cc_result = new SendReceiptResult();
			reply.cc_result.status = Utility.XMLExtract(cc_result,"status");
			reply.cc_result.info = Utility.XMLExtract(cc_result,"info");
			reply.sms_result = new SendReceiptResult();
			reply.sms_result.status = Utility.XMLExtract(sms_result,"status");
			reply.sms_result.info = Utility.XMLExtract(sms_result,"info");
			return reply;
		}
	}
}
