/*
 * Drives the game's support pieces through a test host: local push alarms set on pause, with the
 * daily count kept in PlayerPrefs, profile photos with their download cache, the states of Android
 * HTTP requests, two effect behaviours stepped frame by frame, and the console removing itself.
 * Most tests write a fake server folder, start a Host on it and then read back the host's log
 * lines, scene objects or server requests. OpenWorld repeats the Loading scene's setup so that
 * World-scene tests start from a signed-in user. The push tests match log lines against the Alarm
 * prefix and compare what follows it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Valvador.Http;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Support;

namespace Zenletia.Tests
{
	public class SupportPartsTests
	{
		/// <summary>
		/// Prefix of the log lines the host writes for calls into the Android alarm receiver; the
		/// tests strip it and compare only the call text.
		/// </summary>
		const string Alarm = "Log: Java> com.valvador.zenletia.android.AlarmReceiver.";

		/// <summary>The World scene of a signed-in user, as the Loading scene leaves it.</summary>
		static void OpenWorld(Host host, string user)
		{
			// Controllers and language sources come first and the user is set before the scene
			// loads, so the World scene finds them when it starts; two seconds let its server call
			// finish.
			MainController.instance.Initialize();
			LanguageSourceList.Instance.Refresh();
			LocalInfo.instance.SetUser(JsonAliasMapper.ToObject<User>(user));
			host.LoadScene("World");
			host.Wait(2);
		}

		static string WorldAnswer(string user, string more)
		{
			// Wraps the user and the extra fields in a world answer whose other lists are empty;
			// more is spliced in after a comma unchecked, so it must be one or more
			// comma-separated JSON members.
			return "{\"result\": {\"user\": " + user + ", \"clearGrades\": [], \"stageSpecialGifts\": [], \"masterLocations\": [], " + more + "}}";
		}

		[Fact]
		public void PauseInTheWorldSchedulesTheHeartPushTwiceADayResumeCancelsItAndTheServersPushesAreAdded()
		{
			// Three hearts with pushes allowed.
			const string user = "{\"mid\": \"guest-1\", \"activeWorld\": 1, \"activeStage\": 3, \"totalHeart\": 3, \"recievePushMsg\": true}";
			using (ServerData server = new ServerData().Write("api/world.json", WorldAnswer(user,
				"\"friendsLocations\": {}, \"localPushes\": [{\"body\": \"Event!\", \"sendAt\": 4102444800000}, {\"body\": \"Past\", \"sendAt\": 1000000000000}]")))
			using (Host host = new Host(server.Folder))
			{
				OpenWorld(host, user);
				// Cleared so that the alarms read below come only from the pause and resume calls.
				host.Log.Clear();
				// The expected list shows the heart alarm set only twice, each time after id 18 is
				// cancelled, which matches the day count of 2 checked at the end.
				host.Pause(true);
				host.Pause(true);
				host.Pause(true);
				host.Pause(false);
				host.Wait(1);

				// The id 18 time depends on now, so it is replaced by T, while the server pushes
				// keep their given time; of the two localPushes only Event! is scheduled, under id
				// 0.
				string[] alarms = host.Log.Where(l => l.StartsWith(Alarm)).Select(l => Regex.Replace(l.Substring(Alarm.Length), @"\(18, \d+", "(18, T")).ToArray();
				string heart = "SetNotificationAlarm(18, T, Your hearts are full again. Come back and play!)";
				Assert.Equal(new[] { "CancelNotificationAlarm(18)", heart, "CancelNotificationAlarm(18)", heart, "CancelNotificationAlarm(18)",
					"CancelNotificationAlarm(0)", "SetNotificationAlarm(0, 4102444800000, Event!)" }, alarms);
				// Reads the first id 18 time back and converts it from the Java millisecond stamp.
				DateTime at = ZenleTiaUtils.JavaTimeStampToDateTime(long.Parse(Regex.Match(host.Log.First(l => l.Contains("(18, ")), @"\(18, (\d+)").Groups[1].Value));
				// The push lands at least about five hours out, with a minute of slack for the
				// run, and between 09:00 and 22:59 local time.
				Assert.True(at >= DateTime.Now.AddHours(5).AddMinutes(-1) && at.Hour >= 9 && at.Hour < 23);
				// The count is stored as the date, an underscore and the number sent that day.
				Assert.Equal(DateTime.Now.ToString("yyyy.MM.dd") + "_2", PlayerPrefs.GetString("todaySendedPushCount"));
			}
		}

		[Fact]
		public void TheHeartPushCountStartsAfreshEachDayAndWaitsForMissingHearts()
		{
			using (Host host = new Host())
			{
				string today = DateTime.Now.ToString("yyyy.MM.dd");
				// With heartExtended unset, this first update sets no heart alarm; the single
				// alarm counted at the end comes after heartExtended is turned on.
				LocalInfo.instance.SetUser(new User { totalHeart = 5, recievePushMsg = true });
				LocalPushManager.UpdateLocalPush(true);
				LocalInfo.instance.User.heartExtended = true;
				// A count from an earlier date is replaced by today's date with a count of 1.
				PlayerPrefs.SetString("todaySendedPushCount", "2000.01.01_2");
				LocalPushManager.UpdateLocalPush(true);
				Assert.Equal(today + "_1", PlayerPrefs.GetString("todaySendedPushCount"));
				// With today's count already at 3, the third update adds no alarm, so exactly one
				// SetNotificationAlarm for id 18 is logged.
				PlayerPrefs.SetString("todaySendedPushCount", today + "_3");
				LocalPushManager.UpdateLocalPush(true);

				Assert.Single(host.Log, l => l.StartsWith(Alarm + "SetNotificationAlarm(18, "));
			}
		}

		[Fact]
		public void AProfilePhotoShowsTheDefaultThenTheDownloadedOrCachedPhoto()
		{
			using (ServerData server = new ServerData().Write("photos/me.png", "png"))
			using (Host host = new Host(server.Folder))
			{
				string photo = host.Server.Url + "photos/me.png";
				string user = "{\"mid\": \"guest-1\", \"activeWorld\": 1, \"activeStage\": 3, \"pictureUrl\": \"" + photo + "\"}";
				// The friend's photo path has no file on the server, so that download fails and
				// the friend keeps the default thumbnail.
				server.Write("api/world.json", WorldAnswer(user, "\"friendsLocations\": {\"2\": [{\"pictureUrl\": \"" + host.Server.Url + "photos/none.png\"}]}"));
				OpenWorld(host, user);

				// A texture is named after the URL it came from, which tells a download apart from
				// the default.
				Assert.Equal(photo, host.Find("MyProfile").GetComponentInChildren<UITexture>().mainTexture.name);
				UITexture friend = host.Find("FriendProfile").GetComponentInChildren<UITexture>();
				Assert.Equal("DefaultProfileThumbnail", friend.mainTexture.name);
				// Loading the same URL again is answered from the cache, so the server sees only
				// one request.
				ProfilePhotoManager.instance.LoadPhoto(photo, friend);
				Assert.Equal(photo, friend.mainTexture.name);
				Assert.Single(host.Server.Requests, r => r.Path == "photos/me.png");
			}
		}

		[Fact]
		public void AnAndroidHttpRequestEndsByTimeoutOrAbort()
		{
			using (Host host = new Host())
			{
				string file = Path.Combine(host.DataFolder, "a.bin");
				HttpRequest timed = HttpRequestFactory.Open("GET", "http://localhost/a", null);
				// A short timeout, so three seconds of waiting end the download as TimedOut.
				timed.Timeout = 100;
				timed.DownloadTo(file);
				host.Wait(3);
				Assert.Equal(HttpRequestStates.TimedOut, timed.State);

				HttpRequest aborted = HttpRequestFactory.Open("POST", "http://localhost/b", new byte[1]);
				aborted.DownloadTo(file);
				// Disposing a request that is still running marks it Aborted without throwing; no
				// exception line may reach the log.
				aborted.Dispose();
				Assert.Equal(HttpRequestStates.Aborted, aborted.State);
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));
			}
		}

		[Fact]
		public void ShaderColorFadesItsTintAndSwitchBackgroundShowsItsObjectsInTurn()
		{
			using (Host host = new Host())
			{
				GameObject go = new GameObject("Effect");
				// Kept inactive while the components are added, so they start only on
				// SetActive(true), with duration, to and objects already set.
				go.SetActive(false);
				Material material = go.AddComponent<MeshRenderer>().material;
				material.SetColor("_TintColor", new Color(1, 0.5f, 0, 1));
				ShaderColor fade = go.AddComponent<ShaderColor>();
				fade.duration = 1;
				fade.to = new Color(0, 0, 0, 0);
				GameObject a = new GameObject("A"), b = new GameObject("B");
				go.AddComponent<SwitchBackground>().objects = new[] { a, b };
				go.SetActive(true);

				// Frames of one physics step (0.02 s) each; the behaviours start in the first.
				int steps = 0;
				// steps is shared by every call, so showing(n) only steps on to frame n overall
				// and then reports which of A and B is active.
				Func<int, string> showing = until =>
				{
					for (; steps < until; steps++) Engine.Step(0.02f);
					return (a.activeSelf ? "A" : "") + (b.activeSelf ? "B" : "");
				};
				// Nothing is shown before the fourth frame; A stays on through frame 7, B takes
				// over at frame 8 and A is back by frame 12.
				Assert.Equal(new[] { "", "A", "A", "B", "A" }, new[] { showing(3), showing(4), showing(7), showing(8), showing(12) });
				showing(25);
				Color half = material.GetColor("_TintColor");
				// After 25 frames, which is 0.5 s of the 1 s fade, alpha is halfway from 1 to 0,
				// while red, green and blue keep their start values even though to sets them all
				// to 0.
				Assert.Equal(new[] { 1, 0.5f, 0, 0.5f }, new[] { half.r, half.g, half.b, (float)Math.Round(half.a, 3) });
				showing(76);
				// 76 frames pass the full second, which leaves alpha within 0.05 of zero.
				Assert.InRange(material.GetColor("_TintColor").a, 0, 0.05f);

				// With no duration the first frame sets the target.
				GameObject flash = new GameObject("Flash");
				flash.SetActive(false);
				Material tint = flash.AddComponent<MeshRenderer>().material;
				tint.SetColor("_TintColor", new Color(1, 1, 1, 1));
				flash.AddComponent<ShaderColor>().to = new Color(0, 0, 0, 0.25f);
				flash.SetActive(true);
				Engine.Step(0.02f);
				// The alpha of 0.25 from to arrives after a single frame.
				Assert.Equal(0.25f, tint.GetColor("_TintColor").a);
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));
			}
		}

		[Fact]
		public void TheDevelopmentConsoleRemovesItselfWhenItIsEnabled()
		{
			using (Host host = new Host())
			{
				DevelopmentConsole console = DevelopmentConsole.instance;
				// A tenth of a second after the instance is read, it is gone; the == comparison
				// uses Unity's destroyed-object equality, which Assert.Null would not.
				host.Wait(0.1f);
				Assert.True(console == null);
				Assert.Null(GameObject.Find("DevelopmentConsole"));
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));
			}
		}
	}
}
