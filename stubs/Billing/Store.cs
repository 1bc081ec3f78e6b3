// Stand-in for the app store's billing service (in-app purchases), plain: initialising and purchases answer on the next
// frame (coroutines on a "[Billing]" object); every purchase answers Unpaid unless a test called PayNextPurchaseForTest.
// A paid result carries a JSON receipt naming the product and a base64 SHA-256 hash of it as its signature.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Billing
{
	public enum PurchaseStatus { Paid, Unpaid, Cancelled, Failed }

	public class PurchaseResult
	{
		public string productId;
		public PurchaseStatus status;
		public string receipt;
		public string signature;
	}

	public static class Store
	{
		static HashSet<string> _products = new HashSet<string>();
		// Paid products whose transaction the game has not finished yet: the store sells them again only once finished.
		static readonly HashSet<string> _unfinished = new HashSet<string>();
		static bool _payNext;
		static Runner _runner;

		public static bool IsInitialized { get; private set; }

		/// <summary>Answers true on the next frame; only these products can be bought.</summary>
		public static void Initialize(IEnumerable<string> productIds, Action<bool> onInitialized)
		{
			HashSet<string> products = new HashSet<string>(productIds);
			NextFrame(() =>
			{
				_products = products;
				IsInitialized = true;
				if (onInitialized != null)
					onInitialized(true);
			});
		}

		/// <summary>
		/// Answers on the next frame: Failed before Initialize, for an unknown product or one whose paid transaction
		/// is not finished; otherwise Unpaid, or Paid after PayNextPurchaseForTest.
		/// </summary>
		public static void Purchase(string productId, Action<PurchaseResult> onResult)
		{
			PurchaseResult result = new PurchaseResult { productId = productId, status = PurchaseStatus.Unpaid };
			if (IsInitialized == false || _products.Contains(productId) == false || _unfinished.Contains(productId))
				result.status = PurchaseStatus.Failed;
			else if (_payNext)
			{
				_payNext = false;
				_unfinished.Add(productId);
				result.status = PurchaseStatus.Paid;
				result.receipt = "{\"productId\":\"" + productId + "\",\"orderId\":\"" + Guid.NewGuid().ToString() + "\"}";
				result.signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(result.receipt)));
			}
			Console.WriteLine("Billing purchase " + productId + ": " + result.status);
			NextFrame(() =>
			{
				if (onResult != null)
					onResult(result);
			});
		}

		/// <summary>Completes the product's paid transaction on the store side.</summary>
		public static void FinishTransaction(string productId)
		{
			_unfinished.Remove(productId);
		}

		/// <summary>ONLY tests call this: the next purchase answers Paid.</summary>
		public static void PayNextPurchaseForTest()
		{
			_payNext = true;
		}

		static void NextFrame(Action action)
		{
			if (_runner == null)
			{
				GameObject go = new GameObject("[Billing]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<Runner>();
			}
			_runner.StartCoroutine(Later(action));
		}

		static IEnumerator Later(Action action)
		{
			yield return null;
			action();
		}

		class Runner : MonoBehaviour { }
	}
}
