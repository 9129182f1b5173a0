/*
 * Start waits until the loading screen reports ready, then loads the bundles in enum order, one
 * per frame, calling ProgressOnLoad after each and setting isInitialized after the last.
 * GetInitialLoadingEventsNumber returns how many such progress calls there will be.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PelmeNix.DegagezLesMouchesDEMO
{
	/// <summary>
	/// Loads one asset bundle per AssetsBundlesEnum value from the streaming assets, once the loading
	/// screen is ready, and moves its slider after each.
	/// </summary>
	public class AssetsLoadingHelper : Singleton<AssetsLoadingHelper>
	{
		#region fields

		private readonly Dictionary<AssetsBundlesEnum, AssetBundle> loadedAssetBundles = new Dictionary<AssetsBundlesEnum, AssetBundle>();

		public bool isInitialized;

		#endregion fields

		#region constructor

		protected AssetsLoadingHelper()
		{
		}

		#endregion constructor

		#region Unity events

		private IEnumerator Start()
		{
			yield return new WaitUntil(() =>
				Singleton<LoadingScreen>.Instance.isInitialized);

			foreach (AssetsBundlesEnum bundle in Enum.GetValues(typeof(AssetsBundlesEnum)))
			{
				// A bundle that fails to load is stored as null and still counts as one progress
				// step.
				loadedAssetBundles[bundle] = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundle.ToString()));
				Singleton<LoadingScreen>.Instance.ProgressOnLoad();
				yield return null;
			}

			isInitialized = true;
		}

		#endregion Unity events

		#region public methods

		internal int GetInitialLoadingEventsNumber()
		{
			return Enum.GetValues(typeof(AssetsBundlesEnum)).Length;
		}

		public AssetBundle GetLoadedAssetBundle(AssetsBundlesEnum bundle)
		{
			// The indexer throws KeyNotFoundException for a bundle not loaded yet, so callers wait
			// for isInitialized.
			return loadedAssetBundles[bundle];
		}

		#endregion public methods
	}
}
