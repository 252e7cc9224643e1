/*
 * Persistent singleton holding session state: client version, login token and flags, platform
 * identity, age, push setting and the current User. Initialize must run first. It reads the
 * _ClientVersion text resource and restores uuid, age and push from PlayerPrefs. Setters write
 * through to PlayerPrefs under "uuid", "age", "push", "agreement" and "platform", while login
 * fields and User stay in memory. SetUser merges a fresh User with the previous one before storing
 * it.
 */
using UnityEngine;
using Zenletia.Model;
using System;

namespace Zenletia.Support
{
    public class LocalInfo : SingletonGameobject<LocalInfo>
    {
        public const string COSTUME_ID = "CostumeId";
        public const string COSTUME_LEVEL = "CostumeLevel";

        public Zenletia.Model.User User { get; private set; }

        public bool HasLoginInfo { get; private set; }
        public bool IsGuestUser { get; private set; }

        public string AccessToken { get; private set; }
        public string EncryptedInfo { get; private set; }
        public int AgeInfo { get; private set; }
        public string PlatformValue { get; private set; }
        public string PlatformType { get; private set; }
        public string AppVersion { get; private set; }
        public string MarketAppLink { get; private set; }
        public bool EnablePush { get; private set; }

        public string SecurityCode { get; private set; }

        public DateTime curInviteTime { get; private set; }

        public void Initialize()
        {
            var textAsset = UnityEngine.Resources.Load<TextAsset>("_ClientVersion");
            // Resources.Load gives null for a missing asset, so _ClientVersion must exist or this
            // line throws.
            AppVersion = textAsset.text.Trim();

            if (PlayerPrefs.HasKey("uuid"))
            {
                EncryptedInfo = PlayerPrefs.GetString("uuid");
            }

            if (PlayerPrefs.HasKey("age"))
            {
                AgeInfo = PlayerPrefs.GetInt("age");
            }

            if (PlayerPrefs.HasKey("push"))
            {
                // Push defaults to enabled on first run. Either way SetPush writes the key and
                // passes the setting to TangentUnityController.
                SetPush(PlayerPrefs.GetInt("push") == 1 ? true : false);
            }
            else
            {
                SetPush(true);
            }

            _dontDestroyOnLoad();
        }

        public void SetInviteTime()
        {
            curInviteTime = DateTime.Now;
        }

        public bool CheckAgreement()
        {
            // Only the exact string "true" counts as agreed.
            return PlayerPrefs.HasKey("agreement") && PlayerPrefs.GetString("agreement").Equals("true");
        }

        public void SetAgreement()
        {
            PlayerPrefs.SetString("agreement", "true");
        }

        public bool CheckAgeInfo()
        {
            return PlayerPrefs.HasKey("age");
        }

        public void SetPush(bool enable)
        {
            EnablePush = enable;
            // Written without PlayerPrefs.Save, so it reaches disk only when Unity next saves
            // preferences.
            PlayerPrefs.SetInt("push", enable ? 1 : 0);
            TangentUnityController.Instance.SetNotification(enable);
        }

        public void SetAgeInfo(int age)
        {
            PlayerPrefs.SetInt("age", age);
            AgeInfo = age;
        }

        public bool CheckFacebookAge()
        {
            // AgeInfo stays 0 until an age is set or restored, so an unknown age fails this check.
            return AgeInfo >= 13;
        }

        public bool CheckPlatform()
        {
            return PlayerPrefs.HasKey("platform");
        }

        public bool CheckPlatformValue()
        {
            // SetPlatform must have run first, since PlatformValue is dereferenced here.
            return PlatformValue.Equals(PlayerPrefs.GetString("platform"));
        }

        public void SavePlatformValue(string platformValue)
        {
            PlayerPrefs.SetString("platform", platformValue);
        }

        public string GetPlatformValue()
        {
            // Returns the saved platform value only when it matches the value given to
            // SetPlatform; otherwise null.
            if (CheckPlatformValue())
            {
                return PlayerPrefs.GetString("platform", PlatformValue);
            }

            return null;
        }

