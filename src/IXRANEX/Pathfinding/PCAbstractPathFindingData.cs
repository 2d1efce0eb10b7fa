using System;
using System.Collections.Generic;
using System.Linq;
using IXRANEX.Pathfinding;
using PC;
using UnityEngine;

namespace VM.Pathfinding
{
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
}
