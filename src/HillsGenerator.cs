using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script will generate the hill path left or right. Before the player gets to the end
/// of the current terrain the next one will be already created, so the user doesn't see any loading screens.
/// The Terrain is built from textured quads, and an EdgeCollider2D follows the hills path,
/// so there will be no gaps that the ray might pass through.
/// </summary>
public class HillsGenerator : MonoBehaviour 
{
    /// <summary>
    /// Raised once a new terrain, after the initial one, has been created.
    /// </summary>
    public delegate void TerrainEvent();
    public static event TerrainEvent evCreateTerrain;
    /// <summary>
    /// Material to be applied to the generated terrains
    /// </summary>
	public Material mat;
	

    /// <summary>
    /// Last value returned by CreateHills and the peak height of the previous hill.
    /// The previous peak height is used for calculating the stair like effect
    /// </summary>
	private float oldHeight;
	private float peakHeightOld;
	
    /// <summary>
    /// The createHillsReturn ist he y value, a new terrain will continue at. So that the new 
    /// terrain starts exactly where the old one gets the hills left again.
    /// </summary>
	public float createHillsReturn;
	

	public float TERRAIN_WIDTH = 640.0f;
	public float TERRAIN_HEIGHT = 300.0f;
    public int HILLCOUNT = 2;
    public int RESOLUTION = 64;
	
	private List<Vector2> drawPoints = new List<Vector2>();
	private List<Vector2> drawPoints2 = new List<Vector2>();
	private List<Vector2> drawPoints3 = new List<Vector2>();

	private float quadYBottom = -10.0f;
	public GameObject rightTerrain = null; 		// -> the current terrain ahead of the player looking right
	public GameObject leftTerrain = null;			// -> the current terrain ahead of the player looking left
	


	private void Awake()
	{
		transform.position = new Vector3(-1.0f*(TERRAIN_WIDTH/2), transform.position.y, transform.position.z);
		// Width over hills over slices per hill. With 640, 2 and 64 this gives 5 units per quad
		// and 64 quads per hill.
		float stepSize = TERRAIN_WIDTH / HILLCOUNT / RESOLUTION;
        if (GameManager.Instance.enableDOTA)
            TERRAIN_HEIGHT = 0.5f;
		// The first build runs without yielding, so a complete ground exists before the first
		// Update.
		oldHeight = CreateHills(HILLCOUNT, stepSize, TERRAIN_HEIGHT, Player.Instance._direction, true);
		// Both sides point at the built object, whichever side it was built on, so the first build
		// in either direction keeps it instead of destroying it.
		if(null == rightTerrain)
			rightTerrain = leftTerrain;
		leftTerrain = rightTerrain;
	}
	
	private bool creatingHillsDone = true;
	
	private void Update()
	{
		PlayerDirection dir = Player.Instance._direction;
		if(dir == PlayerDirection.Right)
		{
			if(null != rightTerrain)
			{
				// The next right stretch is built once the player passes three quarters of the
				// current one. With width 640 that is 480 units past its origin.
				if(Player.Instance.transform.position.x > (rightTerrain.transform.position.x + TERRAIN_WIDTH * 0.75f) )
				{
					oldHeight = CreateHills(HILLCOUNT, TERRAIN_WIDTH / HILLCOUNT / RESOLUTION, createHillsReturn, dir, false);
				}
			}
		}
		else if(PlayerDirection.Left == dir)
		{
			if(null != leftTerrain)
			{
				// Mirror of the right case: the left stretch is built once the player is within
				// the first quarter, 160 units for width 640.
				if(Player.Instance.transform.position.x < (leftTerrain.transform.position.x + TERRAIN_WIDTH * 0.25f) )
				{
					oldHeight = CreateHills(HILLCOUNT, TERRAIN_WIDTH / HILLCOUNT / RESOLUTION, createHillsReturn, dir, false);
				}
			}
		}
	}
	
