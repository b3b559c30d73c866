// The package downloader when every package ships with the game: all are present, loads finish at once.
using System.Collections.Generic;

namespace JalraRix.PackageDownloader.Downloaders
{
	public class tLocalPackageDownloader : iPackageDownloader
	{
		public void fSetManifest(tManifest manifest)
		{
		}

		public bool fBusyFetching(out float progress)
		{
			progress = 1.0f;
			return false;
		}

		public bool fIsPrefetched(string packageName)
		{
			return true;
		}

		public IEnumerable<float> fLoadPackageAndDependencies(string packageName, bool background)
		{
			yield return 1.0f;
		}

		public IEnumerable<float> fLoadPackageListAndDependencies(string[] packageNames, bool background)
		{
			yield return 1.0f;
		}

		public iDownloadHandle fLoadPackageListAndDependenciesHandle(string[] packageNames, bool background)
		{
			return new tDoneHandle();
		}

		public void fClearQueue()
		{
		}

		private class tDoneHandle : iDownloadHandle
		{
			public float Progress { get { return 1.0f; } }
			public int ArbitronUnits { get { return 0; } }
			public bool TimedOut { get { return false; } }
			public bool IsDone { get { return true; } }
		}
	}
}
