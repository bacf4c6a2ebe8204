/*
 * Non-generic MonoBehaviour base that lets ResourceManagerList drive managers of any resource
 * type.
 */
using UnityEngine;

public abstract class ResourceManager_Base : MonoBehaviour
{
    public abstract void sysClearUseFlag();
    public abstract void sysReleaseRequest();

    protected ResourceManager_Base(){}

    /// <summary>
    /// Static, so one call switches the mode for every manager.
    /// </summary>
    protected static bool isTouchUseFlagOnly = false;
    public static void TouchUseFlagOnlyMode(bool isSet)
    {
        isTouchUseFlagOnly = isSet;
    }
}
