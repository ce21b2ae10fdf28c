using System.Resources;

namespace AldeRiaRes
{
	/// <summary>
	/// The strings of the command editors (Resource.resx): menu items, envelope labels, hot key names.
	/// </summary>
	public static class Resource
	{
		static ResourceManager s_manager;

		public static ResourceManager Manager
		{
			get
			{
				if (s_manager == null)
					s_manager = new ResourceManager("AldeRiaRes.Resource", typeof(Resource).Assembly);
				return s_manager;
			}
		}
	}
}

namespace AldeRiaRes.Properties
{
}
