/*
 * Static helpers shared across scenes. Many of them decide what kind of stage is running from the
 * active Unity scene name and the range of SharedData.instance.stage, and GetIngameCurrentStage
 * removes that range offset once those checks pick the kind. Item icon lookups go through an
 * ItemJson table that is loaded into SharedData on first use. Notice, tutorial, collaboration and
 * daily bonus flags persist in PlayerPrefs. Currency edits to the local user run in a fixed order:
 * ResetReservedCoin, then ReservedCoin for each amount, then SetReservedCoin to take them off the
 * totals. The sorting helpers rewrite layer names of the form Layer<n> on NGUI panels and
 * renderers, and WaitForTweerDone relies on one static flag that every running wait shares.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Zenletia.Model;
using Zenletia.World;
using Zenletia.Quest;
using Zenletia.Common;
using BestHTTP;
using Zenletia.Quest.Model;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.SceneManagement;

namespace Zenletia.Support
{
    public class ZenleTiaUtils
    {
        /// <summary>
        /// Prefix that GetSortingLayerNumber strips and AddSortingLayerNumber builds; a sorting
        /// layer name such as "Layer3" carries the number 3.
        /// </summary>
        public const string LayerPrefix = "Layer";

        /// <summary>
        /// Saved in PlayerPrefs under "CollaboEvent" as its integer value, so the persisted numbers
        /// are 0, 1 and 2; reordering the members would change how saved values read back.
        /// </summary>
        public enum CollaboEventAvailable : int
        {
            NONE = 0,
            FIRST,
            MORE,
        }

        /// <summary>
        /// Splits a count of seconds into zero-padded minute and second strings; minutes are not
        /// wrapped into hours, so 125 gives ["02", "05"] and 3725 gives ["62", "05"].
        /// </summary>
        public static string[] GetTimeFromSecond(int second)
        {
            string[] strTime = new string[2];

            strTime[0] = string.Format("{0:D2}", second/60);
            strTime[1] = string.Format("{0:D2}", (second % 60));

            return strTime;
        }

        /// <summary>
        /// Returns a number from 0 to 99,999,999 as text, drawn from a new System.Random created on
        /// each call.
        /// </summary>
        public static string GetRandNumString(int range)
        {
            System.Random rand = new System.Random();

            return rand.Next(0, 100000000).ToString();
        }

        /// <summary>
        /// Starts an image download and returns before it ends; the callback later gets null when
        /// there is no response or the status code is 400 or above, and otherwise gets the response
        /// body decoded as a Texture2D.
        /// </summary>
        public static void GetHttpTexture(string uri, Action<Texture2D> callback)
        {
            HTTPRequest request = new HTTPRequest(new Uri(uri), HTTPMethods.Get, true, false, delegate( HTTPRequest req, HTTPResponse res ) {
                    if(res == null)
                    {
                        callback(null);
                        return;
                    }

                    if(res.StatusCode >= 400)
                    {
                        callback(null);
                        return;
                    }

                    callback(res.DataAsTexture2D);
                    return;
                });
            request.Send();
        }

        /// <summary>
        /// Null and a zero-count list are both treated as empty, so callers need no separate null
        /// check.
        /// </summary>
        public static bool isListEmpty<T>(List<T> lists)
        {
            if (lists == null) return true;

            if (lists.Count == 0) return true;

            return false;
        }

        /// <summary>
        /// Plain negation of isListEmpty, so a null list counts as not non-empty.
        /// </summary>
        public static bool isListNotEmpty<T>(List<T> lists)
        {
            if (isListEmpty(lists)) return false;

            return true;
        }

        /// <summary>
        /// Same null-or-zero-length rule as isListEmpty, for arrays.
        /// </summary>
        public static bool isArrayEmpty<T>(T[] objects)
        {
            if (objects == null) return true;

            if (objects.Length == 0) return true;

            return false;
        }

        /// <summary>
        /// Scene checks here compare the active scene's exact name, so a renamed scene makes them
        /// return false.
        /// </summary>
        public static bool IsIntro()
        {
            return (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Intro");
        }

        public static bool IsNormalWorld()
        {
            return (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "World");
        }

        /// <summary>
        /// A scene named "World" wins over the stage number, so a quest-range stage left in
        /// SharedData still gives false there. Anywhere else, the scene "QuestWorld" counts, and so
        /// does a stage strictly between 10000 and 20000 in any scene such as "Ingame"; 10000
        /// itself does not.
        /// </summary>
        public static bool IsQuestWorld()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "World")
            {
                return false;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "QuestWorld"
                || (10000 < SharedData.instance.stage
                    && 20000 > SharedData.instance.stage))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs IsQuestWorld to be true and a quest world to be loaded; if either is missing it
        /// answers false. The map id is compared as a string.
        /// </summary>
        public static bool IsQuestWorldMapTypeSea()
        {
            if (IsQuestWorld() && QuestWorldManager.instance.questWorld != null)
            {
                if ("6" == QuestWorldManager.instance.questWorld.questMapId ||
                    "7" == QuestWorldManager.instance.questWorld.questMapId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard as IsQuestWorldMapTypeSea, with a different pair of map ids.
        /// </summary>
        public static bool IsQuestWorldMapTypeWinterIsland()
        {
            if (IsQuestWorld() && QuestWorldManager.instance.questWorld != null)
            {
                if ("8" == QuestWorldManager.instance.questWorld.questMapId ||
                    "9" == QuestWorldManager.instance.questWorld.questMapId)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsChallengeWorld()
        {
            return false;
        }

        /// <summary>
        /// IsBattleWorld as shown always returns false, so this reduces to a bonus stage being
        /// present and flagged playable. It does not look at the scene name; IsBonusIngame adds
        /// that check.
        /// </summary>
        public static bool IsBonusWorld()
        {
            if(SharedData.instance.bonusStage != null && 
                SharedData.instance.bonusStage.bonusStagePlayable && 
                IsBattleWorld() == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check that In Battle World
        /// </summary>
        public static bool IsBattleWorld()
        {
            return false;
        }

        public static bool IsTutorialWorld()
        {
            return (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial");
        }

        /// <summary>
        /// Reads the boss flag from MapData.instance, so MapData must already be set up when this
        /// is called.
        /// </summary>
        public static bool IsBossWorld()
        {
            if (MapData.instance.isBossStage && IsBattleWorld() == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Normal stages are the numbers below 10000, and only inside the "Ingame" scene.
        /// </summary>
        public static bool IsNormalIngame()
        {
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Ingame" && SharedData.instance.stage < 10000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same exclusive range as IsQuestWorld, 10001 to 19999, limited to the "Ingame"
        /// scene.
        /// </summary>
        public static bool IsQuestIngame()
        {
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Ingame" && 
                (10000 < SharedData.instance.stage && 20000 > SharedData.instance.stage))
            {
                return true;
            }

            return false;
        }

        public static bool IsBonusIngame()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Ingame" && IsBonusWorld())
            {
                return true;
            }

            return false;
        }

        public static bool IsChallengeIngame()
        {
            return false;
        }

        public static bool IsBattleIngame()
        {
            return false;
        }

        public static bool IsBossIngame()
        {
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Ingame" && 
                MapData.instance.isBossStage && 
                IsBattleWorld() == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Boss type code of the current boss stage; it needs MapData.instance.bossStageInfo to be
        /// set. GetBossSpineName and GetBossImageName both switch on this code.
        /// </summary>
        public static string GetBossWorldType()
        {
            return MapData.instance.bossStageInfo.bossType;
        }

        public static string GetBossSpineName()
        {
            string spineName;
            // Every boss type, unknown ones included, ends up with "ct_0".
            switch (GetBossWorldType())
            {
                case "B":
                    spineName = "ct_0";
                    break;
                case "C":
                    spineName = "ct_0";
                    break;
                default:
                    spineName = "ct_0";
                    break;
            }

            return spineName;
        }

        public static string[] GetBossImageName(string which)
        {
            // Returns a pair of names for the boss UI part named by which ("CLEAR", "BLIND" or
            // "TIMEBAR"), picked by a row index that depends on the boss type. Each table here has
            // one row and every type selects row 0. An unknown part name gives a new array whose
            // two entries are null. The tables are rebuilt on each call, so a caller can keep the
            // returned array.
            string[] resultList;

            string[][] names_clear =
                {
                    new string[] { "boss_ingame_clear_tutu_normal_stun", string.Empty },
                };

            string[][] names_blind =
                {
                    new string[] { string.Empty, string.Empty },
                };

            string[][] names_time =
                {
                    new string[] { "boss_tutu_img", "boss_attack_tutu_stun_basic" },
                };

            int targetIndex;
            switch (GetBossWorldType())
            {
                case "B":
                    targetIndex = 0;
                    break;
                case "C":
                    targetIndex = 0; //... 0 index 가 아니라 2 index 이지만. attack tutu green_blind 이미지가 없어 0으로...

                    break;
                default:
                    targetIndex = 0;
                    break;
            }
            switch (which)
            {
                case "CLEAR":
                    resultList = names_clear[targetIndex];
                    break;

                case "BLIND":
                    resultList = names_blind[targetIndex];
                    break;

                case "TIMEBAR":
                    resultList = names_time[targetIndex];
                    break;

                default:
                    resultList = new string[2];
                    break;
            }

            return resultList;
        }

        public static void DisplayName(UILabel target, string str)
        {
            // Assigns the text to the label. If the setter throws ArgumentException, the string is
            // encoded as UTF-32, converted to UTF-8 and decoded back before a second assignment;
            // on the way the default encoders replace characters they cannot carry, such as
            // unpaired surrogates.
            try
            {
                // 잘못되어 부수어져도, 시도는 해보자.
                target.text = str;
            }
            catch (ArgumentException)
            {
                byte[] intermediate = Encoding.Convert(Encoding.UTF32, Encoding.UTF8, Encoding.UTF32.GetBytes(str));
                target.text = Encoding.UTF8.GetString(intermediate);
            }
        }

        public static string Substring(string str, int startIndex, int length)
        {
            // Uses the same re-encoding fallback as DisplayName. ArgumentOutOfRangeException
            // derives from ArgumentException, so an index or length past the end also enters the
            // catch, and the retry throws to the caller if the range still does not fit the
            // converted text.
            string result;
            try
            {
                result = str.Substring(startIndex, length);
            }
            catch (ArgumentException)
            {
                byte[] intermediate = Encoding.Convert(Encoding.UTF32, Encoding.UTF8, Encoding.UTF32.GetBytes(str));
                result = Encoding.UTF8.GetString(intermediate).Substring(startIndex, length);
            }
            return result;
        }

        public static ItemAssetInfo GetItemAssetInfo(GoodsType type)
        {
            // The enum overloads look up by member name, so GoodsType.COIN reads the key "COIN";
            // keys in ItemJson must match the enum names.
            return GetItemAssetInfo(type.ToString());
        }

        public static ItemAssetInfo GetItemAssetInfo(RewardType type)
        {
            return GetItemAssetInfo(type.ToString());
        }

        public static ItemAssetInfo GetItemAssetInfo(PurchaseMethod type)
        {
            return GetItemAssetInfo(type.ToString());
        }

        public static ItemAssetInfo GetItemAssetInfo(string key)
        {
            // Reads the cached table in SharedData.instance.itemAssetInfos. When that table is not
            // set, it loads the "ItemJson" text asset from the "data" bundle and parses it with
            // LitJson. Both paths return null for a missing key, and only the cached path logs it.
            // If the asset cannot be loaded, nothing is cached, and the next call tries the load
            // again.
            if (SharedData.instance.itemAssetInfos != null)
            {
                try
                {
                    return SharedData.instance.itemAssetInfos[key];
                }
                catch (KeyNotFoundException)
                {
                    Logger.Debug("--- ZenleTiaUtils.GetItemAssetInfo() KeyNotFoundException !!!");
                    return null;
                }
            }

            TextAsset itemJson = AssetBundleManager.instance.LoadFrom<TextAsset>("data", "ItemJson");
            if (itemJson != null)
            {
                // The whole parsed table becomes the cache in one assignment, so later calls take
                // the cached path above.
                SharedData.instance.itemAssetInfos = LitJson.JsonMapper.ToObject<Dictionary<string, ItemAssetInfo>>(itemJson.text);
                return SharedData.instance.itemAssetInfos.ContainsKey(key) ? SharedData.instance.itemAssetInfos[key] : null;
            }

            return null;
        }

        /// <summary>
        /// These getters use the looked-up entry directly, so the key must be present in ItemJson.
        /// </summary>
        public static string GetGoodsSmallIconName(GoodsType type)
        {
            return GetItemAssetInfo(type).smallIcon;
        }

        public static string GetGoodsRewardIconName(GoodsType type)
        {
            return GetItemAssetInfo(type).rewardIcon;
        }

        public static string GetGoodsLargeIconName(GoodsType type)
        {
            return GetItemAssetInfo(type).largeIcon;
        }

        public static string GetGoodsAtlasName(GoodsType type)
        {
            return GetItemAssetInfo(type).atlasName;
        }

        public static UIAtlas GetGoodsAtlas(string bundleName, GoodsType type)
        {
            // Any exception while resolving the entry or loading the atlas is logged with the
            // bundle and type, and null is returned; the RewardType overload below has no such
            // catch and lets exceptions through.
            try
            {
                return AssetBundleManager.instance.LoadFrom<UIAtlas>(bundleName, GetItemAssetInfo(type).atlasName);
            }
            catch
            {
                TLog.LogErrorFormat("fail to get goods atlas... {0}, {1}", bundleName, type.ToString());
                return null;
            }
        }

        public static string GetGoodsAtlasName(RewardType type)
        {
            return GetItemAssetInfo(type).atlasName;
        }

        public static UIAtlas GetGoodsAtlas(string bundleName, RewardType type)
        {
            return AssetBundleManager.instance.LoadFrom<UIAtlas>(bundleName, GetItemAssetInfo(type).atlasName);
        }

        public static void SetGoodsSmallIcon(UISprite goodsIcon, GoodsType type)
        {
            // Each setter takes the atlas from the "world" bundle and the sprite name from the
            // same item entry, so the sprite name belongs to the atlas just assigned.
            goodsIcon.atlas = GetGoodsAtlas("world", type);
            goodsIcon.spriteName = GetItemAssetInfo(type).smallIcon;
        }

        public static void SetGoodsRewardIcon(UISprite goodsIcon, GoodsType type)
        {
            goodsIcon.atlas = GetGoodsAtlas("world", type);
            goodsIcon.spriteName = GetItemAssetInfo(type).rewardIcon;
        }

        public static void SetGoodsLargeIcon(UISprite goodsIcon, GoodsType type)
        {
            goodsIcon.atlas = GetGoodsAtlas("world", type);
            goodsIcon.spriteName = GetItemAssetInfo(type).largeIcon;
        }

        public static void SetGoodsSmallIcon(UISprite goodsIcon, RewardType type)
        {
            goodsIcon.atlas = GetGoodsAtlas("world", type);
            goodsIcon.spriteName = GetItemAssetInfo(type).smallIcon;
        }

        public static void SetGoodsRewardIcon(UISprite goodsIcon, RewardType type)
        {
            goodsIcon.atlas = GetGoodsAtlas("world", type);
            goodsIcon.spriteName = GetItemAssetInfo(type).rewardIcon;
        }

        public static void SetGoodsLargeIcon(UISprite goodsIcon, RewardType type)
        {
            goodsIcon.atlas = GetGoodsAtlas("world", type);
            goodsIcon.spriteName = GetItemAssetInfo(type).largeIcon;
        }

        public static GoodsType ConvertRewardToGoods(RewardType type)
        {
            // Maps by member name, so a GoodsType member with the same spelling as the RewardType
            // one must exist; otherwise Enum.Parse throws ArgumentException.
            return (GoodsType)Enum.Parse(typeof(GoodsType), type.ToString());
        }

        /// <summary>
        /// 오늘 본 공지 저장 새로고침
        /// 하루가 지나면 초기화됨
        /// </summary>
        public static void ArrangeDontShowNotice()
        {
            // "NoticeMgt" holds comma-separated "key=date" entries, where the date is
            // DateTime.Today in the current culture's short date format. This keeps only entries
            // dated today and drops malformed ones, so "a=<earlier day>,b=<today>" becomes
            // "b=<today>". If no entry survives, the key is deleted.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("NoticeMgt")))
            {
                System.Text.StringBuilder newData = new System.Text.StringBuilder();

                string data = PlayerPrefs.GetString("NoticeMgt");
                string[] datas = data.Split(',');

                for (int i = 0; i < datas.Length; i++)
                {
                    string[] idAndDate = datas[i].Split('=');

                    if (idAndDate.Length == 2)
                    {
                        // The dates are compared as text, so a change of culture between saving
                        // and checking makes every entry look stale.
                        if (idAndDate[1] == System.DateTime.Today.ToString("d"))
                        {
                            newData.Append(datas[i]);
                            if (i < datas.Length - 1)
                            {
                                newData.Append(",");
                            }
                        }
                    }
                }
                if(!string.IsNullOrEmpty(newData.ToString()))
                {
                    PlayerPrefs.SetString("NoticeMgt", newData.ToString());
                    PlayerPrefs.Save();
                }
                else
                {
                    PlayerPrefs.DeleteKey("NoticeMgt");
                }
            }
        }

        public static void SetDontShowNotice(string key)
        {
            // Appends an entry for today without looking for an existing one, so a key set twice
            // appears twice. A key containing ',' or '=' would be split into other entries when
            // read.
            System.Text.StringBuilder data = new System.Text.StringBuilder();

            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("NoticeMgt")))
            {
                string olddata = PlayerPrefs.GetString("NoticeMgt");
                data.AppendFormat("{0},{1}={2}", olddata, key, System.DateTime.Today.ToString("d"));
                
                PlayerPrefs.SetString("NoticeMgt", data.ToString());
                PlayerPrefs.Save();
            }
            else
            {
                data.AppendFormat("{0}={1}", key, System.DateTime.Today.ToString("d"));
                PlayerPrefs.SetString("NoticeMgt", data.ToString());
                PlayerPrefs.Save();
            }
        }

        public static bool GetDontShowNotice(string key)
        {
            // Matches only the key part and ignores the date, so an entry from an earlier day
            // still counts until ArrangeDontShowNotice removes it.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("NoticeMgt")))
            {
                string data = PlayerPrefs.GetString("NoticeMgt");
                string[] datas = data.Split(',');
                for (int i = 0; i < datas.Length; i++)
                {
                    string[] idAndDate = datas[i].Split('=');
                    
                    if (idAndDate[0] == key)
                    {
                        return true;
                    }
                }
                return false;
            }
            
            return false;
        }

        public static int GetIngameCurrentStage()
        {
            // Removes the range offset from SharedData.instance.stage: quest stages lose 10000,
            // bonus stages lose 30000, and any other stage is returned as is, so stage 10012 in a
            // quest scene gives 12. The checks run in this order, so a quest stage is settled
            // before the bonus check. IsChallengeWorld as shown returns false, so the 20000 branch
            // is not taken.
            int currentStage;

            if(ZenleTiaUtils.IsQuestWorld())
            {
                currentStage = SharedData.instance.stage - 10000;
            }
            else if(ZenleTiaUtils.IsChallengeWorld())
            {
                currentStage = SharedData.instance.stage - 20000;
            }
            else if (ZenleTiaUtils.IsBonusWorld())
            {
                currentStage = SharedData.instance.stage - 30000;
            }
            else
            {
                currentStage = SharedData.instance.stage;
            }

            return currentStage;
        }

        public static bool IsHeartMax()
        {
            // The cap is the extended or the basic heart count, chosen by the user's flag. A total
            // at or above the cap counts as full, so with a cap of 5 a total of 5 or 7 returns
            // true.
            int maxHeart = SingletonGameobject<LocalInfo>.instance.User.heartExtended ? SharedData.instance.extendedHeart : SharedData.instance.basicHeart;

            if (maxHeart > SingletonGameobject<LocalInfo>.instance.User.totalHeart)
            {
                return false;
            }

            return true;
        }

        public static string GetLocalizeTextureName(string textureName)
        {
            // Picks a suffix from the saved "LANGUAGE" value, compared with SystemLanguage member
            // names: "Japanese" gives "_ja.png", "Chinese" gives "_tw.png", and any other value or
            // no value gives "_en.png". For example, "title" with "Japanese" becomes
            // "title_ja.png".
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LANGUAGE")))
            {
                string language = PlayerPrefs.GetString("LANGUAGE");

                if (SystemLanguage.Japanese.ToString() == language)
                {
                    return textureName + "_ja.png";
                }
                else if (SystemLanguage.Chinese.ToString() == language)
                {
                    return textureName + "_tw.png";
                }
                else
                {
                    return textureName + "_en.png";
                }
            }
            else
            {
                return textureName + "_en.png";
            }
        }

        public static bool IsMyMid(string mid)
        {
            // Plain string equality with the local user's mid, so case and spacing must match
            // exactly.
            if (mid == SingletonGameobject<LocalInfo>.instance.User.mid)
            {
                return true;
            }

            return false;
        }

        public static UITweener GetTweenFromGroup(GameObject go, int groupNum)
        {
            // Returns the first UITweener in GetComponents order whose tweenGroup equals groupNum;
            // if none match, it falls back to the first tweener on the object.
            UITweener[] tweeners = go.GetComponents<UITweener>();

            foreach (var tweener in tweeners)
            {
                if (tweener.tweenGroup == groupNum)
                {
                    return tweener;
                }
            }

            return tweeners[0];
        }

        public static bool IsAuthUser()
        {
            // Only the presence of the "REVISIT_USER2" key matters, not its value.
            if (PlayerPrefs.HasKey("REVISIT_USER2"))
            {
                return true;
            }

            return false;
        }

        public static string GetLevelSpriteName(int level, bool isBig)
        {
            // Levels 1-4 map to 1 and 5-10 to 2; after that, each block of ten up to 100 moves one
            // step, reaching 11 for 91-100. Level 0, negative levels and levels above 100 map to
            // 12. Level 25 with isBig gives "vs_lv_04_b". GetConvertGrade repeats this table, so
            // the two need to change together.
            int convertedLevel;
            
            // convert level
            if (1 <= level && level <= 4)
                convertedLevel = 1;
            else if (4 < level && level <= 10)
                convertedLevel = 2;
            else if (10 < level && level <= 20)
                convertedLevel = 3;
            else if (20 < level && level <= 30)
                convertedLevel = 4;
            else if (30 < level && level <= 40)
                convertedLevel = 5;
            else if (40 < level && level <= 50)
                convertedLevel = 6;
            else if (50 < level && level <= 60)
                convertedLevel = 7;
            else if (60 < level && level <= 70)
                convertedLevel = 8;
            else if (70 < level && level <= 80)
                convertedLevel = 9;
            else if (80 < level && level <= 90)
                convertedLevel = 10;
            else if (90 < level && level <= 100)
                convertedLevel = 11;
            else
                convertedLevel = 12;

            return string.Format("vs_lv_{0}_{1}", convertedLevel.ToString("00"), isBig ? "b" : "s");
        }

        public static int GetConvertGrade(int level)
        {
            // Returns the same buckets as GetLevelSpriteName as a number; level 45 gives 6, and
            // level 0 gives 12.
            if (1 <= level && level <= 4)
                return 1;
            else if (4 < level && level <= 10)
                return 2;
            else if (10 < level && level <= 20)
                return 3;
            else if (20 < level && level <= 30)
                return 4;
            else if (30 < level && level <= 40)
                return 5;
            else if (40 < level && level <= 50)
                return 6;
            else if (50 < level && level <= 60)
                return 7;
            else if (60 < level && level <= 70)
                return 8;
            else if (70 < level && level <= 80)
                return 9;
            else if (80 < level && level <= 90)
                return 10;
            else if (90 < level && level <= 100)
                return 11;
            else
                return 12;
        }

        public static DateTime JavaTimeStampToDateTime(long javaTimeStamp)
        {
            // Java timeStamp : 1970년 1월 1일 00시 00분 00초 からの経過時間をミリ秒単位で返します
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

            return dtDateTime.AddMilliseconds(javaTimeStamp).ToLocalTime();
        }

        public static long DateTimeToJavaTimestamp(DateTime datetime)
        {
            // The epoch is converted to local time before the subtraction, so datetime is read as
            // local time; DateTime subtraction ignores Kind. The cast to long drops fractions of a
            // millisecond.
            DateTime sTime = new DateTime(1970, 1, 1).ToLocalTime();
            TimeSpan elapsedTime = datetime - sTime;

            // This is equal to (long)Util.getCurrentTimeMillis() in java
            return (long)(elapsedTime.TotalSeconds * 1000);
        }

        public static bool IsIngameTutorial(TutorialType tutorialType)
        {
            // True only for the seven block tutorial types listed; every other TutorialType gives
            // false.
            if (TutorialType.TUTU_BLOCK == tutorialType
            || TutorialType.OCTOPUS_BLOCK == tutorialType
            || TutorialType.DESTINY_BLOCK == tutorialType
            || TutorialType.MOLE_BLOCK == tutorialType
            || TutorialType.FIRE_CRACKER_BLOCK == tutorialType
            || TutorialType.RUNAWAY_TUTU_BLOCK == tutorialType
            || TutorialType.JELLY_BLOCK == tutorialType
            )
                return true;
            else
                return false;
        }

        public static bool IsIngameBossTutorial(int stage)
        {
            // True when the stage number, written as decimal text, is a key in bossStages; a null
            // table gives false.
            if (SharedData.instance.bossStages != null)
            {
                if (SharedData.instance.bossStages.ContainsKey(stage.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsShowedTutorial(TutorialType tutorialType)
        {
            // A debug lock set for "SetTutorialStage" forces false, so tutorials show again.
            // Otherwise "ShowedTutorials" holds comma-separated TutorialType names, and the type
            // counts as shown on an exact name match.
            if (DebugLock.instance.IsSetTutorialStage("SetTutorialStage"))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("ShowedTutorials")))
            {
                string showedTutorials = PlayerPrefs.GetString("ShowedTutorials");
                string[] tutorialList = showedTutorials.Split(',');
                for (int i = 0; i < tutorialList.Length; i++)
                {
                    if (tutorialType.ToString() == tutorialList[i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static void SetShowedTutorial(TutorialType tutorialType)
        {
            // Appends without checking for duplicates; IsShowedTutorial needs only one match, so
            // repeats do not change its answer.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("ShowedTutorials")))
            {
                string showedTutorials = PlayerPrefs.GetString("ShowedTutorials");
                showedTutorials = string.Format("{0},{1}", showedTutorials, tutorialType.ToString());
                PlayerPrefs.SetString("ShowedTutorials", showedTutorials);
                PlayerPrefs.Save();
            }
            else
            {
                string showedTutorials = string.Format("{0}", tutorialType.ToString());
                PlayerPrefs.SetString("ShowedTutorials", showedTutorials);
                PlayerPrefs.Save();
            }
        }

        public static bool IsShowedTreasureTutorial()
        {
            // A debug lock for "NormalTutorial" reports the tutorial as shown. Otherwise the
            // stored int must be exactly 1, and a missing key reads as 0.
            if (DebugLock.instance != null && DebugLock.instance.IsTutorialAllLock("NormalTutorial"))
            {
                return true;
            }

            int isShow = PlayerPrefs.GetInt("ShowedTreasureTutorial", 0);
            if (isShow == 1)
            {
                return true;
            }

            return false;
        }

        public static void SetShowedTreasureTutorial(bool isShow)
        {
            PlayerPrefs.SetInt("ShowedTreasureTutorial", isShow ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static CollaboEventAvailable GetCollaboEventAvailable()
        {
            // Casts the stored int straight to the enum; a missing key reads as 0, which is NONE.
            return (CollaboEventAvailable)PlayerPrefs.GetInt("CollaboEvent", 0);
        }

        public static void SetCollaboEventAvailable(bool collaboEventAvailable)
        {
            // False resets to NONE. True moves NONE to FIRST and any other stored state to MORE,
            // so three calls with true give FIRST, MORE, MORE.
            if (!collaboEventAvailable)
            {
                PlayerPrefs.SetInt("CollaboEvent", (int)CollaboEventAvailable.NONE);
            }
            else
            {
                if (GetCollaboEventAvailable() == CollaboEventAvailable.NONE)
                {
                    PlayerPrefs.SetInt("CollaboEvent", (int)CollaboEventAvailable.FIRST);
                }
                else
                {
                    PlayerPrefs.SetInt("CollaboEvent", (int)CollaboEventAvailable.MORE);
                }
            }
            PlayerPrefs.Save();
        }

        public static bool IsDailyShowZenleTiaBonusPack()
        {
            // Returns true at most once per calendar day. The first call on a new day stores today
            // as yyyyMMdd and returns true; later calls that day return false. The "INIT" default
            // never equals a date string, so the very first call returns true. Asking therefore
            // uses up the day's showing.
            string savedDate = PlayerPrefs.GetString("ZenleTiaBonusPackDailyShow", "INIT");
            string currentDate = DateTime.Today.ToString("yyyyMMdd");
            if (savedDate != currentDate)
            {
                PlayerPrefs.SetString("ZenleTiaBonusPackDailyShow", currentDate);
                PlayerPrefs.Save();
            
                return true;
            }

            return false;
        }

        //color 
        public static Color ColorFromString(string color)
        {
            // Accepts "#RRGGBB" or "RRGGBB" and reads only the low 24 bits, with alpha left at 1.
            // "#FF8000" gives red 1, green 128/255 (about 0.502) and blue 0. Text that is not hex
            // makes int.Parse throw FormatException.
            int value = int.Parse(color.Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            return new Color(((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
        }

        public static bool IsUserOwnedAllPetMaxiumLevel(string targetPetNumString)
        {
            // "premiumPetNums" selects the premium list, and any other string selects the normal
            // list. Every pet in the list must be owned and at level 10 or more; the loop stops at
            // the first one that fails. An empty list gives true.
            List<UserPet> myPets = SingletonGameobject<LocalInfo>.instance.User.ownPets;
            bool result = true;

            List<int> targetPetNums;
            if ("premiumPetNums" == targetPetNumString)
            {
                targetPetNums = PetInspector.instance.PremiumPetList;
            }
            else
            {
                targetPetNums = PetInspector.instance.NormalPetList;
            }

            UserPet targetUserPet;
            for (int i = 0; i < targetPetNums.Count; i++)
            {
                targetUserPet = FindUserPet(myPets, targetPetNums[i]);
                if (null == targetUserPet)
                {
                    result = false;
                    break;
                }
                else
                {
                    if (10 > targetUserPet.level)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        public static bool IsSuperPremiumPetSpinSpace()
        {
            // Counts super premium pets of platinum and gold grade that are not owned or are below
            // level 10, and returns true as soon as the counts reach the threshold. The threshold
            // is 5 gold with 2 platinum when displayBonusPlatinumPetNums is above 1, and 5 gold
            // with 1 platinum otherwise. Pets of other grades are not counted.
            List<Pet> superPremiumPetList = PetInspector.instance.SuperPremiumPetList;
            
            int platinumPetNotMaxLevelCount = 0;
            int goldPetNotMaxLevelCount = 0;
            
            bool isSuperStarterPack = false;
            if (1 < PetInspector.instance.displayBonusPlatinumPetNums)
            {
                isSuperStarterPack = true;
            }

            for (int i = 0; i < superPremiumPetList.Count; i++)
            {
                Pet pet = superPremiumPetList[i];

                UserPet userPet = FindUserPet(pet);

                if (PET_GRADE.PLATINUM == pet.grade)
                {
                    if (null == userPet)
                    {
                        platinumPetNotMaxLevelCount++;
                    }
                    else
                    {
                        if (10 > userPet.level)
                        {
                            platinumPetNotMaxLevelCount++;
                        }
                    }
                }
                else if (PET_GRADE.GOLD == pet.grade)
                {
                    if (null == userPet)
                    {
                        goldPetNotMaxLevelCount++;
                    }
                    else
                    {
                        if (10 > userPet.level)
                        {
                            goldPetNotMaxLevelCount++;
                        }
                    }
                }

                if (isSuperStarterPack
                && 5 <= goldPetNotMaxLevelCount
                && 2 <= platinumPetNotMaxLevelCount)
                {
                    return true;
                }

                if (isSuperStarterPack == false
                && 5 <= goldPetNotMaxLevelCount
                && 1 <= platinumPetNotMaxLevelCount)
                {
                    return true;
                }
            }

            return false;
        }

        private static UserPet FindUserPet(List<UserPet> usetPets, int petNum)
        {
            // Searches the local user's ownPets in order and returns the first entry whose pet
            // equals petNum, or null when the pet is not owned.
            List<UserPet> myPets = SingletonGameobject<LocalInfo>.instance.User.ownPets;

            for (int i = 0; i < myPets.Count; i++)
            {
                if (myPets[i].pet == petNum)
                {
                    return myPets[i];
                }
            }

            return null;
        }

        private static UserPet FindUserPet(Pet pet)
        {
            // Same search as the overload above, keyed by pet.num.
            List<UserPet> myPets = SingletonGameobject<LocalInfo>.instance.User.ownPets;

            for (int i = 0; i < myPets.Count; i++)
            {
                if (myPets[i].pet == pet.num)
                {
                    return myPets[i];
                }
            }

            return null;
        }

        public static void ResetReservedCoin()
        {
            // Clears the pending amounts; call this before a new round of ReservedCoin calls.
            User user = SingletonGameobject<LocalInfo>.instance.User;
            
            user.reservedCoin = 0;
            user.reservedDiamond = 0;
            user.reservedHeart = 0;
        }

        public static void ReservedCoin(GoodsType goodsType, int amount)
        {
            // Adds to the pending coin, diamond or heart amount; other goods types are ignored.
            // The totals do not change until SetReservedCoin runs.
            User user = SingletonGameobject<LocalInfo>.instance.User;
            switch (goodsType)
            {
                case GoodsType.COIN:
                    user.reservedCoin += amount;
                    break;

                case GoodsType.DIAMOND:
                    user.reservedDiamond += amount;
                    break;

                case GoodsType.HEART:
                    user.reservedHeart += amount;
                    break;
            }
        }

        public static void SetReservedCoin()
        {
            // Subtracts the pending amounts from the totals and clamps each total at 0, so a total
            // of 30 with 50 pending becomes 0. The pending amounts are not cleared here, so a
            // second call subtracts them again unless ResetReservedCoin runs in between.
            User user = SingletonGameobject<LocalInfo>.instance.User;

            user.totalCoin -= user.reservedCoin;
            user.totalDiamond -= user.reservedDiamond;
            user.totalHeart -= user.reservedHeart;

            if (user.totalCoin < 0)
            {
                user.totalCoin = 0;
            }

            if (user.totalDiamond < 0)
            {
                user.totalDiamond = 0;
            }

            if (user.totalHeart < 0)
            {
                user.totalHeart = 0;
            }
        }

        public static void SetCoin(GoodsType goodsType, int amount)
        {
            // Adds straight to the totals. A negative amount subtracts without a clamp at 0, and
            // other goods types are ignored.
            User user = SingletonGameobject<LocalInfo>.instance.User;
            switch (goodsType)
            {
                case GoodsType.COIN:
                    user.totalCoin += amount;
                    break;

                case GoodsType.DIAMOND:
                    user.totalDiamond += amount;
                    break;

                case GoodsType.HEART:
                    user.totalHeart += amount;
                    break;
            }
        }

        public static void ShowPetSpinResult(List<UserPet> pets)
        {
            string keyText = "MATCH_GIFT";
            bool isVisiblePrevLayer = false;
            bool isPassResult = true;

            // global:: picks the game's SceneManager, because the using of
            // UnityEngine.SceneManagement also brings a SceneManager into scope.
            global::SceneManager.instance.ShowLayer("PetSpinResultLayer", global::SceneManager.HidePrevLayerType.NONE, keyText, pets, isVisiblePrevLayer, isPassResult);
        }

        public static void EnableEmission(ParticleSystem particleSystem, bool enabled)
        {
            // EmissionModule is a struct that forwards to the particle system, so setting enabled
            // on this local copy changes the system itself.
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            emission.enabled = enabled;
        }

        public static float GetEmissionRate(ParticleSystem particleSystem)
        {
            // Reads only the constant max of the rate curve, which SetEmissionRate writes.
            return particleSystem.emission.rate.constantMax;
        }

        public static void SetEmissionRate(ParticleSystem particleSystem, float emissionRate)
        {
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            // MinMaxCurve is a plain value, so the edited copy has to be assigned back to
            // emission.rate for the change to take effect.
            ParticleSystem.MinMaxCurve rate = emission.rate;
            rate.constantMax = emissionRate;
            emission.rate = rate;
        }

        public static bool IsOpenMedalPointEvent()
        {
            // IsBattleWorld as shown returns false, so this is true whenever a medal point event
            // is loaded.
            if (!ZenleTiaUtils.IsBattleWorld() 
                && null != SharedData.instance.medalPointEvent )
            {
    			return true;
            }

            return false;
        }

        public static bool IsFirstPlayStage()
        {
			// A bonus stage always counts as a first play and is checked first. A normal stage
			// counts when it equals the user's active stage. A quest stage counts when its number
			// minus 10000 equals the quest world's active stage number.
			if( ZenleTiaUtils.IsBonusIngame() )
			{
				return true;
			}
			else if( ZenleTiaUtils.IsNormalIngame() )
			{
				if( SingletonGameobject<LocalInfo>.instance.User.activeStage == SharedData.instance.stage )
				{
					return true;
				}
			}
            else if (ZenleTiaUtils.IsQuestIngame())
            {
                if ((SharedData.instance.stage - 10000) == QuestWorldManager.instance.activeStageNum)
                {
                    return true;
                }
            }
			return false;
        }

        public static bool IsFirstClearHeartEvent()
        {
            if (SharedData.instance.firstClearRewardHeartEnable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 튜튜, Panel 관계없이 올리고 싶은 Object 층을 설정한다.
        /// 이것이 겹쳐서 Panel 위에 표시된다.
        /// 원하는 값 보다 한단계 위에 표시된다.
        /// </summary>
        /// <param name="baseObj">이 Object의 Layer보다 위에 표시</param>
        /// <param name="showObj">표시할 Object</param>
        public static void ShowAbovePanel(GameObject baseObj, GameObject showObj)
        {
            if (baseObj == null || showObj == null) return;

            // The base's layer number plus one is added to each layer under showObj, not set on
            // it. With a base on "Layer3" the added value is 4, so a child on "Layer0" moves to
            // "Layer4" and a child on "Layer1" moves to "Layer5". A base with no panel or renderer
            // only logs.
            string sortingLayerName = GetSortingLayerName(baseObj);
            if (!string.IsNullOrEmpty(sortingLayerName))
            {
                // baseObj 의 상위 층을 설정한다.
                int currentLayer = GetSortingLayerNumber(sortingLayerName);
                // A name such as "Layer-1" parses to a negative number and is skipped.
                if (0 <= currentLayer)
                {
                    AddSortingLayerNumber(showObj, (currentLayer + 1));
                }
            }
            else
            {
                TLog.Log("ShowAbovePanel> need UIPanel.");
            }
        }

        public static int GetSortingLayerNumber(string layerName)
        {
            // Returns 0 for an empty name, a name without the prefix such as "Default", and a
            // suffix that does not parse, since TryParse leaves 0 on failure; "Layer7" gives 7.
            if (string.IsNullOrEmpty(layerName)
                || !layerName.StartsWith(LayerPrefix))
            {
                return 0;
            }

            string layerNumString = layerName.Remove(0, LayerPrefix.Length);
            int layerNumber;
            int.TryParse(layerNumString, out layerNumber);
            return layerNumber;
        }

        public static void AddSortingLayerNumber(GameObject obj, int addValue)
        {
            // UI Panel
            UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>(true);
            if (panels != null)
            {
                foreach (var one in panels)
                {
                    int current = GetSortingLayerNumber(one.sortingLayerName);
                    one.sortingLayerName = LayerPrefix + (current + addValue);
                }
            }

            // SkeletonAnimation
            Spine.Unity.SkeletonAnimation[] skeletons = obj.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>(true);
            if (skeletons != null)
            {
                foreach (var one in skeletons)
                {
                    var render = one.gameObject.GetComponent<Renderer>();
                    if (render != null)
                    {
                        int current = GetSortingLayerNumber(render.sortingLayerName);
                        render.sortingLayerName = LayerPrefix + (current + addValue);
                    }
                }
            }

            // ParticleSystem
            ParticleSystem[] particleSystems = obj.GetComponentsInChildren<ParticleSystem>(true);
            if (particleSystems != null)
            {
                foreach (var one in particleSystems)
                {
                    var render = one.gameObject.GetComponent<Renderer>();
                    if (render != null)
                    {
                        int current = GetSortingLayerNumber(render.sortingLayerName);
                        render.sortingLayerName = LayerPrefix + (current + addValue);
                    }
                }
            }
        }

        /// <summary>
        /// changeObj를 referenceObj의 sorting layer 와 동일하게 설정한다. 
        /// </summary>
        public static void SetToSameSortingLayer(GameObject changeObj, GameObject referenceObj)
        {
            // When the reference has no panel or renderer, the empty name makes SetSortingLayer
            // return without any change.
            SetSortingLayer(changeObj, GetSortingLayerName(referenceObj));
        }

        private static string GetSortingLayerName(GameObject obj)
        {
            // Looks on the object first and then in its children, and prefers a UIPanel over a
            // Renderer; returns empty when obj is null or neither is found.
            if (obj == null)
            {
                return string.Empty;
            }

            UIPanel targetPanel = obj.GetComponent<UIPanel>();
            if (targetPanel == null)
            {
                targetPanel = obj.GetComponentInChildren<UIPanel>();
            }

            if (targetPanel != null)
            {
                return targetPanel.sortingLayerName;
            }
            else
            {
                Renderer targetRenderer = obj.GetComponent<Renderer>();
                if (targetRenderer == null)
                {
                    targetRenderer = obj.GetComponentInChildren<Renderer>();
                }

                if (targetRenderer != null)
                {
                    return targetRenderer.sortingLayerName;
                }
            }

            return string.Empty;
        }

        private static void SetSortingLayer(GameObject obj, string sortingLayerName)
        {
            // Unlike GetSortingLayerName, this changes only the object itself, never its children,
            // and a panel takes priority over a renderer. A null object or an empty name changes
            // nothing.
            if (obj == null || string.IsNullOrEmpty(sortingLayerName))
            {
                return;
            }

            UIPanel targetPanel = obj.GetComponent<UIPanel>();
            if (targetPanel != null)
            {
                targetPanel.sortingLayerName = sortingLayerName;
                return;
            }

            Renderer targetRenderer = obj.GetComponent<Renderer>();
            if (targetRenderer != null)
            {
                targetRenderer.sortingLayerName = sortingLayerName;
                return;
            }
        }

        /// <summary>
        /// One static flag shared by every running WaitForTweerDone and set by SetTweenWaitDone, so
        /// a finish from any tweener being waited on ends every wait in progress.
        /// </summary>
        private static bool isTweenWaitEnd = false;
        private static void SetTweenWaitDone()
        {
            isTweenWaitEnd = true;
        }
        /// <summary>
        /// Coroutine that yields once per frame until the tweener's onFinished fires. A maxWaitTime
        /// above 0 limits the wait by adding up Time.deltaTime and unsubscribes on timeout; 0 or
        /// less waits with no limit. A null tweener ends at once, and one extra frame is yielded
        /// after the loop.
        /// </summary>
        public static IEnumerator WaitForTweerDone(UITweener tweener, float maxWaitTime = 0f)
        {
            if (tweener == null)
            {
                yield break;
            }

            // Reset before subscribing, so a finish left over from an earlier wait does not end
            // this one.
            isTweenWaitEnd = false;
            // The true argument makes NGUI drop the handler after it fires once, so only the
            // timeout path removes it by hand.
            EventDelegate.Add(tweener.onFinished, SetTweenWaitDone, true);
			float timer = 0f;

			while (isTweenWaitEnd == false)
			{
				yield return null;
				if (maxWaitTime > 0f)
				{
					timer += Time.deltaTime;
					// TimeOut
					if (timer >= maxWaitTime)
					{
						EventDelegate.Remove(tweener.onFinished, SetTweenWaitDone);
						break;
					}
				}
			}

			yield return null;
		}

        public static T GetEnumNextValues<T>(T e)
        {
            // Enum.GetValues returns the members sorted by underlying value, so the next member is
            // the next larger value; CollaboEventAvailable.NONE gives FIRST. A value that is not
            // defined throws InvalidEnumArgumentException, and the last member throws
            // ArgumentException.
            T[] targets = (T[])Enum.GetValues(typeof(T));
            int targetIndex = Array.IndexOf<T>(targets, e);
            if (targetIndex < 0)
            {
                throw new InvalidEnumArgumentException();
            }
            else if (targetIndex == targets.Length - 1)
            {
                throw new ArgumentException("No more value");
            }
            else
            {
                return targets[targetIndex + 1];
            }
        }

        public static T GetEnumPrevValues<T>(T e)
        {
            // Mirror of GetEnumNextValues, returning the next smaller value; MORE gives FIRST, and
            // the first member throws ArgumentException.
            T[] targets = (T[])Enum.GetValues(typeof(T));
            int targetIndex = Array.IndexOf<T>(targets, e);
            if (targetIndex < 0)
            {
                throw new InvalidEnumArgumentException();
            }
            else if (targetIndex == 0)
            {
                throw new ArgumentException("No more value");
            }
            else
            {
                return targets[targetIndex - 1];
            }
        }
    }
}
