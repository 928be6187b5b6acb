/*
 * Cycles the scene through a list of stored weather presets, blending ambient sky color, the
 * rotation of this transform, and each light's color and intensity from the previous preset into
 * the current one. setCurrentData captures the scene's present look into a preset slot, and
 * loadCurrentData applies a slot at once.
 */
using UnityEngine;

public class WeatherControl : MonoBehaviour {
    public WeatherData[] weatherData;
    public int currentWeather;
    public float currentWeatherTime;
    public Light[] lights;
    public float weatherSpeed=0.1f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // With fewer than two presets, nothing blends.
        if (weatherData.Length > 1 )
        {
            // Blend progress runs from 0 to 1; with weatherSpeed 0.1, each transition takes 10
            // seconds.
            currentWeatherTime += Time.deltaTime * weatherSpeed;
            if (currentWeatherTime < 1)
            {
                int previousWeather = currentWeather - 1;
                // Wraps so that preset 0 blends in from the last preset.
                if (previousWeather < 0)
                {
                    previousWeather = weatherData.Length - 1;
                }

                RenderSettings.ambientSkyColor =
                Color.Lerp(weatherData[previousWeather].ambientColor,
                weatherData[currentWeather].ambientColor,
                currentWeatherTime);

                transform.rotation =
                Quaternion.Lerp(weatherData[previousWeather].lightRotation, weatherData[currentWeather].lightRotation, currentWeatherTime);

                // Each preset's lightData needs an entry for every light in lights, matched by
                // index.
                for (int IDX = 0; IDX < lights.Length; IDX++)
                {
                    lights[IDX].color =
                    Color.Lerp(weatherData[previousWeather].lightData[IDX].color,
                    weatherData[currentWeather].lightData[IDX].color,
                    currentWeatherTime);

                    lights[IDX].intensity =
                    Mathf.Lerp(weatherData[previousWeather].lightData[IDX].intensity,
                    weatherData[currentWeather].lightData[IDX].intensity,
                    currentWeatherTime);
                }
            }
            else
            {
                // The frame that crosses 1 applies no blend; subtracting 1 keeps the overshoot, so
                // the next transition starts slightly past 0.
                currentWeatherTime -= 1;
                currentWeather += 1;

                if (currentWeather >= weatherData.Length)
                {
                    currentWeather = 0;
                }
            }
        }
    }

    public void setCurrentData(int index)
    {
        weatherData[index].ambientColor = RenderSettings.ambientSkyColor;
        weatherData[index].lightRotation = transform.rotation;

        // Replaces the slot's light array with one sized to lights, so it matches the light count
        // for later blending.
        weatherData[index].lightData = new LightData[lights.Length];
        for (int IDX = 0; IDX < lights.Length; IDX++)
        {
            weatherData[index].lightData[IDX] = new LightData();
            weatherData[index].lightData[IDX].color = lights[IDX].color;
            weatherData[index].lightData[IDX].intensity = lights[IDX].intensity;
        }
    }

    public void loadCurrentData(int index)
    {
        RenderSettings.ambientSkyColor = weatherData[index].ambientColor;
        transform.rotation = weatherData[index].lightRotation;
        for (int IDX = 0; IDX < lights.Length; IDX++)
        {
            lights[IDX].color = weatherData[index].lightData[IDX].color;
            lights[IDX].intensity = weatherData[index].lightData[IDX].intensity;
        }
    }
}

[System.Serializable]
public class WeatherData
{
    public Color ambientColor;
    public Quaternion lightRotation;
    public LightData[] lightData;
}

[System.Serializable]
public class LightData
{
    public Color color = Color.white;
    public float intensity;
}
