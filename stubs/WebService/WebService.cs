// Stand-in for the game's web service: racers' accounts, runs, leaderboard scores, balance
// snapshots, installation ids and error reports. A small HTTP server on 127.0.0.1 and a free port,
// answering CloudManager's posts ({User, GameId, Command, Token, Type, Data} as JSON) with
// {"Error": text or null, "Response": [rows]}, and recording the error log's GET (?data=...).
// Leaderboards are the boards the game has submitted scores to; what a board shows (its score
// field, ordering and format) is derived from the submitted scores and the runs they belong to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

using Row = System.Collections.Generic.Dictionary<string, string>;
using Answer = System.Collections.Generic.Dictionary<string, object>;

public class WebService
{
    class Store
    {
        public List<Row> Racers = new List<Row>();
        public List<Row> Installations = new List<Row>();
        public List<Row> Runs = new List<Row>();
        public List<Row> Scores = new List<Row>();
        public List<Row> Balances = new List<Row>();
        public List<string> ErrorReports = new List<string>();
    }

    class Post
    {
        public string User { get; set; }
        public string Command { get; set; }
        public string Token { get; set; }
        public string Type { get; set; }
        public Row Data { get; set; }
    }

    static readonly JsonSerializerOptions storeOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    readonly string storeFile;
    readonly Store store = new Store();
    HttpListener listener;
    Thread thread;

    // storeFile: where accounts, runs and scores are kept between runs; null keeps them in memory.
    public WebService(string storeFile)
    {
        this.storeFile = storeFile;
        if (storeFile != null && File.Exists(storeFile))
        {
            store = JsonSerializer.Deserialize<Store>(File.ReadAllText(storeFile), storeOptions);
        }
    }

    // The error reports received, oldest first.
    public List<string> ErrorReports
    {
        get { lock (store) return new List<string>(store.ErrorReports); }
    }

    // The balance snapshots received, oldest first: "Cash 1000, Gold 0, Rep 50, IsMember False".
    public List<string> BalanceSnapshots
    {
        get { lock (store) return store.Balances.Select(b => string.Join(", ", new[] { "Cash", "Gold", "Rep", "IsMember" }.Select(k => k + " " + b[k]))).ToList(); }
    }

