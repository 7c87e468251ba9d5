// Stand-in for Unity's UnityEditor namespace: the game only names it (under #if UNITY_EDITOR) and uses none of it.
namespace UnityEditor
{
}
