/*
 * Draws editor gizmos over the triangle grid. Each cell in the width by height area can get grey
 * dots at several anchor points from GameGridUtils, chosen by the draw flags. Three debug spheres
 * are drawn in black, blue and cyan at positions set in the Inspector or through SetDebugCircle.
 * The helper methods for occupied nodes, graph edges and the slide line read the live graph from
 * GameplayState.GPS, which exists only at runtime.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Tools;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Gameplay;


public class GizmoUtils: MonoBehaviour {


	#region properties
	[Header("Game Grid Size")]
	//Game Grid width and height
	public int width; 
	public int height;

	[Header("Game Grid Helpers")]
	public bool drawNodeAndGridNumbers;
	[Tooltip("Only works at runtime")]
	public bool drawOccupiedGraphNodes;
	public bool drawConnections;

	[Header("Triangle Reference Dots")]
	public bool drawTrianglePivots;
	public bool drawSlashGrid;
	public bool drawBackSlashGrid;
	public bool drawHorizontalGrid;


	//size of nums & dots
	public int fontSize = 12;
	public float dotSize = 3;

	public Vector2 Grap { get; private set; }


	public Vector2 debugCircle = new Vector2(0,0);
	public Vector2 debugCircle2 = new Vector2(0,0);
	public Vector2 debugCircle3 = new Vector2(0,0);
	public Vector3 startLine = new Vector2(0,0);
	public Vector3 endLine= new Vector2(0,0);
	#endregion

	#region methods

	/// <summary>
	/// Moves only the first, black sphere; debugCircle2 and debugCircle3 change only in the
	/// Inspector.
	/// </summary>
	public void SetDebugCircle(Vector2 circle)
	{
		debugCircle = circle;
	}

	/// <summary>
	/// Stores the endpoints that DrawSliderLine connects.
	/// </summary>
	public void SetSlideDraw(Vector3 startLine, Vector3 endLine)
	{
		this.startLine = startLine;
		this.endLine = endLine;
	}

	/// <summary>
	/// draws all the meaningful reference stuff
	/// </summary>
	void OnDrawGizmos()
	{
		// The colour is set once here, so all four kinds of reference dot are drawn in grey.
		Gizmos.color = Color.gray;
		DrawTriangleReferenceDots();

		Gizmos.color = Color.black;
		Gizmos.DrawSphere(debugCircle,dotSize);

		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(debugCircle2,dotSize);

		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(debugCircle3,dotSize);

		if(drawNodeAndGridNumbers)
		{
			DrawGridAndNodeNumbers();
		}

		if(drawOccupiedGraphNodes)
		{
			DrawOccupiedGraphNodes();
		}

		if(drawConnections)
		{
			DrawGraphConnections();
		}

	}

	/// draws small spheres in the center of each global triangle position on the grid
	/// based on GameGridUtils
	void DrawTriangleReferenceDots()
	{
		// Visits every cell; each enabled flag adds one sphere at its own anchor, so one cell can
		// show up to four dots.
		for (int i=0; i < width; i++)
		{
			for(int j=0; j < height; j++)
			{
				if (drawHorizontalGrid)
				{					
					Gizmos.DrawSphere(GameGridUtils.ConvertGridCoorToWorldSpriteCenter(i,j), dotSize);
				}

				if(drawTrianglePivots)
				{
					Gizmos.DrawSphere(GameGridUtils.ConvertGridCoordToWorld(i,j), dotSize);
				}

				if(drawSlashGrid)
				{

					Gizmos.DrawSphere(GameGridUtils.ConvertGridCoorToWorldSlashAlign(i,j), dotSize);
				}

				if(drawBackSlashGrid)
				{
					Gizmos.DrawSphere(GameGridUtils.ConvertGridCoorToWorldBackSlashAlign(i,j), dotSize);
				}
			}
		}
	}

	void DrawGridAndNodeNumbers()
	{
		for (int i=0; i < width; i++)
		{
			for(int j=0; j < height; j++)
			{
				// Row-major node index: with width 10, cell (3,2) gives 3 + 2*10 = 23.
				int node = i + j *width;
				Vector3 gridPosition = GameGridUtils.ConvertGridCoordToWorld(i,j);

				//offset is in worldspace
				gridPosition += new Vector3(-5,10,0);

				string toDraw = string.Format("{2}\n({0},{1})",i,j,node);
			}
		}
	}

	void DrawOccupiedGraphNodes()
	{
		Graph graph = GameplayState.GPS.Graph;

		// With no graph, such as in the editor outside play mode, nothing is drawn.
		if (graph != null)
		{
			List<Vector2> gridPositions = graph.GetAllTriangleGridPositions();

			foreach(Vector2 gridPosition in gridPositions)
			{
				Vector2 nodeWorldPos = GameGridUtils.ConvertGridCoordToWorld(gridPosition);

				Gizmos.color = Color.green;
				// The wire sphere is twice dotSize so it rings the grey reference dot instead of
				// hiding it.
				Gizmos.DrawWireSphere(nodeWorldPos, dotSize * 2);
			}
		}	
	}

	/// draws in-game graph edges in cyan
	void DrawGraphConnections()
	{
		Graph graph = GameplayState.GPS.Graph;
		if (graph != null)
		{
			Gizmos.color = Color.cyan;

			// An adjacency matrix where any nonzero [row,col] means nodes row and col are
			// connected; a symmetric matrix draws each edge twice.
			int[ , ] adjGraph = graph.GraphMatrix;
			for (int row = 0; row < adjGraph.GetLength(0); row++) //for every node
			{
				for(int col = 0; col < adjGraph.GetLength(1); col++)
				{
					if(adjGraph[row,col] != 0)
					{
						//connected
						Vector3 point1World = graph.ConvertNodeToWorldCoord(row, false);
						Vector3 point2World = graph.ConvertNodeToWorldCoord(col, false);
						Gizmos.DrawLine(point1World, point2World);
					}
				}
			}
		}
	}

	void DrawSliderLine()
	{
		Gizmos.DrawLine(startLine, endLine);
	}
#endregion
}
