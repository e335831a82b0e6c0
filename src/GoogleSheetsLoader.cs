using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Loads the remote config sheet with one Sheets values:batchGet request. Results are keyed by the
/// ranges as requested in the URL (Google echoes them back normalised), and the last response is
/// cached, so the values of the previous load are there at the next start before the network
/// answers.
/// </summary>
public static class GoogleSheetsLoader
{
    private const string KEY_RESPONSE = "GoogleSheetsLoader.response";

    private static readonly Dictionary<string, GoogleSheetValues> sheets = new Dictionary<string, GoogleSheetValues>();
    private static string[] ranges = new string[0];

    public static event Action onLoadDone;

    public static void Load(string url)
    {
        var requested = new List<string>();
        foreach (var part in url.Substring(url.IndexOf('?') + 1).Split('&'))
        {
            if (part.StartsWith("ranges="))
                requested.Add(Uri.UnescapeDataString(part.Substring("ranges=".Length)));
        }
        ranges = requested.ToArray();

        Apply(DataStorage.GetString(KEY_RESPONSE, string.Empty));
        UnityEventsHelper.StartCoroutine(LoadCoroutine(url));
    }

    /// <summary>
    /// Null until the range has been loaded once (now or at an earlier start).
    /// </summary>
    public static GoogleSheetValues GetValues(string range)
    {
        GoogleSheetValues values;
        return sheets.TryGetValue(range, out values) ? values : null;
    }

    private static IEnumerator LoadCoroutine(string url)
    {
        var www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("GoogleSheetsLoader: " + www.error);
            yield break;
        }

        // A response that does not parse leaves the cached values in place.
        try
        {
            Apply(www.text);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            yield break;
        }

        DataStorage.SetString(KEY_RESPONSE, www.text);
        DataStorage.Save();
        onLoadDone.InvokeSafe();
    }

    /// <summary>
    /// The value ranges come back in the order of the requested ranges.
    /// </summary>
    private static void Apply(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        var valueRanges = JsonConvert.DeserializeObject<BatchGetResponse>(text).valueRanges;
        var count = Math.Min(ranges.Length, valueRanges.Length);
        sheets.Clear();
        for (int i = 0; i < count; i++)
            sheets[ranges[i]] = valueRanges[i];
    }

    private class BatchGetResponse
    {
        public GoogleSheetValues[] valueRanges;
    }

    public class GoogleSheetValues
    {
        public string range;
        public string[][] values;
    }
}
