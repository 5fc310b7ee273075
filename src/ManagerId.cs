using UnityEngine;


/// <summary>
/// We manage user localdata with Managers
/// so each manager (or model) will have a unique Id , similar to session in PHP
/// </summary>
public class ManagerId
{
}
