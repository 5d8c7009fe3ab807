/*
 * Minimal ad manager contract with Init, Fetch, Show and Hide, plus a flag that reports whether an
 * ad is available.
 */
using UnityEngine;

public interface IAdManager
{
    bool IsAdAvailable { get; }

    void Init();
    void Fetch();
    void Show();
    void Hide();
}
