using UnityEngine;

public class ApiUrl
{
    private string url;
    private bool hasParams;

    public ApiUrl(string apiUrlRoot, string gameName, string endpoint)
    {
        this.url = apiUrlRoot + gameName + "/" + endpoint;
        this.hasParams = false;
    }

    public ApiUrl AddParam(string key, string value)
    {
        // The first parameter opens the query with "?" and later ones use "&", so AddParam("a",
        // 1).AddParam("b", 2) appends "?a=1&b=2".
        if (!this.hasParams)
        {
            this.hasParams = true;
            this.url += "?";
        }
        else
        {
            this.url += "&";
        }

        this.url += WWW.EscapeURL(key) + "=" + WWW.EscapeURL(value);

        return this;
    }

    public ApiUrl AddParam(string key, int value)
    {
        return AddParam(key, value.ToString());
    }

    public ApiUrl AddParam(string key, uint value)
    {
        return AddParam(key, value.ToString());
    }

    public ApiUrl AddParam(string key, bool value)
    {
        // A bool is sent as "1" or "0".
        return AddParam(key, value ? 1 : 0);
    }

    public ApiUrl AddParam(string key, float value)
    {
        // The invariant culture keeps "." as the decimal mark, so 1.5 becomes "1.5" on any locale.
        return AddParam(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public override string ToString()
    {
        return this.url;
    }
}
