/*
 * Models a board of alternating triangles as a grid of numbered nodes and answers movement
 * questions for the pieces on it. Occupied cells are kept as a list of node numbers. Each occupied
 * triangle also adds counted edges around itself in a node-by-node matrix, so the matrix holds the
 * rings of positions a piece can travel along. A touch is resolved to the nearest node that has an
 * edge and that a breadth-first search over occupied triangles can reach, and then a unit-cost
 * Dijkstra over the matrix builds the step path. Scratch lists and arrays are fields reused across
 * calls, so results taken from them are overwritten by the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Tools;
using UnityEngine;

namespace Assets.Scripts.Gameplay.TriangleScripts {
    
    /// <summary>
    /// Node n maps to column n % width and row n / width. A cell whose column plus row is odd
    /// counts as flipped, and that parity decides which row a triangle shares its third edge with
    /// and which ring of twelve cells surrounds it.
    /// </summary>
    public class Graph {

        int graphWidth, graphHeight;
        int nodeCount;
        /// <summary>
        /// Holds edge counts, not booleans. Each occupied triangle whose ring passes between two
        /// nodes adds one in both directions, so an edge survives until every triangle that
        /// produced it is removed. Size grows with the square of the node count: a 20 by 20 board
        /// gives 400 nodes and 160,000 cells.
        /// </summary>
        int[,] graph;
        public GameObject debugCircle1;
        public GameObject debugCircle2;
        /// <summary>
        /// Occupied cells as node numbers, searched with linear Contains calls. AddTriangle refuses
        /// duplicates; AddToTrianglePositions does not check for them.
        /// </summary>
        List<int> trianglePositions;
        /// <summary>
        /// Working arrays for dijkstra, reset at the start of each run. The parent array is
        /// returned directly, so a result held by a caller changes on the next run.
        /// </summary>
        int[] dist;
        bool[] sptSet;
        int[] parent;
        /// <summary>
        /// Breadth-first frontier and visited list for HasPath, both cleared at the start of each
        /// call.
        /// </summary>
        List<int> queue = new List<int>();
        List<int> visited = new List<int>();

        /// <summary>
        /// GetAllNeighbours and GetAllExtendedNeighbours both clear and return this same list, so a
        /// list from one is overwritten by the next call to either; copy it before calling again.
        /// </summary>
        List<int> nodeListBuffer; //prevents garbage building to limit garbage collection and perf cost
        /// <summary>
        /// Candidate nodes paired with their distance to the touch, refilled on each
        /// FindNearestConnectedNodeToTouch call.
        /// </summary>
        List<KeyValuePair<int, float>> connectedNodes;

        /// <summary>
        /// Allocates everything up front from width times height. No cells are occupied and no
        /// edges exist until AddTriangle, AddToTrianglePositions or AddMerryGoTriangle is called.
        /// </summary>
        public Graph(int width, int height) {
            nodeCount = width * height;
            graph = new int[nodeCount, nodeCount];
            graphWidth = width;
            graphHeight = height;
            trianglePositions = new List<int>();
            dist = new int[nodeCount];
            sptSet = new bool[nodeCount];
            parent = new int[nodeCount];
            connectedNodes = new List<KeyValuePair<int, float>>();
            nodeListBuffer = new List<int>(nodeCount);
        }

        #region Public Methods

        /// <summary>
        /// Returns the live matrix, not a copy, so writes through it change this graph.
        /// </summary>
        public int[,] GraphMatrix { get { return graph; } }

        /// <summary>
        /// Returns the grid coordinates of all traingles on the board.
        /// </summary>
        /// <returns> Grid positions of all trinagles on game board. </returns>
        public List<Vector2> GetAllTriangleGridPositions() {
            // Builds a new list on each call, in the order the positions were added to the
            // occupancy list.
            List<Vector2> trianglePositions = new List<Vector2>();
            foreach (int triPosNode in this.trianglePositions) {
                Vector2 gridPosition = ConvertNodeToGridCoord(triPosNode);
                trianglePositions.Add(gridPosition);
            }
            return trianglePositions;
        }

        /// <summary>
        /// Finds how far a diamond can 'slide' in each of the two directions.
        /// </summary>
        /// <param name="triangle"></param>
        /// <returns></returns>
        public List<Vector2> FindSlideEndpoints(GameObject triangle) {
            // The sorted order decides which triangle becomes tri1, and tri1's row and column
            // anchor both returned endpoints.
            List<GameObject> containingObjects = TriangleUtils.GetAllAttachedTriangles(triangle);
            containingObjects = TriangleUtils.SortDiamondForSlide(containingObjects);

            if (containingObjects.Count > 2) { Debug.LogError("Oh shit you're trying to slide more than a diamond..."); }

            // Both positions are converted from world space into grid column and row.
            Vector2 tri1Pos = GameGridUtils.ConvertWorldToGridCoord(containingObjects[0].transform.position);
            Vector2 tri2Pos = GameGridUtils.ConvertWorldToGridCoord(containingObjects[1].transform.position);

            float firstPointX, secondPointX;
            int direction;
            int offset;
            //base case is moving to the left
            firstPointX = tri1Pos.x;
            secondPointX = tri1Pos.x;
            direction = -1;
            offset = 0;

            // Walks left two columns at a time so the diamond keeps the same flipped pattern.
            // IsValidSlide at an offset tells whether the next step beyond it is clear, so the
            // loop stops at the last reachable offset. Example: tri1 at x 6, valid at offsets 0
            // and -2 and not at -4, gives firstPointX 2.
            while (true) {
                bool nowValid = IsValidSlide(tri1Pos, tri2Pos, offset, direction);
                if (nowValid) {
                    offset = offset + (2 * direction);
                }
                else if (!nowValid) {
                    // firstPointX starts at tri1.x and the offset here is zero or negative, so the
                    // stored value is always the reached column.
                    if (firstPointX > tri1Pos.x + offset) {
                        firstPointX = tri1Pos.x + offset;
                    }
                    break;
                }
            }

            direction = 1;
            offset = 0;

            // Same scan to the right, keeping the largest reached column.
            while (true) {
                bool nowValid = IsValidSlide(tri1Pos, tri2Pos, offset, direction);
                if (nowValid) {
                    offset = offset + (2 * direction);
                }
                else if (!nowValid) {
                    if (secondPointX < tri1Pos.x + offset) {
                        secondPointX = (tri1Pos.x + offset);
                    }
                    break;
                }
            }

            // Returns the left endpoint and then the right one, both on tri1's row. The line drawn
            // between them only appears in Unity's scene view.
            List<Vector2> minMax = new List<Vector2>();
            Vector3 v1 = GameGridUtils.ConvertGridCoordToWorld(new Vector2(firstPointX, tri1Pos.y));
            Vector3 v2 = GameGridUtils.ConvertGridCoordToWorld(new Vector2(secondPointX, tri1Pos.y));
            Debug.DrawLine(v1, v2);
            minMax.Add( new Vector2(firstPointX, tri1Pos.y));
            minMax.Add( new Vector2(secondPointX, tri1Pos.y));
            return minMax;
        }

        /// <summary>
        /// Tries to find a path from a node position to the destination node.
        /// Start node is calculated using the grid coordinates supplied.
        /// </summary>
        /// <param name="x">X portion of grid coordinates.</param>
        /// <param name="y">Y Portion of grid coordinates.</param>
        /// <param name="touchPosition">Used to find the nearest connected node based on touch position.</param>
        /// <returns>A stack of vector2s that correlate to grid coordinates to move the triangle from source to dest.</returns>
        public Stack<Vector2> FindPathToDestination(int x, int y, Vector2 touchPosition) {
            // The start cell arrives in grid coordinates. Passing true measures touch distances
            // against sprite centres instead of the plain grid positions.
            int startNode = this.ConvertCoordToNode(x, y);
            int destNode = FindNearestConnectedNodeToTouch(startNode, touchPosition, true);
            return FindPathToDestination(startNode, destNode);
        }

        /// <summary>
        /// Attempts to find a path using dijkstras algorithm.
        /// </summary>
        /// <param name="startNode">Node that a triangle currently resides at.</param>
        /// <param name="destNode">Node that the Triangle we want to end at.</param>
        /// <returns>A stack of vector2s that correlate to grid coordinates to move the triangle from source to dest.</returns>
        public Stack<Vector2> FindPathToDestination(int startNode, int destNode) {
            int nextNode = destNode;
            Stack<Vector2> path = new Stack<Vector2>();
            // A triangle sharing an edge with more than one occupied cell cannot move, so an empty
            // path is returned.
            if (GetNeighborCountForNode(startNode) > 1) {
                return path;

            }

            // The destination goes in first so it sits at the bottom of the stack and is popped
            // last.
            Vector2 destGridPos = ConvertNodeToGridCoord(destNode);
            path.Push(destGridPos);

            // Moving onto the start cell needs no steps, so a fresh empty stack is returned rather
            // than the one holding the destination.
            if (startNode == destNode) {
                return new Stack<Vector2>(); //if our 'touch' position is the same as our source, no need to move
            }
            int[] parent = dijkstra(startNode);

            // Follows parent links back from the destination, pushing each intermediate cell so
            // pops run from the first step after the start to the destination. Example: links 8 to
            // 7 to 6 to 5 with start 5 push 8, 7 and 6, which pop as 6, 7, 8. The start cell
            // itself is never pushed.
            while (true) {
                int nextPos = parent[nextNode];
                // Any cell on the route that shares edges with two or more occupied cells rejects
                // the whole path.
                if (GetNeighborCountForNode(nextPos) > 1) {
                    return new Stack<Vector2>();
                }
                else if (nextPos != -1) {
                    if (nextPos == startNode) {
                        return path;
                        
                    }
                    Vector2 nextGridPos = ConvertNodeToGridCoord(nextPos);
                    path.Push(nextGridPos);
                    nextNode = nextPos;
                } else {
                    // A parent of -1 means dijkstra never reached the destination from the start.
                    return new Stack<Vector2>(); // Prevents endless loop that I believe C# will not detect
                }
            }
        }

        /// <summary>
        /// Takes the triangle's world position and truncates its grid coordinates to find the start
        /// node. Passing true measures against sprite centres.
        /// </summary>
        public int FindNearestConnectedNodeToTouch(Vector2 trianglePosition, Vector2 touchPosition) {
            Vector2 triGridPos = GameGridUtils.ConvertWorldToGridCoord(trianglePosition);
            int trianglePos = ConvertCoordToNode((int)triGridPos.x, (int)triGridPos.y);
            return FindNearestConnectedNodeToTouch(trianglePos, touchPosition, ignoreRotation: true);
        }

        /// <summary>
        /// Finds the nearest connected node to the start node.
        /// Safe to use when dragging back towards source triangle position
        /// </summary>
        /// <param name="startNode">Source triangle node.</param>
        /// <param name="touchPosition">Position to find nearest connected node.</param>
        /// <param name="ignoreRotation">used to set orientation of nearest node instead of it matching orientation of source</param>
        /// <returns></returns>
        public int FindNearestConnectedNodeToTouch(int startNode, Vector2 touchPosition, bool ignoreRotation = false) {
            //clear possible nodes from previous call
            connectedNodes.Clear();
            // Stays int.MaxValue when the matrix has no edges at all, and that value is then
            // returned.
            int closestNode = int.MaxValue;
            float closestDist = float.MaxValue;
            // Scans the full matrix. Node i is added once for each edge it has, so a node can
            // appear several times with the same distance; this does not change which node sorts
            // first.
            for (int i = 0; i < nodeCount; i++) {
                for (int j = 0; j < nodeCount; j++) {
                    bool isConnected = false;
                    if (graph[i, j] != 0) {
                        isConnected = true;
                    }
                    if (isConnected) {
                        // The ignoreRotation flag is passed through as adjustCenter, so true
                        // measures from the sprite centre and false from the plain grid position.
                        Vector2 nodeCenter = ConvertNodeToWorldCoord(i, ignoreRotation);
                        float dist = Vector2.Distance(nodeCenter, touchPosition);
                        connectedNodes.Add(new KeyValuePair<int, float>(i, dist));
                        if (dist < closestDist) {
                            closestDist = dist;
                            closestNode = i;
                        }
                    }
                }
            }

            // Ascending distance, so the first candidate that passes HasPath is the nearest
            // reachable one.
            connectedNodes.Sort(CompareKeyValue);
            //rather than check if best choice is the best and incur another O(n) operation, we know that it it truly is the best we waste the same number of effort, as if it weren't
            for (int i = 0; i < connectedNodes.Count; i++) {
                var node = connectedNodes[i];
                if (HasPath(startNode, node.Key)) {
                    connectedNodes.Clear();
                    // closestDist belongs to the nearest node with any edge, even when that node
                    // is not the one being returned. Beyond 20 world units the touch is tried
                    // against adjusted centres near the chosen node. When that gives -1, the
                    // chosen node is used instead.
                    if (closestDist > 20f) {
                        int adjustedCenterNearestNode = FindNearestConnectedNodeWithAdjustedCenter(startNode, node.Key, touchPosition);
                        if (adjustedCenterNearestNode == -1) {
                            return node.Key;
                        }
                        return adjustedCenterNearestNode;
                    } else {
                        return node.Key;
                    }
                }
            }
            // Reached only when no candidate passes HasPath, so the nearest connected node is
            // returned although HasPath rejected it.
            return closestNode;
        }

        /// <summary>
        /// Re-centres the choice around the occupied triangle next to the candidate that lies
        /// nearest the touch. It measures the touch direction from that triangle and, only for
        /// narrow bands of angles, chooses among that triangle's free ring cells using offset
        /// centres. Returns -1 when the angle falls outside the bands or no free cell is reachable.
        /// </summary>
        private int FindNearestConnectedNodeWithAdjustedCenter(int startNode, int node, Vector2 touchPosition) {
            int nearestOccupiedNeighbor = FindNearestOccupiedNeighborToTouch(node, touchPosition);
            // Uses the plain grid-to-world position, not the sprite centre, as the reference point
            // for the angle.
            Vector2 nearestOccupiedNeighborCenter = ConvertNodeToWorldCoord(nearestOccupiedNeighbor);

            Vector2 nearestNeighborDifference = new Vector2(touchPosition.x - nearestOccupiedNeighborCenter.x, touchPosition.y - nearestOccupiedNeighborCenter.y);
            // Vector3.Angle gives 0 to 180. The cross product's z equals minus the offset's x, so
            // it is positive when the touch lies left of the neighbour, and the angle is then
            // mirrored. The result runs clockwise from straight up. Example: a touch directly
            // right gives 90; a touch directly left gives 90, mirrored to 270.
            float angle = Vector3.Angle(Vector2.up, nearestNeighborDifference);
            Vector3 cross = Vector3.Cross(Vector2.up, nearestNeighborDifference);
            if (cross.z > 0) {
                angle = 360 - angle;
            }
            
            //if we aren't pulling far enough from neighbor and haven't picked one of the other 5 nodes to center on, return
            //picks the nearest neighbor and uses that neighbors center to find the nearest connected node
            //NOTE: This whole system doesn't work particularly well because we aren't basing the decision on the other centers...
            // but it also shouldn't be a huge issue for gameplay purposes
            int centerDirection = 0;
            // Flipped neighbours accept only 110 to 130 or 230 to 250 degrees, and other
            // neighbours only 50 to 70 or 290 to 310. Any other angle returns -1, so the caller
            // keeps its first choice.
            bool isFlipped = IsFlipped(nearestOccupiedNeighbor);

            //not for either vertical center
            if (isFlipped) {
                if (!(angle >= 110 && angle <= 130 || angle >= 230 && angle <= 250)) {
                    return -1;
                }
            } else {
                if (!(angle >= 50 && angle <= 70 || angle >= 290 && angle <= 310)) {
                    return -1;
                }
            }
            //wants the center that triangle isn't on

            if (angle >= 270 && angle <= 330 || angle >= 90 && angle <= 150) {
                // Angles from 90 to 150 or 270 to 330 give 1, and 30 to 90 or 210 to 270 give -1.
                // Example: a flipped neighbour at 120 degrees gives 1, and an unflipped one at 60
                // degrees gives -1.
                centerDirection = 1;
            } else if (angle >= 30 && angle <= 90 || angle >= 210 && angle <= 270) {
                centerDirection = -1;
            } else if (angle >= 330 && angle <= 360 || (angle >= 0 && angle <= 30) || (angle >= 150 && angle <= 210)) {
                centerDirection = 0;
            } else {
                Debug.LogError("Your angle is outside of 0-360...");
            }
            
            Debug.DrawLine(ConvertNodeToWorldCoord(nearestOccupiedNeighbor), touchPosition);
            // Free ring cells around the neighbour. An empty list only logs a message; the loops
            // then try nothing and the method returns -1.
            List<int> unoccupiedNeighbors = GetAllUnoccupiedNeighbours(nearestOccupiedNeighbor);
            if (unoccupiedNeighbors.Count().Equals(0)) {
                Debug.Log("Uh oh, no unoccupied neighbours...");
            }
            List<KeyValuePair<int, float>> possibleAdjustedNeighbors = new List<KeyValuePair<int, float>>();
            float adjustedNeighborDist = float.MaxValue;
            for (int i = 0; i < unoccupiedNeighbors.Count; i++) {
                // Each free cell is measured from the centre chosen by centerDirection rather than
                // from its plain grid position.
                Vector2 nCenter = FindAdjustedCenter(unoccupiedNeighbors[i], centerDirection);
                float dist = Vector2.Distance(nCenter, touchPosition);
                possibleAdjustedNeighbors.Add(new KeyValuePair<int, float>(unoccupiedNeighbors[i], dist));
                if (dist < adjustedNeighborDist) {
                    adjustedNeighborDist = dist;
                }
            }
            // Nearest first, so the first cell reachable from startNode is returned.
            possibleAdjustedNeighbors.Sort(CompareKeyValue);
            foreach (var potentialNode in possibleAdjustedNeighbors) {
                if (HasPath(startNode, potentialNode.Key)) {
                    Vector2 nCenter = FindAdjustedCenter(potentialNode.Key, centerDirection);
                    Debug.DrawLine(nCenter, touchPosition);
                    possibleAdjustedNeighbors.Clear();
                    return potentialNode.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds closest node with at least 1 neighbor to the touch position.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="touchPosition"></param>
        /// <returns></returns>
        private int FindNearestOccupiedNeighborToTouch(int node, Vector2 touchPosition) {
            // False selects the plain grid-to-world position from ConvertNodeToWorldCoord rather
            // than the sprite centre.
            bool ignoreRotation = false;
            List<int> occupiedNeighbors = GetAllOccupiedNeighbours(node);
            if (occupiedNeighbors.Count().Equals(0)) {
                Debug.LogError("uh oh, this triangle has no occupied neihbours");
            }
            List<KeyValuePair<int, float>> possibleNeighbors = new List<KeyValuePair<int, float>>();
            float neighborDist = float.MaxValue;
            // Stays int.MaxValue when the node has no occupied ring cells, and is then returned as
            // is.
            int closestNode = int.MaxValue;
            for (int i = 0; i < occupiedNeighbors.Count; i++) {
                Vector2 nCenter = ConvertNodeToWorldCoord(occupiedNeighbors[i], ignoreRotation);
                float dist = Vector2.Distance(nCenter, touchPosition);
                possibleNeighbors.Add(new KeyValuePair<int, float>(occupiedNeighbors[i], dist));
                if (dist < neighborDist) {
                    neighborDist = dist;
                    closestNode = occupiedNeighbors[i];
                }
            }
            return closestNode;
        }

        /// <summary>
        /// Values -1, 0 and 1 select slash-aligned, sprite-centre and backslash-aligned world
        /// positions from GameGridUtils. Any other value yields the origin.
        /// </summary>
        private Vector2 FindAdjustedCenter(int node, int centerDirection) {
            Vector2 unoccupiedNeighborPos = ConvertNodeToGridCoord(node);
            if (centerDirection == -1) {
                return GameGridUtils.ConvertGridCoorToWorldSlashAlign((int)unoccupiedNeighborPos.x, (int)unoccupiedNeighborPos.y);
            } else if (centerDirection == 0) {
                return GameGridUtils.ConvertGridCoorToWorldSpriteCenter((int)unoccupiedNeighborPos.x, (int)unoccupiedNeighborPos.y);
            } else if (centerDirection == 1) {
                return GameGridUtils.ConvertGridCoorToWorldBackSlashAlign((int)unoccupiedNeighborPos.x, (int)unoccupiedNeighborPos.y);
            }
            return new Vector2(0, 0);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Breadth-first search over occupied triangles. It seeds the queue with the occupied cells
        /// in the start's twelve-cell ring. Each dequeued triangle returns true if the destination
        /// is in its ring, and otherwise queues occupied, unvisited cells from its wider ring. A
        /// destination counts as reachable when it lies in the ring of a triangle reached this way.
        /// </summary>
        private bool HasPath(int startNode, int destinationNode) {
            queue.Clear();
            visited.Clear();
            int nextPos = startNode;
            visited.Add(startNode);

            Vector2 nextGridPos = ConvertNodeToGridCoord(nextPos);
            // neighbors is the shared buffer. It is fully read here before the loop below refills
            // it.
            var neighbors = GetAllNeighbours((int)nextGridPos.x, (int)nextGridPos.y);
            if (neighbors.Count > 0) {
                for (int j = 0; j < neighbors.Count; j++) {
                    Vector2 neighGridPos = ConvertNodeToGridCoord(neighbors[j]);
                    // Only occupied cells enter the queue, and the queue check keeps each cell
                    // from being added twice.
                    if (IsGridPositionOccupied(neighGridPos) && !queue.Contains(neighbors[j])) {
                        queue.Add(neighbors[j]);
                    }
                }
            }
            else {
                // Also false, through the empty-queue exit below, when ring cells exist but none
                // is occupied.
                return false; //the first node has no neighbours
            }

            while (queue.Count != 0) {
                nextPos = queue[0];
                // Removing from index 0 gives first-in, first-out order.
                queue.RemoveAt(0);
                visited.Add(nextPos);

                nextGridPos = ConvertNodeToGridCoord(nextPos);
                // The destination test uses only the near ring; the wider ring below only spreads
                // the search.
                neighbors = GetAllNeighbours((int)nextGridPos.x, (int)nextGridPos.y);
                if (neighbors.Count > 0) {
                    for (int j = 0; j < neighbors.Count; j++) {
                        if (neighbors[j] == destinationNode) {
                            return true; //we found what we were looking for so return true
                        }
                    }
                }
                // This overwrites the buffer that neighbors points to, which is why the
                // destination test above must finish first.
                var extendedNeighbors = GetAllExtendedNeighbours((int)nextGridPos.x, (int)nextGridPos.y);
                if (extendedNeighbors.Count > 0) {
                    for (int j = 0; j < extendedNeighbors.Count; j++) {
                        Vector2 neighGridPos = ConvertNodeToGridCoord(extendedNeighbors[j]);
                        if (!visited.Contains(extendedNeighbors[j]) && IsGridPositionOccupied(neighGridPos) && !queue.Contains(extendedNeighbors[j])) {
                            queue.Add(extendedNeighbors[j]);
                        }
                    }
                }
            }
            return false; //we searched everything we could and came up with nothing
        }

        /// <summary>
        /// Checks to see if the x and y coordinates are valid within the graph.
        /// </summary>
        /// <param name="x">X portion of our grid.</param>
        /// <param name="y">Y protion of our grid.</param>
        /// <returns>True if the graph has a position at these coordinates.</returns>
        private bool IsValidCoord(int x, int y) {
            if (x < 0 || x >= graphWidth || y < 0 || y >= graphHeight)
                return false;
            return true;
        }

        /// <summary>
        /// Counts occupied edge-sharing neighbours of a grid cell. Triangles passed in are located
        /// by their world position and left out of the count.
        /// </summary>
        public int GetNeighborCountForCoord(int x, int y, List<GameObject> trianglesToIgnore = null) {
            if (trianglesToIgnore != null) {
                int[] nodesToIgnore = new int[trianglesToIgnore.Count];
                for (int i = 0; i < trianglesToIgnore.Count; i++) {
                    Vector2 ignorePos = GameGridUtils.ConvertWorldToGridCoord(trianglesToIgnore[i].transform.position);
                    nodesToIgnore[i] = ConvertCoordToNode((int)ignorePos.x, (int)ignorePos.y);
                }
                return GetNeighborCountForNode(ConvertCoordToNode(x, y), nodesToIgnore);
            } else {
                return GetNeighborCountForNode(ConvertCoordToNode(x, y));
            }
        }

        /// <summary>
        /// Counts occupied cells sharing an edge with the node, so the result is 0 to 3. These are
        /// left and right in the same row, plus the row below for even parity or the row above for
        /// odd parity. Example with width 10: node 22 is (2,2), even, and checks node 12; node 23
        /// is (3,2), odd, and checks node 33.
        /// </summary>
        private int GetNeighborCountForNode(int nodeNum) {
            int numNeighbors = 0;
            //handles right of triangle nodes
            if (nodeNum + 1 < nodeCount && (nodeNum + 1) % graphWidth != 0) {
                // The modulo test above stops the right-hand check from wrapping to the first cell
                // of the next row; the left-hand check mirrors it.
                numNeighbors = !trianglePositions.Contains(nodeNum + 1) ? numNeighbors + 0 : numNeighbors + 1;
            }
            //handles left of triangle nodes
            if (nodeNum - 1 >= 0 && nodeNum % graphWidth > 0) {
                numNeighbors = !trianglePositions.Contains(nodeNum - 1) ? numNeighbors + 0 : numNeighbors + 1;
            }
            //handles flipped vs non flipped
            Vector2 gridPos = ConvertNodeToGridCoord(nodeNum);
            // The vertical check has no bounds test. A number past either end of the board adds
            // nothing as long as only board cells are stored in the occupancy list.
            if (((int)gridPos.x + (int)gridPos.y) % 2 == 0) {
                numNeighbors = !trianglePositions.Contains(nodeNum - graphWidth) ? numNeighbors + 0 : numNeighbors + 1;
            } else {
                numNeighbors = !trianglePositions.Contains(nodeNum + graphWidth) ? numNeighbors + 0 : numNeighbors + 1;
            }
            return numNeighbors;
        }

        /// <summary>
        /// Same count as above, except that any cell listed in nodesToIgnore is skipped before the
        /// occupancy lookup.
        /// </summary>
        private int GetNeighborCountForNode(int nodeNum, int[] nodesToIgnore) {
            int numNeighbors = 0;
            //handles right of triangle nodes
            if (nodeNum + 1 < nodeCount && (nodeNum + 1) % graphWidth != 0 && !nodesToIgnore.Contains(nodeNum + 1)) {
                numNeighbors = !trianglePositions.Contains(nodeNum + 1) ? numNeighbors + 0 : numNeighbors + 1;
            }
            //handles left of triangle nodes
            if (nodeNum - 1 >= 0 && nodeNum % graphWidth > 0 && !nodesToIgnore.Contains(nodeNum - 1)) {
                numNeighbors = !trianglePositions.Contains(nodeNum - 1) ? numNeighbors + 0 : numNeighbors + 1;
            }
            //handles flipped vs non flipped
            Vector2 gridPos = ConvertNodeToGridCoord(nodeNum);
            if (((int)gridPos.x + (int)gridPos.y) % 2 == 0) {
                if (!nodesToIgnore.Contains(nodeNum - graphWidth)) {
                    numNeighbors = !trianglePositions.Contains(nodeNum - graphWidth) ? numNeighbors + 0 : numNeighbors + 1;
                }
            } else if (!nodesToIgnore.Contains(nodeNum + graphWidth)) {
                numNeighbors = !trianglePositions.Contains(nodeNum + graphWidth) ? numNeighbors + 0 : numNeighbors + 1;
            }
            return numNeighbors;
        }

        /// <summary>
        /// Lists the twelve cells around the triangle in ring order, the same order in which
        /// AddEdgesForTriangle links them, and drops any cell that falls off the board. Returns the
        /// shared buffer.
        /// </summary>
        private List<int> GetAllNeighbours(int x, int y) {
            bool isFlipped = !((x + y) % 2 == 0);
            nodeListBuffer.Clear();
            if (!isFlipped) {
                TryAddNodeToList(x - 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y, nodeListBuffer);
                TryAddNodeToList(x + 2, y, nodeListBuffer);
                TryAddNodeToList(x + 2, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 2, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 2, y, nodeListBuffer);
                TryAddNodeToList(x - 1, y, nodeListBuffer);
            } else {
                TryAddNodeToList(x - 2, y + 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 2, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 2, y, nodeListBuffer);
                TryAddNodeToList(x + 1, y, nodeListBuffer);
                TryAddNodeToList(x + 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y, nodeListBuffer);
                TryAddNodeToList(x - 2, y, nodeListBuffer);
            }
            return nodeListBuffer;
        }

        /// <summary>
        /// Builds a fresh list on each call, so it stays valid across later buffer refills. The
        /// Contains check skips repeated cells.
        /// </summary>
        private List<int> GetAllOccupiedNeighbours(int node) {
            List<int> occupiedNeighbors = new List<int>();
            Vector2 coord = ConvertNodeToGridCoord(node);
            var neighbors = GetAllNeighbours((int)coord.x, (int)coord.y);
            if (neighbors.Count > 0) {
                for (int j = 0; j < neighbors.Count; j++) {
                    Vector2 neigbor = ConvertNodeToGridCoord(neighbors[j]);
                    if (IsGridPositionOccupied(neigbor) && !occupiedNeighbors.Contains(neighbors[j])) {
                        occupiedNeighbors.Add(neighbors[j]);
                    }
                }
            }
            
            return occupiedNeighbors;
        }

        /// <summary>
        /// Same as GetAllOccupiedNeighbours but keeps only the empty cells, returned in ring order.
        /// </summary>
        private List<int> GetAllUnoccupiedNeighbours(int node) {
            List<int> unoccupiedNeighbors = new List<int>();
            Vector2 coord = ConvertNodeToGridCoord(node);
            var neighbors = GetAllNeighbours((int)coord.x, (int)coord.y);
            if (neighbors.Count > 0) {
                for (int j = 0; j < neighbors.Count; j++) {
                    Vector2 neigbor = ConvertNodeToGridCoord(neighbors[j]);
                    if (!IsGridPositionOccupied(neigbor) && !unoccupiedNeighbors.Contains(neighbors[j])) {
                        unoccupiedNeighbors.Add(neighbors[j]);
                    }
                }
            }
            return unoccupiedNeighbors;
        }

        /// <summary>
        /// Wider block that HasPath uses to hop between triangles. It covers five rows, from two
        /// above to two below, with up to 36 cells excluding the triangle itself. The row widths
        /// mirror between the two parities. Returns the shared buffer.
        /// </summary>
        private List<int> GetAllExtendedNeighbours(int x, int y) {
            bool isFlipped = !((x + y) % 2 == 0);
            nodeListBuffer.Clear();
            if (!isFlipped) {
                //top-left
                TryAddNodeToList(x - 2, y + 2, nodeListBuffer);
                TryAddNodeToList(x - 1, y + 2, nodeListBuffer);
                TryAddNodeToList(x, y + 2, nodeListBuffer);
                TryAddNodeToList(x + 1, y + 2, nodeListBuffer);
                TryAddNodeToList(x + 2, y + 2, nodeListBuffer);

                TryAddNodeToList(x - 3, y + 1, nodeListBuffer);
                TryAddNodeToList(x - 2, y + 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 2, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 3, y + 1, nodeListBuffer);

                TryAddNodeToList(x - 4, y, nodeListBuffer);
                TryAddNodeToList(x - 3, y, nodeListBuffer);
                TryAddNodeToList(x - 2, y, nodeListBuffer);
                TryAddNodeToList(x - 1, y, nodeListBuffer);
                TryAddNodeToList(x + 1, y, nodeListBuffer);
                TryAddNodeToList(x + 2, y, nodeListBuffer);
                TryAddNodeToList(x + 3, y, nodeListBuffer);
                TryAddNodeToList(x + 4, y, nodeListBuffer);

                TryAddNodeToList(x - 4, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 3, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 2, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 2, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 3, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 4, y - 1, nodeListBuffer);

                TryAddNodeToList(x - 3, y - 2, nodeListBuffer);
                TryAddNodeToList(x - 2, y - 2, nodeListBuffer);
                TryAddNodeToList(x - 1, y - 2, nodeListBuffer);
                TryAddNodeToList(x, y - 2, nodeListBuffer);
                TryAddNodeToList(x + 1, y - 2, nodeListBuffer);
                TryAddNodeToList(x + 2, y - 2, nodeListBuffer);
                TryAddNodeToList(x + 3, y - 2, nodeListBuffer);
            } else {
                TryAddNodeToList(x - 3, y + 2, nodeListBuffer);
                TryAddNodeToList(x - 2, y + 2, nodeListBuffer);
                TryAddNodeToList(x - 1, y + 2, nodeListBuffer);
                TryAddNodeToList(x, y + 2, nodeListBuffer);
                TryAddNodeToList(x + 1, y + 2, nodeListBuffer);
                TryAddNodeToList(x + 2, y + 2, nodeListBuffer);
                TryAddNodeToList(x + 3, y + 2, nodeListBuffer);

                TryAddNodeToList(x - 4, y + 1, nodeListBuffer);
                TryAddNodeToList(x - 3, y + 1, nodeListBuffer);
                TryAddNodeToList(x - 2, y + 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 2, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 3, y + 1, nodeListBuffer);
                TryAddNodeToList(x + 4, y + 1, nodeListBuffer);

                TryAddNodeToList(x - 4, y, nodeListBuffer);
                TryAddNodeToList(x - 3, y, nodeListBuffer);
                TryAddNodeToList(x - 2, y, nodeListBuffer);
                TryAddNodeToList(x - 1, y, nodeListBuffer);
                TryAddNodeToList(x + 1, y, nodeListBuffer);
                TryAddNodeToList(x + 2, y, nodeListBuffer);
                TryAddNodeToList(x + 3, y, nodeListBuffer);
                TryAddNodeToList(x + 4, y, nodeListBuffer);

                TryAddNodeToList(x - 3, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 2, y - 1, nodeListBuffer);
                TryAddNodeToList(x - 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 1, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 2, y - 1, nodeListBuffer);
                TryAddNodeToList(x + 3, y - 1, nodeListBuffer);

                TryAddNodeToList(x - 2, y - 2, nodeListBuffer);
                TryAddNodeToList(x - 1, y - 2, nodeListBuffer);
                TryAddNodeToList(x, y - 2, nodeListBuffer);
                TryAddNodeToList(x + 1, y - 2, nodeListBuffer);
                TryAddNodeToList(x + 2, y - 2, nodeListBuffer);
            }
            return nodeListBuffer;
        }

        /// <summary>
        /// Checks to see if a triangle 'slide' in one of the two direction is valid.
        /// </summary>
        /// <param name="tri1"></param>
        /// <param name="tri2"></param>
        /// <param name="offsetX"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool IsValidSlide(Vector2 tri1, Vector2 tri2, int offsetX, int direction) {
            // A slide step from offsetX is allowed when, after shifting, either diamond triangle
            // still rests against an occupied cell outside the diamond. In addition, the cells one
            // and two columns further in the slide direction from both shifted triangles must be
            // empty or be the diamond's own starting cells. The two-column lookahead matches the
            // two-column steps in FindSlideEndpoints.
            bool isValidSlide = true;
            if (HasValidSlideNeighbours(tri1, tri2, offsetX, direction) || HasValidSlideNeighbours(tri2, tri1, offsetX, direction)) {
                //check for tri1
                int x1 = (int)tri1.x + offsetX;
                int y1 = (int)tri1.y;
                // A cell equal to tri1 or tri2 at its starting position does not block, since the
                // diamond is leaving it.
                if (trianglePositions.Contains(ConvertCoordToNode(x1 + direction, y1))) {
                    if ((x1 + direction != tri1.x || y1 != tri1.y) &&
                        (x1 + direction != tri2.x || y1 != tri2.y)) {
                        isValidSlide = false;
                    }
                }
                if (trianglePositions.Contains(ConvertCoordToNode(x1 + 2 * direction, y1))) {
                    if ((x1 + 2 * direction != tri1.x || y1 != tri1.y) &&
                        (x1 + 2 * direction != tri2.x || y1 != tri2.y)) {
                        isValidSlide = false;
                    }
                }

                //check for tri2
                int x2 = (int)tri2.x + offsetX;
                int y2 = (int)tri2.y;
                if (trianglePositions.Contains(ConvertCoordToNode(x2 + 2 * direction, y2))) {
                    if ((x2 + 2 * direction != tri1.x || y2 != tri1.y) &&
                        (x2 + 2 * direction != tri2.x || y2 != tri2.y)) {
                        isValidSlide = false;
                    }
                }
                if (trianglePositions.Contains(ConvertCoordToNode(x2 + direction, y2))) {
                    if ((x2 + direction != tri1.x || y2 != tri1.y) &&
                        (x2 + direction != tri2.x || y2 != tri2.y)) {
                        isValidSlide = false;
                    }
                }
            } else {
                // With nothing to rest against at the shifted position, the step is refused
                // whatever lies ahead.
                isValidSlide = false;
            }
            return isValidSlide;
        }

        /// <summary>
        /// Checks four cells around tri1 shifted by offsetX. For even parity these are one cell in
        /// the row above on the leading side and three in the row below toward that side; odd
        /// parity swaps the rows. Returns true when any of them is on the board, occupied, and not
        /// part of the diamond.
        /// </summary>
        private bool HasValidSlideNeighbours(Vector2 tri1, Vector2 tri2, int offsetX, int direction) {
            int newTriX = (int)tri1.x + offsetX;
            int newTriY = (int)tri1.y;
            bool isFlipped = !((newTriX + newTriY) % 2 == 0);
            List<int> neighbourNodes = new List<int>();
            if (!isFlipped) {
                if (direction < 0)    //direction < 0 means left movement
                {
                    TryAddNodeToSlideList(newTriX - 1, newTriY + 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX - 2, newTriY - 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX - 1, newTriY - 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX, newTriY - 1, tri1, tri2, neighbourNodes);
                } else {
                    TryAddNodeToSlideList(newTriX + 1, newTriY + 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX, newTriY - 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX + 1, newTriY - 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX + 2, newTriY - 1, tri1, tri2, neighbourNodes);
                }
            } else {
                if (direction < 0)  //left movement
                {
                    TryAddNodeToSlideList(newTriX - 1, newTriY - 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX - 2, newTriY + 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX - 1, newTriY + 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX, newTriY + 1, tri1, tri2, neighbourNodes);
                } else {
                    TryAddNodeToSlideList(newTriX + 1, newTriY - 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX, newTriY + 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX + 1, newTriY + 1, tri1, tri2, neighbourNodes);
                    TryAddNodeToSlideList(newTriX + 2, newTriY + 1, tri1, tri2, neighbourNodes);
                }
            }
            if (neighbourNodes.Count != 0) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// A cell can be entered only when it is empty and shares an edge with at most one occupied
        /// triangle. dijkstra applies this test to every node it relaxes.
        /// </summary>
        private bool IsValidTriangleMove(int nodeNum) {
            int numNeighbors = GetNeighborCountForNode(nodeNum);
            bool canMoveThere = numNeighbors < 2 && !trianglePositions.Contains(nodeNum);
            return canMoveThere;
        }

        public bool IsGridPositionOccupied(Vector2 gridPosition) {
            // The coordinates are truncated to whole numbers before they are numbered.
            int node = ConvertCoordToNode((int)gridPosition.x, (int)gridPosition.y);
            return trianglePositions.Contains(node);
        }

        public bool IsGridPositionOccupied(float x, float y) {
            return IsGridPositionOccupied(new Vector2(x, y));
        }

        /// <summary>
        /// Positions in attachedGridPositions are reported free even when occupied. They are
        /// matched with Vector2.Equals, so the components must be exactly equal.
        /// </summary>
        public bool IsGridPositionOccupied(float x, float y, List<Vector2> attachedGridPositions) {
            Vector2 currentPosition = new Vector2(x, y);
            if (attachedGridPositions.Contains(currentPosition)) {
                return false;
            }
            return IsGridPositionOccupied(currentPosition);
        }

        /// <summary>
        /// Row-major numbering with no bounds check; an x outside 0 to width-1 lands in a
        /// neighbouring row. Example with width 10: (3,2) gives 23.
        /// </summary>
        public int ConvertCoordToNode(int x, int y) {
            return (x) + (y * graphWidth);
        }

        /// <summary>
        /// Converts 'node' number to grid coordinates.
        /// </summary>
        /// <param name="nodeNum">Node to convert to coordinates.</param>
        /// <returns>Vector2 of grid position.</returns>
        public Vector2 ConvertNodeToGridCoord(int nodeNum) {
            // Inverse of ConvertCoordToNode for non-negative numbers: 23 with width 10 gives
            // (3,2).
            int x = nodeNum % graphWidth;
            int y = (int)Math.Floor((double)nodeNum / graphWidth);
            return new Vector2(x, y);
        }

        /// <summary>
        /// adjustCenter true returns the sprite centre, and false returns the plain grid-to-world
        /// position.
        /// </summary>
        public Vector2 ConvertNodeToWorldCoord(int nodeNum, bool adjustCenter = false) {
            Vector2 position = ConvertNodeToGridCoord(nodeNum);
            if (adjustCenter) {
                return GameGridUtils.ConvertGridCoorToWorldSpriteCenter((int)position.x, (int)position.y);
            } else {
                return GameGridUtils.ConvertGridCoordToWorld((int)position.x, (int)position.y);
            }
        }

        #region Handles edge creation/removal

        /// <summary>
        /// Increments both directions so the matrix stays symmetric. Out-of-range node numbers are
        /// ignored.
        /// </summary>
        private void AddEdge(int from, int to) {
            if (from >= 0 && from < nodeCount && to >= 0 && to < nodeCount) {
                graph[from, to]++;
                graph[to, from]++;
            }
        }

        /// <summary>
        /// Decrements both directions but never below zero, so removing an edge that was never
        /// added leaves its count at 0.
        /// </summary>
        private void RemoveEdge(int from, int to) {
            if (from >= 0 && from < nodeCount && to >= 0 && to < nodeCount) {
                if (graph[from, to] > 0) {
                    graph[from, to]--;
                }
                if (graph[to, from] > 0) {
                    graph[to, from]--;
                }
            }
        }

        /// <summary>
        /// Links the twelve ring cells around the triangle into a closed loop. Each guard skips a
        /// link whose cells fall off the board. An even-parity ring has three cells in the row
        /// above and five below; an odd-parity ring has five above and three below.
        /// </summary>
        private void AddEdgesForTriangle(int x, int y) {
            bool isFlipped = !((x + y) % 2 == 0);
            if (!isFlipped) {
                //O -> current point
                //X -> neighbour node
                //upper-right of O
                if (x != 0 && y != graphHeight - 1) {
                    // The x and y guards keep ConvertCoordToNode from wrapping into another row,
                    // which AddEdge's range check alone would not catch.
                    AddEdge(this.ConvertCoordToNode(x - 1, y + 1), this.ConvertCoordToNode(x, y + 1));
                }
                if (y != graphHeight - 1 && x != graphWidth - 1) {
                    AddEdge(this.ConvertCoordToNode(x, y + 1), this.ConvertCoordToNode(x + 1, y + 1));
                }

                if (x != graphWidth - 1 && y != graphHeight - 1) {
                    AddEdge(this.ConvertCoordToNode(x + 1, y + 1), this.ConvertCoordToNode(x + 1, y));
                }

                if (x < graphWidth - 2) {
                    AddEdge(this.ConvertCoordToNode(x + 1, y), this.ConvertCoordToNode(x + 2, y));
                }

                // This guard covers two links together because both touch the cell two columns
                // right in the row below.
                if (x < graphWidth - 2 && y != 0) {
                    AddEdge(this.ConvertCoordToNode(x + 2, y), this.ConvertCoordToNode(x + 2, y - 1));
                    AddEdge(this.ConvertCoordToNode(x + 2, y - 1), this.ConvertCoordToNode(x + 1, y - 1));
                }

                if (x != graphWidth - 1 && y != 0) {
                    AddEdge(this.ConvertCoordToNode(x + 1, y - 1), this.ConvertCoordToNode(x, y - 1));
                }

                if (x != 0 && y != 0) {
                    AddEdge(this.ConvertCoordToNode(x, y - 1), this.ConvertCoordToNode(x - 1, y - 1));
                }

                // Mirrors the pair above on the left side of the ring.
                if (x > 1 && y != 0) {
                    AddEdge(this.ConvertCoordToNode(x - 1, y - 1), this.ConvertCoordToNode(x - 2, y - 1));
                    AddEdge(this.ConvertCoordToNode(x - 2, y - 1), this.ConvertCoordToNode(x - 2, y));
                }

                if (x > 1) {
                    AddEdge(this.ConvertCoordToNode(x - 2, y), this.ConvertCoordToNode(x - 1, y));
                }

                if (x != 0 && y < graphHeight - 1) {
                    AddEdge(this.ConvertCoordToNode(x - 1, y), this.ConvertCoordToNode(x - 1, y + 1));
                }
            }
            else {
                if (x > 1 && y < graphHeight - 1) {
                    AddEdge(this.ConvertCoordToNode(x - 2, y + 1), this.ConvertCoordToNode(x - 1, y + 1));
                }

                if (x > 0 && y < graphHeight - 1) {
                    AddEdge(this.ConvertCoordToNode(x - 1, y + 1), this.ConvertCoordToNode(x, y + 1));
                }

                if (x < graphWidth - 1 && y < graphHeight - 1) {
                    AddEdge(this.ConvertCoordToNode(x, y + 1), this.ConvertCoordToNode(x + 1, y + 1));
                }

                // The odd-parity ring's wide row is above, so the two-column cells pair with the
                // upper row here.
                if (x < graphWidth - 2 && y < graphHeight - 1) {
                    AddEdge(this.ConvertCoordToNode(x + 1, y + 1), this.ConvertCoordToNode(x + 2, y + 1));
                    AddEdge(this.ConvertCoordToNode(x + 2, y + 1), this.ConvertCoordToNode(x + 2, y));
                }

                if (x < graphWidth - 2) {
                    AddEdge(this.ConvertCoordToNode(x + 2, y), this.ConvertCoordToNode(x + 1, y));
                }

                if (x < graphWidth - 1 && y > 0) {
                    AddEdge(this.ConvertCoordToNode(x + 1, y), this.ConvertCoordToNode(x + 1, y - 1));
                    AddEdge(this.ConvertCoordToNode(x + 1, y - 1), this.ConvertCoordToNode(x, y - 1));
                }

                if (x > 0 && y > 0) {
                    AddEdge(this.ConvertCoordToNode(x, y - 1), this.ConvertCoordToNode(x - 1, y - 1));
                    AddEdge(this.ConvertCoordToNode(x - 1, y - 1), this.ConvertCoordToNode(x - 1, y));
                }

                if (x > 1) {
                    AddEdge(this.ConvertCoordToNode(x - 1, y), this.ConvertCoordToNode(x - 2, y));
                }

                if (x > 1 && y < graphHeight - 1) {
                    AddEdge(this.ConvertCoordToNode(x - 2, y), this.ConvertCoordToNode(x - 2, y + 1));
                }
            }
        }

        /// <summary>
        /// Undoes AddEdgesForTriangle link by link under the same guards. Add and remove calls must
        /// be paired for the edge counts to return to their earlier values.
        /// </summary>
        private void RemoveEdgesForTriangle(int x, int y) {
            bool isFlipped = !((x + y) % 2 == 0);
            if (!isFlipped) {
                //O -> current point
                //X -> neighbour node

                //upper-right of O
                if (x != 0 && y != graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x - 1, y + 1), this.ConvertCoordToNode(x, y + 1));
                }

                if (y != graphHeight - 1 && x != graphWidth - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x, y + 1), this.ConvertCoordToNode(x + 1, y + 1));
                }

                if (x != graphWidth - 1 && y != graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x + 1, y + 1), this.ConvertCoordToNode(x + 1, y));
                }

                if (x < graphWidth - 2) {
                    RemoveEdge(this.ConvertCoordToNode(x + 1, y), this.ConvertCoordToNode(x + 2, y));
                }

                //right of O
                if (x < graphWidth - 2 && y != 0) {
                    RemoveEdge(this.ConvertCoordToNode(x + 2, y), this.ConvertCoordToNode(x + 2, y - 1));
                    RemoveEdge(this.ConvertCoordToNode(x + 2, y - 1), this.ConvertCoordToNode(x + 1, y - 1));
                }

                //bottom-right corner
                if (x != graphWidth - 1 && y != 0) {
                    RemoveEdge(this.ConvertCoordToNode(x + 1, y - 1), this.ConvertCoordToNode(x, y - 1));
                }
                //bottom-left corner
                if (x != 0 && y != 0) {
                    RemoveEdge(this.ConvertCoordToNode(x, y - 1), this.ConvertCoordToNode(x - 1, y - 1));
                }

                //bottom-left of O
                if (x > 1 && y != 0) {
                    RemoveEdge(this.ConvertCoordToNode(x - 1, y - 1), this.ConvertCoordToNode(x - 2, y - 1));
                    RemoveEdge(this.ConvertCoordToNode(x - 2, y - 1), this.ConvertCoordToNode(x - 2, y));
                }
                //left of O
                if (x > 1) {
                    RemoveEdge(this.ConvertCoordToNode(x - 2, y), this.ConvertCoordToNode(x - 1, y));
                }

                //upper-left corner
                if (x != 0 && y < graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x - 1, y), this.ConvertCoordToNode(x - 1, y + 1));
                }
            } else {
                //left of O
                if (x > 1 && y < graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x - 2, y + 1), this.ConvertCoordToNode(x - 1, y + 1));
                }

                //top-left corner
                if (x > 0 && y < graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x - 1, y + 1), this.ConvertCoordToNode(x, y + 1));
                }

                //upper-right corner
                if (x < graphWidth - 1 && y < graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x, y + 1), this.ConvertCoordToNode(x + 1, y + 1));
                }

                //upper-right of O
                if (x < graphWidth - 2 && y < graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x + 1, y + 1), this.ConvertCoordToNode(x + 2, y + 1));
                    RemoveEdge(this.ConvertCoordToNode(x + 2, y + 1), this.ConvertCoordToNode(x + 2, y));
                }

                //right of O
                if (x < graphWidth - 2) {
                    RemoveEdge(this.ConvertCoordToNode(x + 2, y), this.ConvertCoordToNode(x + 1, y));
                }

                //bottom-right corner
                if (x < graphWidth - 1 && y > 0) {
                    RemoveEdge(this.ConvertCoordToNode(x + 1, y), this.ConvertCoordToNode(x + 1, y - 1));
                    RemoveEdge(this.ConvertCoordToNode(x + 1, y - 1), this.ConvertCoordToNode(x, y - 1));
                }

                //bottom-left corner
                if (x > 0 && y > 0) {
                    RemoveEdge(this.ConvertCoordToNode(x, y - 1), this.ConvertCoordToNode(x - 1, y - 1));
                    RemoveEdge(this.ConvertCoordToNode(x - 1, y - 1), this.ConvertCoordToNode(x - 1, y));
                }

                //left of O
                if (x > 1) {
                    RemoveEdge(this.ConvertCoordToNode(x - 1, y), this.ConvertCoordToNode(x - 2, y));
                }

                //upper-left corner
                if (x > 1 && y < graphHeight - 1) {
                    RemoveEdge(this.ConvertCoordToNode(x - 2, y), this.ConvertCoordToNode(x - 2, y + 1));
                }
            }
        }
        #endregion //Handles edge creation/removal

        #region In game graph adjustment
        /// <summary>
        /// An already occupied cell is ignored, so its ring edges are never counted twice.
        /// </summary>
        public void AddTriangle(int x, int y) {
            int node = this.ConvertCoordToNode(x, y);
            if (trianglePositions.Contains(node)) {
                return;
            }
            trianglePositions.Add(node);
            AddEdgesForTriangle(x, y);
        }

        /// <summary>
        /// Ring edges are decremented even when the cell was not in the list; RemoveEdge's floor at
        /// zero keeps the counts from going negative.
        /// </summary>
        public void RemoveTriangle(int x, int y) {
            int node = ConvertCoordToNode(x, y);
            trianglePositions.Remove(node);
            RemoveEdgesForTriangle(x, y);
        }

        /// <summary>
        /// Marks occupancy only, with no ring edges and no duplicate check. RemoveTrianglePosition
        /// is its counterpart.
        /// </summary>
        public void AddToTrianglePositions(int x, int y) {
            int node = ConvertCoordToNode(x, y);
            trianglePositions.Add(node);
        }

        public void RemoveTrianglePosition(int x, int y) {
            int node = ConvertCoordToNode(x, y);
            trianglePositions.Remove(node);
        }

        /// <summary>
        /// Links six cells around (x, y) into a closed loop of edges without marking any cell
        /// occupied. The six are its own cell, the cells left and right of it, and the three below.
        /// Cells off the board are dropped, and the loop closes over the cells that remain.
        /// </summary>
        public void AddMerryGoTriangle(int x, int y) {
            List<int> merryGoPoints = new List<int>(nodeCount / 4);

            TryAddNodeToList(x, y, merryGoPoints);
            TryAddNodeToList(x + 1, y, merryGoPoints);
            TryAddNodeToList(x + 1, y - 1, merryGoPoints);
            TryAddNodeToList(x, y - 1, merryGoPoints);
            TryAddNodeToList(x - 1, y - 1, merryGoPoints);
            TryAddNodeToList(x - 1, y, merryGoPoints);

            // Closing link from the first cell to the last, before the loop adds the links between
            // consecutive cells.
            AddEdge(merryGoPoints[0], merryGoPoints[merryGoPoints.Count - 1]);
            for (int i = 0; i < merryGoPoints.Count - 1; i++) {
                AddEdge(merryGoPoints[i], merryGoPoints[i + 1]);
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Compares key value pairs by value.
        /// </summary>
        /// <param name="a">compare item a</param>
        /// <param name="b">compare item b</param>
        /// <returns></returns>
        private static int CompareKeyValue(KeyValuePair<int, float> a, KeyValuePair<int, float> b) {
            // Ascending order by the float value, so nearer candidates sort first.
            return a.Value.CompareTo(b.Value);
        }

        /// <summary>
        /// Adds the cell only when it is on the board, occupied, and not one of the diamond's two
        /// starting cells.
        /// </summary>
        private void TryAddNodeToSlideList(int x, int y, Vector2 tri1, Vector2 tri2, List<int> neighbourNodes) {
            if (IsValidCoord(x, y) && trianglePositions.Contains(ConvertCoordToNode(x, y))) {
                if ((x != tri1.x || y != tri1.y) &&
                    (x != tri2.x || y != tri2.y)) {
                    neighbourNodes.Add(ConvertCoordToNode(x, y));
                }
            }
        }

        /// <summary>
        /// Off-board cells are skipped without notice, so lists built near the board edges are
        /// shorter.
        /// </summary>
        private void TryAddNodeToList(int x, int y, List<int> nodeList) {
            if (IsValidCoord(x, y)) {
                nodeList.Add(ConvertCoordToNode(x, y));
            }
        }

        /// <summary>
        /// An odd column-plus-row sum means flipped; for example (3,2) is flipped and (2,2) is not.
        /// </summary>
        public bool IsFlipped(int x, int y) {
            return !((x + y) % 2 == 0);
        }

        private bool IsFlipped(int node) {
            Vector2 coord = ConvertNodeToGridCoord(node);
            return !((coord.x + coord.y) % 2 == 0);
        }

        #region Logging
        /// <summary>
        /// Builds text for each node's distance and parent from the arrays passed in, then logs the
        /// adjacency matrix.
        /// </summary>
        public void printSolution(int[] dist, int[] parent, int n) {
            StringBuilder parentBuilder = new StringBuilder("Parent List: ");
            StringBuilder distanceBuilder = new StringBuilder("Vertex    Distance from Source\n");

            for (int i = 0; i < nodeCount; i++) {
                distanceBuilder.AppendLine(string.Format("{0}\t{1}", i, dist[i]));
                parentBuilder.Append(ConvertNodeToGridCoord(parent[i]).ToString() + ", ");
            }
            PrintAdjacencyGraph();
        }

        public void PrintAdjacencyGraph() {
            StringBuilder builder = new StringBuilder("Adjacency Graph: \n    ");
            for (int i = 0; i < nodeCount; i++) {
                // Single-digit numbers get a leading space so the columns line up for numbers of
                // up to two digits.
                string padded = i.ToString().Length != 1 ? i.ToString() : " " + i.ToString();
                builder.Append(padded);
            }
            builder.AppendLine();

            for (int i = 0; i < nodeCount; i++) {
                string padded = i.ToString().Length != 1 ? i.ToString() : " " + i.ToString();
                builder.Append(padded + ": ");
                for (int j = 0; j < nodeCount; j++) {
                    builder.Append(graph[i, j] + " ");
                }
                builder.AppendLine();
            }
            Debug.Log(builder.ToString());
        }

        /// <summary>
        /// For each nonzero edge, marks the target node's cell with that edge count, so later rows
        /// overwrite earlier ones. The grid is printed from the top row down, with two-digit row
        /// labels.
        /// </summary>
        public void PrintPossibleMoveGrid() {
            StringBuilder builder = new StringBuilder("Movement Grid: \n");
            int[,] grid = new int[graphWidth, graphHeight];
            for (int i = 0; i < nodeCount; i++) {
                for (int j = 0; j < nodeCount; j++) {
                    Vector2 coord = ConvertNodeToGridCoord(j);
                    if (graph[i, j] != 0) {
                        grid[(int)coord.x, (int)coord.y] = graph[i, j];
                    }
                }
            }

            for (int i = graphHeight - 1; i >= 0; i--) {
                builder.Append(i.ToString("D2") + ": ");
                for (int j = 0; j < graphWidth; j++) {
                    builder.Append(grid[j, i]);
                }
                builder.AppendLine();
            }
            Debug.Log(builder.ToString());
        }

        /// <summary>
        /// Dijkstra from src with every edge costing 1, which yields routes with the fewest steps.
        /// It relaxes only into cells that IsValidTriangleMove allows. Fills dist and parent and
        /// returns the parent field, where -1 marks cells that were never reached.
        /// </summary>
        private int[] dijkstra(int src) {

            for (int i = 0; i < nodeCount; i++) {
                dist[i] = int.MaxValue;
                sptSet[i] = false;
                parent[i] = -1;
            }
            // Distance of source vertex from itself is always 0
            dist[src] = 0;

            // nodeCount - 1 rounds settle every node except the last one, which has nothing left
            // to relax.
            for (int count = 0; count < nodeCount - 1; count++) {
                int u = minDistance(dist, sptSet);
                sptSet[u] = true;

                for (int v = 0; v < nodeCount; v++) {
                    // The MaxValue check keeps dist[u] + 1 from overflowing when minDistance
                    // returns a node that was never reached.
                    if (!sptSet[v] && graph[u, v] != 0 && dist[u] != int.MaxValue && dist[u] + 1 < dist[v] &&
                        IsValidTriangleMove(v)) {
                        dist[v] = dist[u] + 1;
                        parent[v] = u;
                    }
                }
            }
            return parent;
        }

        /// <summary>
        /// Picks the unsettled node with the smallest distance. Because the test uses &lt;=, ties
        /// go to the highest index, and a never-reached node is still picked once every reachable
        /// node is settled. Returns 0 when every node is already settled.
        /// </summary>
        private int minDistance(int[] dist, bool[] sptSet) {
            int min = int.MaxValue, min_index = 0;

            for (int v = 0; v < nodeCount; v++) {
                if (sptSet[v] == false && dist[v] <= min) {
                    min = dist[v];
                    min_index = v;
                }
            }

            return min_index;
        }
        #endregion

    }
}
