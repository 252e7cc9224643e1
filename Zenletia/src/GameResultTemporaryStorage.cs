/*
 * Keeps the latest game result as encrypted text in PlayerPrefs under one fixed key, and later
 * resends it to the server. A successful send deletes the stored copy. Every exception is
 * swallowed, and RestoreResultData routes each failure it catches to the caller's callback so the
 * caller can continue.
 */
using System;
using System.Collections;

using UnityEngine;

using Zenletia.Support;

public static class GameResultTemporaryStorage {
    private const string PLAYER_PREFS_SAVE_KEY = "RecentResult";
    private const string IvKey = "HELLOWORLDTHISIS";

    public static void SaveResultData(string jsonData) {
        try {
            var simpleAes = new SimpleAes();
            // The constant string is put in front of the JSON before encrypting, so the stored
            // text includes it.
            jsonData = IvKey + jsonData;
            string encrypted = simpleAes.Encrypt(jsonData);
            simpleAes.Dispose();
            PlayerPrefs.SetString(PLAYER_PREFS_SAVE_KEY, encrypted);
            // Save writes PlayerPrefs to storage now instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        } catch {
            // 何もしない
        }
    }

    /// <summary>
    /// Throwing is used as an early exit: a missing pref, empty decrypted text or JSON that does
    /// not parse all land in the catch, which still runs the callback.
    /// </summary>
    public static void RestoreResultData(System.Action callback) {
        try {
            // The null default turns a missing key into null, which the empty check below then
            // catches.
            var encrypted = PlayerPrefs.GetString(PLAYER_PREFS_SAVE_KEY, null);
            if (string.IsNullOrEmpty(encrypted)) {
                throw new Exception("No Pref Data");
            }
            string jsonData = null;
            var simpleAes = new SimpleAes();
            jsonData = simpleAes.Decrypt(encrypted);
            simpleAes.Dispose();

            if (string.IsNullOrEmpty(jsonData)) {
                throw new Exception("No Json Data");
            }
            // Parsed only to check that the text is valid JSON; the raw string is what gets sent.
            Hashtable table = LitJson.JsonMapper.ToObject<Hashtable>(jsonData);
            if (table == null) {
                throw new Exception("No Param Data");
            }

            // The decrypted text is sent as the request body as it stands, instead of a newly
            // built request.
            var request = ApiRequest.SaveGame(null, false);
            request.SetRawData(jsonData).Call(
                (result) => {
                    // The stored result is removed only after the server accepts it.
                    DeleteResultData();
                    DoCallback(callback);
                },
                (error) => {
                    // A failed send keeps the stored result and still lets the caller continue.
                    DoCallback(callback);
                },
                null
            );
        }
        catch {
            DoCallback(callback);
        }
    }

    /// <summary>
    /// Also safe when no result is stored, since DeleteKey on a missing key does nothing.
    /// </summary>
    public static void DeleteResultData() {
        PlayerPrefs.DeleteKey(PLAYER_PREFS_SAVE_KEY);
        PlayerPrefs.Save();
    }

    // コールバック呼び出しの共通部分
    private static void DoCallback(System.Action callback) {
        // A null callback is allowed and skipped.
        if (callback != null) {
            callback();
        }
    }
}
