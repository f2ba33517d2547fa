/*
 * Helper extension methods. One sets a single world-position axis of a Transform. One fetches a
 * component and logs an error when it is absent. One finds the mesh vertex nearest to a world
 * point.
 */
using UnityEngine;

public static class LANRIVEL_UnityExtend
{
    //////////////////////////
    // Transform
    //////////////////////////
    public static void SetX(this Transform t, float x)
    {
        Vector3 pos = new Vector3(x, t.position.y, t.position.z);
        // Works in world space; the other two coordinates are read back unchanged.
        t.position = pos;
    }
    public static void SetY(this Transform t, float y)
    {
        Vector3 pos = new Vector3(t.position.x, y, t.position.z);
        t.position = pos;
    }
    public static void SetZ(this Transform t, float z)
    {
        Vector3 pos = new Vector3(t.position.x, t.position.y, z);
        t.position = pos;
    }

    //////////////////////////
    // GameObject
    //////////////////////////
    public static T GetSafeComponent<T>(this GameObject obj) where T : MonoBehaviour
    {
        T component = obj.GetComponent<T>();
        if (component == null)
        {
            // Passing obj as context lets the log entry point at that object. The method still
            // returns null.
            Debug.LogError("Expected to find component of type "
                + typeof(T) + " but found none", obj);
        }
        return component;
    }

    //////////////////////////
    // MeshCollider
    //////////////////////////
    public static Vector3 NearestVertexTo(this MeshCollider meshCol, Vector3 point)
    {
        // convert point to local space
        point = meshCol.transform.InverseTransformPoint(point);

        Mesh mesh = meshCol.sharedMesh;
        // Comparing squared distances picks the same vertex without any square roots. With no
        // vertices, the result is the mesh's local origin converted to world space.
        float minDistanceSqr = Mathf.Infinity;
        Vector3 nearestVertex = Vector3.zero;

        // scan all vertices to find nearest
        foreach (Vector3 vertex in mesh.vertices)
        {
            Vector3 diff = point - vertex;
            float distSqr = diff.sqrMagnitude;

            if (distSqr < minDistanceSqr)
            {
                minDistanceSqr = distSqr;
                nearestVertex = vertex;
            }
        }
        // convert nearest vertex back to world space
        return meshCol.transform.TransformPoint(nearestVertex);
    }
}
