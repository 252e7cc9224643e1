/*
 * Checks the support utilities without scenes: RC4 and XOR-Base64 coding with the CRC32 and hash
 * helpers, short-key JSON mapping into Result, LocalInfo's storage across a host restart, how
 * SetUser merges a newer user into the stored one, and how TLog and Logger format what reaches the
 * Debug log. The tests that touch LocalInfo or the log run inside a Host, which holds the
 * PlayerPrefs and the captured log lines.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Support;

namespace Zenletia.Tests
{
	public class SupportTests
	{
		[Fact]
		public void Rc4RoundTripsAndHashesMatchKnownValues()
		{
			// RC4 is its own inverse, so EnDeCrypt both encrypts and decrypts; the bytes are
			// compared as uppercase hex.
			byte[] cipher = RC4Crypt.EnDeCrypt("Key", Encoding.ASCII.GetBytes("Plaintext"));
			Assert.Equal("BBF316E8D940AF0AD3", string.Concat(cipher.Select(b => b.ToString("X2"))));
			Assert.Equal("secret text", RC4Crypt.DecryptRC4("k3y", RC4Crypt.EncryptRC4("k3y", "secret text")));
			// With the flag set, decoding accepts input that was URL-escaped after encoding.
			Assert.Equal("a b&c", RC4Crypt.XorDecodeFromBase64(WWW.EscapeURL(RC4Crypt.XorEncodeToBase64("a b&c", "xor")), "xor", true));
			// With the flag set, encoding URL-escapes the text before the XOR, so a plain decode
			// returns the escaped form: the space becomes + and & becomes %26.
			Assert.Equal("a+b%26c", RC4Crypt.XorDecodeFromBase64(RC4Crypt.XorEncodeToBase64("a b&c", "xor", true), "xor"));
			Assert.Equal(0xCBF43926u, RC4Crypt.ComputeCRC32(Encoding.ASCII.GetBytes("123456789")));
			// The key and the text are split across two arguments, so the digest depends on how
			// HashKeyAndText joins them.
			Assert.Equal("900150983CD24FB0D6963F7D28E17F72", RC4Crypt.HashKeyAndText("ab", "c", HASH_ALGORITHM.MD5));
			Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", RC4Crypt.HashKeyAndBytes(Encoding.ASCII.GetBytes("a"), Encoding.ASCII.GetBytes("bc")));
		}

		[Fact]
		public void ShortKeyJsonMapsIntoResult()
		{
			// The mapper turns the short keys awd and asg into activeWorld and activeStage; an
			// enum name it cannot match leaves the field at its default.
			Result result = JsonAliasMapper.ToObject<Result>(
				"{\"user\":{\"awd\":3,\"asg\":42},\"currentMillis\":12345,\"petPremiumSummonType\":\"premium\",\"petSuperPremiumSummonType\":\"no-such\",\"giftShopRemainSec\":5}");

			Assert.Equal(3, result.user.activeWorld);
			Assert.Equal(42, result.user.activeStage);
			Assert.Equal(12345L, result.currentMillis);
			Assert.Equal(PetSummonType.PREMIUM, result.petPremiumSummonType);
			Assert.Equal(default(PetSummonType), result.petSuperPremiumSummonType);
			Assert.Equal(5, result.giftShopRemainSec);
			// longToDateTime takes ticks, not milliseconds: 10000000 gives the same DateTime as
			// 10000000 ticks.
			Assert.Equal(new System.DateTime(10000000), JsonAliasMapper.longToDateTime(10000000));
		}

		[Fact]
		public void LocalInfoKeepsItsDataAcrossARestart()
		{
			using (Host host = new Host())
			{
				LocalInfo info = LocalInfo.instance;
				info.Initialize();
				info.SetAgreement();
				info.SetAgeInfo(20);
				info.SavePlatformValue("user-1");
				// The encrypted info is made before the restart and must come back unchanged and
				// 32 characters long.
				info.MakeEncryptedInfo();
				string uuid = info.EncryptedInfo;

				// Restart drops the instance held in memory, so whatever survives was read back
				// from storage by Initialize.
				host.Restart();
				info = LocalInfo.instance;
				info.Initialize();

				Assert.True(info.CheckAgreement());
				Assert.Equal(20, info.AgeInfo);
				Assert.True(info.CheckFacebookAge());
				Assert.True(info.CheckPlatform());
				info.SetPlatform("SNS", "user-1");
				Assert.Equal("user-1", info.GetPlatformValue());
				Assert.Equal(uuid, info.EncryptedInfo);
				Assert.Equal(32, uuid.Length);
				Assert.Equal("1.0.0", info.AppVersion);
			}
		}

		[Fact]
		public void LoginInfoAndUserMerge()
		{
			using (new Host())
			{
				LocalInfo info = LocalInfo.instance;
				info.SetUser(new User { displayName = "Ann", reservedCoin = 7, activeWorld = 95, activeStage = 10 });
				// Empty strings and zero values in the newer user leave the older values in place,
				// so Ann and 7 coins survive; stage 2000 in world 2 comes back as 1340 and is
				// flagged as the last stage of that world.
				info.SetUser(new User { displayName = "", activeWorld = 2, activeStage = 2000 });

				Assert.Equal("Ann", info.User.displayName);
				Assert.Equal(7, info.User.reservedCoin);
				Assert.Equal(1340, info.User.activeStage);
				Assert.True(info.User.lastStageInWorld);

				// A guest login clears the display name to an empty string.
				info.SetLoginInfo(true, null, "mid", "market://x");
				Assert.True(info.IsGuestUser);
				Assert.Equal(string.Empty, info.User.displayName);
				info.ResetLoginInfo();
				Assert.False(info.HasLoginInfo);
			}
		}

		[Fact]
		public void TLogAndLoggerReachTheDebugLogWithTheStackOfAnError()
		{
			using (Host host = new Host())
			{
				TLog.LogFormat("{0}-{1}", "a", "b");
				Logger.Warn("careful");
				Logger.Error("boom");
				DebugUtil.enable = false;
				// With DebugUtil.enable off, Debug output is dropped.
				Logger.Debug("hidden");
				DebugUtil.enable = true;
				// The arguments are joined by spaces and null is written as the word null.
				Logger.Debug(1, null, "x");
				DebugUtil.enable = false;

				Assert.Contains("Log: a-b", host.Log);
				Assert.Contains("Warning: careful", host.Log);
				// An error carries a blank line and then the stack trace, which names this test
				// method.
				string error = host.Log.Single(l => l.StartsWith("Error: boom"));
				Assert.Contains("\n\n", error);
				Assert.Contains(nameof(TLogAndLoggerReachTheDebugLogWithTheStackOfAnError), error);
				Assert.DoesNotContain(host.Log, l => l.Contains("hidden"));
				Assert.Contains("Log: 1 null x", host.Log);
			}
		}
	}
}
