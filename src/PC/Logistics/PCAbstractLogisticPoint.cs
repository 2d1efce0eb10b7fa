using System.Collections.Generic;
using UnityEngine;
using VM.Pathfinding;

namespace PC
{
    /// <summary>
    /// Data about tiles; EType names the terrain a path may cross.
    /// </summary>
    public class PCDataTilesTuple
    {
        public enum EType
        {
            Infantry,
        }
    }
}

namespace PC.Logistics
{
    /// <summary>
    /// A path between two logistic points, made by the source point.
    /// </summary>
    public interface ILogisticPath<TPoint, TPath, TData, TNode>
    {
        void Initialize(TPoint source, TPoint destination, PCDataTilesTuple.EType allowedTerrain, PCPathFindingDataModifiers modifiers, bool calculate = false, bool isHighPriority = false);
    }

    /// <summary>
    /// A tile's point of the logistic network: it makes the paths that start from it, and keeps the
    /// last one made for each destination.
    /// </summary>
    public abstract class PCAbstractLogisticPoint<TPoint, TPath, TData, TNode> : VMSerializableScriptableObject
        where TPoint : PCAbstractLogisticPoint<TPoint, TPath, TData, TNode>
        where TPath : VMSerializableScriptableObject, ILogisticPath<TPoint, TPath, TData, TNode>
    {
        private readonly Dictionary<TPoint, TPath> Paths = new Dictionary<TPoint, TPath>();

        [field: SerializeField]
        public Vector2Int TilePosIndex { get; private set; }

        /// <summary>
        /// True to reuse the path made before for the same destination.
        /// </summary>
        protected abstract bool CachePaths { get; }

        public void Initialize(Vector2Int tilePosIndex)
        {
            this.TilePosIndex = tilePosIndex;
        }

        public TPath GetPath(TPoint destination, PCDataTilesTuple.EType allowedTerrain)
        {
            if (!this.CachePaths || !this.Paths.TryGetValue(destination, out TPath path) || path == null)
            {
                path = this.GenericFactory.Create<TPath>(this);
                path.Initialize((TPoint)this, destination, allowedTerrain, PCPathFindingDataModifiers.None);
                this.Paths[destination] = path;
            }

            return path;
        }
    }
}
