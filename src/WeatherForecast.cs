/*
 * Holds one forecast day, with Fahrenheit derived from Celsius, for example 10 gives 18 + 32 = 50.
 */
namespace Controller
{
    public class WeatherForecast
    {
        public DateOnly Date { get; set; }

        public int TemperatureC { get; set; }

        public int TemperatureF => (int)(TemperatureC * 1.8) + 32;

        public string? Summary { get; set; }
    }
}
