/*
 * Static, shared helper state; the event prep screen picks a helper from helpers at the index
 * saved under fid.
 */
using UnityEngine;

using System.Resources;

using LitJson;

//////////////////////////////////////////////////////////////////////////
public static class HelperFactory
{
    public static HelperData[] helpers;
    public static CardData activeHelperCard;
    public static bool isReady = false;

    public static string currentTime;
}
//////////////////////////////////////////////////////////////////////////
