// Small replacement of the TheGamesDBAPI library: the members 3D Fix Manager calls (GamesDB.GetGames,
// GamesDB.GetGame and the result members it reads), written from its calls. It makes the request to
// TheGamesDB's XML API and reads the answer.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;

namespace TheGamesDBAPI
{
    public class GameSearchResult
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string Platform { get; set; }
    }

    public class GameImage
    {
        public string Path { get; set; }
    }

    public class GameImages
    {
        public GameImage BoxartFront { get; set; }
    }

    public class Game
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public GameImages Images { get; set; } = new GameImages();
    }

    public static class GamesDB
    {
        public static string BaseApiUrl = "https://legacy.thegamesdb.net/api/";

        private static readonly HttpClient client = new HttpClient();

        // the platform names the program passes, as TheGamesDB names them
        private static readonly Dictionary<string, string> platformNames = new Dictionary<string, string>
        {
            { "PC", "PC" },
            { "PS4", "Sony Playstation 4" }
        };

        public static ICollection<GameSearchResult> GetGames(string name, string platform = "")
        {
            string platformName;
            if (!platformNames.TryGetValue(platform ?? "", out platformName))
                platformName = platform;

            XDocument answer = Request("GetGamesList.php?name=" + System.Uri.EscapeDataString(name) + "&platform=" + System.Uri.EscapeDataString(platformName ?? ""));
            return answer.Root.Elements("Game").Select(game => new GameSearchResult
            {
                ID = (int)game.Element("id"),
                Title = (string)game.Element("GameTitle"),
                Platform = (string)game.Element("Platform")
            }).ToList();
        }

        public static Game GetGame(int id)
        {
            XElement game = Request("GetGame.php?id=" + id).Root.Element("Game");
            if (game == null)
                return null;

            XElement boxartFront = game.Element("Images")?.Elements("boxart").FirstOrDefault(boxart => (string)boxart.Attribute("side") == "front");
            // Only the id, the title and the front boxart path are filled in; the library's Game
            // carries further details, and they are left unset here.
            return new Game
            {
                ID = (int)game.Element("id"),
                Title = (string)game.Element("GameTitle"),
                Images = new GameImages { BoxartFront = new GameImage { Path = (string)boxartFront } }
            };
        }

        private static XDocument Request(string query)
        {
            return XDocument.Parse(client.GetStringAsync(BaseApiUrl + query).GetAwaiter().GetResult());
        }
    }
}
