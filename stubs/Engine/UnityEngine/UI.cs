// Stand-in for the Unity engine: the UnityEngine.UI namespace, which the game imports but does not use.
namespace UnityEngine.UI {
}
