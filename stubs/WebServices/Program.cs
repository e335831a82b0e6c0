// Stand-in for the game's web services: the Google Sheets values:batchGet API, the reinstall check and the deal downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Usage: WebServices &lt;port&gt; [data folder]. The data folder (default: data beside the program) holds sheets.json
/// (sheet name → rows of cells; a cell that is not a string is served as its JSON text) and deals/&lt;name&gt;.txt.
/// Runs until its standard input closes.
/// </summary>
public static class Program
{
    private static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly Dictionary<string, string> firstInstallIds = new Dictionary<string, string>();
    private static string dataPath;

    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: WebServices <port> [data folder]");
            return 2;
        }

        dataPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
        string prefix = "http://127.0.0.1:" + args[0] + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(() => Serve(listener)) { IsBackground = true }.Start();
        Console.WriteLine("listening on " + prefix);

        while (Console.ReadLine() != null)
        {
        }

        listener.Stop();
        return 0;
    }

    private static void Serve(HttpListener listener)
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

            int status = 200;
            string body;
            string type = "text/plain; charset=utf-8";
            try
            {
                HttpListenerRequest request = context.Request;
                string[] pathAndQuery = request.RawUrl.Split('?', 2);
                string path = pathAndQuery[0];
                string file = Path.Combine(dataPath, "deals", Path.GetFileName(path));
                if (path.EndsWith("values:batchGet"))
                {
                    type = "application/json; charset=utf-8";
                    body = BatchGet(path, pathAndQuery.Length > 1 ? pathAndQuery[1] : "", out status);
                }
                else if (request.HttpMethod == "POST")
                {
                    body = Reinstall(request, out status);
                }
                else if (path.EndsWith(".txt") && File.Exists(file))
                {
                    body = File.ReadAllText(file);
                }
                else
                {
                    status = 404;
                    body = "not found";
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = e.Message;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    /// <summary>
    /// One valueRange per ranges= parameter, in request order, each echoing the requested range.
    /// </summary>
    private static string BatchGet(string path, string query, out int status)
    {
        status = 200;
        Dictionary<string, JsonElement> sheets = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(
            File.ReadAllText(Path.Combine(dataPath, "sheets.json")));
        List<object> valueRanges = new List<object>();
        foreach (string parameter in query.Split('&'))
        {
            // Only ranges= is read, so key, majorDimension and the other parameters are ignored
            // and values always come by rows. The Sheets API checks the key or token and honors
            // majorDimension=COLUMNS.
            if (!parameter.StartsWith("ranges="))
            {
                continue;
            }

            string range = Uri.UnescapeDataString(parameter.Substring(7).Replace('+', ' '));
            string[] sheetAndCells = range.Split('!', 2);
            if (!sheets.TryGetValue(sheetAndCells[0].Trim('\''), out JsonElement rows))
            {
                status = 400;
                return JsonSerializer.Serialize(new { error = new { code = 400, message = "Unable to parse range: " + range, status = "INVALID_ARGUMENT" } }, json);
            }

            List<List<string>> values = Slice(rows, sheetAndCells.Length > 1 ? sheetAndCells[1] : "");
            valueRanges.Add(values.Count == 0
                ? new { range, majorDimension = "ROWS" }
                : (object) new { range, majorDimension = "ROWS", values });
        }

        string[] segments = path.Split('/');
        string spreadsheetId = segments.Length > 1 ? segments[segments.Length - 2] : "";
        return JsonSerializer.Serialize(new { spreadsheetId, valueRanges }, json);
    }

    /// <summary>
    /// The cells of an A1 range such as "B2:Z1000", "B1:B10" or "" (the whole sheet), with trailing empty cells and rows
    /// left out, as Sheets does.
    /// </summary>
    private static List<List<string>> Slice(JsonElement rows, string cells)
    {
        Match match = Regex.Match(cells, @"^([A-Z]*)(\d*)(?::([A-Z]*)(\d*))?$");
        int column0 = Index(match.Groups[1].Value, 0), row0 = Index(match.Groups[2].Value, 0);
        int column1 = Index(match.Groups[3].Value, int.MaxValue), row1 = Index(match.Groups[4].Value, int.MaxValue);
        if (cells != "" && !match.Groups[3].Success)
        {
            column1 = column0;
            row1 = row0;
        }

        List<List<string>> result = new List<List<string>>();
        int r = -1;
        foreach (JsonElement row in rows.EnumerateArray())
        {
            if (++r < row0 || r > row1)
            {
                continue;
            }

            List<string> values = new List<string>();
            int c = -1;
            foreach (JsonElement cell in row.EnumerateArray())
            {
                if (++c >= column0 && c <= column1)
                {
                    values.Add(cell.ValueKind == JsonValueKind.String ? cell.GetString() : JsonSerializer.Serialize(cell, json));
                }
            }

            while (values.Count > 0 && values[values.Count - 1] == "")
            {
                values.RemoveAt(values.Count - 1);
            }

            result.Add(values);
        }

        while (result.Count > 0 && result[result.Count - 1].Count == 0)
        {
            result.RemoveAt(result.Count - 1);
        }

        return result;
    }

    /// <summary>
    /// Zero-based index of a column ("A", "AB") or row ("1") reference; fallback when the reference is empty.
    /// </summary>
    private static int Index(string reference, int fallback)
    {
        if (reference == "")
        {
            return fallback;
        }

        if (char.IsDigit(reference[0]))
        {
            return int.Parse(reference) - 1;
        }

        int n = 0;
        foreach (char letter in reference)
        {
            n = n * 26 + letter - 'A' + 1;
        }

        return n - 1;
    }

    /// <summary>
    /// The reinstall check: answers the installId first posted for the posted userId.
    /// </summary>
    private static string Reinstall(HttpListenerRequest request, out int status)
    {
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        Dictionary<string, string> form = new Dictionary<string, string>();
        if (request.ContentType != null && request.ContentType.StartsWith("multipart/"))
        {
            foreach (Match part in Regex.Matches(body, "name=\"([^\"]*)\"[^\r\n]*\r\n(?:[^\r\n]+\r\n)*\r\n([^\r\n]*)"))
            {
                form[part.Groups[1].Value] = part.Groups[2].Value;
            }
        }
        else
        {
            foreach (string pair in body.Split('&'))
            {
                string[] keyValue = pair.Split('=', 2);
                if (keyValue.Length == 2)
                {
                    form[WebUtility.UrlDecode(keyValue[0])] = WebUtility.UrlDecode(keyValue[1]);
                }
            }
        }

        if (!form.TryGetValue("installId", out string installId) || !form.TryGetValue("userId", out string userId))
        {
            status = 400;
            return "installId and userId are required";
        }

        status = 200;
        if (!firstInstallIds.TryGetValue(userId, out string first))
        {
            firstInstallIds[userId] = first = installId;
        }

        return first;
    }
}
