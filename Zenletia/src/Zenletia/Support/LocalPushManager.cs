using UnityEngine;
using System.Runtime.InteropServices;
using System;
using I2.Loc;
using Zenletia.World;
#if UNITY_ANDROID
using Zenletia.Support;
#endif
namespace Zenletia.Support
{
    public class LocalPushManager : MonoBehaviour
    {
        private static string TODAY_SENDED_PUSH_COUNT = "todaySendedPushCount";
        private static int PUSH_MAX_COUNT = 2;
        private static int NEXT_PUSH_HOUR = 5;

        static void CancelHeartNotifications()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
#if UNITY_ANDROID
				AndroidJavaClass jc = new AndroidJavaClass("com.valvador.zenletia.android.AlarmReceiver");
				if (jc != null)
				{
					jc.CallStatic("CancelNotificationAlarm", new object[] { 18 });
				}
#endif
            }
        }

        public static void AddLocalNotification(int id, string title, string body, Int64 sendAt)
        {
            // Convert java timestamp to C# DateTime
            DateTime sendTime = ZenleTiaUtils.JavaTimeStampToDateTime(sendAt);

            Debug.LogWarning("AddLocalNotification");

            // Is the notification in the future? If it's in the past, just return.
            if (sendTime <= DateTime.Now)
            {
                return;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
#if UNITY_ANDROID
				// Cancel existing notification of the same id
				AndroidJavaClass jc = new AndroidJavaClass("com.valvador.zenletia.android.AlarmReceiver");

				if (jc != null)
				{
					jc.CallStatic("CancelNotificationAlarm", new object[] { id });
					jc.CallStatic("SetNotificationAlarm", new object[] { id, sendAt, body });
                    Debug.LogWarning("AddLocalNotification");
                }
#endif
            }
        }

        public static void UpdateLocalPush(bool bIsPause)
        {
            if (bIsPause == false)
            {
                CancelHeartNotifications();
                return;
            }

            if (LocalInfo.instance.User == null)
                return;
            if (LocalInfo.instance.User.recievePushMsg == false)
                return;

            const int showPushUntilHearts = 5;
            int totalHearts = LocalInfo.instance.User.heartExtended ? showPushUntilHearts + 2 : showPushUntilHearts;

            if (LocalInfo.instance.User.totalHeart >= totalHearts)
                return;

            DateTime current = DateTime.Now;
            string today = current.ToString("yyyy.MM.dd");

            string todaySendedPushCount = PlayerPrefs.GetString(TODAY_SENDED_PUSH_COUNT, today + "_0");
            string[] pushCount = todaySendedPushCount.Split(new string[] { "_" }, StringSplitOptions.None);
            int sendCount = pushCount[0].Equals(today) ? Convert.ToInt32(pushCount[1]) : 0;

            if (sendCount >= PUSH_MAX_COUNT)
            {
                return;
            }

            CancelHeartNotifications();

            DateTime sendTime = DateTime.Now.AddHours(NEXT_PUSH_HOUR);

            DateTime sendTimeFinal;
            if (sendTime.Hour >= 23 || sendTime.Hour < 9)
            {
                if (sendTime.Hour >= 23)
                {
                    sendTime = sendTime.AddDays(1);
                }

                sendTimeFinal = new DateTime(sendTime.Year, sendTime.Month, sendTime.Day, 9, 0, 0);
            }
            else
            {
                sendTimeFinal = sendTime;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
#if UNITY_ANDROID
				AndroidJavaClass jc = new AndroidJavaClass("com.valvador.zenletia.android.AlarmReceiver");

				if (jc != null)
				{
					jc.CallStatic("SetNotificationAlarm", new object[] { 18,
						ZenleTiaUtils.DateTimeToJavaTimestamp(sendTimeFinal), ScriptLocalization.Get("Text.LocalPushMessage")});
				}
#endif
            }

            ++sendCount;
            PlayerPrefs.SetString(TODAY_SENDED_PUSH_COUNT, today + "_" + sendCount);
        }

        public class LocalPushInfo
        {
            public string alert;
            public String title;
            public String body;
            public long sendAt;
        }
    }
}
