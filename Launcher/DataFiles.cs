using System;
using System.IO;
using UnityEngine;

// The data files shipped beside the program (002_BehaviorTasks/Data, copied to Data/) as the TextAssets the
// scene's LocalizedStrings.jsonAsset ("LocalizedStrings.json") and ContentDataManager.defaultData
// ("ContentData.json") hold.
public static class DataFiles
{
    public static TextAsset Load(string file)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
    }
}
