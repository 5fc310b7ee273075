using UnityEngine;

/// <summary>
/// A brick or item held in a column of a row.
/// </summary>
public interface RowObject
{
    bool isSolid { get; }
    PoolObject GetPoolType { get; }
    void SetLocalPosition(Vector3 localPos);
}
