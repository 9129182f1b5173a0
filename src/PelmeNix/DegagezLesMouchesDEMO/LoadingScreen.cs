/*
 * Sets the loading bar's maximum to the sum of the step counts reported by the asset helper,
 * sprite factory and localization manager, which reports 3. Each ProgressOnLoad call adds one step
 * by default, and isInitialized tells LocalizationManager it may start reporting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PelmeNix.DegagezLesMouchesDEMO
{
	public class LoadingScreen : Singleton<LoadingScreen>
	{
		public Slider loadingSlider;

		internal bool isInitialized;

		protected LoadingScreen()
		{
		}

		// Use this for initialization
		private void Start()
		{
			loadingSlider.minValue = 0.0f;
			loadingSlider.maxValue = 0.0f;
			loadingSlider.maxValue += Singleton<AssetsLoadingHelper>.Instance.GetInitialLoadingEventsNumber();
			loadingSlider.maxValue += Singleton<SpriteFactory>.Instance.GetInitialLoadingEventsNumber();
			loadingSlider.maxValue += Singleton<LocalizationManager>.Instance.GetInitialLoadingEventsNumber();

			isInitialized = true;
		}

		public void ProgressOnLoad(int progressValue = 1)
		{
			loadingSlider.value += progressValue;
		}
	}
}
