/*
 * Component with public id and codeId fields that BaseDataDictionaryGeneric lookups match.
 */
using UnityEngine;

public class DataUnitGeneric : MonoBehaviour
{
    public int id;
    public string codeId;
}
