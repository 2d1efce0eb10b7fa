/*
 * Serializable description of one structure type, read-only from outside. RuntimeID is not
 * serialized and gets its value at runtime.
 */
using UnityEngine;

namespace PC.PathFindingGym
{
    [System.Serializable]
    public class PCPathFindingGymStructureData
    {
        [System.NonSerialized]
        public int RuntimeID;
        [SerializeField] private string _Label;
        [SerializeField] private Color _Color = Color.white;
        [SerializeField] private float _Weight;

        public string Label => _Label;
        public Color Color => _Color;
        public float Weight => _Weight;
    }
}
