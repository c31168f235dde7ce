namespace TaldeTo
{
	/// <summary>
	/// The validation service that TaldeTo hands out. It is built without the root object and
	/// keeps no settings.
	/// </summary>
	public class Validate
	{
		public Validate()
		{
		}
	}
}
