/*
 * Holds references to the play-games button and texts, plus a static authWithPlayGames flag that
 * starts false. Start waits until localization is ready and Deroulement has finished its own
 * Start, then hides uiBtnPlayGames, which stays hidden until some other code activates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.DegagezLesMouchesDEMO
{
	public class GooglePlayGamesServicesClient : Singleton<GooglePlayGamesServicesClient>
	{
		#region fields

		public static bool authWithPlayGames = false;

		public Button uiBtnPlayGames;
		public Text uiTxtBtnPlayGamesSignedInAs;

		public Text uiTxtPlayGamesAuthStatus;
		public Button uiBtnPlayGamesSignIn;
		public Text uiTxtBtnPlayGamesSignIn;

		public Button uiBtnPlayGamesLeaderboard;

		#endregion fields

		#region constructor

		protected GooglePlayGamesServicesClient()
		{
		}

		#endregion constructor

		#region Unity events

		// Use this for initialization
		private IEnumerator Start()
		{
			yield return new WaitUntil(() =>
				Singleton<LocalizationManager>.Instance.GetIsReady() &&
				Singleton<Deroulement>.Instance.isInitialized);

			// initially hide this button until it be necessary to show it
			uiBtnPlayGames.gameObject.SetActive(false);
		}

		#endregion Unity events
	}
}
