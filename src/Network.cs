/*
 * Reports whether Unity sees any network reachability, meaning anything except NotReachable.
 */
using UnityEngine;

public static class Network
{
    public static bool IsInternetAvaiable => Application.internetReachability != NetworkReachability.NotReachable;
}
