/*
 * Base for one-shot coroutine tasks hosted as components. A caller adds a subclass with
 * CreateProcess, then yields on RunCoroutine, which sets IsProcessing, runs InternalCoroutine to
 * the end, clears the flag and destroys the component. The generic variant stores its parameters
 * and calls Initialize before that sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class NetworkProcess : MonoBehaviour {
    public static T CreateProcess<T>(GameObject owner) where T : NetworkProcess {
        var process = owner.AddComponent<T>();
        return process;
    }

    protected abstract IEnumerator InternalCoroutine();
    public bool IsProcessing { get; private set; }

    #region Private Methods

    public IEnumerator RunCoroutine() {
        Prepare();
        yield return StartCoroutine( InternalCoroutine() );
        Cleanup();
    }

    private void Prepare() {
	    IsProcessing = true;
    }

    private void Cleanup() {
	    IsProcessing = false;
        // Removes only this component, not the owner GameObject, so each instance runs once and a
        // new one is needed per run.
        UnityEngine.Object.Destroy(this);
    }
    #endregion
}

public abstract class NetworkProcess<TParams> : NetworkProcess {
	protected NetworkProcess()
	{
	}

    public new IEnumerator RunCoroutine() {
        Debug.LogError("NetworkProcess<" + typeof(TParams).ToString() + "> must use RunCoroutine(" + typeof(TParams).ToString() + ")");
        yield return null;
    }

    public IEnumerator RunCoroutine(TParams parameters) {
        // Assigned before Initialize so overrides can already read Parameters.
        Parameters = parameters;

        Initialize();

        yield return StartCoroutine( base.RunCoroutine() );
    }

    protected virtual void Initialize() {
    }

    protected TParams Parameters { get; set; }
}
