using UnityEngine;

// the ads type //
public enum AdType
{
    /// <summary>
    /// Declared order gives values 0 to 2.
    /// </summary>
    Infersenal,
    Banner,
    Video,
    Interstitial = Infersenal
}
