// A listener of tFriendCheckbox: told when the friend's box is checked or unchecked.
public interface iFriendCheckboxNotify
{
    void fOnChecked(bool isChecked, tProfile profile);
}
