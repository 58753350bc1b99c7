// Stand-in for the billing service UnityIap: no store, so a purchase answers unpaid unless a test's own call approves payments.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIap : MonoBehaviour
{
    private static UnityIap instance;
    private static bool paymentsApproved;
    private static readonly HashSet<string> owned = new HashSet<string>();

    public static UnityIap Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("[UnityIap]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UnityIap>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null) instance = this;
    }

    public ProductMetadata GetLocalPrice(string productId, decimal defaultPrice, string currencySymbol, string currencyCode)
    {
        return new ProductMetadata(currencySymbol + defaultPrice.ToString(CultureInfo.InvariantCulture), defaultPrice);
    }

    public void Buy(string productId, Action onSuccess, Action onFailure = null)
    {
        if (!paymentsApproved)
        {
            onFailure?.Invoke();
            return;
        }
        owned.Add(productId);
        onSuccess?.Invoke();
    }

    public bool IsOwned(string productId)
    {
        return owned.Contains(productId);
    }

    // Stand-in only, for a test: the store approves (true) or refuses (false) the purchases that follow.
    public static void SetPaymentsApprovedForTest(bool approved)
    {
        paymentsApproved = approved;
    }
}
