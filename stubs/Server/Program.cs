// Stand-in for the game's web server. It listens as the HTTP proxy that the game's WWW posts go
// through, answers each post by the file name of its address, and keeps the player names and
// high scores in memory; the coin codes come from codes.txt beside it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class GameServer
{
    class Score
    {
        public string user, truck;
        public float time;
    }

    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    public static WebApplication Build(string[] args)
    {
        WebApplication app = WebApplication.Create(args);
        string codes = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "codes.txt")).Trim();
        var devices = new Dictionary<string, string>();
        var levels = new Dictionary<string, List<Score>>();
        app.MapPost("{*path}", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            string field(string key) => form[key].LastOrDefault() ?? string.Empty;
            string answer;
            lock (devices)
            {
                answer = Answer(field, codes, devices, levels, Path.GetFileName(request.Path.Value));
            }
            return answer == null ? Results.NotFound() : Results.Text(answer);
        });
        return app;
    }

    static string Answer(Func<string, string> field, string codes, Dictionary<string, string> devices, Dictionary<string, List<Score>> levels, string address)
    {
        // Form names match without regard to case, so "Level" reads "level" too.
        List<Score> scores = levels.TryGetValue(field("Level"), out List<Score> s) ? s : new List<Score>();
        string user = field("UserName") == string.Empty ? field("user") : field("UserName");
        Score mine = scores.FirstOrDefault(x => x.user == user);
        switch (address)
        {
            case "Codes.php":
                return codes;
            case "UserNames.php" when field("Action") == "Check":
                return devices.TryGetValue(field("enteredNameLower"), out string device) && device != field("deviceID") ? "Used" : "Free";
            case "UserNames.php" when field("Action") == "Upload":
                if (!devices.TryAdd(field("enteredNameLower"), field("deviceID")))
                {
                    return "Duplicate entry '" + field("enteredNameLower") + "' for key 'name'";
                }
                return "Complete ";
            case "submitscores.php" when field("action") == "SubmitHighscore":
                float time = float.Parse(field("Score"), CultureInfo.InvariantCulture);
                levels[field("Level")] = scores;
                if (mine == null)
                {
                    scores.Add(mine = new Score { user = user, time = float.MaxValue });
                }
                if (time < mine.time)
                {
                    mine.time = time;
                    mine.truck = field("Truck");
                }
                return "Submitted";
            case "GetRank.php":
                return mine == null ? string.Empty : (scores.Count(x => x.time < mine.time) + 1).ToString();
            case "retrievescores.php":
                IEnumerable<Score> rows = field("action") == "GetAll" ? scores.OrderBy(x => x.time) : scores.Where(x => x == mine);
                Func<Score, string> column = field("fetch_action") switch
                {
                    "Scores" => x => x.time.ToString(CultureInfo.InvariantCulture),
                    "Trucks" => x => x.truck,
                    _ => x => x.user,
                };
                return string.Join(",", rows.Select(column));
        }
        return null;
    }
}
