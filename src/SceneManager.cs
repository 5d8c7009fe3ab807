/*
 * Tracks scene navigation as a stack of scene names that keeps its bottom "MainMenu" entry,
 * records CurrentScene, and loads scenes through Unity's LoadLevel, optionally by way of a
 * "Loading" scene.
 */
using System.Collections.Generic;

public class SceneManager
{
    public static string CurrentScene = "MainMenu";
    public static Dictionary<string, object> SceneAttributes = new Dictionary<string, object>();
    /// <summary>
    /// Seeded with "MainMenu" so the stack is never empty, and every pop is guarded so this one
    /// entry stays.
    /// </summary>
    private static Stack<string> _SceneStack = new Stack<string>(new[] { "MainMenu" });

    public static void PushScene(string sceneName, bool showLoading = false)
    {
        _SceneStack.Push(sceneName);
        ChangeScene(sceneName, showLoading);
    }

    public static void PopScene(bool showLoading = false)
    {
        if (_SceneStack.Count > 1)
        {
            _SceneStack.Pop();
            ChangeScene(_SceneStack.Peek(), showLoading);
        }
    }

    public static void PopSceneTo(string sceneName, bool showLoading = false)
    {
        // If the target is already in the stack, the entries above it are popped so it becomes the
        // top; otherwise the scene loads and the stack is left as it is.
        if (_SceneStack.Contains(sceneName))
        {
            while (_SceneStack.Peek() != sceneName)
            {
                _SceneStack.Pop();
            }
            ChangeScene(sceneName, showLoading);
        }
        else
        {
            ChangeScene(sceneName, showLoading);
        }
    }

    public static void ChangeScene(string sceneName, bool showLoading = false)
    {
        CurrentScene = sceneName;
        // With showLoading set, only CurrentScene is updated and the "Loading" scene is loaded,
        // and no scene-change event is logged here.
        if (showLoading == false)
        {
            GAEvents.LogSceneChange(sceneName);
            UnityEngine.Application.LoadLevel(CurrentScene);
        }
        else
        {
            UnityEngine.Application.LoadLevel("Loading");
        }
    }

    public static void RemoveTopSceneFromStack()
    {
        if (_SceneStack.Count > 1)
        {
            _SceneStack.Pop();
        }
        // Stack should always contain main menu.
    }
}

public class SceneLoadAttributes
{
    public const string CHARACTER_NAME = "characterName";
    public const string PROFILE_OVERRIDE = "profileOverride";
    public const string LOW_ENERGY_POPUP = "lowEnergy";
    public const string VIA_SCENE = "viaScene";
    public const string VIA_ENERGY = "viaEnergy";
}
