// Callback delegates for the messenger (tMessenger, tMessenger<T>, tMessenger<T,U>, tMessageSystem<T,U>).
namespace nMessenger
{
	public delegate void dCallback();
	public delegate void dCallback<T>(T arg1);
	public delegate void dCallback<T, U>(T arg1, U arg2);
}
