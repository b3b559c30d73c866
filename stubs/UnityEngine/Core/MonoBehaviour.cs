// Stand-in for Unity's MonoBehaviour (UnityEngine): coroutines, Invoke family, print.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Magic.InvokeForRoutine(this, methodName, value);
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName, null); }
		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, null, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Finish(); }
		public void StopAllCoroutines() { Scheduler.StopAll(this); }

		public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Scheduler.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Scheduler.IsInvoking(this, methodName); }
	}
}
