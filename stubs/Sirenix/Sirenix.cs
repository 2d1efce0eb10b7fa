// Stand-in for Odin's serialized base classes: plain subclasses of Unity's, since the assets are
// loaded with Newtonsoft.Json here.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : ScriptableObject { }

    public class SerializedMonoBehaviour : MonoBehaviour { }
}
