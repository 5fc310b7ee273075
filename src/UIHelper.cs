using UnityEngine;

/// <summary>
/// Base of the helpers UISystem registers and hands out by type.
/// </summary>
public class UIHelper : MonoBehaviour
{
}
