/// <summary>
/// A value watched by SecurityCenter: its hash may only change while it is marked dirty.
/// </summary>
public interface ISecure
{
    bool IsDirty { get; set; }
    int SecureId { get; set; }
    long GetHash();
}
