/*
 * Adds GameObject and Vector3 helpers: SetActiveSelf calls SetActive only when the requested state
 * differs from activeSelf, and TransformVectorWithScaler multiplies component by component, so
 * (2,3,4) scaled by (1,0.5,2) gives (2,1.5,8).
 */
using UnityEngine;


public static class ExtensionClass
{
    public static void SetActiveSelf(this GameObject obj, bool isActive)
    {
        if (isActive)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }
        }
        else
        {
            if (obj.activeSelf)
            {
                obj.SetActive(false);
            }
        }
    }

    public static Vector3 TransformVectorWithScaler(this Vector3 v3, Vector3 scaler)
    {
        v3.x *= scaler.x;
        v3.y *= scaler.y;
        v3.z *= scaler.z;

        return v3;
    }
}
