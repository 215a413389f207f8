/*
 * Answers GET on the controller route with five WeatherForecast entries, dated one to five days
 * from today, each with a random Celsius temperature.
 */
using Microsoft.AspNetCore.Mvc;

namespace Controller.Images
{
    [ApiController]
    [Route("[controller]")]
    public class WeatherForecastController : ControllerBase
    {
        [HttpGet(Name = "GetWeatherForecast")]
        public IEnumerable<WeatherForecast> Get()
        {
            return Enumerable.Range(1, 5).Select(index => new WeatherForecast
            {
                Date = DateOnly.FromDateTime(DateTime.Now.AddDays(index)),
                TemperatureC = Random.Shared.Next(-20, 55),
                Summary = "DataLayer.Models.DataLayer.Models.Images.DataModel.Response.Summaries[Random.Shared.Next(DataLayer.Models.Images.DataModel.Response.Summaries.Length)]"
            })
            .ToArray();
        }
    }
}
