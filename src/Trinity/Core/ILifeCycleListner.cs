/*
 * Receives four application lifecycle callbacks: becoming active, resigning active, and entering
 * and exiting the foreground.
 */
using UnityEngine;

namespace Trinity.Core
{
    public interface ILifeCycleListner
    {
        void OnApplicationBecomeActive();
        void OnApplicationResignActive();
        void OnApplicationEnterForground();
        void OnApplicaitonExitForground();
    }
}
