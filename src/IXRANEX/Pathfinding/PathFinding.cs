using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRANEX.Pathfinding;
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
