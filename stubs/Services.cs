// Stand-ins for the ad service (AdsManager) and the analytics service (AnalyticsWizard, AnalyticsWindow,
// WindowName): no ad network or analytics server is reached here; each call logs its event and values.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private static AdsManager _instance;
    public static AdsManager Instance => _instance != null ? _instance : _instance = FindObjectOfType<AdsManager>();

    public void Show(string placement) => Debug.Log("ads: no ad shown for " + placement);
}

public enum WindowName { NoMoneyWindow }

public class AnalyticsWizard : MonoBehaviour
{
    private static AnalyticsWizard _instance;
    public static AnalyticsWizard Instance => _instance != null ? _instance : _instance = FindObjectOfType<AnalyticsWizard>();

    public void BuyUpgrade(int kind, int stat, float progress) => Debug.Log($"analytics: BuyUpgrade {kind} {stat} {progress:F2}");
    public void NoMoney() => Debug.Log("analytics: NoMoney");
}

public class AnalyticsWindow : MonoBehaviour
{
    public void ApplyWindow(int window) => Debug.Log("analytics: window " + (WindowName)window);
}
