// Stand-in for the store billing (in-app purchase) plug-in: no store is reached. The store's products
// are listed from the data file Resources/StoreProducts.json ({"productId": "price", ...}), and every
// purchase answers unpaid; only a test sets it paid (answerPaid, internal to the game and its tests: a
// field, so no SendMessage reaches it).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LitJson;
using UnityEngine;
using Zenletia.Model;

[assembly: InternalsVisibleTo("Zenletia.Tests")]

namespace Zenletia.Support
{
	public class IAP : SingletonGameobject<IAP>
	{
		public class PurchaseResultInfo
		{
			public string productId;
		}

		private Dictionary<string, string> prices = new Dictionary<string, string>();
		internal bool answerPaid;

		public int ProductCount
		{
			get { return prices.Count; }
		}

		private void Awake()
		{
			_dontDestroyOnLoad();
		}

		public void Initialize()
		{
			Debug.Log("IAP> initialized (stand-in)");
		}

		public void RequestProductList(Action<bool> onResult)
		{
			TextAsset list = Resources.Load<TextAsset>("StoreProducts");
			prices = list == null ? new Dictionary<string, string>() : JsonMapper.ToObject<Dictionary<string, string>>(list.text);
			if (onResult != null)
			{
				onResult(prices.Count > 0);
			}
		}

		public string GetPriceString(Product product, string separator)
		{
			string price;
			return prices.TryGetValue(product.productId, out price) ? price.Replace(" ", separator) : string.Empty;
		}

		/// <summary>
		/// Answers whether the product was paid for: never, unless a test asked otherwise.
		/// </summary>
		public void Purchase(Product product, Action<bool, PurchaseResultInfo> onResult)
		{
			bool paid = answerPaid;
			Debug.Log("IAP> purchase " + product.productId + (paid ? ": paid" : ": unpaid"));
			onResult(paid, new PurchaseResultInfo { productId = product.productId });
		}
	}
}
