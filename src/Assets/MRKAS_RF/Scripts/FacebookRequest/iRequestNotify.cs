// A listener of tRequestManager's received requests.
using System.Collections.Generic;

public interface iRequestNotify
{
	void fOnRequestAppLaunch();
	void fOnRequestRemoved(string requestId);
	void fOnRequestsRefreshed(IEnumerable<iRequest> requests);
}
