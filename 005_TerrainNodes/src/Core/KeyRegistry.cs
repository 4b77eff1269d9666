namespace Core
{
	/// <summary>
	/// The section key of a named value in saved data. The key is the name's FNV-1a hash, so it
	/// is the same in every session and every file.
	/// </summary>
	public static class KeyRegistry
	{
		public static int GetKey(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)hash;
		}
	}
}
