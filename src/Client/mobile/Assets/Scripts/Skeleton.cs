/*
 * Caches the Transforms below this object at Awake, minus its own, for callers that match bones by
 * index across skeletons.
 */
using UnityEngine;

using System.Collections.Generic;

public class Skeleton : tComponent {

	private List<Transform> mMeshXformList;
	
	protected override void Awake() {
		base.Awake();
		
		mMeshXformList = new List<Transform>();
		
		Transform[] transforms = GetComponentsInChildren<Transform>();		
		mMeshXformList.AddRange(transforms);
		mMeshXformList.Remove(transform);
	}

	public List<Transform> fGetXformList() {
		return mMeshXformList;
	}
}
