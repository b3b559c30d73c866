// The progress of a package download started through iPackageDownloader.
namespace JalraRix.PackageDownloader.Downloaders
{
	public interface iDownloadHandle
	{
		float Progress { get; }
		int ArbitronUnits { get; }
		bool TimedOut { get; }
		bool IsDone { get; }
	}
}