	// the mesh vertices need Vector3s, so the 2D points are converted
	private Vector3[] Vector2_to_3(Vector2[] points)
	{
		Vector3[] v3points = new Vector3[points.Length];
		for (int i = 0; i < points.Length; ++i)
		{
			v3points[i] = new Vector3(points[i].x, points[i].y, 0);
		}
		return v3points;
	}
    public static float GetHeightAtPoint(Vector3 p)
    {
        Vector2 rayStartPos = new Vector2(p.x, p.y);
        int groundLayer = LayerMask.NameToLayer("Ground");
        RaycastHit2D hit = Physics2D.Raycast(rayStartPos, Vector3.down, 1000, (1 << groundLayer));
        float height;
        if (null != hit.collider)
        {
            // The returned height is one unit above the hit point. With no ground under the point
            // it falls back to 10.
            height = hit.point.y + 1.0f;
        }
        else
        {
            height = 10.0f;
        }
        return height;
    }
	/// <summary>
    /// This fuction will actually create the quad to span the mesh between one point at the hills path line and some quadYBottom at the level bottom.
	/// </summary>
	/// <returns>The quad.</returns>
	/// <param name="points">Points.</param>
	/// <param name="textureIndex">Texture index.</param>
	/// <param name="textureSliceWidth">Texture slice width.</param>
	/// <param name="parent">Parent.</param>
	private GameObject CreateQuad(Vector2[] points, int textureIndex, float textureSliceWidth, Transform parent)
	{
		GameObject quad = new GameObject();
		quad.name = "quad";
		quad.transform.parent = parent;
		
		Mesh quadMesh = new Mesh();
		quadMesh.name = "Quad_Mesh";
		quadMesh.vertices = Vector2_to_3(points);
		
		quadMesh.uv = new Vector2[] 
		{
			new Vector2(textureIndex * textureSliceWidth,1f),
			new Vector2(textureIndex * textureSliceWidth,0f),
			new Vector2((textureIndex + 1) * textureSliceWidth,0f),
			new Vector2((textureIndex + 1) * textureSliceWidth,1f)
		};
		
		quadMesh.triangles = new int[]{0,1,2,0,2,3};
		quadMesh.RecalculateNormals();
		
		MeshFilter meshFilter = quad.AddComponent<MeshFilter>();
		meshFilter.mesh = quadMesh;
		MeshRenderer meshRenderer = quad.AddComponent<MeshRenderer>();
		meshRenderer.material = mat;
		// The negative z scale flips the quad along z.
		quad.transform.localScale = new Vector3(1.0f, 1.0f, -1.0f);
		quad.tag = "Ground";
		quad.layer = LayerMask.NameToLayer("Ground");
        // Raised only when something listens; the tutorial's Collectible stops listening once picked up.
        if (evCreateTerrainQuad != null) evCreateTerrainQuad.Invoke();
		return quad;
	}

    public static event TerrainEvent evCreateTerrainQuad;
	
	/// <summary>
    /// This buds a new terrain to the left or right of the old one, it should calculate the hill peaks,
	/// then spread the path out so they look like hills. on that path then the mesh will be created.
	/// </summary>
	/// <returns>The hills.</returns>
	/// <param name="hillCount">Hill count.</param>
	/// <param name="stepSize">Step size.</param>
	/// <param name="startY">Start y.</param>
	/// <param name="dir">Dir.</param>
	/// <param name="isFirstTerrain">If set to <c>true</c> is first terrain.</param>
	private float CreateHills(int hillCount, float stepSize, float startY, PlayerDirection dir, bool isFirstTerrain)
	{
		if(creatingHillsDone)
		{
			StartCoroutine(CreateHillsRoutine(hillCount, stepSize, startY, dir, isFirstTerrain));
		}
		else
		{
			// When a build is still running, the new one waits a second and then starts from the
			// latest createHillsReturn, not from the startY passed in.
			StartCoroutine(CreateHillsRoutineDelay(hillCount, stepSize, startY, dir, isFirstTerrain));
		}
		// The coroutines finish later, so this returns the end height of the last completed build,
		// not the one just started.
		return createHillsReturn;
	}
	
	private bool forcedHillsCreation = false;
	private System.Collections.IEnumerator CreateHillsRoutineDelay(int hillCount, float stepSize, float startY, PlayerDirection dir, bool isFirstTerrain)
	{
		GameObject ahead = (PlayerDirection.Right == dir) ? rightTerrain : leftTerrain;
		// While this flag is set, running builds stop yielding each frame and finish at once.
		forcedHillsCreation = true;
		yield return new WaitForSeconds(1.0f);
		forcedHillsCreation = false;
		// Skipped when a build toward dir has already run in the meantime.
		if(ahead == ((PlayerDirection.Right == dir) ? rightTerrain : leftTerrain))
			StartCoroutine(CreateHillsRoutine(hillCount, stepSize, createHillsReturn, dir, isFirstTerrain));
	}
	
