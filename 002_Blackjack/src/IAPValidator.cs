/*
 * Sends a purchase to a remote billing service by HTTP POST and reports the result through one of
 * four public delegate fields. Either Validate overload builds a form from its purchase fields and
 * starts ValidateCoroutine on Runner.Instance. The call returns at once, and the result arrives
 * later from inside the coroutine. The coroutine picks the service path for the running platform,
 * adds device and app headers, waits for the reply and parses its JSON. A true success flag fires
 * the success callback. Otherwise the errorMessage text chooses the duplicated, failed or error
 * callback, and each receives that text with a VALIDATION_ prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Networking;
using Manifesto.Utils;

public class IAPValidator
{
    public delegate void OnValidateDuplicatedHandler(Product product, string failureReason);
    public delegate void OnValidateErrorHandler(Product product, string failureReason);
    public delegate void OnValidateFailedHandler(Product product, string failureReason);
    public delegate void OnValidateSuccessHandler(Product product);

    /// <summary>
    /// Base address; GetCompleteValidationURL appends the platform's service path to it.
    /// </summary>
    private const string VALIDATION_URL = "https://store.example/";

    /// <summary>
    /// Seconds, assigned to UnityWebRequest.timeout; a request that runs longer ends as a network
    /// error and reaches the error callback.
    /// </summary>
    private const int VALIDATION_TIMEOUT = 15;

    private const string IOS_VALIDATION_SERVICE = "billingDirectGateway/probeItunesInAppValidate.do";
    private const string ANDROID_VALIDATION_SERVICE = "billingDirectGateway/probePlayStoreInAppValidate.do";

    /// <summary>
    /// Only the duplicated and invalid-purchase messages get their own callbacks. Every other
    /// errorMessage, these remaining codes included, goes to the error callback, so INVALID_TOKEN
    /// arrives as VALIDATION_INVALID_TOKEN.
    /// </summary>
    private const string VALIDATION_ERROR_DUPLICATED_PURCHASE = "DUPLICATED_PURCHASE";
    private const string VALIDATION_ERROR_INVALID_PURCHASE = "INVALID_PURCHASE";
    private const string VALIDATION_ERROR_INVALID_TOKEN = "INVALID_TOKEN";
    private const string VALIDATION_ERROR_INVALID_PARAMETERS = "INVALID_PARAMETERS";
    private const string VALIDATION_ERROR_INTERNAL_ERROR = "INTERNAL_ERROR";
    private const string VALIDATION_PREFIX = "VALIDATION_";

    /// <summary>
    /// Each callback is optional, since the coroutine checks for null before calling it, and at
    /// most one of them fires per Validate call.
    /// </summary>
    public OnValidateSuccessHandler onValidateSuccessCallback;
    public OnValidateDuplicatedHandler onValidateDuplicatedCallback;
    public OnValidateFailedHandler onValidateFailedCallback;
    public OnValidateErrorHandler onValidateErrorCallback;

    /// <summary>
    /// Sends receipt, where the other overload sends orderId and purchaseToken; all other fields
    /// match. packageName also travels on as the app-identifier header.
    /// </summary>
    public void Validate(string applicationName, string appVersion, string packageName, string gameId, string productId, string token, string receipt,
        Product product, string platform, string deviceModel, string osVersion, string appBuild)
    {
        WWWForm form = new WWWForm();
        form.AddField("applicationName", applicationName);
        form.AddField("applicationVersion", appVersion);
        form.AddField("packageName", packageName);
        form.AddField("gameId", gameId);
        form.AddField("productId", productId);
        form.AddField("token", token);
        form.AddField("receipt", receipt);

        // Returns before any network work; results come back only through the callbacks.
        Runner.Instance.StartCoroutine(ValidateCoroutine(form, product, packageName, platform, deviceModel, osVersion, appVersion, appBuild));
    }

    public void Validate(string applicationName, string appVersion, string packageName, string gameId, string productId, string token, string orderId,
        string purchaseToken, Product product, string platform, string deviceModel, string osVersion, string appBuild)
    {
        WWWForm form = new WWWForm();
        form.AddField("applicationName", applicationName);
        form.AddField("applicationVersion", appVersion);
        form.AddField("packageName", packageName);
        form.AddField("gameId", gameId);
        form.AddField("productId", productId);
        form.AddField("token", token);
        form.AddField("orderId", orderId);
        form.AddField("purchaseToken", purchaseToken);

        Runner.Instance.StartCoroutine(ValidateCoroutine(form, product, packageName, platform, deviceModel, osVersion, appVersion, appBuild));
    }

    /// <summary>
    /// Runs one validation round trip; appIdentifier carries the packageName given to Validate.
    /// </summary>
    private IEnumerator ValidateCoroutine(WWWForm form, Product product, string appIdentifier, string platform,
        string deviceModel, string osVersion, string appVersion, string appBuild)
    {
        UnityWebRequest request = UnityWebRequest.Post(GetCompleteValidationURL(), form);
        request.timeout = VALIDATION_TIMEOUT;

        // Every header value passes through EscapeHeader, so parentheses, as in a device model,
        // are replaced before sending.
        request.SetRequestHeader("X-GZ-APP-IDENTIFIER", EscapeHeader(appIdentifier));
        request.SetRequestHeader("X-GZ-PLATFORM", EscapeHeader(platform));
        request.SetRequestHeader("X-GZ-DEVICE-MODEL", EscapeHeader(deviceModel));
        request.SetRequestHeader("X-GZ-OS-VERSION", EscapeHeader(osVersion));
        request.SetRequestHeader("X-GZ-APP-VERSION", EscapeHeader(appVersion));
        request.SetRequestHeader("X-GZ-APP-BUILD", EscapeHeader(appBuild));

        yield return request.SendWebRequest();

        Debug.Log("[IAPValidation] On receive request response");

        // Only network-level failures and empty bodies stop here; an HTTP error status with a body
        // still goes on to JSON parsing. When only the body is empty, request.error can be null,
        // so the error callback may receive null.
        if (request.isNetworkError || string.IsNullOrEmpty(request.downloadHandler.text))
        {
            Debug.Log("[IAPValidation] On request error -  Error: " + request.error);
            if (onValidateErrorCallback != null)
                onValidateErrorCallback(product, request.error);
            yield break;
        }

        Debug.Log("[IAPValidator] On request success - Response: " + request.downloadHandler.text);
        string jsonResponse = request.downloadHandler.text;
        Dictionary<string, object> responseParameters = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonResponse);
        // The reply must hold a success key whose value is a JSON boolean, which Newtonsoft turns
        // into the bool this cast needs.
        bool success = (bool)responseParameters["success"];

        if (success)
        {
            if (onValidateSuccessCallback != null)
                onValidateSuccessCallback(product);
        }
        else
        {
            // A non-string message becomes null here and falls to the error branch, arriving as
            // just VALIDATION_.
            string failureReason = responseParameters["errorMessage"] as string;
            // Example: errorMessage DUPLICATED_PURCHASE fires the duplicated callback with
            // VALIDATION_DUPLICATED_PURCHASE.
            if (failureReason == VALIDATION_ERROR_DUPLICATED_PURCHASE)
            {
                if (onValidateDuplicatedCallback != null)
                    onValidateDuplicatedCallback(product, VALIDATION_PREFIX + failureReason);
            }
            else if (failureReason == VALIDATION_ERROR_INVALID_PURCHASE)
            {
                if (onValidateFailedCallback != null)
                    onValidateFailedCallback(product, VALIDATION_PREFIX + failureReason);
            }
            else
            {
                if (onValidateErrorCallback != null)
                    onValidateErrorCallback(product, VALIDATION_PREFIX + failureReason);
            }
        }
    }

    private string GetCompleteValidationURL()
    {
        string validationUrl = VALIDATION_URL;
        if (Application.platform == RuntimePlatform.Android)
        {
            validationUrl += ANDROID_VALIDATION_SERVICE;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            validationUrl += IOS_VALIDATION_SERVICE;
        }
        else
        {
            // Any other platform, the editor included, yields an empty URL and logs an error.
            validationUrl = string.Empty;
            Debug.LogError("[IAPValidator] This platform isnt supported - platform: " + Application.platform.ToString());
        }
        return validationUrl;
    }

    /// <summary>
    /// Replaces each parenthesis with &amp;#40 or &amp;#41, with no closing semicolon, so Pixel (5)
    /// becomes Pixel &amp;#405&amp;#41. A null value throws.
    /// </summary>
    private string EscapeHeader(string s)
    {
        s = s.Replace("(", "&#40");
        s = s.Replace(")", "&#41");

        return s;
    }
}
