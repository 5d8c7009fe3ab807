using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a coroutine on a fresh host GameObject kept across scene loads, so it does not stop when the
/// caller is disabled or destroyed or another scene loads.
/// </summary>
public class Coroutiner
{
	public static CoroutinerInstance StartCoroutine(IEnumerator iterationResult)
    {
	    GameObject go = new GameObject("Coroutiner");
	    Object.DontDestroyOnLoad(go);
	    CoroutinerInstance coroutiner = go.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
	    coroutiner.ProcessWork(iterationResult);
	    return coroutiner;  
    }
}

public class CoroutinerInstance : MonoBehaviour
{
    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }

    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        // Waits for the whole nested routine before destroying the host, and every call leaves one
        // GameObject alive until then.
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
}
