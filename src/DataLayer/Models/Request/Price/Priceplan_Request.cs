using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataLayer.Models.Request.Price
{
    public class Create_Priceplan
    {
        // Holds every posted field, so the create action echoes what it was sent.
        [JsonExtensionData]
        public Dictionary<string, JsonElement> plan { get; set; }
    }

    public class Price_GetId
    {
        public int sub_id { get; set; }
    }

    public class Update_Priceplan { }

    public class Priceplan_All { }
}
