using System;
using System.Collections;
using System.Text;
using BestHTTP;
using LitJson;
using UnityEngine;
using Zenletia.Model;

namespace Zenletia.Support
{
	/// <summary>
	/// One call of the game server's API: the factories name the path, Call posts the parameters as
	/// JSON to the server (the setting ZENLETIA_SERVER_URL), maps the answer {"result": {...}} with
	/// JsonAliasMapper and runs the callbacks on the player loop.
	/// </summary>
	public class ApiRequest
	{
		private const string DEFAULT_SERVER_URL = "http://localhost:8080/";

		private readonly string path;
		private readonly Hashtable parameters;
		private readonly bool keepForResend;
		private string rawData;

		private ApiRequest(string path, Hashtable parameters, bool keepForResend = false)
		{
			this.path = path;
			this.parameters = parameters ?? new Hashtable();
			this.keepForResend = keepForResend;
		}

		public static ApiRequest CheckService(Hashtable parameters) { return new ApiRequest("api/service/check", parameters); }
		public static ApiRequest Login2(Hashtable parameters) { return new ApiRequest("api/user/login2", parameters); }
		public static ApiRequest CreateHeart() { return new ApiRequest("api/heart/create", null); }
		public static ApiRequest World(Hashtable parameters) { return new ApiRequest("api/world", parameters); }
		public static ApiRequest Stage(Hashtable parameters) { return new ApiRequest("api/stage", parameters); }
		public static ApiRequest GateKeys() { return new ApiRequest("api/gate/keys", null); }
		public static ApiRequest OpenGate(Hashtable parameters) { return new ApiRequest("api/gate/open", parameters); }
		public static ApiRequest QuestWorld() { return new ApiRequest("api/quest/world", null); }
		public static ApiRequest TreasureBook() { return new ApiRequest("api/treasure/book", null); }
		public static ApiRequest Shop(string action, Hashtable parameters) { return new ApiRequest("api/shop/" + action, parameters); }
		public static ApiRequest Explore(string action, Hashtable parameters) { return new ApiRequest("api/explore" + (string.IsNullOrEmpty(action) ? "" : "/" + action), parameters); }
		public static ApiRequest WorldRewardView(Hashtable parameters) { return new ApiRequest("api/world/reward/view", parameters); }
		public static ApiRequest WorldRewardRecv(Hashtable parameters) { return new ApiRequest("api/world/reward/recv", parameters); }
		public static ApiRequest ZenleTiaBonusPack() { return new ApiRequest("api/bonuspack", null); }
		public static ApiRequest ZenleTiaBonusPackAccept(Hashtable parameters) { return new ApiRequest("api/bonuspack/accept", parameters); }

		/// <summary>
		/// With keepForResend the request is stored (GameResultTemporaryStorage) before it is sent,
		/// so a save that never arrives is sent again at the next login.
		/// </summary>
		public static ApiRequest SaveGame(Hashtable parameters, bool keepForResend)
		{
			return new ApiRequest("api/game/save", parameters, keepForResend);
		}

		/// <summary>
		/// Sends this text as the body instead of the parameters.
		/// </summary>
		public ApiRequest SetRawData(string data)
		{
			rawData = data;
			return this;
		}

		public void Call(Action<Result> onSuccess = null, Action<ApiErrorType> onError = null, Action onFinish = null)
		{
			if (rawData == null)
			{
				parameters["mid"] = LocalInfo.instance.EncryptedInfo;
				parameters["securityCode"] = LocalInfo.instance.SecurityCode;
			}
			string body = rawData ?? JsonMapper.ToJson(parameters);
			if (keepForResend)
			{
				GameResultTemporaryStorage.SaveResultData(body);
			}

			string baseUrl = Environment.GetEnvironmentVariable("ZENLETIA_SERVER_URL");
			Uri uri = new Uri(new Uri(string.IsNullOrEmpty(baseUrl) ? DEFAULT_SERVER_URL : baseUrl), path);
			TLog.Log("ApiRequest> " + uri);

			HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, true, false, (req, res) =>
			{
				Result result = null;
				ApiErrorType error = ApiErrorType.NETWORK_ERROR;
				if (res != null && res.StatusCode == 200)
				{
					try
					{
						result = JsonAliasMapper.ToObject<ApiResponse>(res.DataAsText).result;
					}
					catch (Exception e)
					{
						TLog.LogError("ApiRequest> " + path + ": " + e.Message);
					}
					error = ApiErrorType.SERVER_ERROR;
				}
				else if (res != null)
				{
					error = ApiErrorType.SERVER_ERROR;
				}

				if (result != null)
				{
					Receive(result);
					if (onSuccess != null)
					{
						onSuccess(result);
					}
				}
				else
				{
					TLog.LogWarning("ApiRequest> " + path + " failed: " + error);
					if (onError != null)
					{
						onError(error);
					}
				}
				if (onFinish != null)
				{
					onFinish();
				}
			});
			request.RawData = Encoding.UTF8.GetBytes(body);
			request.Send();
		}

		/// <summary>
		/// What every answer hands on before the caller sees it: the user, the pet catalogue with its
		/// spin settings, a pending on-time event reward, the last battle season's ranking and the
		/// server's local pushes (the list index is the alarm id).
		/// </summary>
		private static void Receive(Result result)
		{
			if (result.user != null)
			{
				LocalInfo.instance.SetUser(result.user);
			}
			if (result.petMetas != null)
			{
				PetInspector.instance.Initialize(result.petMetas, result.petSkillMetas, result.petHash);
				PetInspector.instance.petNormalSpinAllMax = result.petNormalSpinAllMax;
				PetInspector.instance.petPremiumSpinAllMax = result.petPremiumSpinAllMax;
				PetInspector.instance.petSuperPremiumSpinAllMax = result.petSuperPremiumSpinAllMax;
				PetInspector.instance.petPremiumSummonType = result.petPremiumSummonType;
				PetInspector.instance.petSuperPremiumSummonType = result.petSuperPremiumSummonType;
				PetInspector.instance.displayBonusPlatinumPetNums = result.displayBonusPlatinumPetNums;
				PetInspector.instance.bonusPlatinumPetNums = result.bonusPlatinumPetNums;
			}
			if (result.ontimeEvent != null)
			{
				SharedData.instance.ontimeEvent = result.ontimeEvent;
			}
			if (result.ontimeEvent2 != null)
			{
				SharedData.instance.ontimeEvent2 = result.ontimeEvent2;
			}
			if (result.lastMatchRanking != null)
			{
				SharedData.instance.lastMatchRanking = result.lastMatchRanking;
				SharedData.instance.lastMatchTopRankings = result.lastMatchTopRankings;
			}
			if (result.treasureBook != null && TreasureInspector.instance != null)
			{
				TreasureInspector.instance.treasureBookList = result.treasureBook;
			}
			if (result.localPushes != null)
			{
				for (int i = 0; i < result.localPushes.Count; i++)
				{
					LocalPushManager.AddLocalNotification(i, result.localPushes[i].title, result.localPushes[i].body, result.localPushes[i].sendAt);
				}
			}
		}
	}
}
