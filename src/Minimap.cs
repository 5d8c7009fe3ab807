using UnityEngine;

/// <summary>
/// Race overview for multiplayer races; the HUD hands itself over when the race starts.
/// </summary>
public class Minimap : MonoBehaviour
{
    public static Minimap instance;

    void Awake()
    {
        instance = this;
    }

    public void PopulateMinimap(GameObject hud)
    {
        Util.Log("[Minimap] PopulateMinimap - " + hud.name);
    }
}