	public List<Vector2> tempPoints;
	private System.Collections.IEnumerator CreateHillsRoutine(int hillCount, float stepSize, float startY, PlayerDirection dir, bool isFirstTerrain)
	{
		creatingHillsDone = false;
		tempPoints = new List<Vector2>();
		Vector2[] points;
		float hillStartY = startY;
		float hillWidth = TERRAIN_WIDTH / hillCount;
		// Slices per hill. The inner loops compare an int with this float, so a fractional value
		// adds one more slice.
		float hillSliceCount = hillWidth / stepSize;
		Vector2 startPoint = new Vector2(0, hillStartY);
		Vector2 endPoint = startPoint;
		
		if(PlayerDirection.Right == dir)
		{
			// destroy the old terrain on the other side
			if(null != leftTerrain && leftTerrain != rightTerrain)
			{
				// Meshes made at runtime outlive their objects, so they are destroyed too.
				foreach(MeshFilter f in leftTerrain.GetComponentsInChildren<MeshFilter>())
					Destroy(f.sharedMesh);
				Destroy(leftTerrain);
			}
            leftTerrain = rightTerrain;
            rightTerrain = new GameObject();
            rightTerrain.layer = LayerMask.NameToLayer("Ground");
            rightTerrain.tag = "Ground";
			EdgeCollider2D edge = rightTerrain.AddComponent<EdgeCollider2D>();
			if(leftTerrain)
                leftTerrain.name = "left terrain" 		+ LayerMask.LayerToName(gameObject.layer);
			if(rightTerrain)
                rightTerrain.name = "right Terrain" 	+ LayerMask.LayerToName(gameObject.layer);
            rightTerrain.transform.position = transform.position;

            if (null != leftTerrain)
			{
                rightTerrain.transform.position = new Vector3(leftTerrain.transform.position.x + TERRAIN_WIDTH,
					                                    leftTerrain.transform.position.y,
					                                    leftTerrain.transform.position.z);
			}
			float peakHeight;
			for (int i = 0; i < hillCount; ++i)
			{
				peakHeight = UnityEngine.Random.Range(0.0f, TERRAIN_HEIGHT);
				// Each hill starts at the previous peak's base and ends at its own, so hillStartY
				// rises by the peak difference. Example: old peak 2, new peak 5 lifts the start
				// line by 3, keeping the seam continuous.
				hillStartY += peakHeight - peakHeightOld;	// stairs			
				startPoint.y = hillStartY - peakHeight;
				for (int j = 0; j < hillSliceCount; j++)
				{
					endPoint.x = endPoint.x + stepSize;
					// The cosine runs one full period per hill over the slices' end points, j + 1: it
					// leaves the valley at hillStartY - peakHeight, reaches hillStartY + peakHeight at
					// the middle and ends back in the valley.
					endPoint.y = hillStartY - peakHeight * Mathf.Cos(2 * Mathf.PI / hillSliceCount * (j + 1));

					// Quad points are in world x but the quad is parented to rightTerrain, whose x
					// is added again by the transform.
					Vector2 xOffset = Vector2.right * rightTerrain.transform.position.x;
					CreateQuad(new Vector2[] 
					{
						startPoint 	+ xOffset,
						new Vector2(startPoint.x, quadYBottom) 				+ xOffset, 
						new Vector2(startPoint.x + stepSize, quadYBottom) 	+ xOffset, 
						endPoint + xOffset
					}, 	j, 2.0f / hillSliceCount, rightTerrain.transform);

					tempPoints.Add(startPoint);
					// The collider is updated only from two points upward, so the path grows as
					// quads appear.
					if(tempPoints.Count > 1)
					{
						points = tempPoints.ToArray();
						edge.points = points;
					}					
					startPoint = endPoint;
					
					if(!isFirstTerrain)
					{
						if(!forcedHillsCreation)
						{
							// Non-first builds spread the quads over frames, one per frame, to
							// avoid a stall.
							yield return new WaitForEndOfFrame();
						}
					}
				}
				peakHeightOld = peakHeight;
			}
			// The loop adds only start points, so the last end point closes the path.
			tempPoints.Add(endPoint);
			points = tempPoints.ToArray();
			edge.points = points;
		}
		else if(PlayerDirection.Left == dir)
		{
			// destroy the old terrain on the other side
			if(null != rightTerrain && rightTerrain != leftTerrain)
			{
				foreach(MeshFilter f in rightTerrain.GetComponentsInChildren<MeshFilter>())
					Destroy(f.sharedMesh);
				Destroy(rightTerrain);
			}
			
            rightTerrain = leftTerrain;
            leftTerrain = new GameObject();
            leftTerrain.layer = LayerMask.NameToLayer("Ground");
            leftTerrain.tag = "Ground";
			EdgeCollider2D edge = leftTerrain.AddComponent<EdgeCollider2D>();
			if(leftTerrain)
                leftTerrain.name = "left terrain" 		+ LayerMask.LayerToName(gameObject.layer);
			if(rightTerrain)
                rightTerrain.name = "right Terrain" 	+ LayerMask.LayerToName(gameObject.layer);
            leftTerrain.transform.position = transform.position;

            if (null != rightTerrain)
			{
                leftTerrain.transform.position = new Vector3(rightTerrain.transform.position.x - TERRAIN_WIDTH,
					                                    rightTerrain.transform.position.y,
					                                    rightTerrain.transform.position.z);
			}
            // The negative z scale matches the one each quad gets in CreateQuad.
            leftTerrain.transform.localScale = new Vector3(1.0f, 1.0f, -1.0f);
			
			float peakHeight;
			for (int i = 0; i < hillCount; ++i)
			{
				peakHeight = UnityEngine.Random.Range(0.0f, TERRAIN_HEIGHT);
				hillStartY += peakHeight - peakHeightOld;	// stairs			
				startPoint.y = hillStartY - peakHeight;
				for (int j = 0; j < hillSliceCount; j++)
				{
					// Points walk in negative x from 0, and adding TERRAIN_WIDTH moves them into
					// this stretch's own 0 to width range.
					endPoint.x = endPoint.x - stepSize;
					endPoint.y = hillStartY - peakHeight * Mathf.Cos(2 * Mathf.PI / hillSliceCount * (j + 1));
					
					Vector2 xOffset = Vector2.right * leftTerrain.transform.position.x;
					CreateQuad(new Vector2[] 
					{
						new Vector2(startPoint.x+TERRAIN_WIDTH,startPoint.y) 	+ xOffset, 
						new Vector2(startPoint.x+TERRAIN_WIDTH,quadYBottom) 	+ xOffset, 
						new Vector2(startPoint.x + TERRAIN_WIDTH - stepSize, quadYBottom) + xOffset, 
						new Vector2(endPoint.x+TERRAIN_WIDTH,endPoint.y)		+ xOffset
					}, 	j, 2.0f / hillSliceCount, leftTerrain.transform);

					tempPoints.Add(startPoint + Vector2.right * TERRAIN_WIDTH);
					if(tempPoints.Count > 1)
					{
						points = tempPoints.ToArray();
						edge.points = points;
					}
					startPoint = endPoint;
						
					if(!isFirstTerrain)
					{
						if(!forcedHillsCreation)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
				peakHeightOld = peakHeight;
			}
			tempPoints.Add(endPoint + Vector2.right * TERRAIN_WIDTH);
			points = tempPoints.ToArray();
			edge.points = points;
		}
		
		// Steepness grows with distance from the origin, for example x = 600 gives 3.5, and is
		// capped at 8.
		TERRAIN_HEIGHT = ((Mathf.Abs(Player.Instance.transform.position.x) / 200) + 0.5f);
		if(TERRAIN_HEIGHT > 8)
		{
			TERRAIN_HEIGHT = 8.0f;
		}
        if (GameManager.Instance.enableDOTA)
            TERRAIN_HEIGHT = 0.5f;
		// Range with int bounds excludes the max, so the next stretch has 1 to 3 hills.
		HILLCOUNT = UnityEngine.Random.Range(1, 4);
		createHillsReturn = hillStartY;
		creatingHillsDone = true;
		
		if(false == isFirstTerrain)
		{
			// Raised only when something listens.
			if (evCreateTerrain != null) evCreateTerrain();
		}
	}

}