    // Starts listening on http://127.0.0.1:port/ and returns the port.
    public int Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        thread = new Thread(Listen) { IsBackground = true, Name = "WebService" };
        thread.Start();
        return port;
    }

    public void Stop()
    {
        listener.Close();
        thread.Join();
    }

    void Listen()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }

            string answer;
            lock (store)
            {
                try
                {
                    answer = Handle(context.Request);
                }
                catch (Exception e)
                {
                    answer = JsonSerializer.Serialize(new Answer { { "Error", e.Message }, { "Response", new List<Answer>() } });
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Handle(HttpListenerRequest request)
    {
        if (request.Url.AbsolutePath.EndsWith("/errorlog.aspx"))
        {
            store.ErrorReports.Add(request.QueryString["data"]);
            Save();
            return "OK";
        }

        Post post;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            post = JsonSerializer.Deserialize<Post>(reader.ReadToEnd());
        }

        List<Answer> rows = new List<Answer>();
        string error = Command(post, post.Data ?? new Row(), rows);
        if (post.Type == "UPDATE" && error == null)
        {
            Save();
        }
        return JsonSerializer.Serialize(new Answer { { "Error", error }, { "Response", rows } });
    }

    // Carries out one command, adding the answer's rows; returns the error text, or null.
    string Command(Post post, Row data, List<Answer> rows)
    {
        Row racer = store.Racers.Find(r => r["PlayerId"] == post.User);
        if (post.Type == "UPDATE" && post.Command != "CreateNewRacer" && (racer == null || racer["PasswordHash"] != post.Token))
        {
            return "Not logged in";
        }

        switch (post.Command)
        {
            case "EmailExists":
                rows.AddRange(store.Racers.Where(r => Same(r["Email"], data["Email"])).Select(RacerAnswer));
                return null;
            case "RacerNameExists":
                rows.AddRange(store.Racers.Where(r => Same(r["Name"], data["Name"])).Select(RacerAnswer));
                return null;
            case "CheckLogin":
                rows.AddRange(store.Racers.Where(r => Same(r["Email"], data["Email"]) && Same(r["Name"], data["Name"]) && r["PasswordHash"] == data["PasswordHash"]).Select(RacerAnswer));
                return null;
            case "CreateNewRacer":
                if (store.Racers.Any(r => Same(r["Email"], data["Email"]) || Same(r["Name"], data["Name"])))
                {
                    return "Email or racer name already taken";
                }
                racer = new Row { { "PlayerId", (store.Racers.Count + 1).ToString() }, { "Email", data["Email"] }, { "Name", data["Name"] }, { "PasswordHash", data["PasswordHash"] }, { "TeamName", data["Team"] ?? string.Empty } };
                store.Racers.Add(racer);
                rows.Add(RacerAnswer(racer));
                return null;
            case "UpdatePlayerInfo":
                if (store.Racers.Any(r => r != racer && Same(r["Name"], data["Name"])))
                {
                    return "Racer name already taken";
                }
                racer["Name"] = data["Name"];
                racer["TeamName"] = data["Team"] ?? string.Empty;
                rows.Add(RacerAnswer(racer));
                return null;
            case "SubmitInstallationId":
                if (!store.Installations.Any(i => i["PlayerId"] == racer["PlayerId"] && i["InstallationId"] == data["InstallationId"]))
                {
                    store.Installations.Add(new Row { { "PlayerId", racer["PlayerId"] }, { "InstallationId", data["InstallationId"] } });
                }
                return null;
            case "SubmitRun":
                Row run = new Row(data);
                run["RunId"] = (store.Runs.Count + 1).ToString();
                run["PlayerId"] = racer["PlayerId"];
                store.Runs.Add(run);
                rows.Add(new Answer { { "RunId", long.Parse(run["RunId"]) } });
                return null;
            case "SubmitScore":
                Row scored = store.Runs.Find(r => r["RunId"] == data["RunId"] && r["PlayerId"] == racer["PlayerId"]);
                if (scored == null)
                {
                    return "Unknown run";
                }
                store.Scores.Add(new Row { { "LeaderboardId", data["LeaderboardId"] }, { "RunId", data["RunId"] }, { "PlayerId", racer["PlayerId"] }, { "Score", data["Score"] }, { "ScoreField", ScoreField(scored, Number(data["Score"])) } });
                return null;
            case "SubmitBalanceSnapshot":
                Row balance = new Row(data);
                balance["PlayerId"] = racer["PlayerId"];
                balance["Time"] = DateTime.UtcNow.ToString("o");
                store.Balances.Add(balance);
                return null;
            case "GetLeaderboards":
                foreach (IGrouping<int, Row> board in store.Scores.GroupBy(s => int.Parse(s["LeaderboardId"])).OrderBy(b => b.Key))
                {
                    string field = board.First()["ScoreField"];
                    rows.Add(new Answer {
                        { "LeaderboardId", board.Key },
                        { "ListOrder", rows.Count + 1 },
                        { "Name", Words(field) + " #" + board.Key },
                        { "Ordering", field.Contains("Time") ? "ASC" : "DESC" },
                        { "ScoreField", field },
                        { "ScoreFormat", board.All(s => Number(s["Score"]) % 1 == 0) ? "0" : "0.000" } });
                }
                return null;
            case "GetLeaderboardScores":
            case "GetLeaderboardLeader":
                foreach (Row score in Ranked(data["LeaderboardId"], data["Ordering"]).Take(post.Command == "GetLeaderboardLeader" ? 1 : 100))
                {
                    Row holder = store.Racers.Find(r => r["PlayerId"] == score["PlayerId"]);
                    rows.Add(new Answer {
                        { "ListOrder", rows.Count + 1 },
                        { "PlayerId", int.Parse(score["PlayerId"]) },
                        { "RunId", long.Parse(score["RunId"]) },
                        { "DisplayName", holder["Name"] },
                        { "TeamName", holder["TeamName"] },
                        { "Score", Number(score["Score"]) } });
                }
                return null;
            default:
                return "Unknown command " + post.Command;
        }
    }

    // Each racer's best score on the board, best first; "ASC" means lower is better.
    IEnumerable<Row> Ranked(string leaderboardId, string ordering)
    {
        Func<Row, double> value = s => Number(s["Score"]);
        bool ascending = ordering == "ASC";
        IEnumerable<Row> best = store.Scores.Where(s => s["LeaderboardId"] == leaderboardId).GroupBy(s => s["PlayerId"]).Select(g => ascending ? g.MinBy(value) : g.MaxBy(value));
        return ascending ? best.OrderBy(value) : best.OrderByDescending(value);
    }

    // The timeslip reading of the run that the score is (e.g. finishTime), else "Score".
    static string ScoreField(Row run, double score)
    {
        if (run.ContainsKey("Timeslip"))
        {
            foreach (JsonProperty reading in JsonDocument.Parse(run["Timeslip"]).RootElement.EnumerateObject())
            {
                if (reading.Value.ValueKind == JsonValueKind.Number && reading.Value.GetDouble() == score)
                {
                    return reading.Name;
                }
            }
        }
        return "Score";
    }

    static Answer RacerAnswer(Row racer)
    {
        return new Answer { { "PlayerId", int.Parse(racer["PlayerId"]) }, { "Name", racer["Name"] }, { "TeamName", racer["TeamName"] } };
    }

    static bool Same(string a, string b)
    {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    static double Number(string text)
    {
        return double.Parse(text, CultureInfo.InvariantCulture);
    }

    // "trap1320MPH" -> "Trap 1320 MPH"
    static string Words(string field)
    {
        string words = Regex.Replace(field, "(?<=[a-z])(?=[A-Z0-9])|(?<=[0-9])(?=[A-Z])", " ");
        return char.ToUpper(words[0]) + words.Substring(1);
    }

    void Save()
    {
        if (storeFile != null)
        {
            File.WriteAllText(storeFile, JsonSerializer.Serialize(store, storeOptions));
        }
    }
}
