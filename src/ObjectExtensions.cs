/// <summary>
/// A null check that also takes a destroyed Unity object for null.
/// </summary>
public static class ObjectExtensions
{
    public static bool IsNull(this object obj)
    {
        return obj == null || obj is UnityEngine.Object unityObject && !unityObject;
    }
}
