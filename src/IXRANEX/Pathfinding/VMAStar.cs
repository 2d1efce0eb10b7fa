using System;
using System.Collections.Generic;
using UnityEngine;
using VM.Pathfinding;

namespace IXRANEX
{
    /// <summary>
    /// Where a path request stands: NotCalculated once initialized, InProgress from the request until
    /// the search ends, then Ready or NotExists; Disabled once released.
    /// </summary>
    public enum EPathState
    {
        Disabled,
        NotCalculated,
        InProgress,
        Calculating,
        Ready,
        NotExists,
        Interrupted,
    }
}

namespace IXRANEX.Pathfinding
{
    /// <summary>
    /// Which structures a search checks. The default, None, checks none of them, so the tile weights count.
    /// </summary>
    public enum EPathCheckType
    {
        None,
        AllStructures,
        NonZoneStructures,
        SpecifiedZoneStructures,
    }

    /// <summary>
    /// A node of the search graph with up to eight neighbours. Its search state is kept once per
    /// thread, so searches on several threads share the nodes.
    /// </summary>
    public abstract class VMAStarNode<TNode, TData>
        where TNode : VMAStarNode<TNode, TData>
        where TData : PCAbstractPathFindingData<TNode, TData>
    {
        internal struct SearchState
        {
            public int Search;
            public bool Closed;
            public float Cost;
            public float BoundaryCost;
            public TNode Parent;
        }

        protected internal readonly TNode[] Neighbors = new TNode[8];
        protected internal readonly float[] NeighborsWeightMultipliers = new float[8];
        internal readonly SearchState[] States;

        public int NeighborsCount { get; private set; }

        /// <summary>
        /// The cost of crossing the node's tile, per unit of distance, as IsAvailable set it for the
        /// running search.
        /// </summary>
        public float Weight { get; protected set; }

        public abstract Vector3 Position { get; }

        protected VMAStarNode(int threads)
        {
            this.States = new SearchState[threads];
        }

        protected void IncrementNeighbors()
        {
            this.NeighborsCount++;
        }

        public abstract void SetNeighbors();
        public abstract void CheckForIgnore(TNode start, TNode goal, int thread, TData outputData);
        public abstract bool IsAvailable(TNode start, TNode goal, int thread, TData outputData);
    }

    /// <summary>
    /// A* least-cost search. A step costs the weights of the two tiles it crosses, half of the step in
    /// each, times the neighbour's weight multiplier; the start tile costs nothing.
    /// </summary>
    public abstract class VMAStar<TNode, TData>
        where TNode : VMAStarNode<TNode, TData>
        where TData : PCAbstractPathFindingData<TNode, TData>
    {
        private readonly int[] Searches;

        public int ThreadsToUse { get; }

        protected VMAStar(int threads)
        {
            this.ThreadsToUse = Math.Max(1, threads);
            this.Searches = new int[this.ThreadsToUse];
        }

        protected abstract bool CanStartPathFinding(TNode start, TNode goal, TData outputData);
        protected abstract bool IsNeighborAvailableForNode(TNode node, TNode neighbor, TData outputData);

        protected virtual void OnStartPathFinding(TNode start, TNode goal, TData outputData)
        {
        }

        /// <summary>
        /// Searches on the given thread's node state and writes the result to the data. minWeight, the
        /// lowest weight of any tile, scales the heuristic (the larger axis distance) so that it never
        /// overestimates.
        /// </summary>
        public void FindPath(TNode start, TNode goal, int thread, float minWeight, TData outputData)
        {
            if (!this.CanStartPathFinding(start, goal, outputData))
            {
                outputData.SetPath(null, null);
                return;
            }

            this.OnStartPathFinding(start, goal, outputData);
            int search = ++this.Searches[thread];
            start.States[thread] = new VMAStarNode<TNode, TData>.SearchState { Search = search };
            var open = new PriorityQueue<TNode, float>();
            open.Enqueue(start, 0);

            while (open.TryDequeue(out TNode node, out _))
            {
                ref var state = ref node.States[thread];
                if (state.Closed)
                {
                    continue;
                }

                state.Closed = true;
                if (node == goal)
                {
                    outputData.SetPath(BuildPath(goal, thread, out List<float> costs), costs);
                    return;
                }

                lock (node)
                {
                    node.SetNeighbors();
                }

                for (int i = 0; i < node.NeighborsCount; i++)
                {
                    TNode neighbor = node.Neighbors[i];
                    ref var next = ref neighbor.States[thread];
                    bool reached = next.Search == search;
                    if (reached && next.Closed || !this.IsNeighborAvailableForNode(node, neighbor, outputData))
                    {
                        continue;
                    }

                    if (!reached)
                    {
                        neighbor.CheckForIgnore(start, goal, thread, outputData);
                    }

                    if (!neighbor.IsAvailable(start, goal, thread, outputData))
                    {
                        continue;
                    }

                    float multiplier = node.NeighborsWeightMultipliers[i];
                    float boundary = state.Cost + (node == start ? 0 : node.Weight * multiplier / 2);
                    float cost = boundary + neighbor.Weight * multiplier / 2;
                    if (reached && cost >= next.Cost)
                    {
                        continue;
                    }

                    next = new VMAStarNode<TNode, TData>.SearchState { Search = search, Cost = cost, BoundaryCost = boundary, Parent = node };
                    float distance = Math.Max(Math.Abs(neighbor.Position.x - goal.Position.x), Math.Abs(neighbor.Position.y - goal.Position.y));
                    open.Enqueue(neighbor, cost + minWeight * distance);
                }
            }

            outputData.SetPath(null, null);
        }

        /// <summary>
        /// The nodes from start to goal, and two cumulative costs a step: at the tiles' boundary, then
        /// at the next node.
        /// </summary>
        private static List<TNode> BuildPath(TNode goal, int thread, out List<float> costs)
        {
            var nodes = new List<TNode>();
            for (TNode node = goal; node != null; node = node.States[thread].Parent)
            {
                nodes.Add(node);
            }

            nodes.Reverse();
            costs = new List<float>();
            for (int i = 1; i < nodes.Count; i++)
            {
                costs.Add(nodes[i].States[thread].BoundaryCost);
                costs.Add(nodes[i].States[thread].Cost);
            }

            return nodes;
        }
    }
}
