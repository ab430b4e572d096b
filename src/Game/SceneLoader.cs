/*
 * Switches between the meta scene and the kitchen level scene behind a loader screen. LoadScene
 * unloads the previous scene builder and asset bundles, then starts a coroutine on the loader
 * screen. That coroutine runs any kitchen asset download or icon loading first, then loads the
 * scene, initializes the scene's ISceneBuilder and waits for it to finish building. It then closes
 * the screen. The static loaderScreen and SceneBuilder fields carry state from one load to the
 * next.
 */
using Core;
using Core.AssetsManager;
using Game.Levels;
using Game.Profiles;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Game.CityScene.Loading;
using UI;
using UI.Startup;

namespace Game
{
	public static class SceneLoader
	{
		public static ISceneBuilder SceneBuilder;

		private const string MetaSceneName = "CityMetaScene";
		private const string KitchenLevelScene = "KitchenLevel";
		private static LoaderScreen loaderScreen;
		
		/// <summary>
		/// Expected load time in seconds per scene, used to turn elapsed time into a progress
		/// fraction. Any scene passed to LoadingScene must have an entry here.
		/// </summary>
		private static Dictionary<string, float> _sceneLoadingTime = new Dictionary<string, float>
		{
			{MetaSceneName, 10},
			{KitchenLevelScene, 4},
		};

		public static void LoadMetaScene() =>
			LoadScene<ObjectsLoader>(MetaSceneName);

		public static void LoadLevelScene()
		{
			// A kitchen level can't start with zero attempts, so the request is logged and
			// dropped.
			if (Profile.main.totalAttempts == 0)
			{
				Debug.LogError("Can't start LoadLevelScene, totalAttempts = 0!");
				return;
			}
			
			LoadScene<LevelBuilderBehaviour>(KitchenLevelScene);
		}

		private static void LoadScene<T>(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) where T : MonoBehaviour, ISceneBuilder
		{
			loaderScreen = GetLoaderScreen();
			loaderScreen.SetLabelText("LOADING_GAME");

			if (SceneBuilder != null)
				SceneBuilder.UnLoad();

			Singleton<AssetBundleDownloader>.main.Unload();
			// The coroutine runs on the loader screen, so the screen must survive the single-mode
			// scene switch or the coroutine would stop with it.
			Object.DontDestroyOnLoad(loaderScreen.gameObject);
			loaderScreen.StartCoroutine(LoadingScene<T>(sceneName, mode));
		}

		private static LoaderScreen GetLoaderScreen()
		{
			if (loaderScreen != null)
				return loaderScreen;
			
			// A new screen is created from the prefab only when none is alive; EndLoading clears
			// the field so the next load gets a fresh one.
			return Object.Instantiate(
				GlobalSettings.main.LoaderScreenPrefab);
		}

		private static IEnumerator LoadingScene<T>(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) where T : MonoBehaviour, ISceneBuilder
		{
			float sTime = Time.time;
			DoLoading(0f);
			//load time for bundles
			bool wasDownloadingAssets = false;
			//wait for download assets
            if (sceneName.Equals(KitchenLevelScene))
            {
            	Singleton<GameState>.main.GetCurrentKitchenConfig();
	            // Progress shown here is the game state's download progress, and only while asset
	            // bundles are still pending.
	            while (Singleton<GameState>.main.IsLoading)
	            {
		            if (Singleton<AssetBundleDownloader>.main.HasAssetsForDownloading)
		            {
			            wasDownloadingAssets = true;
			            loaderScreen.SetLabelText("DOWNLOADING_ASSETS");
			            DoLoading(Singleton<GameState>.main.LoadingProgress);
		            }
		            yield return new WaitForEndOfFrame();
	            }
	            //unload from memory
	            Singleton<IconsCollectionProvider>.main.UnLoad();
            }
            else
            {
	            // need just before LoadSceneAsync
	            // because in MoveKitchen need icon for Kitchen menu
	            Singleton<IconsCollectionProvider>.main.Load(); 
	            Singleton<GameState>.main.ClearKitchensConfigs();
            }

			// Resets the bar after a download so the scene-load phase starts from empty.
			if (wasDownloadingAssets)
			{
				DoLoading(0.0f);
			}

            float loadingProgress = 0;
            float maxLoadingTime = _sceneLoadingTime[sceneName];
            loaderScreen.SetLabelText("LOADING_GAME");
			AsyncOperation loadingOperation = SceneManager.LoadSceneAsync(sceneName, mode);
			while (!loadingOperation.isDone)
			{
	            // Progress is estimated from elapsed time, not from the AsyncOperation: for the
	            // kitchen (4 s), 2 s gives 0.5. It keeps growing through the build phase below and
	            // is passed on unclamped, so 5 s gives 1.25.
	            loadingProgress += Time.deltaTime;
                DoLoading(loadingProgress / maxLoadingTime);
				yield return new WaitForEndOfFrame();
			}

			T sceneBuilder = Object.FindObjectOfType<T>();
			if (sceneBuilder != null)
			{
				// Stored so the next LoadScene can call UnLoad on this builder.
				SceneBuilder = sceneBuilder;
				sceneBuilder.Init();

				while (!sceneBuilder.IsFinishBuildScene)
				{
					loadingProgress += Time.deltaTime;
					DoLoading(loadingProgress / maxLoadingTime);
					yield return new WaitForEndOfFrame();
				}
			}
            
			DoLoading(1f);
			float dTime = Time.time - sTime;
			Debug.Log("Loading time " + dTime.ToString("F"));
			// Keeps the full bar on screen briefly before the screen is destroyed.
			yield return new WaitForSeconds(0.5f);

			EndLoading();
		}

		private static void DoLoading(float loadingOperationProgress)
		{
			loaderScreen.OnProgressUpdated(loadingOperationProgress);
		}

		private static void EndLoading()
		{
			var images = loaderScreen.gameObject.GetComponentsInChildren<UnityEngine.UI.Image>();
			for(int i = 0; i < images.Length; i++)
			{
				// Only the first image's texture is unloaded explicitly; every sprite reference is
				// cleared so UnloadUnusedAssets can release the rest.
				if(i == 0)
					Resources.UnloadAsset(images[i].sprite.texture);

				images[i].sprite = null;
			}
			Object.Destroy(loaderScreen.gameObject);

			loaderScreen = null;
            Resources.UnloadUnusedAssets();
		}
		
		public static string GetSceneName(Scene sceneType)
		{
			switch (sceneType)
			{
				case Scene.Kitchen:
					return KitchenLevelScene;
				case Scene.Meta:
					return MetaSceneName;
			}

			// Scene values other than Kitchen and Meta give null.
			return null;
		}
	}
}
