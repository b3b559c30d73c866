// The content manifest: one entry per package, by name.
using System.Collections.Generic;

namespace JalraRix.PackageDownloader
{
	/// <summary>
	/// Entries are keyed by package name: reading an unknown name throws KeyNotFoundException,
	/// while setting adds or replaces an entry. fCreateEmpty returns a manifest with no entries.
	/// </summary>
	public class tManifest
	{
		public struct sEntry
		{
			public long Id;
			public string Name;
			public string RelativeUrl;
			public int Version;
			public string[] Dependencies;
			public string CRC32;
		}

		private readonly Dictionary<string, sEntry> mEntries = new Dictionary<string, sEntry>();

		public static tManifest fCreateEmpty()
		{
			return new tManifest();
		}

		public sEntry this[string name]
		{
			get { return mEntries[name]; }
			set { mEntries[name] = value; }
		}
	}
}
