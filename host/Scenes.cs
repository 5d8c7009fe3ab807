// The scenes and prefabs of the game, built in code: the start registers them before it loads the first scene.
using UnityEngine;

public static class Scenes
{
	/// <summary>The scene the start loads first.</summary>
	public const string First = "Boot";

	/// <summary>
	/// Registers every scene builder (Engine.RegisterScene) and prefab (Engine.RegisterPrefab). A scene
	/// without a builder loads empty, with a log line.
	/// </summary>
	public static void Register()
	{
		MenuScenes.Register();
		AdScenes.Register();
		RaceMenuScenes.Register();
		RaceScenes.Register();
	}
}
