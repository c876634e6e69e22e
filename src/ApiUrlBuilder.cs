/*
 * Holds the root URL and game name so that each NewApiUrl call starts a new ApiUrl for one
 * endpoint.
 */
using UnityEngine;

public class ApiUrlBuilder
{
    private string apiUrlRoot;
    private string gameName;

    public ApiUrlBuilder(string apiUrlRoot, string gameName)
    {
        this.apiUrlRoot = apiUrlRoot;
        this.gameName = gameName;
    }

    public ApiUrl NewApiUrl(string endpoint)
    {
        return new ApiUrl(this.apiUrlRoot, this.gameName, endpoint);
    }
}