        public void SetPlatform(string platformType, string platformValue)
        {
            PlatformType = platformType;
            PlatformValue = platformValue;
        }

        public bool CheckEncryptedInfo()
        {
            return PlayerPrefs.HasKey("uuid");
        }

        public void SetSecurityCode(string key)
        {
            SecurityCode = key;
        }

        public void MakeEncryptedInfo()
        {
            DateTime dTime = DateTime.Now;

            // The hash mixes the device id with the current time, so each call yields a new value.
            // The lowercased result is right-padded with '0' when shorter than 32 characters.
            string _uuid = SystemInfo.deviceUniqueIdentifier;
            _uuid = RC4Crypt.HashKeyAndText(_uuid, dTime.ToString(), HASH_ALGORITHM.MD5).ToLower();
            if (_uuid.Length > 32)
            {
                _uuid = _uuid.Substring(0, 33);
            }
            else if (_uuid.Length < 32)
            {
                _uuid = _uuid.PadRight(32, '0');
            }

            EncryptedInfo = _uuid;

            SetEncryptedInfo(_uuid);
        }

        public void SetEncryptedInfo(string mid)
        {
            PlayerPrefs.SetString("uuid", mid);
            // Save writes to disk at once instead of waiting for Unity to save on quit.
            PlayerPrefs.Save();
        }

        public void SetLoginInfo(bool isGuestUser, string accessToken, string encryptedInfo, string marketAppLink)
        {
            IsGuestUser = isGuestUser;
            AccessToken = accessToken;
            EncryptedInfo = encryptedInfo;
            MarketAppLink = marketAppLink;

            HasLoginInfo = true;

            // Guests keep no profile, so an existing User has its name, picture and status
            // blanked.
            if (IsGuestUser && User != null)
            {
                User.displayName = string.Empty;
                TLog.LogError(User.displayName);
                User.pictureUrl = string.Empty;
                User.statusMessage = string.Empty;
            }
        }

        public void ResetLoginInfo()
        {
            // IsGuestUser and User are left as they are.
            AccessToken = null;
            EncryptedInfo = null;
            MarketAppLink = null;
            HasLoginInfo = false;
        }

        public void SetUser(Zenletia.Model.User newUser)
        {
            if (newUser == null)
            {
                TLog.LogWarning("LocalInfo:SetUser> new user is null.");
                return;
            }

            // Blank profile fields in the new User inherit the old values. The three reserved
            // counters are always copied from the old User and replace whatever the new one
            // carried.
            if (User != null)
            {
                if (string.IsNullOrEmpty(newUser.pictureUrl))
                {
                    newUser.pictureUrl = User.pictureUrl;
                }

                if (string.IsNullOrEmpty(newUser.displayName))
                {
                    newUser.displayName = User.displayName;
                }

                if (string.IsNullOrEmpty(newUser.statusMessage))
                {
                    newUser.statusMessage = User.statusMessage;
                }

                newUser.reservedCoin = User.reservedCoin;
                newUser.reservedDiamond = User.reservedDiamond;
                newUser.reservedHeart = User.reservedHeart;
            }

            // Clamped before storing: for example, activeWorld 95 becomes 89 and lastStageInWorld
            // turns true.
            ActiveWorldAndStageLimit(ref newUser);
            User = newUser;
        }

        string RemoveNewLineCharacters(string str)
        {
            str = str.Replace("\n", string.Empty);
            str = str.Replace("\r", string.Empty);

            return str;
        }

        void ActiveWorldAndStageLimit(ref User user)
        {
            // Each exceeded limit caps its value and sets lastStageInWorld. Values within both
            // limits leave the flag as it came.
            if (user.activeWorld > 89)
            {
                user.activeWorld = 89;
                user.lastStageInWorld = true;
            }

            if (user.activeStage > 1340)
            {
                user.activeStage = 1340;
                user.lastStageInWorld = true;
            }
        }
    }
}
