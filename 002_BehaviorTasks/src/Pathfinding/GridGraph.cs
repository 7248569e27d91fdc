/*
 * Holds a grid of node types, works out for each cell how wide a clear square is centred on it,
 * and runs an A* search over eight neighbours that only enters cells whose clear width is at least
 * the agent size. Callers fill cells through the indexer and then call Build. FindPath and
 * FindNearestEmptyNodePosition both read the size map, so grid edits made after Build are not seen
 * until Build runs again. FindPath resets all search tables on each call and stores the goal in
 * endPos_ so that AddToOpenSet can score neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
    public sealed class GridGraph
    {
        /// <summary>
        /// Goal of the current FindPath call; AddToOpenSet reads it for the heuristic part of each
        /// f score.
        /// </summary>
        NodeCoord endPos_ = new NodeCoord();
        
        readonly int sizeX_ = 0;
        readonly int sizeY_ = 0;
        
        readonly NodeType[,] map_ = null;
        /// <summary>
        /// Clear width per cell as written by Build: 0 for blocked cells, otherwise 1, 3, 5, 7, 9
        /// or 11.
        /// </summary>
        readonly short[,] sizeMap_ = null;
        
        /// <summary>
        /// Search state for one FindPath call, keyed by coordinate: gScore_ is the cost from the
        /// start in tenths of a straight step, fScore_ adds the heuristic, and cameFrom_ links each
        /// reached node to the node it was reached from.
        /// </summary>
        readonly HashSet<NodeCoord> openSet_ = new HashSet<NodeCoord>();
        readonly HashSet<NodeCoord> closedSet_ = new HashSet<NodeCoord>();
        readonly Dictionary<NodeCoord, NodeCoord> cameFrom_ = new  Dictionary<NodeCoord, NodeCoord>();
        readonly Dictionary<NodeCoord, int> gScore_ = new  Dictionary<NodeCoord, int>();
        readonly Dictionary<NodeCoord, int> fScore_ = new  Dictionary<NodeCoord, int>();

        public GridGraph(int sizeX, int sizeY)
        {
            map_     = new NodeType[sizeX, sizeY];
            sizeMap_ = new short[sizeX, sizeY];

            sizeX_ = sizeX;
            sizeY_ = sizeY;
        }
        
        public NodeType this[int x, int y]
        {
            // The getter indexes the array directly, so an out-of-range read throws
            // IndexOutOfRangeException, while the setter silently drops out-of-range writes.
            get { return map_[x, y]; }
            set
            {
                if (x >= sizeX_ || x < 0 ||
                    y >= sizeY_ || y < 0)
                    return;
                map_[x, y] = value;
            }
        }

        public short[,] SizeMap
        {
            // Returns the array itself, so a caller's writes change what the search reads.
            get { return sizeMap_; }
        }

        public void Build()
        {
            CreateSizeMap();
        }
        
        void CreateSizeMap()
        {
            for (var y = 0; y < sizeY_; ++y)
            {
                for (var x = 0; x < sizeX_; ++x)
                {
                    sizeMap_[x, y] = FindSize(x, y);
                }
            }
        }
        
        /// <summary>
        /// Grows a square ring by ring around (x, y), with cells outside the grid counting as
        /// blocked, and turns the first ring that hits a blocked cell into an odd width.
        /// </summary>
        short FindSize(int x, int y)
        {
            const int maximumSearchingSize = 5;
        
            if (!IsEmptyNode(x, y))
            {
                return 0;
            }
            
            for (var searchingSize = 1; searchingSize <= maximumSearchingSize; ++searchingSize)
            {
                // v는 vertical(수직), h는 horizontal(수평)
                for (var v = -searchingSize; v <= searchingSize; ++v)
                {
                    for (var h = -searchingSize; h <= searchingSize; ++h)
                    {
                        // The default nodeMinSize of 0 means only bounds and ground type are
                        // tested here, so it does not matter that sizeMap_ is still only partly
                        // filled.
                        var isEmptyNode = IsEmptyNode(x + h, y + v);
                        if (!isEmptyNode)
                        {
                            // For example, the first blocked cell found at ring 2 gives 1 + 1 * 2
                            // = 3, meaning a clear 3x3 square; a blocked direct neighbour gives 1.
                            return (short) (1 + ((searchingSize - 1) * 2));
                        }
                    }
                }
            }
        
            // No blocked cell within radius 5 gives 11, the largest width recorded.
            return (short) (1 + (maximumSearchingSize * 2));
        }
        
        /// <summary>
        /// Returns true with outPos set to a ground cell whose clear width is at least nodeMinSize,
        /// checking nodePos itself first and then ever larger distances.
        /// </summary>
        public bool FindNearestEmptyNodePosition(NodeCoord nodePos, short nodeMinSize, out NodeCoord outPos)
        {
            const int maximumSearchingSize = 100;

            outPos = nodePos;

            if (IsEmptyNode(nodePos.x, nodePos.y, nodeMinSize))
            {
                return true;
            }

            // At each distance only the four axis points are tested, in the order +x, -x, +y, -y,
            // so diagonal offsets are never tested.
            for (var searchingSize = 1; searchingSize <= maximumSearchingSize; ++searchingSize)
            {
                // (x, y)를 중심으로 하는 커다란 정사각형 4곳의 중점을 검사한다.
                // 거리순으로 정렬되도록 적절히 순서에 유의한다.
                if (IsEmptyNode(nodePos.x + searchingSize, nodePos.y, nodeMinSize))
                {
                    outPos = NodeCoord.Create(nodePos.x + searchingSize, nodePos.y);
                    return true;
                }
                if (IsEmptyNode(nodePos.x - searchingSize, nodePos.y, nodeMinSize))
                {
                    outPos = NodeCoord.Create(nodePos.x - searchingSize, nodePos.y);
                    return true;
                }
                if (IsEmptyNode(nodePos.x, nodePos.y + searchingSize, nodeMinSize))
                {
                    outPos = NodeCoord.Create(nodePos.x, nodePos.y + searchingSize);
                    return true;
                }
                if (IsEmptyNode(nodePos.x, nodePos.y - searchingSize, nodeMinSize))
                {
                    outPos = NodeCoord.Create(nodePos.x, nodePos.y - searchingSize);
                    return true;
                }
            }

            // outPos is still nodePos when nothing is found within 100 cells.
            return false;
        }

        bool IsEmptyNode(int x, int y, short nodeMinSize = 0)
        {
            if (x < 0 || y < 0)
            {
                return false;
            }
            if (x >= sizeX_ || y >= sizeY_)
            {
                return false;
            }
        
            if (map_[x, y] != NodeType.NodeType_Ground)
            {
                return false;
            }
            
            return sizeMap_[x, y] >= nodeMinSize;
        }
        
        /// <summary>
        /// Returns true with the full path in outResult when end is reached. Otherwise it returns
        /// false and outResult holds the path to the explored node closest to end by heuristic. The
        /// start cell itself is never checked for walkability.
        /// </summary>
        public bool FindPath(NodeCoord start, NodeCoord end, short agentSize, int maxIteration, List<NodeCoord> outResult)
        {
            endPos_ = end;
            
            ClearAll();

            openSet_.Add(start);
            gScore_[start] = 0;
            fScore_[start] = ComputeHeuristic(start, end);

            var shortestToEnd = float.MaxValue;
            var nearestNode = start;
            
            // ++iteration runs only while the open set has nodes, so maxIteration 0 ends the
            // search at once and yields just [start].
            for(var iteration = 0; openSet_.Count > 0 && ( ++iteration <= maxIteration); )
            {
                var current = FindBestNodeInOpenSet();
                var heuristic = ComputeHeuristic(current, end);
                if (shortestToEnd > heuristic)
                {
                    nearestNode = current;
                    shortestToEnd = heuristic;
                }
                
                // The goal is tested when it is chosen rather than when it is added, so a cheaper
                // route found later can still replace its parent.
                if (current.Equals(end))
                {
                    ConstructPath(current, outResult);
                    return true;
                }

                // 현재 지점을 방문완료 처리
                openSet_.Remove(current);
                closedSet_.Add(current);

                const int straightDistance = 10;
                // 14 is 10 times the square root of 2, rounded, which keeps diagonal costs in
                // integers.
                const int diagonalDistance = 14;
                
                var left = current.AddX(-1);
                var right = current.AddX(1);
                var top = current.AddY(-1);
                var bottom = current.AddY(1);
                var lefttop = left.AddY(-1);
                var righttop = right.AddY(-1);
                var leftbottom = left.AddY(1);
                var rightbottom = right.AddY(1);

                AddToOpenSet(current, left, agentSize, straightDistance);
                AddToOpenSet(current, right, agentSize, straightDistance);
                AddToOpenSet(current, top, agentSize, straightDistance);
                AddToOpenSet(current, bottom, agentSize, straightDistance);
                AddToOpenSet(current, lefttop, agentSize, diagonalDistance);
                AddToOpenSet(current, righttop, agentSize, diagonalDistance);
                AddToOpenSet(current, leftbottom, agentSize, diagonalDistance);
                AddToOpenSet(current, rightbottom, agentSize, diagonalDistance);
            }
        
            // Reached when the open set empties because end is unreachable, or when maxIteration
            // runs out.
            ConstructPath(nearestNode, outResult);
            return false;
        }
        
        /// <summary>
        /// Walks cameFrom_ back from current until it reaches start, which has no entry, and
        /// inserts each parent at the front, so the list runs from start to current inclusive.
        /// </summary>
        void ConstructPath(NodeCoord current, List<NodeCoord> outResult)
        {
            var currentNode = current;
            outResult.Clear();
            outResult.Add(currentNode);
        
            while (cameFrom_.ContainsKey(currentNode))
            {
                var parentNode = cameFrom_[currentNode];
                outResult.Insert(0, parentNode);
                currentNode = parentNode;
            }
        }
        
        void ClearAll()
        {
            openSet_.Clear();
            closedSet_.Clear();
            cameFrom_.Clear();
            gScore_.Clear();
            fScore_.Clear();
        }
        
        /// <summary>
        /// Skips cells outside the grid, non-ground cells, cells narrower than nodeMinSize and
        /// closed cells. It then records parentPos as the parent only when nextPos is new or the
        /// route through parentPos is strictly cheaper.
        /// </summary>
        void AddToOpenSet(NodeCoord parentPos, NodeCoord nextPos, short nodeMinSize = 1, int distance = 10)
        {
            if (nextPos.x < 0 || nextPos.y < 0)
            {
                return;
            }
            if (nextPos.x >= sizeX_ || nextPos.y >= sizeY_)
            {
                return;
            }
        
            if (map_[nextPos.x, nextPos.y] != NodeType.NodeType_Ground)
            {
                return;
            }
        
            if (sizeMap_[nextPos.x, nextPos.y] < nodeMinSize)
            {
                return;
            }
        
            // 이미 방문 완료한 지점이면 제외시킨다.
            if (closedSet_.Contains(nextPos))
            {
                return;
            }
        
            // parentPos always has a g score because it was taken from the open set, and every
            // open node gets one.
            var parentGScore = gScore_[parentPos];
            var isNotOpenSet = !openSet_.Contains(nextPos);
            var newGScore = parentGScore + distance;
            // A new node is added and scored. For an open node, an equal or higher cost keeps its
            // earlier parent.
            if (isNotOpenSet)
            {
                openSet_.Add(nextPos);
            }
            else if (newGScore >= gScore_[nextPos])
            { 
                return;
            }
        
            cameFrom_[nextPos] = parentPos;
            gScore_[nextPos] = newGScore;
            fScore_[nextPos] = newGScore + ComputeHeuristic(nextPos, endPos_);
        }
        
        /// <summary>
        /// Does a linear scan over the open set; on ties, the first lowest node in enumeration
        /// order wins. It is only called while the set has nodes.
        /// </summary>
        NodeCoord FindBestNodeInOpenSet()
        {
            var bestScore = int.MaxValue;
            var bestNode = new NodeCoord();
        
            foreach (var node in openSet_)
            {
                var score = fScore_[node];
                if (score >= bestScore)
                {
                    continue;
                }
        
                bestScore = score;
                bestNode = node;
            }
        
            return bestNode;
        }

        /// <summary>
        /// Octile distance: diagonal steps cover the shorter axis and straight steps cover the
        /// rest. For dx 5 and dy 2 this gives 14 * 2 + 10 * 3 = 58.
        /// </summary>
        static int ComputeHeuristic(NodeCoord start, NodeCoord end)
        {
            var xDistance = Mathf.Abs(start.x - end.x);
            var yDistance = Mathf.Abs(start.y - end.y);
            
            const int straightDistance = 10;
            const int diagonalDistance = 14;
                
            // Diagonal Distance Heuristic
            // @link http://theory.stanford.edu/~amitp/GameProgramming/Heuristics.html#heuristics-for-grid-maps
            if (xDistance > yDistance)
            {
                return (diagonalDistance * yDistance) + (straightDistance * (xDistance-yDistance));
            }

            return (diagonalDistance * xDistance) + (straightDistance * (yDistance-xDistance));
        }
    }
}
