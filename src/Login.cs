using System.Net;

namespace TaldeTo
{
	/// <summary>
	/// The login service that TaldeTo hands out. Like the other services it keeps its settings on
	/// Parent, so they are shared with everything else built on the same TaldeTo.
	/// </summary>
	public class Login
	{
		public TaldeTo Parent = null;
		public IWebProxy Proxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.Proxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.Proxy = value; } }
		public bool UsePreconfigProxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.UsePreconfigProxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.UsePreconfigProxy = value; } }

		public Login(TaldeTo parent)
		{
			Parent = parent;
		}
	}
}
