/*
 * Static holder for the test-client switch and upgrade info. SetUpgrade records whether the app
 * was upgraded, along with the from and to versions.
 */
using UnityEngine;

/// <summary>
/// 客户端版本
/// </summary>
public class ClientVersion {
    /// <summary>
    /// 测试客户端
    /// </summary>
    private static bool isTestClient = false;
    public static bool IsTestClient
    {
        get { return isTestClient; }
        set { isTestClient = value; }
    }
    
    public static bool isUpgrade = false;

    public static string fromVersion = string.Empty;
    public static string toVersion = string.Empty;
    
    /// <summary>
    /// Overwrites all three fields on every call and logs the values.
    /// </summary>
    public static void SetUpgrade(bool _isUpgrage, string _fromVersion,string _toVersion)
    {

        isUpgrade = _isUpgrage;
        fromVersion = _fromVersion;
        toVersion = _toVersion;
        LogUtil.LogError(string.Format("ClientVersion.SetUpgrade:{0},{1},{2}",_isUpgrage,_fromVersion,_toVersion));
    }
}
