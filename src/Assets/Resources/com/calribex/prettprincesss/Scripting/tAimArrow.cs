using UnityEngine;
using System.Collections.Generic;

public class tAimArrow : MonoBehaviour
{
	public Material material;
	public bool startVisible;
	[SerializeField]
	float segmentLength = 0.25f;
	[SerializeField]
	private Color startColor;
	[SerializeField]
	private Color endColor;
	[SerializeField]
	private float arrowHeadWidth;
	[SerializeField]
	private float arrowHeadLength;
	[SerializeField]
	private float arrowHeadBarb;
	[SerializeField]
	private float startWidth;
	[SerializeField]
	private float endWidth;
	[SerializeField]
	private float mFadeDistance = 5f;
	[SerializeField]
	private Vector3 mNormalDirection = -Vector3.forward;
	[SerializeField]
	private float mExtraLength = 0f;

	MeshRenderer mMeshRenderer;
	MeshFilter mMeshFilter;
	Mesh mMesh;

	int mSubdivisions;
	bool mIsDirty;
	bool mAreTrianglesDirty;
	float mLength;

	List<Vector3> mPoints = new List<Vector3>();

	public float ArrowHeadLength { get { return arrowHeadLength; } }


	public void Show( bool show )
	{
		if ( mMeshRenderer != null )
		{
			mMeshRenderer.enabled = show;
		}
	}

	public void Refresh()
	{
		mIsDirty = true;
	}

	public void SetPoints( Vector3 origin, Vector3 target )
	{
		if ( mPoints.Count >= 2 && origin.Equals( mPoints[0] ) && target.Equals( mPoints[1] ) )
		{
			return;
		}

		mPoints.Clear();

		mPoints.Add( origin );
		mPoints.Add( target );

		mIsDirty = true;
	}

	void Awake()
	{
		SetupMesh();
		if ( startVisible )
		{
			mIsDirty = true;
		}
	}

	void LateUpdate()
	{
		if ( mIsDirty )
		{
			RefreshVertices();
		}
		else if ( mAreTrianglesDirty )
		{
			RefreshTriangles();
		}
	}

	void OnDrawGizmos()
	{
	}

	void SetupMesh()
	{
		if ( mMesh != null ) { return; }

		mMeshFilter = GetComponent<MeshFilter>();
		if ( mMeshFilter == null ) { mMeshFilter = gameObject.AddComponent<MeshFilter>(); }

		mMeshRenderer = GetComponent<MeshRenderer>();
		if ( mMeshRenderer == null ) { mMeshRenderer = gameObject.AddComponent<MeshRenderer>(); }
		mMeshRenderer.sharedMaterial = material;
		mMeshRenderer.castShadows = false;
		mMeshRenderer.receiveShadows = false;

		if ( mMeshFilter.sharedMesh == null )
		{
			mMesh = new Mesh();
			mMeshFilter.sharedMesh = mMesh;
		}
		else
		{
			mMesh = mMeshFilter.sharedMesh;
		}
	}

	void RefreshVertices()
	{
		if ( mPoints == null || mPoints.Count < 2 ) { return; }

		mLength = Vector3.Distance( mPoints[ 0 ], mPoints[ 1 ] );
		if ( mLength < arrowHeadLength )
		{
			return;
		}

		if ( mMesh == null ) { SetupMesh(); }

		// calculate the number of vertices we will need
		mSubdivisions = (int)( ( mLength + mExtraLength - arrowHeadLength ) / segmentLength ) + 1;

		if ( mSubdivisions < 0 ) { mSubdivisions = 0; }

		int vertCount = 3 + mSubdivisions * 2;		// always have arrow head, and always have two extra for first segment
		if ( mSubdivisions > 0 ) { vertCount += 2; }	// and two more if there are additional subdivisions

		Vector3[] verts = new Vector3[ vertCount ];
		Vector2[] uvs = new Vector2[ vertCount ];
		Color[] colors = new Color[ vertCount ];

		Color sColor = startColor;
		Color eColor = endColor;

		// distance between vertices along the line
		float segKEnd = mLength - arrowHeadLength;
		float segKStart = segKEnd - segmentLength;
		float segKInc = ( mSubdivisions > 0 )
						? ( segKStart + mExtraLength ) / mSubdivisions
						: 0f;

		// find the bounds of the arrowhead, and where the arrowhead will cap off
		Vector3 arrowHeadBase = Point( mLength, mPoints );
		Vector3 vert = Point( segKStart, mPoints );
		Vector3 direction = arrowHeadBase - vert;
		direction.Normalize();

		// check to See if the arrow isn't meant to be fully drawn
		float arrowScalar = segKEnd < arrowHeadLength ? segKEnd / arrowHeadLength : 1f;

		// update the arrow vertices
		arrowHeadBase = Arrowhead( arrowScalar, arrowHeadBase, direction, eColor, verts, uvs, colors );

		// keep track of the index for current vert
		int i = 3;

		// keep count of the uvs' x coordinate
		float x = 1f / mSubdivisions;
		float segK = 0f;
		float up = .75f + .25f * endWidth / arrowHeadWidth;
		float dn = .75f - .25f * endWidth / arrowHeadWidth;

		// update the other verts
		if ( mSubdivisions > 0 )
		{

			for ( int ind = 0; ind <= mSubdivisions; ++ind )
			{
				// find the next point along the path
				float t = segKStart / segKEnd;

				// find out what the "sideways" direction is
				Vector3 side = Vector3.Cross( mNormalDirection, direction );
				float arrowWidth = Mathf.Lerp( startWidth, endWidth, t );
				side *= arrowWidth * .5f;

				// find the next vertex
				Color arrowColor = Color.Lerp( sColor, eColor, t );

				// calculate arrow alpha - used to pull out all verts along a given path
				if ( segKStart < mFadeDistance )
				{
					// arrow alpha will fade away as it approaches the last mFadeDistance length
					arrowColor.a = segKStart / mFadeDistance;
				}

				// update the verts
				verts[ i ] = arrowHeadBase + side;
				uvs[ i ] = new Vector2( segK, up );
				colors[ i ] = arrowColor;
				++i;

				verts[ i ] = arrowHeadBase - side;
				uvs[ i ] = new Vector2( segK, dn );
				colors[ i ] = arrowColor;
				++i;

				segK += x;
				segKStart -= segKInc;

				// find the new direction
				vert = Point( segKStart, mPoints );
				direction = arrowHeadBase - vert;
				direction.Normalize();

				// move to the next section
				arrowHeadBase = vert;
			}
		}

		mMesh.Clear();
		mMesh.vertices = verts;
		mMesh.uv = uvs;
		mMesh.colors = colors;

		RefreshTriangles();

		mIsDirty = false;
	}

