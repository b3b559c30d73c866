// The LevelMap scene's objects as the scene holds them, no art: map scene, map camera, the level map with a node, button and path per level, and a progress gate per gate.
using System.Collections.Generic;
using UnityEngine;

public static class MapScene
{
	// The map's ground, which a player drags to pan the map camera.
	const int cGroundLayer = 8;

	/// <summary>
	/// Builds the map under an inactive root, with a node per act and level and a gate wherever the
	/// gate manager defines one. The root is activated only after the controller's node list is
	/// set.
	/// </summary>
	public static tLevelMapController Build()
	{
		GameObject profileUi = (GameObject)Resources.Load("Prefabs/ProgressionMap/pm_profileGroupUi");

		GameObject root = new GameObject("MapSelectRoot");
		root.SetActive(false);
		Child(root, "MapScene").AddComponent<tMapScene>();
		tCameraControl cameraControl = Child(root, "MapCamera").AddComponent<tCameraControl>();
		cameraControl.myCamera = Child(cameraControl.gameObject, "Camera");
		cameraControl.myCamera.AddComponent<Camera>();

		GameObject map = Child(root, "LevelMap");
		map.AddComponent<BoxCollider>();
		map.layer = cGroundLayer;
		// The drag mask has only the ground layer's bit: 1 << 8 = 256.
		Set(cameraControl, "mDragLayers", (LayerMask)(1 << cGroundLayer));
		tLevelMapController controller = map.AddComponent<tLevelMapController>();
		Set(controller, "mLevelReticle", Child(map, "Reticle"));
		List<tLevelNode> nodes = new List<tLevelNode>();
		// Acts and levels run up to their Count values, so every pair in the level table gets a
		// node, in act order.
		for (tLevelStats.tActId act = tLevelStats.tActId.Act1; act < tLevelStats.tActId.Count; act++)
		{
			for (tLevelStats.tLevelId level = tLevelStats.tLevelId.Level_1; level < tLevelStats.tLevelId.Count; level++)
			{
				nodes.Add(Node(map, profileUi, tGame.Instance.LevelTable.fGetLevelStats(act, level)));
			}
			for (tLevelStats.tGroupId group = tLevelStats.tGroupId.Group_1; group < tLevelStats.tGroupId.Count; group++)
			{
				// Groups without a gate definition get no gate object.
				if (tGame.Instance.GateManager.fGateDefTryGet(act, group) == null) continue;
				GameObject gate = Child(map, "Gate " + act + " " + group);
				gate.AddComponent<Animation>();
				Set(gate.AddComponent<tProgressGate>(), "mActId", act, "mGroupId", group, "mParticleRoot", gate.transform);
			}
		}
		Set(controller, "levelNodes", nodes);
		root.SetActive(true);
		return controller;
	}

	static tLevelNode Node(GameObject map, GameObject profileUi, tLevelStats stats)
	{
		GameObject go = Child(map, stats.fGetLoadName());
		go.AddComponent<AudioSource>();
		tLevelNode node = go.AddComponent<tLevelNode>();
		Set(node, "mUiPrefab", profileUi, "mActId", stats.ActId, "mLevelId", stats.LevelId, "mGroupId", stats.GroupId);
		foreach (string view in new[] { "mBronzeMedal", "mSilverMedal", "mGoldMedal", "mPlatinumMedal", "mActiveNodeIndicator", "mUnlockedNodeIndicator", "mLockedNodeIndicator" })
			Set(node, view, Child(go, view).AddComponent<MeshRenderer>());
		go.AddComponent<tLevelNodeButton>();

		tMapPath path = Child(go, "Path").AddComponent<tMapPath>();
		GameObject pathNodeObject = Child(path.gameObject, "PathNode");
		pathNodeObject.AddComponent<AudioSource>();
		tPathNode pathNode = pathNodeObject.AddComponent<tPathNode>();
		Set(pathNode, "mUnlockedNode", Child(pathNodeObject, "Unlocked").AddComponent<MeshRenderer>(), "mLockedNode", Child(pathNodeObject, "Locked").AddComponent<MeshRenderer>());
		List<tStructureLoader> structures = new List<tStructureLoader>();
		// When the next level belongs to another group, this node's path ends its group, so the
		// path node gets the gate's ids and the path gets one structure loader; otherwise the
		// structure list stays empty.
		if (tGame.Instance.LevelTable.fGetLevelStats(stats.NextLevelActId, stats.NextLevelId).GroupId != stats.GroupId)
		{
			Set(pathNode, "mGateActId", stats.ActId, "mGateGroupId", stats.GroupId);
			structures.Add(Child(path.gameObject, "Structure").AddComponent<tStructureLoader>());
			Set(structures[0], "mLockedStructureToSpawn", "pm_lockedStructure", "mStructureToSpawn", "pm_structure");
		}
		Set(path, "mPathNodes", new List<tPathNode> { pathNode }, "mStructuresToLoad", structures, "mCloudsToFade", new List<tTimedShaderOpacityFade>());
		Set(node, "mNextLevelPath", path);
		return node;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Takes name and value pairs: even positions are field names, and each is followed by its
	/// value.
	/// </summary>
	static void Set(object target, params object[] namesAndValues)
	{
		for (int i = 0; i < namesAndValues.Length; i += 2)
			LevelScene.Set(target, (string)namesAndValues[i], namesAndValues[i + 1]);
	}
}
