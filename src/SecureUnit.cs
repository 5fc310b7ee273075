/*
 * ISecure base whose default GetHash returns HashUnit's starting seed, since nothing is mixed in.
 */
using UnityEngine;

public class SecureUnit : ISecure
{
    public bool IsDirty { get; set; }
    public int SecureId { get; set; }
    public virtual long GetHash()
    {
        HashUnit hashunit = new HashUnit();
        hashunit.Init();

        return hashunit.Value;
    }
}
