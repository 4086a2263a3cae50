/*
 * Holds the key/value pairs of one service request and parses the service's JSON reply into rows.
 * Read is where a result arrives: a transport error, a string Error in the reply, or any parse
 * failure sets HadError and Error. Otherwise each element of the Response array becomes a
 * dictionary from property name to value. HasData is true only after a successful read with at
 * least one row.
 */
using System.Collections.Generic;
using System.Text.Json;

public class CloudRequest
{
    public KeyValuePair<string, string>[] RequestData;
    /// <summary>
    /// Starts empty rather than null, so HasData can read Length before any reply arrives.
    /// </summary>
    public Dictionary<string, object>[] Response = new Dictionary<string, object>[0];
    public bool HadError;
    public string Error;

    public CloudRequest(Dictionary<string, string> data)
    {
        RequestData = new List<KeyValuePair<string, string>>(data).ToArray();
    }

    public bool HasData
    {
        get
        {
            return !HadError && Response.Length > 0;
        }
    }

    public void Read(string error, string text)
    {
        if (error != null)
        {
            HadError = true;
            Error = error;
            return;
        }

        try
        {
            using (JsonDocument answer = JsonDocument.Parse(text))
            {
                // GetProperty throws when Error is absent, and the catch below reports that as an
                // error, so a good reply still needs an Error key, such as null.
                JsonElement errorText = answer.RootElement.GetProperty("Error");
                if (errorText.ValueKind == JsonValueKind.String)
                {
                    HadError = true;
                    Error = errorText.GetString();
                    return;
                }

                List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
                foreach (JsonElement row in answer.RootElement.GetProperty("Response").EnumerateArray())
                {
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    foreach (JsonProperty property in row.EnumerateObject())
                    {
                        values[property.Name] = ToValue(property.Value);
                    }
                    rows.Add(values);
                }
                Response = rows.ToArray();
            }
        }
        catch (System.Exception e)
        {
            HadError = true;
            Error = "Bad answer from the service: " + e.Message;
        }
    }

    private static object ToValue(JsonElement value)
    {
        long whole;
        switch (value.ValueKind)
        {
            case JsonValueKind.String:
                return value.GetString();
            case JsonValueKind.Number:
                // Integers become long and other numbers double, e.g. 3 gives 3L and 3.5 gives
                // 3.5d; nested objects, arrays and null become null.
                return value.TryGetInt64(out whole) ? (object)whole : value.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