	void RefreshTriangles()
	{
		if ( mMesh == null ) { return; }

		if ( mLength < arrowHeadLength )
		{
			return;
		}

		// calculate the number of vertices we will need
		mSubdivisions = (int)( ( mLength + mExtraLength - arrowHeadLength ) / segmentLength ) + 1;

		if ( mSubdivisions < 0 ) { mSubdivisions = 0; }

		int triCount = mSubdivisions > 0 ? 3 + mSubdivisions * 2 : 1;		// always have arrow head, and always have two extra for first segment
		int[] trianglePts = new int[ triCount * 3 ];

		int vertIndex, j;

		if ( mSubdivisions > 0 )
		{
			trianglePts[ 0 ] = 0; trianglePts[ 1 ] = 1; trianglePts[ 2 ] = 3;
			trianglePts[ 3 ] = 0; trianglePts[ 4 ] = 3; trianglePts[ 5 ] = 4;
			trianglePts[ 6 ] = 0; trianglePts[ 7 ] = 4; trianglePts[ 8 ] = 2;

			vertIndex = 3;
			j = 9;

			for ( int i = 0; i < mSubdivisions; ++i )
			{
				trianglePts[ j++ ] = vertIndex;
				trianglePts[ j++ ] = vertIndex + 2;
				trianglePts[ j++ ] = vertIndex + 1;
				trianglePts[ j++ ] = vertIndex + 1;
				trianglePts[ j++ ] = vertIndex + 2;
				trianglePts[ j++ ] = vertIndex + 3;
				vertIndex += 2;
			}
		}
		else
		{
			j = 3;
			// always include the header
			trianglePts[ 0 ] = 0; trianglePts[ 1 ] = 1; trianglePts[ 2 ] = 2;
		}
		
		mMesh.triangles = trianglePts;

		mMesh.RecalculateBounds();

		mAreTrianglesDirty = false;
	}

	Vector3 Arrowhead( float sizeScalar, Vector3 pos, Vector3 direction, Color color, Vector3[] vertices, Vector2[] uvs, Color[] colors )
	{
		// calculate the vertices
		vertices[ 0 ] = pos;

		// dirCross is NOT normalized, since when multiplied by arrowheadwidth, it will produce the arrow width / 2 the direction
		// from the head tip to the arrow line's barb is simply the cross product of the direction and the Forward (normal) direction
		Vector3 dirCross = Vector3.Cross( mNormalDirection, direction );
		
		// find the base of the arrowhead
		Vector3 arrowHeadBase = pos - direction * arrowHeadLength * sizeScalar;
		Vector3 arrowBarb = pos - direction * ( arrowHeadLength + arrowHeadBarb ) * sizeScalar;

		dirCross *= arrowHeadWidth * .5f * sizeScalar;

		vertices[ 1 ] = arrowBarb + dirCross;
		vertices[ 2 ] = arrowBarb - dirCross;

		// update the uvs
		uvs[ 0 ] = new Vector2( 1f, 0.75f );
		uvs[ 1 ] = new Vector2( 0.5f, 1f );
		uvs[ 2 ] = new Vector2( 0.5f, 0.5f );

		// update the colors
		colors[ 0 ] = color;
		colors[ 1 ] = color;
		colors[ 2 ] = color;

		return arrowHeadBase;
	}


	// finds the point P(t) where t is the distance from the first point
	// you can use the straightforward parametric function because
	// if you think about it, P( t ) = P0 + t * u, for t > 0, t
	// is just the length of the line formed from P0 to P( t )
	// ( assuming u is a unit vector )
	// Reference: Essential Mathematics for Games and Interactive Applications by James M. Van Verth and Lars M. Bishop
	static Vector3 Point( float distance, List<Vector3> controlPts )
	{
		if ( distance <= 0 )
		{
			return controlPts[ 0 ];
		}

		// get the distance between the two points
		float dist = Vector3.Distance( controlPts[ 0 ], controlPts[ 1 ] );

		// check for the distance == 0 case, in which case divide by zero will happen
		if ( dist == 0 || distance >= dist )
		{
			return controlPts[ 1 ];
		}

		float uVal = distance / dist;

		return Vector3.Lerp( controlPts[ 0 ], controlPts[ 1 ], uVal );
	}
}
