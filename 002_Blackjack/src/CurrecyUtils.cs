/*
 * Maps currency codes to display symbols and checks a code against three supported ones. The
 * static constructor fills that list before either static method runs.
 */
using System;
using System.Collections.Generic;

public class CurrecyUtils
{
    private static List<string> supportedCurrencyCodes;
    public CurrecyUtils()
    {
    }

    public static bool IsSupportedCurrencyCode(string currencyCode)
    {
        // An exact, case-sensitive match, so usd is not supported; a null code returns false.
        return supportedCurrencyCodes.Contains(currencyCode);
    }
    
    public static string GetCurrencyByCode(string code)
    {
        string currency;

        switch (code)
        {
            case "USD":
                currency = "US$";
                break;
            case "BRL":
                currency = "R$";
                break;
            case "EUR":
                currency = "€";
                break;
            // Any other code, null included, gets the plain $ symbol.
            default:
                currency = "$";
                break;
        }

        return currency;
    }

    static CurrecyUtils() {
        supportedCurrencyCodes = new List<string>();
        supportedCurrencyCodes.Add("USD");
        supportedCurrencyCodes.Add("BRL");
        supportedCurrencyCodes.Add("EUR");
    }
}
