/*
 * Scriptable object that, as a time client, logs the tick frequency passed to each OnTick call.
 */
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace PC.Test
{
    [CreateAssetMenu(fileName = "PCTestManager", menuName = "PC/Tests/TestManager")]
    public class TestManager : SerializedScriptableObject, ITimeClient
    {
        public void OnTick(int tickFrequency)
        {
            Debug.LogFormat("TestManager.OnTick[{0}]", tickFrequency);
        }
    }
}
