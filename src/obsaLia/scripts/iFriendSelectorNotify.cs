// A listener of tFriendSelector: told which friends were chosen when the player sends.
using System.Collections.Generic;

public interface iFriendSelectorNotify
{
    void fOnSend(IEnumerable<tProfile> profiles);
}
