/*
 * Handles scene switching: each method loads or unloads the scene named by the text of a Scenes
 * value, so the enum names must equal the scene names. Menu, Game, Ranking and Profile replace
 * every loaded scene. Roulette and DailyQuests always open on top of the current scene, and Store
 * does so only when opened from the Game scene. IsOnActiveScene decides whether an object's scene
 * is the topmost loaded one by comparing orders parsed into SceneEnum.
 */
using Blackjack.Store;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Blackjack.Configuration
{
    public static class NavigationManager
    {
        public enum Scenes
        {
            Menu,
            Game,
            Store,
            Ranking,
            Profile,
            Roulette,
            DailyQuests
        }

        /// <summary>
        /// Invoked by UnloadRoulette just before the roulette scene starts unloading; null means no
        /// listener is set.
        /// </summary>
        public static Action RouletteScreenUnloadListener;

        public static void ReloadGameScene()
        {
            var sceneName = SceneManager.GetActiveScene().name;

            // With overlays loaded, only the active scene is reloaded additively so the others
            // stay; the one-time handler removes itself and makes the reloaded scene active again.
            if (SceneManager.sceneCount > 1)
            {
                SceneManager.UnloadSceneAsync(sceneName);
                UnityAction<Scene, LoadSceneMode> activate = null;
                activate = (scene, mode) => { SceneManager.sceneLoaded -= activate; SceneManager.SetActiveScene(scene); };
                SceneManager.sceneLoaded += activate;
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            }
            else
            {
                SceneManager.LoadScene(sceneName);
            }
        }

        public static void LoadLobby()
        {
            SceneManager.LoadScene(Scenes.Menu.ToString());
        }

        public static void LoadGame()
        {
            SceneManager.LoadScene(Scenes.Game.ToString());
        }

        public static void LoadStore()
        {
            // Store opens as an overlay only over the Game scene; the flag is set before loading
            // so the store can read it as it starts.
            bool isOpenedOnGame = SceneManager.GetActiveScene().name == Scenes.Game.ToString();
            Store.Store.Instance.OpenAsOverlay = isOpenedOnGame;
            
            if (isOpenedOnGame)
            {
                SceneManager.LoadScene(Scenes.Store.ToString(), LoadSceneMode.Additive);
            }
            else
            {
                SceneManager.LoadScene(Scenes.Store.ToString());
            }
        }

        public static void LoadRanking()
        {
            SceneManager.LoadScene(Scenes.Ranking.ToString());
        }

        public static void LoadStatistics()
        {
            SceneManager.LoadScene(Scenes.Profile.ToString());
        }

        public static void LoadRoulette()
        {
            SceneManager.LoadScene(Scenes.Roulette.ToString(), LoadSceneMode.Additive);
        }

        public static void LoadDailyQuests(string currentScreenName)
        {
            DailyQuestScreenEvents.SetCurrentScreenName(currentScreenName);
            SceneManager.LoadScene(Scenes.DailyQuests.ToString(), LoadSceneMode.Additive);
        }

        public static void UnloadStore()
        {
            SceneManager.UnloadSceneAsync(Scenes.Store.ToString());
            // Resets the overlay flag set by LoadStore.
            Store.Store.Instance.OpenAsOverlay = false;
        }

        public static void UnloadRoulette()
        {
            if (RouletteScreenUnloadListener != null)
            {
                RouletteScreenUnloadListener();
            }
            SceneManager.UnloadSceneAsync(Scenes.Roulette.ToString());
        }

        public static void UnloadDailyQuests()
        {
            SceneManager.UnloadSceneAsync(Scenes.DailyQuests.ToString());
        }

        public static bool IsInGame()
        {
            return SceneManager.GetActiveScene().name.Equals(Scenes.Game.ToString());
        }

        public static bool IsOnActiveScene(GameObject gameObject)
        {
            // True when the object's scene has the highest SceneEnum order among the loaded
            // scenes. maxScene starts at 0, so an object in a scene of order 0 counts as active
            // when no loaded scene is above 0.
            int gameObjectScene = GetSceneSortingOrder(gameObject.scene.name);
            int maxScene = 0;
            int sceneCount = SceneManager.sceneCount;
            
            for(int i = 0; i < sceneCount; i++)
            {
                string sceneName = SceneManager.GetSceneAt(i).name;
                int sceneSortingOrder = GetSceneSortingOrder(sceneName);
                if (sceneSortingOrder > maxScene)
                {
                    maxScene = sceneSortingOrder;
                }
            }

            bool isOnActiveScene = gameObjectScene == maxScene;
            return isOnActiveScene;
        }

        private static int GetSceneSortingOrder(string sceneName)
        {
            SceneEnum sceneEnum;
            try
            {
                // A name that is not a SceneEnum member makes Enum.Parse throw ArgumentException,
                // and it falls back to SceneEnum.Default.
                sceneEnum = (SceneEnum)Enum.Parse(typeof(SceneEnum), sceneName);
            }
            catch (ArgumentException)
            {
                sceneEnum = SceneEnum.Default;
            }
            return (int)sceneEnum;
        }
    }
}
