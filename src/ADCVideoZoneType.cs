using UnityEngine;

//Summary:
//  The type of the Video ad zone
public enum ADCVideoZoneType
{
    /// <summary>
    /// Zero is the default for any unset field, so it means no zone.
    /// </summary>
    None = 0,
    //Summary:
    //  Video ad zone configured for interstitial video ads
    Interstitial = 1,
    //Summary:
    //  Video ad zone configured for V4VC video ads
    V4VC = 2,
}
