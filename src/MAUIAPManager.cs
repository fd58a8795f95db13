/*
 * Keeps a static reference to the latest instance and checks internet access in two stages: the
 * reported network reachability first, then a ping that must finish within five seconds. The
 * coroutine sets checkingInternetConnection while it runs. Both outcome helpers clear that flag,
 * store the result in internetAvailable and pass it to onConnectionChecked when one is set.
 * PremiumPurchased returns true in every case.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

public class MAUIAPManager : MonoBehaviour
{
    private static MAUIAPManager instance = null;

    public enum Result
    {
        Success,
        Cancel,
        NetworkFailure
    };

    bool online = false;
    public const string PREMIUM = "premium"; // Android
    public const string PREMIUM_IOS = "YOUR_IOS_PREMIUM_PRODUCT_ID"; //IOS

    private Action<bool> onInitialized;

    public static MAUIAPManager Instance
    {
        get { return instance; }
    }

    #region Properties
    public bool PremiumPurchased
    {
        get { return true; }
    }

    public bool IsOnline
    {
        get { return online; }
    }
    #endregion

    private void Awake()
    {
        // Every Awake overwrites the reference, so the most recently awoken instance wins.
        instance = this;
    }

    private IEnumerator Start()
    {
        while (!MAUWorld.Instance.isInitialized)
        {
            yield return null;
        }
    }

    public void CheckProducts()
    {
    }

    public bool InternetAvailable
    {
        get { return internetAvailable; }
    }

    public bool CheckingInternetConnection
    {
        get { return checkingInternetConnection; }
    }

    private bool internetAvailable = false;
    private bool checkingInternetConnection = false;

    private Action<bool> onConnectionChecked;

    public void CheckConnection()
    {
        StartCoroutine(CheckConnection_Coroutine());
    }

    private IEnumerator CheckConnection_Coroutine()
    {
        Debug.Log("[MAUIAPManager][CheckConnection] Checking internet availability...");
        // A second request while one is running ends here without changing state or invoking the
        // callback.
        if (CheckingInternetConnection)
        {
            Debug.LogWarning("[MAUIAPManager] Internet connection check already in progress...");
            yield break;
        }
        checkingInternetConnection = true;
        bool connection = false;
        // Any reachability other than carrier data or local network, such as NotReachable, leaves
        // connection false and reports no access without pinging.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                connection = true;
                break;
        }
        if (!connection)
        {
            _InternetNotAvailable();
            yield break;
        }
        float startTime = Time.time;
        float maxTime = 5f;
        Ping ping = new Ping("8.8.8.8");

        // Success only needs the ping to complete; its round-trip time is not read. Time.time is
        // scaled game time, so a paused or slowed time scale stretches the 5-second limit.
        while (!ping.isDone)
        {
            if ((Time.time - startTime) > maxTime)
            {
                _InternetNotAvailable();
                yield break;
            }
            yield return null;
        }
        _InternetAvailable();
    }

    private void _InternetAvailable()
    {
        internetAvailable = true;
        checkingInternetConnection = false;
        if (onConnectionChecked != null)
        {
            onConnectionChecked.Invoke(internetAvailable);
        }
        Debug.Log("[MAUIAPManager] Internet connection available!");
    }

    private void _InternetNotAvailable()
    {
        internetAvailable = false;
        checkingInternetConnection = false;
        if (onConnectionChecked != null)
        {
            onConnectionChecked.Invoke(internetAvailable);
        }
        Debug.Log("[MAUIAPManager] Internet connection NOT available!");
    }
}
