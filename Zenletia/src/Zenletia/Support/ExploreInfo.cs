/*
 * Keeps the client's cached exploration state and answers questions about it for three slot
 * grades: bronze, silver and gold. RequestExploreData fetches meta, treasure odds, products,
 * events and the user's explore record from the server. It hands the record to RefreshUserExplore,
 * which regroups the pets by slot type and recomputes HasCompeleteExplore. The getters then read
 * those caches, so they expect a fetch or refresh first. Completion is judged against server time,
 * and CheckEndOfProcessingExplores starts a coroutine on a shared MonoBehaviour that polls
 * unfinished slots and raises onCompleteExplore as each one ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenletia.Model;


namespace Zenletia.Support
{
	public class ExploreInfo
	{
		private List<ExploreMeta> exploreMeta;
		private UserExplore userExplore;
		private List<ExploreTreasureProb> exploreTreasureProbList;
		
		/// <summary>
		/// Products by productId, emptied and refilled on every successful fetch. GetSlotProduct
		/// and GetPetSlotProduct look them up here and get null until a fetch has run.
		/// </summary>
		private Dictionary<string, Product> products = new Dictionary<string, Product>();
		
		/// <summary>
		/// Pets of the user's explore record grouped by slot type, each list kept in the order the
		/// server sent them; CanPetSlotOpen depends on that order.
		/// </summary>
		private Dictionary<ExploreSlotType, List<UserExplorePet>> userExplorePetInfo = new Dictionary<ExploreSlotType, List<UserExplorePet>>();
		
		private Zenletia.Model.Event exploreEventTime;
		private Zenletia.Model.Event exploreEventExpose;
		
		/// <summary>
		/// Set by SetNeedToRefreshExploreData and cleared only by a successful fetch, so a
		/// non-forced RequestExploreData reaches the server only while it is set.
		/// </summary>
		private bool needToRefreshExploreData;
		
		private MonoBehaviour monoBehaviour;
		/// <summary>
		/// Handle of the running StartToCheckComplete coroutine, or null when none runs; at most
		/// one checker is started at a time, hosted by monoBehaviour.
		/// </summary>
		private Coroutine completeChecker;
		
		
		public delegate void OnCompleteExplore(ExploreSlotType slotType);
		
		/// <summary>
		/// Raised from the polling coroutine with the slot that just finished, once for each slot
		/// it tracks.
		/// </summary>
		public event OnCompleteExplore onCompleteExplore;
		
		
		
		public ExploreInfo()
		{
		}
		
		public void SetNeedToRefreshExploreData( )
		{
			needToRefreshExploreData = true;
		}
		
		public bool HasCompeleteExplore { get; private set; }
		
		public void RequestExploreData(bool force, Action<bool> onEnd)
		{
			// Without force or a pending refresh the cached data is kept and onEnd still gets true
			// at once, so callers can use one path for both cases.
			if( !force && !needToRefreshExploreData )
			{
				if( onEnd != null )
				{
					onEnd(true);
				}
				return;
			}
			

			// On success every cache is replaced from the response; on failure the refresh flag
			// stays set, so the next non-forced call tries the server again.
			ApiRequest.Explore(string.Empty,null).
			Call( result => 
			{				
				needToRefreshExploreData = false;
				exploreMeta = result.exploreMeta;
				exploreTreasureProbList = result.exploreTreasureProbList;

				RefreshUserExplore(result.userExplore);

				products.Clear();
				// Dictionary.Add throws on a repeated productId, so the response must list each
				// product once.
				result.products.ForEach( p => products.Add(p.productId, p) );
				
				exploreEventTime = result.exploreEventTime;
				exploreEventExpose = result.exploreEventExpose;
				
				if( onEnd != null )
				{
					onEnd(true);
				}
			},
			errorType => 
			{
				TLog.Log(errorType.ToString());
				if( onEnd != null )
				{
					onEnd(false);
				}
			});
		}
		
		/// <summary>
		/// Replaces the user's explore record and rebuilds the per-slot pet lists from it; the
		/// first pet seen for a slot type creates that slot's list. It ends by recomputing
		/// HasCompeleteExplore, so the flag matches the new end times.
		/// </summary>
		public void RefreshUserExplore(UserExplore userExplore)
		{
			this.userExplore = userExplore;
			
			userExplorePetInfo.Clear();
			foreach( var p in userExplore.userExplorePet )
			{
				var slotType = p.exploreSlotEnumType;
				if( ! userExplorePetInfo.ContainsKey(slotType) )
				{
					userExplorePetInfo[slotType] = new List<UserExplorePet>();
				}
				
				userExplorePetInfo[slotType].Add(p);
			}

			CheckCompleteExplore();
		}
		
		
		public void RefreshExploreTreasureProbList(List<ExploreTreasureProb> exploreTreasureProbList)
		{
			this.exploreTreasureProbList = exploreTreasureProbList;
		}

		public bool CheckCompleteExplore()
		{
			// True when at least one of the three slots has an explore whose end time has passed;
			// the result is also stored in HasCompeleteExplore.
			bool complete = DoesCompeteExplore(ExploreSlotType.BRONZE);
			complete |= DoesCompeteExplore(ExploreSlotType.SILVER);
			complete |= DoesCompeteExplore(ExploreSlotType.GOLD);
			
			HasCompeleteExplore = complete;
			return HasCompeleteExplore;
		}

		public long GetExploreEndTime( ExploreSlotType slotType )
		{
			long endTime = 0;
			// Reads the slot's end time from the current record; any other slot type gives 0,
			// which DoesCompeteExplore reads as no explore running. This needs userExplore to be
			// set.
			switch( slotType )
			{
			case ExploreSlotType.BRONZE:
				endTime = userExplore.bronzeEndTime;
				break;
			case ExploreSlotType.SILVER:
				endTime  = userExplore.silverEndTime;
				break;
			case ExploreSlotType.GOLD:	
				endTime  = userExplore.goldEndTime;
				break;
			}
			return endTime;
		}

		// 탐험이 완료(즉 부스터 정보 획득 가능)되었는지
		public bool DoesCompeteExplore( ExploreSlotType slotType )
		{			
			long endTime = GetExploreEndTime(slotType);
			// An end time of 0 means no explore in that slot, so the slot is never complete.
			if( endTime == 0 )
				return false;
			
			var left = ServerTime.GetLeftTimeToEndTime(endTime);
			// Zero or negative time left counts as done, so an explore ending exactly now is
			// complete.
			return (left.TotalSeconds <= 0);
		}
		
		public ExploreMeta GetExploreMeta(ExploreSlotType slotType)
		{
			// Matches the meta by the enum's name as a string, e.g. GOLD against "GOLD", and
			// returns null when no meta has that name.
			return exploreMeta.Find( e => e.exploreSlotType == slotType.ToString() );
		}
		
		// 펫이 들어가 있는 슬롯개수
		public int GetUserExplorePetCount(ExploreSlotType slotType)
		{
			List<UserExplorePet> pets = null;
			if( userExplorePetInfo != null && userExplorePetInfo.TryGetValue( slotType, out pets ) )
			{
				int count = 0;
				// Entries with a negative pet value are not counted, so only slots that hold a pet
				// add to the total.
				pets.ForEach( p => { if(p.pet >= 0) count++; } );
				return count;
			}
			return 0;
		}
		
		public List<UserExplorePet> GetUserExplorePets(ExploreSlotType slotType)
		{
			List<UserExplorePet> pets = null;
			if( userExplorePetInfo != null )
			{
				userExplorePetInfo.TryGetValue( slotType, out pets );
			}
			return pets;
		}
		
		// 슬롯
		public UserExplorePet GetUserExplorePet(ExploreSlotType slotType, int slotNumber)
		{
			List<UserExplorePet> pets = GetUserExplorePets(slotType);
			if( pets != null )
			{
				// Matches by the entry's no field; returns null when the slot type has no list or
				// no entry has that number.
				return pets.Find( p => p.no == slotNumber);
			}
			return null;
		}
		
		// 1성슬롯은 상품아이디가 없음.
		public Product GetSlotProduct(ExploreSlotType slotType)
		{
			string productId = null;
			if( slotType == ExploreSlotType.GOLD )
			{
				productId = "EP001";
			}
			else if( slotType == ExploreSlotType.SILVER )
			{
				productId = "EP002";
			}
		
			Product product = null;
			// Bronze leaves productId null and returns null without a lookup; silver and gold also
			// return null until products holds their id.
			if( productId != null )
			{
				products.TryGetValue(productId, out product);
			}
			return product;
		}
		
		public Product GetPetSlotProduct(ExploreSlotType slotType, int slotNumber)
		{
			var meta = GetExploreMeta(slotType);
			// Expects GetExploreMeta to find a meta for this slot type. A price entry without a
			// productId means the pet slot has no product, and null is returned.
			var slotPrice = meta.explorePetSlotPrice.Find( p => p.no == slotNumber );

			if( slotPrice != null && !string.IsNullOrEmpty(slotPrice.productId) )
			{
				Product product = null;
				products.TryGetValue(slotPrice.productId, out product);
				return product;
			}

			return null;
		}
		
		public ExploreTreasureProb GetTreasureProb(ExploreSlotType slotType)
		{
			string slotTypeStirng = slotType.ToString();
			// Null while no treasure odds have been fetched or set through
			// RefreshExploreTreasureProbList.
			if( exploreTreasureProbList == null )
			{
				return null;
			}

			return exploreTreasureProbList.Find( p => p.exploreSlotType == slotTypeStirng );
		}
		
		public double GetLuckyPoint(ExploreSlotType slotType)
		{
			// Reads the slot's lucky value from the current record; any other slot type gives 0.
			switch( slotType )
			{
			case ExploreSlotType.GOLD:
				return userExplore.goldLucky;
			case ExploreSlotType.SILVER:
				return userExplore.silverLucky;
			case ExploreSlotType.BRONZE:
				return userExplore.bronzeLucky;
			}
			return 0;
		}
		
		// 펫이 어떤슬롯에 들어갔는지 거꾸로 찾음.
		public int FindExploreSlotNumber(int petCode)
		{
			// Scans every slot type's list for the pet code and returns that slot type's enum
			// value plus one, not the pet's slot number; 0 means the pet is in no slot.
			foreach(var kv in userExplorePetInfo)
			{
				foreach(var pet in kv.Value)
				{
					if( pet.pet == petCode )
					{
						return (int)kv.Key + 1;
					}
				}
			}
			
			return 0;
		}
		
		public bool DidSlotOpen(ExploreSlotType exploreSlotType)
		{
			User user = SingletonGameobject<LocalInfo>.instance.User;

			// The enum value plus one is read as a grade: 2 checks the silver purchase flag, 3
			// checks the gold one, and any other value counts as open.
			int no = (int)exploreSlotType + 1;

			if( no == 2 )
			{
				return user.exploreSilverSlotPurchased;
			}
			else if( no == 3 )
			{
				return user.exploreGoldSlotPurchased;
			}
			// must be 1 grade slot
			return true;
		}
		
		// 슬롯 오픈을 위해 선행 조건의 슬롯 오픈이 되어있는가
		public bool CanSlotOpen(ExploreSlotType exploreSlotType)
		{

			// Bronze, and any type not above it, returns false.
			if( exploreSlotType > ExploreSlotType.BRONZE )
			{
				// Walks the slot types in enum order, skipping bronze. Reaching the asked type
				// returns true, but an earlier type not yet opened returns false first; for gold
				// this means silver must be open.
				foreach(var t in System.Enum.GetValues(typeof(ExploreSlotType)))
				{
					var type = (ExploreSlotType)t;

					if( type == ExploreSlotType.BRONZE ) continue;

					if( type == exploreSlotType )
					{
						return true;
					}
					
					if( !DidSlotOpen(type) )
					{
						return false;
					}
				}
			}
			
			return false;
		}
		
		// 펫슬롯 오픈을 위해 선행 조건의 펫슬롯 오픈이 되어있는가
		public bool CanPetSlotOpen( ExploreSlotType exploreSlotType, int slotNumber )
		{
			List<UserExplorePet> pets = GetUserExplorePets(exploreSlotType);
			if( pets != null )
			{
				// Walks the slot's pets in list order. Reaching the asked slot number returns true
				// and an earlier unpurchased entry returns false; a number not in the list, or a
				// slot with no list, returns false.
				foreach(var pet in pets)
				{
					if( pet.no == slotNumber )
					{
						return true;
					}
					
					if( !pet.purchased )
					{
						return false;
					}
				}
			}
			return false;
		}
		
		// 탐험 이벤트가 진행되고 있는가
		public bool IsTimeEvent()
		{
			if( exploreEventTime != null )
			{
				// 이벤트가 종료되었는지 검사할 때는 타임존 통일이 필요없이 다음 방식으로 한다.
				TimeSpan leftTime = ServerTime.GetLeftTimeToEndTime(exploreEventTime.end);
				// Needs strictly positive time left, so an event ending exactly now is already
				// over.
				return (leftTime.TotalSeconds > 0);
			}
			return false;
		}
		
		// 탐험 이벤트가 진행되고 있는가
		public bool IsExposeEvent()
		{
			if( exploreEventExpose != null )
			{
				// 이벤트가 종료되었는지 검사할 때는 타임존 통일이 필요없이 다음 방식으로 한다.
				TimeSpan leftTime = ServerTime.GetLeftTimeToEndTime(exploreEventExpose.end);
				return (leftTime.TotalSeconds > 0);
			}
			return false;
		}
		
		public void CheckEndOfProcessingExplores()
		{
			// Lists the slots whose explore isn't complete. A slot with end time 0 also lands
			// here, since DoesCompeteExplore gives false for it.
			List<ExploreSlotType> processingSlotTypes = new List<ExploreSlotType>();
			
			if( !DoesCompeteExplore(ExploreSlotType.BRONZE) )
			{
				processingSlotTypes.Add(ExploreSlotType.BRONZE);
			}
			if( !DoesCompeteExplore(ExploreSlotType.SILVER) )
			{
				processingSlotTypes.Add(ExploreSlotType.SILVER);
			}
			if( !DoesCompeteExplore(ExploreSlotType.GOLD) )
			{
				processingSlotTypes.Add(ExploreSlotType.GOLD);
			}
			
			// With nothing left to wait for, any running checker is stopped and cleared.
			if( processingSlotTypes.Count == 0 ) // 모두 완료된 상태
			{
				if( completeChecker != null )
				{
					monoBehaviour.StopCoroutine(completeChecker);	
					completeChecker = null;
				}
				return;
			}
		
			// The coroutine host is taken from SharedData the first time and kept.
			if( monoBehaviour == null )
			{
				monoBehaviour = SharedData.instance;
			}
			
			// While a checker runs, a new call does not replace it, so it keeps the slot list it
			// started with.
			if( completeChecker == null )
			{
				completeChecker = monoBehaviour.StartCoroutine(StartToCheckComplete(processingSlotTypes));
			}
			
		}
		
		/// <summary>
		/// Stops the polling coroutine if one runs and drops its slot list; a later
		/// CheckEndOfProcessingExplores builds a new one.
		/// </summary>
		public void StopToCheckEndOfProcessingExplores()
		{
			if( completeChecker != null )
			{
				monoBehaviour.StopCoroutine(completeChecker);
				completeChecker = null;
			}
		}

		IEnumerator StartToCheckComplete(List<ExploreSlotType> processingSlotTypes)
		{
			while(true)
			{
				// Polls every 5 seconds and handles at most one finished slot per tick, e.g. two
				// slots ending together are reported 5 seconds apart.
				yield return new WaitForSeconds(5f);

				foreach( var slotType in processingSlotTypes )
				{
					if( DoesCompeteExplore(slotType) )
					{
						SharedData.instance.hasFinishedExplore = true;
						
						if( onCompleteExplore != null )
						{
							onCompleteExplore(slotType);
						}	
						// The break right after Remove is needed, because changing the list inside
						// its foreach would throw on the next step.
						processingSlotTypes.Remove(slotType);
						break;
					}
				}
				
				if( processingSlotTypes.Count == 0 )
					break;
			}
			// Cleared on exit so that CheckEndOfProcessingExplores can start a fresh checker
			// later.
			completeChecker = null;
		}
	}
}
