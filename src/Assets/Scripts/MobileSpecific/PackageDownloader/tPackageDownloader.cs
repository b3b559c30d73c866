// Fetches the manifest's packages, dependencies first, from the content location (PlayerPrefs cContentUrlKey: a
// 127.0.0.1 URL), checks each one's CRC32 and keeps it under persistentDataPath. Packages the manifest
// does not name ship with the game. Work advances whenever a caller polls or iterates (once a frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace JalraRix.PackageDownloader.Downloaders
{
	public class tPackageDownloader : iPackageDownloader
	{
		/// <summary>
		/// Key of the base URL in PlayerPrefs. It is read again as each package's fetch starts.
		/// When it is empty, each queued package is logged and counted as done without a fetch.
		/// </summary>
		public const string cContentUrlKey = "tPackageDownloader.ContentUrl";
		/// <summary>
		/// Seconds of real time a fetch may run before fUpdate gives it up.
		/// </summary>
		private const float cFetchTimeout = 30.0f;

		private static uint[] mCrcTable;

		private tManifest mManifest = tManifest.fCreateEmpty();
		private readonly List<tManifest.sEntry> mQueue = new List<tManifest.sEntry>();
		/// <summary>
		/// Valid only while mFetch is not null; it names the package being fetched.
		/// </summary>
		private tManifest.sEntry mCurrent;
		private WWW mFetch;
		private float mFetchStart;
		/// <summary>
		/// Packages finished (kept, failed or skipped) since the queue last ran empty; it goes back
		/// to 0 once nothing is queued or in flight.
		/// </summary>
		private int mBatchDone;

		public void fSetManifest(tManifest manifest)
		{
			// With an empty manifest every name is unknown, so nothing is queued and fIsPrefetched
			// answers true.
			mManifest = manifest ?? tManifest.fCreateEmpty();
		}

		public bool fBusyFetching(out float progress)
		{
			fUpdate();
			int left = mQueue.Count + ((mFetch != null) ? 1 : 0);
			// Example: 2 done, one fetch at 0.5 and 1 queued give left 2 and (2 + 0.5) / (2 + 2) =
			// 0.625.
			progress = (left == 0) ? 1.0f : (mBatchDone + ((mFetch != null) ? mFetch.progress : 0.0f)) / (mBatchDone + left);
			return left > 0;
		}

		public bool fIsPrefetched(string packageName)
		{
			tManifest.sEntry entry;
			return !fTryGetEntry(packageName, out entry) || File.Exists(fKeptPath(entry));
		}

		public IEnumerable<float> fLoadPackageAndDependencies(string packageName, bool background)
		{
			return fLoadPackageListAndDependencies(new string[] { packageName }, background);
		}

		/// <summary>
		/// Nothing is queued until the first MoveNext, and each step polls the handle, which
		/// advances the downloads. It ends with 1 even when packages failed.
		/// </summary>
		public IEnumerable<float> fLoadPackageListAndDependencies(string[] packageNames, bool background)
		{
			iDownloadHandle handle = fLoadPackageListAndDependenciesHandle(packageNames, background);
			while (!handle.IsDone)
			{
				yield return handle.Progress;
			}
			yield return 1.0f;
		}

		public iDownloadHandle fLoadPackageListAndDependenciesHandle(string[] packageNames, bool background)
		{
			List<tManifest.sEntry> wanted = new List<tManifest.sEntry>();
			HashSet<string> seen = new HashSet<string>();
			foreach (string name in packageNames)
			{
				fAddWithDependencies(name, wanted, seen);
			}
			// Dependencies come first in wanted. In the foreground, wanted entries move to the
			// queue's front in that order: queue [X, B] with wanted [A, B] becomes [A, X, B], then
			// [A, B, X]. An entry already in flight is left alone.
			int front = 0;
			foreach (tManifest.sEntry entry in wanted)
			{
				bool inFlight = (mFetch != null) && (mCurrent.Name == entry.Name);
				bool queued = mQueue.Exists(e => e.Name == entry.Name);
				if (background)
				{
					if (!inFlight && !queued)
					{
						mQueue.Add(entry);
					}
				}
				else if (!inFlight)
				{
					mQueue.RemoveAll(e => e.Name == entry.Name);
					mQueue.Insert(front++, entry);
				}
			}
			fUpdate();
			// The handle watches only packages missing at this call; with none, it is done at once
			// with progress 1.
			return new tHandle(this, wanted);
		}

		public void fClearQueue()
		{
			mQueue.Clear();
			// A fetch in flight is forgotten and its bytes are never kept; handles then count the
			// dropped packages as failed.
			mFetch = null;
			mBatchDone = 0;
		}

		private void fAddWithDependencies(string name, List<tManifest.sEntry> wanted, HashSet<string> seen)
		{
			tManifest.sEntry entry;
			// seen stops cycles and repeats. An unknown name is skipped along with its
			// dependencies, while a package already on disk still has its dependencies walked.
			if (!seen.Add(name) || !fTryGetEntry(name, out entry))
			{
				return;
			}
			if (entry.Dependencies != null)
			{
				foreach (string dependency in entry.Dependencies)
				{
					fAddWithDependencies(dependency, wanted, seen);
				}
			}
			if (!File.Exists(fKeptPath(entry)))
			{
				wanted.Add(entry);
			}
		}

		private bool fTryGetEntry(string name, out tManifest.sEntry entry)
		{
			try
			{
				entry = mManifest[name];
				return true;
			}
			catch (KeyNotFoundException)
			{
				entry = default(tManifest.sEntry);
				return false;
			}
		}

		private bool fIsPending(string name)
		{
			return ((mFetch != null) && (mCurrent.Name == name)) || mQueue.Exists(e => e.Name == name);
		}

		private void fUpdate()
		{
			// Only one fetch runs at a time: a running one within the timeout ends the call, and a
			// timed-out, failed or finished one is settled and counted, never queued again.
			if (mFetch != null)
			{
				if (!mFetch.isDone)
				{
					if (Time.realtimeSinceStartup - mFetchStart < cFetchTimeout)
					{
						return;
					}
					Debug.LogError("tPackageDownloader: timed out fetching " + mFetch.url);
				}
				else if (!string.IsNullOrEmpty(mFetch.error))
				{
					Debug.LogError("tPackageDownloader: could not fetch " + mFetch.url + ": " + mFetch.error);
				}
				else
				{
					try
					{
						// A CRC refusal or a write error is only logged, so the package ends
						// neither kept nor pending and handles count it as failed.
						fKeep(mCurrent, mFetch.bytes);
					}
					catch (Exception ex)
					{
						Debug.LogError("tPackageDownloader: could not keep " + mCurrent.Name + ": " + ex.Message);
					}
				}
				mFetch = null;
				mBatchDone++;
			}
			while ((mFetch == null) && (mQueue.Count > 0))
			{
				mCurrent = mQueue[0];
				mQueue.RemoveAt(0);
				string location = PlayerPrefs.GetString(cContentUrlKey, "");
				if (File.Exists(fKeptPath(mCurrent)))
				{
					mBatchDone++;
					continue;
				}
				if (location.Length == 0)
				{
					Debug.LogError("tPackageDownloader: no content location set (PlayerPrefs " + cContentUrlKey + ") for " + mCurrent.Name);
				}
				else
				{
					// Joins with exactly one slash: location "base/" and RelativeUrl "/a.pkg" give
					// "base/a.pkg".
					mFetch = new WWW(location.TrimEnd('/') + "/" + mCurrent.RelativeUrl.TrimStart('/'));
					mFetchStart = Time.realtimeSinceStartup;
					return;
				}
				mBatchDone++;
			}
			mBatchDone = 0;
		}

		private void fKeep(tManifest.sEntry entry, byte[] bytes)
		{
			uint crc = fCrc32(bytes);
			if (!fCrcMatches(entry.CRC32, crc))
			{
				Debug.LogError("tPackageDownloader: refused " + entry.Name + ": CRC32 " + crc + " does not match the manifest's " + entry.CRC32);
				return;
			}
			string path = fKeptPath(entry);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, bytes);
		}

		private static string fKeptPath(tManifest.sEntry entry)
		{
			// The version is in the file name, so a manifest with a new version makes the package
			// count as missing again.
			return Path.Combine(Application.persistentDataPath, "Packages", entry.Name + "_" + entry.Version);
		}

		// The manifest writes a CRC32 as Unity does, an unsigned decimal (0 or empty: not checked).
		private static bool fCrcMatches(string expected, uint actual)
		{
			uint value;
			if (string.IsNullOrEmpty(expected))
			{
				return true;
			}
			// NumberStyles.None accepts only digits, so a sign, spaces or hex fail to parse and
			// the package is refused.
			return uint.TryParse(expected, NumberStyles.None, CultureInfo.InvariantCulture, out value) && ((value == 0) || (value == actual));
		}

		/// <summary>
		/// The standard CRC-32 (reflected polynomial 0xEDB88320, starting value and final XOR
		/// 0xFFFFFFFF), so an empty array gives 0.
		/// </summary>
		private static uint fCrc32(byte[] bytes)
		{
			if (mCrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
					}
					table[n] = c;
				}
				mCrcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in bytes)
			{
				crc = mCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}

		private class tHandle : iDownloadHandle
		{
			private readonly tPackageDownloader mOwner;
			private readonly List<tManifest.sEntry> mEntries;

			public tHandle(tPackageDownloader owner, List<tManifest.sEntry> entries)
			{
				mOwner = owner;
				mEntries = entries;
			}

			public float Progress
			{
				get
				{
					int kept, pending, failed;
					fCount(out kept, out pending, out failed);
					// Counts only kept packages, so any failure holds it below 1.
					return (mEntries.Count == 0) ? 1.0f : (float)kept / mEntries.Count;
				}
			}

			public int ArbitronUnits { get { return mEntries.Count; } }

			/// <summary>
			/// True for any failure, not only a timeout: a fetch error, a CRC refusal, no content
			/// location, or fClearQueue.
			/// </summary>
			public bool TimedOut
			{
				get
				{
					int kept, pending, failed;
					fCount(out kept, out pending, out failed);
					return failed > 0;
				}
			}

			public bool IsDone
			{
				get
				{
					int kept, pending, failed;
					fCount(out kept, out pending, out failed);
					return pending == 0;
				}
			}

			private void fCount(out int kept, out int pending, out int failed)
			{
				// Each reading polls the owner, so watching a handle is what advances the
				// downloads; a package neither on disk nor pending counts as failed.
				mOwner.fUpdate();
				kept = pending = failed = 0;
				foreach (tManifest.sEntry entry in mEntries)
				{
					if (File.Exists(fKeptPath(entry)))
					{
						kept++;
					}
					else if (mOwner.fIsPending(entry.Name))
					{
						pending++;
					}
					else
					{
						failed++;
					}
				}
			}
		}
	}
}
