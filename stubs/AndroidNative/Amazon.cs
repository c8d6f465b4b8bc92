// Stand-in for the Amazon Native plugin's GameCircle manager and its result types.
using System.Collections.Generic;
using UnityEngine;

public class AMN_InitializeResult
{
    readonly bool success;
    public bool isSuccess { get { return success; } }
}

public class AMN_PurchaseResponse
{
    readonly string sku;
    public string Sku { get { return sku; } }
}

public class SA_AmazonGameCircleManager : AMN_Singleton<SA_AmazonGameCircleManager>
{
    internal static readonly List<string> shownUIs = new List<string>();

    public void ShowSignInPage() { shownUIs.Add("SignInPage"); }

    internal static void HostReset() { shownUIs.Clear(); }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Amazon GameCircle UIs shown: "SignInPage".</summary>
        public static IReadOnlyList<string> AmazonShownUIs { get { return SA_AmazonGameCircleManager.shownUIs; } }
    }
}
