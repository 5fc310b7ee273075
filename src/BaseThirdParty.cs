using UnityEngine;

/// <summary>
/// Base for an add-on service that the third-party system starts in two phases.
/// </summary>
public abstract class BaseThirdParty : MonoBehaviour
{
    /// <summary>
    /// Init my base elements
    /// </summary>
    public abstract void Init();

    /// <summary>
    /// Setup further when other third party already initiated
    /// </summary>
    public virtual void Setup()
    {

    }
}
