/*
 * Builds a URL or a bare query string from a base URI and an ordered list of key/value pairs.
 * Parameters keep insertion order and duplicates; ToString skips null values and escapes every
 * kept key and value.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

internal sealed class QueryStringBuilder
{
    public QueryStringBuilder(string baseUri)
    {
        BaseUri = baseUri;
        Parameters = new List<KeyValuePair<string, object>>();
    }

    public QueryStringBuilder()
        : this(null)
    {
    }

    public string BaseUri { get; private set; }
    public List<KeyValuePair<string, object>> Parameters { get; private set; }

    public void AddParameter(string key, object value)
    {
        Parameters.Add(new KeyValuePair<string, object>(key, value));
    }

    public override string ToString()
    {
        // With no parameters the base URI is returned as is, even when it is null.
        if (Parameters.Count == 0)
        {
            return BaseUri;
        }

        var returnValue = new StringBuilder(BaseUri);
        var isStartOfQueryString = true;

        // The first kept pair gets "?" and the rest get "&"; for example, base "a" with x=1,
        // y=null, z=2 gives "a?x=1&z=2".
        foreach (var parameter in Parameters.Where(it => it.Value != null))
        {
            returnValue.Append(isStartOfQueryString ? "?" : "&");
            isStartOfQueryString = false;

            returnValue.Append(WWW.EscapeURL(parameter.Key));
            returnValue.Append("=");
            returnValue.Append(WWW.EscapeURL(ConvertValueToString(parameter.Value)));
        }
            
        // With a null base the builder starts empty, so "?x=1" becomes "x=1"; if every value was
        // null the result is empty and nothing is cut.
        string Result = returnValue.ToString();

        //Check for an uninitialized base URI so we don't leave a leading empty space
        if (BaseUri == null && Result.Length > 0)
            Result = Result.Substring(1);

        return Result;
    }

    /// <summary>
    /// Formats values with the invariant culture so numbers use a dot decimal point, and writes
    /// dates as yyyy-MM-dd with the time dropped; the finally block restores the thread's culture
    /// even if ToString throws.
    /// </summary>
    private string ConvertValueToString(object value)
    {
        var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        try
        {
            if (value is DateTime)
            {
                var date = (DateTime)value;
                return date.ToString("yyyy-MM-dd");
            }

            return value.ToString();
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
        }
    }
}
