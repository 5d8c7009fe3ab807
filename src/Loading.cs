/*
 * When the loading scene starts, shows the loading background, forces a garbage collection, saves
 * local storage, then loads the next scene asynchronously. In gameplay that scene is the current
 * level's map, loaded after unused assets are unloaded; otherwise it is SceneManager.CurrentScene.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
    public BackgroundTextureScript m_Background;

    AsyncOperation m_AsyncOperation;

    // Use this for initialization
    IEnumerator Start()
    {
        m_Background.ShowLoading();

        System.GC.Collect(); 

        LocalStorage.Instance.SaveWithHash();

        string sceneName = string.Empty;

        if (GameManager.Instance.m_GameState == GameState.GamePlay)
        {
            Resources.UnloadUnusedAssets();
            sceneName = ZoneManager.GetLevelInfoByLevelNumber(GameManager.Instance.m_CurrentGamePlayLevelNumber).MapName;
            m_AsyncOperation = Application.LoadLevelAsync(sceneName);
        }
        else
        {
            sceneName = SceneManager.CurrentScene;
            m_AsyncOperation = Application.LoadLevelAsync(sceneName);
        }

        GAEvents.LogSceneChange(sceneName);
        
        // Yielding the AsyncOperation suspends the coroutine until the load finishes.
        yield return m_AsyncOperation;
    }
}
