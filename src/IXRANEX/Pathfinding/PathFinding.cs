using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRANEX.Pathfinding;
using PC;
using UnityEngine;

namespace VM.Pathfinding
{
    /// <summary>
    /// What a path request may change in the search; none is defined yet.
    /// </summary>
    [Flags]
    public enum PCPathFindingDataModifiers
    {
        None = 0,
    }

    /// <summary>
    /// One path request, from Start to End, and its result: the nodes, the costs and the state.
    /// </summary>
    public abstract class PCAbstractPathFindingData<TNode, TData> : VMSerializableScriptableObject
        where TNode : VMAStarNode<TNode, TData>
        where TData : PCAbstractPathFindingData<TNode, TData>
    {
        private Action<TData> OnCalculated;

        public Vector2Int Start { get; private set; }
        public Vector2Int End { get; private set; }
        public PCDataTilesTuple.EType AllowedTerrain { get; private set; }
        public PCPathFindingDataModifiers Modifiers { get; private set; }
        public EPathCheckType PathCheckType { get; set; }
        public EPathState PathState { get; private set; }
        public List<TNode> AStarNodes { get; protected set; }

        /// <summary>
        /// Two cumulative costs a step: at the boundary of its two tiles, then at its end node. The
        /// first is 0, as the start tile costs nothing.
        /// </summary>
        public List<float> PathCosts { get; private set; }

        public float PathValue { get; private set; }

        public TData Initialize(Vector2Int start, Vector2Int end, Action<TData> onCalculated, PCDataTilesTuple.EType allowedTerrain, PCPathFindingDataModifiers modifiers)
        {
            this.Start = start;
            this.End = end;
            this.OnCalculated = onCalculated;
            this.AllowedTerrain = allowedTerrain;
            this.Modifiers = modifiers;
            this.SetState(EPathState.NotCalculated);
            return (TData)this;
        }

        public virtual void SetState(EPathState pathState)
        {
            this.PathState = pathState;
        }

        public bool IsReady() => this.PathState == EPathState.Ready;

        public bool Exists() => this.IsReady() && this.AStarNodes != null;

        public virtual void Release()
        {
            this.PathCosts = null;
            this.PathValue = 0;
        }

        /// <summary>
        /// The search's result: null nodes when the goal can't be reached.
        /// </summary>
        internal void SetPath(List<TNode> nodes, List<float> costs)
        {
            this.AStarNodes = nodes;
            this.PathCosts = costs;
            this.PathValue = costs?.LastOrDefault() ?? 0;
            this.SetState(nodes == null ? EPathState.NotExists : EPathState.Ready);
        }

        internal void NotifyCalculated()
        {
            this.OnCalculated?.Invoke((TData)this);
        }
    }

    /// <summary>
    /// Runs the path requests: each frame it searches those waiting, spread over AStarThreads threads,
    /// then reports each result through the data's callback on the main thread.
    /// </summary>
    public abstract class PathFinding<TNode, TAStar, TData> : MonoBehaviour
        where TNode : VMAStarNode<TNode, TData>
        where TAStar : VMAStar<TNode, TData>
        where TData : PCAbstractPathFindingData<TNode, TData>
    {
        [SerializeField]
        protected int AStarThreads = 1;

        protected TAStar AStar;
        protected TNode[][] AStarTiles;

        private readonly List<TData> Requests = new List<TData>();

        protected abstract void GetNodes(TData pathFindingData, out TNode start, out TNode goal);

        public void PreparePath(TData pathFindingData)
        {
            pathFindingData.SetState(EPathState.InProgress);
            this.Requests.Add(pathFindingData);
        }

        private void Update()
        {
            if (this.Requests.Count == 0)
            {
                return;
            }

            // A request released or already answered since it was made is dropped.
            List<TData> requests = this.Requests.Where(r => r.PathState == EPathState.InProgress).Distinct().ToList();
            this.Requests.Clear();
            int threads = this.AStar.ThreadsToUse;
            Parallel.For(0, threads, thread =>
            {
                for (int i = thread; i < requests.Count; i += threads)
                {
                    this.GetNodes(requests[i], out TNode start, out TNode goal);
                    this.AStar.FindPath(start, goal, thread, this.GetMinWeight(start, goal, thread, requests[i]), requests[i]);
                }
            });

            foreach (TData request in requests)
            {
                request.NotifyCalculated();
            }
        }

        private float GetMinWeight(TNode start, TNode goal, int thread, TData pathFindingData)
        {
            float min = float.MaxValue;
            foreach (TNode node in this.AStarTiles.SelectMany(column => column))
            {
                if (node.IsAvailable(start, goal, thread, pathFindingData))
                {
                    min = Math.Min(min, node.Weight);
                }
            }

            return min;
        }
    }
}
