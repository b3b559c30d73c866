// Loads content packages (asset bundles) and their dependencies as the content manifest lists them.
using System.Collections.Generic;

namespace JalraRix.PackageDownloader.Downloaders
{
	public interface iPackageDownloader
	{
		void fSetManifest(tManifest manifest);
		bool fBusyFetching(out float progress);
		bool fIsPrefetched(string packageName);
		IEnumerable<float> fLoadPackageAndDependencies(string packageName, bool background);
		IEnumerable<float> fLoadPackageListAndDependencies(string[] packageNames, bool background);
		iDownloadHandle fLoadPackageListAndDependenciesHandle(string[] packageNames, bool background);
		void fClearQueue();
	}
}
