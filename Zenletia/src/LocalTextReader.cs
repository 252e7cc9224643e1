using UnityEngine;
using Zenletia.Support;

public class LocalTextReader
{
    public static string GetString(string fileName)
    {
        // Loads from Resources/Data/<fileName>. A missing asset is logged and gives null.
        TextAsset asset = Resources.Load<TextAsset>("Data/" + fileName);

        if (null == asset)
            Logger.Debug("not found error 404", ("Data/" + fileName));

        return null == asset ? null : asset.text;
    }
}
