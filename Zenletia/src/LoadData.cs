/*
 * Keeps one instance alive across scenes and, when asked, requests the treasure book from the API
 * unless TreasureInspector already holds a non-empty list.
 */
using UnityEngine;
using Zenletia;
using Zenletia.Support;
using Zenletia.Model;

public class LoadData : SingletonGameobject<LoadData>
{
    // Use this for initialization
    void Awake()
    {
        _dontDestroyOnLoad();
    }

    public void UpdateTreasureBook(bool instant = false)
    {
        // Invoke finds LoadTreasureBook by its name, and the call waits 4 s unless instant is set.
        Invoke("LoadTreasureBook", (instant ? 0f : 4f));
    }
    
    void LoadTreasureBook()
    {
        if (TreasureInspector.instance != null && TreasureInspector.instance.treasureBookList != null && TreasureInspector.instance.treasureBookList.Length > 0)
        {
            return;
        }

        ApiRequest.TreasureBook().Call((Result result) => { }, (ApiErrorType obj) => { }, null);
    }
}
