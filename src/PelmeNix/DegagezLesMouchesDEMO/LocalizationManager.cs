using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelmeNix.DegagezLesMouchesDEMO
{
	[Serializable]
	public class LocalizationData
	{
		public LocalizationItem[] items;
	}

	[Serializable]
	public class LocalizationItem
	{
		public string key;
		public string value;
	}

	public class LocalizationManager : Singleton<LocalizationManager>
	{
		private static readonly object syncObj = new object();

		#region fields

		private Dictionary<string, string> localizedText;
		private bool isReady;
		private AssetBundle languagesBundle;
		private string missingTextString = "Localized text not found";

		#endregion fields

		#region constructor

		protected LocalizationManager()
		{
		}

		#endregion constructor

		#region public methods

		internal int GetInitialLoadingEventsNumber()
		{
			return 3;
		}

		#endregion public methods

		#region Unity events

		private IEnumerator Start()
		{
			yield return new WaitUntil(() =>
				Singleton<LoadingScreen>.Instance.isInitialized);

			yield return new WaitUntil(() =>
				Singleton<AssetsLoadingHelper>.Instance.isInitialized);

			languagesBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.languages);
			// en un premier temps, on essaye juste d'avoir la même langue que le user...
			if (Application.systemLanguage == SystemLanguage.French)
			{
				Singleton<LocalizationManager>.Instance.LoadLocalizedText(LanguagesEnum.fr);
			}
			else
			{
				Singleton<LocalizationManager>.Instance.LoadLocalizedText(LanguagesEnum.en);
			}
		}

		#endregion Unity events

		#region load/get methods

		/// <summary>
		/// Charge les textes de localisation
		/// </summary>
		/// <param name="language">La langue des textes à charger</param>
		public void LoadLocalizedText(LanguagesEnum language)
		{
			lock (syncObj)
			{
				if (localizedText == null)
				{
					localizedText = new Dictionary<string, string>();
				}
				localizedText.Clear();

				TextAsset loaded_text = languagesBundle.LoadAsset<TextAsset>(language.ToString());
				string dataAsJson = loaded_text.text;
				Singleton<LoadingScreen>.Instance.ProgressOnLoad();

				LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);
				Singleton<LoadingScreen>.Instance.ProgressOnLoad();

				for (int i = 0; i < loadedData.items.Length; i++)
				{
					localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
				}
				Singleton<LoadingScreen>.Instance.ProgressOnLoad();

				/// et on bascule!
				isReady = true;
			}
		}

		/// <summary>
		/// Retourne la traduction en fonction du code de traduction
		/// </summary>
		/// <param name="key">Le code de traduction</param>
		/// <returns>La valeur à utiliser comme traduction</returns>
		public string GetLocalizedValue(string key)
		{
			lock (syncObj)
			{
				var result = string.Empty;

				if (isReady)
				{
					result = missingTextString;
					if (localizedText.ContainsKey(key))
					{
						result = localizedText[key];
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Retourne l'information "le LocalizedValueMgr Singleton est-il prêt?"
		/// </summary>
		/// <returns>Oui s'il est prêt, sinon non</returns>
		public bool GetIsReady()
		{
			lock (syncObj)
			{
				return isReady;
			}
		}

		#endregion load/get methods
	}
}
