/*
 * Replaces the mesh, bones and material on this object's skinned renderers with those of a prefab
 * chosen by a number from 1 to 5. Each frame, Update passes mSelectedPrince to fSetSelectedPrince.
 * That method does nothing unless the number differs from mInternalPrince, the last value applied.
 * Start sets mInternalPrince to -1, so the first Update applies the serialized choice. Applying a
 * choice instantiates the prefab, copies its skinned mesh into every active child renderer that
 * has a root bone, remapping bones by name, and then destroys the instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrinceSwapTest : MonoBehaviour
{
    [SerializeField]
    private GameObject mPrince1Prefab;

    [SerializeField]
    private GameObject mPrince2Prefab;

    [SerializeField]
    private GameObject mPrince3Prefab;

    [SerializeField]
    private GameObject mPrince4Prefab;

    [SerializeField]
    private GameObject mPrince5Prefab;

    /// <summary>
    /// Last applied selection; -1 after Start, meaning nothing has been applied yet.
    /// </summary>
    private int mInternalPrince;

    [SerializeField]
    private int mSelectedPrince = 1;

    //@Method: udpate the current prince.
    public void fSetSelectedPrince( int newSelection )
    {
        mSelectedPrince = newSelection;

        // Returning on an unchanged selection keeps the per-frame Update from instantiating a
        // prefab every frame.
        if ( mSelectedPrince == mInternalPrince )
        {
            return;
        }
        
        // Recorded before the branches, so a number outside 1 to 5 is remembered and causes no
        // swap until the selection changes.
        mInternalPrince = mSelectedPrince;
        if ( mSelectedPrince == 1 )
        {
            GameObject goPrince = MonoBehaviour.Instantiate(mPrince1Prefab) as GameObject;
            // The first SkinnedMeshRenderer found in the new instance supplies the mesh, bones and
            // material.
            fSwapPrince( goPrince.GetComponentInChildren<SkinnedMeshRenderer>() );
            // The instance only served as a source for the swap, so it is destroyed once its data
            // has been copied.
            UnityEngine.Object.Destroy( goPrince );
        }
        else if ( mSelectedPrince == 2 )
        {
            GameObject goPrince = MonoBehaviour.Instantiate(mPrince2Prefab) as GameObject;
            fSwapPrince( goPrince.GetComponentInChildren<SkinnedMeshRenderer>() );
            UnityEngine.Object.Destroy( goPrince );
        }
        else if ( mSelectedPrince == 3 )
        {
            GameObject goPrince = MonoBehaviour.Instantiate(mPrince3Prefab) as GameObject;
            fSwapPrince( goPrince.GetComponentInChildren<SkinnedMeshRenderer>() );
            UnityEngine.Object.Destroy( goPrince );
        }
        else if ( mSelectedPrince == 4 )
        {
            GameObject goPrince = MonoBehaviour.Instantiate(mPrince4Prefab) as GameObject;
            fSwapPrince( goPrince.GetComponentInChildren<SkinnedMeshRenderer>() );
            UnityEngine.Object.Destroy( goPrince );
        }
        else if ( mSelectedPrince == 5 )
        {
            GameObject goPrince = MonoBehaviour.Instantiate(mPrince5Prefab) as GameObject;
            fSwapPrince( goPrince.GetComponentInChildren<SkinnedMeshRenderer>() );
            UnityEngine.Object.Destroy( goPrince );
        }
    }

    void Start()
    {
        mInternalPrince = -1;
    }

    void Update()
    {
        fSetSelectedPrince( mSelectedPrince );
    }
	
	//@Functions
	private void fSwapPrince( SkinnedMeshRenderer newPrince )
	{
		// Passing false leaves out inactive children.
		SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>(false);
        List<CombineInstance> combineInstances = new List<CombineInstance>();

		// One CombineInstance is made per submesh of the source mesh.
		for( int meshIndex = 0; meshIndex < newPrince.sharedMesh.subMeshCount; ++meshIndex)
		{
            CombineInstance newCombine;
            newCombine = new CombineInstance();
            newCombine.mesh = newPrince.sharedMesh;
            newCombine.subMeshIndex = meshIndex;

            combineInstances.Add( newCombine );
		}
	
    	foreach( SkinnedMeshRenderer smr in skinnedMeshRenderers)
		{
			// Renderers without a root bone are left unchanged.
			if ( smr.rootBone == null )
			{
				continue;
			}
			
            List<Transform> listBones = new List<Transform>();
			// Builds the bone array in the new mesh's bone order, using this renderer's own
			// Transform for each name match. For example, new bones [Hip, Spine] and existing
			// bones [Spine, Hip, Head] give [Hip, Spine] taken from the existing hierarchy. A new
			// bone with no same-named bone here adds nothing.
			foreach(Transform newBone in newPrince.bones )
			{
				foreach( Transform originalBone in smr.bones )
				{
					if ( newBone.name != originalBone.name )
					{
						continue;
					}
					
					listBones.Add( originalBone );
                    // Only the first existing bone with a matching name is used.
                    break;
				}
			}
	    
            // Updated the mesh.
			smr.sharedMesh = new Mesh( );
            // mergeSubMeshes false keeps each source submesh as its own submesh, and useMatrices
            // false copies the vertices without transforming them.
            smr.sharedMesh.CombineMeshes( combineInstances.ToArray(), false, false );
			
			// Assign the bones.
			smr.bones = listBones.ToArray( );
					
	    	// Assign the materials.
			smr.material = newPrince.material;
		}
	}
    
	/// <summary>
	/// Logs the name, root bone and indexed bone names of each active child renderer that has a
	/// root bone.
	/// </summary>
	private void fDumpSMRs()
	{
		SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>(false);
        
    	foreach( SkinnedMeshRenderer smr in skinnedMeshRenderers)
		{
			if ( smr.rootBone == null )
			{
				continue;
			}
			
			tGame.fLog( "SMR name: " + smr.name );
			tGame.fLog( "Root name: "  + smr.rootBone.name );
			int count = 0;
			
			foreach( Transform bone in smr.bones )
			{
				tGame.fLog( "Bone#" + count.ToString() + ":" + bone.name );
				count++;
			}
		}
	}
}
