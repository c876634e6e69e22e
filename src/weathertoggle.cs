/*
 * Keeps this object's renderer in step with the weather-map flag for the current move-order turn,
 * polling each physics step and writing the renderer only when the flag changes.
 */
using UnityEngine;

public class WeatherToggle : MonoBehaviour
{
    bool weatherToggle = false;
    Renderer rend;

    void Start()
    {
        weatherToggle = !Game.M.toggleWeatherMap[Game.M.moveOrderTurn];
        rend = GetComponent<Renderer>();

        if (!Game.M.toggleWeatherMap[Game.M.moveOrderTurn]) rend.enabled = false;
    }

    void FixedUpdate()
    {
        if (Game.M.toggleWeatherMap[Game.M.moveOrderTurn] && weatherToggle)
        {
            rend.enabled = true;
            weatherToggle = !weatherToggle;
        }
        if (!Game.M.toggleWeatherMap[Game.M.moveOrderTurn] && !weatherToggle)
        {
            rend.enabled = false;
            weatherToggle = !weatherToggle;
        }
    }
}
