// Small replacement of the SteamStoreQuery library: Query.Search and the Listing members 3D Fix Manager
// reads, written from its calls. It searches the Steam store through its public search API (JSON).
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;

namespace SteamStoreQuery
{
    public class Listing
    {
        public string Name { get; set; }

        public int AppId { get; set; }
    }

    public static class Query
    {
        public static string SearchApiUrl = "https://store.steampowered.com/api/storesearch/?l=english&cc=US&term=";

        private static readonly HttpClient client = new HttpClient();

        /// <summary>The store's apps whose names match the query, best match first.</summary>
        public static List<Listing> Search(string query)
        {
            string answer = client.GetStringAsync(SearchApiUrl + System.Uri.EscapeDataString(query)).GetAwaiter().GetResult();
            var listings = new List<Listing>();

            using (JsonDocument json = JsonDocument.Parse(answer))
            {
                JsonElement items;
                if (!json.RootElement.TryGetProperty("items", out items))
                    return listings;

                foreach (JsonElement item in items.EnumerateArray())
                {
                    if (item.GetProperty("type").GetString() == "app")
                        listings.Add(new Listing { Name = item.GetProperty("name").GetString(), AppId = item.GetProperty("id").GetInt32() });
                }
            }

            return listings;
        }
    }
}
