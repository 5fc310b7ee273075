using System.Collections.Generic;

/// <summary>
/// Registry of the data dictionaries DataLoader fills once per run.
/// </summary>
public static class Datas
{
    static List<BaseDataDictionary> dicts;

    public static bool IsInited
    {
        get
        {
            return dicts != null;
        }
    }

    public static void Init()
    {
        dicts = new List<BaseDataDictionary>();
    }

    public static void AddDict(BaseDataDictionary dict)
    {
        dicts.Add(dict);
        if (dict != null)
        {
            dict.Init();
        }
    }
}
