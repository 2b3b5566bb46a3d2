// Firebase stand-in for SimpleReminder Plus. This is not Firebase: it is a small working replacement, with its
// state in memory, on one loopback port, for the parts of Firebase that the app calls: the callable functions
// (joinGroupWithCode, createAppCheckToken, createWebCustomToken, renameDevice, leaveGroup), the Auth REST calls
// (signInWithCustomToken, token refresh) and Firestore REST (documents:commit, collection listing, single GET).
// Start it with a group and its join code:
//   dotnet run --project stubs/FirebaseStandIn -- --urls http://127.0.0.1:8085 --group Family --code 123456
// The phone's removal of a PC is DELETE /stand-in/groups/{groupId}/devices/{deviceId}.
using System.Security.Cryptography;
using System.Text.Json.Nodes;

FirebaseStandIn.StandIn.Create(args).Run();

namespace FirebaseStandIn
{
    public static class StandIn
    {
        public static WebApplication Create(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();
            var state = new State(
                app.Configuration["group"] ?? throw new ArgumentException("--group NAME is missing"),
                app.Configuration["code"] ?? throw new ArgumentException("--code 123456 is missing"));
            app.MapPost("/{**path}", state.PostAsync);
            app.MapGet("/v1/{**path}", state.Get);
            app.MapDelete("/stand-in/groups/{groupId}/devices/{deviceId}", state.RemoveDevice);
            return app;
        }
    }

    internal sealed record Session(string GroupId, string DeviceId);

    internal sealed record Issued(Session Session, DateTimeOffset Expires);

    internal sealed class State
    {
        private const string DocumentsMarker = "/databases/(default)/documents/";
        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);
        private readonly object _gate = new();
        private readonly Dictionary<string, (string Id, string Name)> _groupsByCode = new();
        private readonly SortedDictionary<string, JsonObject> _documents = new(StringComparer.Ordinal);
        private readonly Dictionary<string, Issued> _customTokens = new();
        private readonly Dictionary<string, Issued> _idTokens = new();
        private readonly Dictionary<string, Issued> _refreshTokens = new();
        private readonly Dictionary<string, Issued> _appCheckTokens = new();

        public State(string groupName, string joinCode)
        {
            string groupId = NewToken()[..20];
            _groupsByCode[joinCode] = (groupId, groupName);
        }

        public async Task<IResult> PostAsync(HttpContext context, string path)
        {
            if (path == "securetoken.googleapis.com/v1/token")
            {
                IFormCollection form = await context.Request.ReadFormAsync();
                lock (_gate)
                {
                    return RefreshIdToken(context, form["grant_type"].ToString(), form["refresh_token"].ToString());
                }
            }

            JsonNode? body;
            try
            {
                body = await JsonNode.ParseAsync(context.Request.Body);
            }
            catch (System.Text.Json.JsonException)
            {
                return Fail(400, "INVALID_ARGUMENT", "Invalid JSON payload.");
            }

            lock (_gate)
            {
                if (path == "identitytoolkit.googleapis.com/v1/accounts:signInWithCustomToken")
                {
                    return SignInWithCustomToken(context, body);
                }

                if (path.StartsWith("v1/", StringComparison.Ordinal) && path.EndsWith("/documents:commit", StringComparison.Ordinal))
                {
                    return Commit(context, body);
                }

                string[] segments = path.Split('/');
                return segments.Length == 3
                    ? Callable(context, segments[2], body?["data"] as JsonObject)
                    : Fail(404, "NOT_FOUND", "Unknown path: " + path);
            }
        }

        public IResult Get(HttpContext context, string path)
        {
            int marker = path.IndexOf(DocumentsMarker, StringComparison.Ordinal);
            if (marker < 0)
            {
                return Fail(404, "NOT_FOUND", "Unknown path: " + path);
            }

            string prefix = path[..(marker + DocumentsMarker.Length)];
            string relative = path[prefix.Length..];
            lock (_gate)
            {
                if (CheckFirestoreAccess(context, relative) is { } denied)
                {
                    return denied;
                }

                if (relative.Split('/').Length % 2 == 0)
                {
                    return _documents.TryGetValue(relative, out JsonObject? fields)
                        ? Results.Json(Document(prefix, relative, fields))
                        : Fail(404, "NOT_FOUND", "Document not found: " + relative);
                }

                int pageSize = int.TryParse(context.Request.Query["pageSize"], out int size) && size > 0 ? Math.Min(size, 300) : 300;
                string after = context.Request.Query["pageToken"].ToString();
                List<string> children = _documents.Keys
                    .Where(key => key.StartsWith(relative + "/", StringComparison.Ordinal)
                        && !key[(relative.Length + 1)..].Contains('/')
                        && string.CompareOrdinal(key, after) > 0)
                    .ToList();
                var answer = new JsonObject();
                if (children.Count > 0)
                {
                    answer["documents"] = new JsonArray(children.Take(pageSize)
                        .Select(key => (JsonNode)Document(prefix, key, _documents[key])).ToArray());
                }

                if (children.Count > pageSize)
                {
                    // The page token is the relative path of the last returned document; Firestore
                    // gives an opaque token instead.
                    answer["nextPageToken"] = children[pageSize - 1];
                }

                return Results.Json(answer);
            }
        }

        public IResult RemoveDevice(string groupId, string deviceId)
        {
            lock (_gate)
            {
                return _documents.Remove($"syncGroups/{groupId}/devices/{deviceId}")
                    ? Results.NoContent()
                    : Fail(404, "NOT_FOUND", "No such device.");
            }
        }

        private IResult Callable(HttpContext context, string name, JsonObject? data)
        {
            if (data is null)
            {
                return Fail(400, "INVALID_ARGUMENT", "Request body is missing data.");
            }

            if (name == "joinGroupWithCode")
            {
                string code = Text(data, "code"), deviceId = Text(data, "deviceId"), deviceName = Text(data, "deviceName");
                if (code.Length == 0 || deviceId.Length == 0 || deviceId.Contains('/') || deviceName.Length == 0)
                {
                    return Fail(400, "INVALID_ARGUMENT", "code, deviceId and deviceName are required.");
                }

                if (!_groupsByCode.TryGetValue(code, out var group))
                {
                    return Fail(404, "NOT_FOUND", "Unknown join code.");
                }

                _documents[$"syncGroups/{group.Id}/devices/{deviceId}"] = new JsonObject { ["name"] = Str(deviceName) };
                string customToken = Issue(_customTokens, new Session(group.Id, deviceId));
                return Result(new JsonObject { ["groupId"] = group.Id, ["groupName"] = group.Name, ["customToken"] = customToken });
            }

            if (!TryGetSession(_idTokens, Bearer(context), out Session? session))
            {
                return Fail(401, "UNAUTHENTICATED", "Missing or invalid ID token.");
            }

            if (name == "createAppCheckToken")
            {
                string token = Issue(_appCheckTokens, session);
                return Result(new JsonObject
                {
                    ["token"] = token,
                    ["expireTimeMillis"] = _appCheckTokens[token].Expires.ToUnixTimeMilliseconds()
                });
            }

            if (!TryGetSession(_appCheckTokens, context.Request.Headers["X-Firebase-AppCheck"].ToString(), out _))
            {
                return Fail(401, "UNAUTHENTICATED", "Missing or invalid App Check token.");
            }

            if (!IsMember(session))
            {
                return Fail(403, "PERMISSION_DENIED", "This device is not in the group.");
            }

            switch (name)
            {
                case "createWebCustomToken":
                    return Result(new JsonObject { ["customToken"] = Issue(_customTokens, session) });
                case "renameDevice":
                case "leaveGroup":
                    if (Text(data, "groupId") != session.GroupId || Text(data, "deviceId") != session.DeviceId)
                    {
                        return Fail(403, "PERMISSION_DENIED", "A device may only rename or remove itself.");
                    }

                    string devicePath = $"syncGroups/{session.GroupId}/devices/{session.DeviceId}";
                    if (name == "leaveGroup")
                    {
                        _documents.Remove(devicePath);
                        return Result(new JsonObject());
                    }

                    string newName = Text(data, "name").Trim();
                    if (newName.Length == 0 || newName.Length > 80)
                    {
                        return Fail(400, "INVALID_ARGUMENT", "The name must have 1 to 80 characters.");
                    }

                    _documents[devicePath]["name"] = Str(newName);
                    return Result(new JsonObject());
                default:
                    return Fail(404, "NOT_FOUND", "Unknown function: " + name);
            }
        }

        private IResult SignInWithCustomToken(HttpContext context, JsonNode? body)
        {
            // Only checks that some key is present; Firebase Auth also rejects keys that are not
            // valid for the project.
            if (string.IsNullOrEmpty(context.Request.Query["key"]))
            {
                return Fail(400, "INVALID_ARGUMENT", "API key not valid.");
            }

            if (!TryGetSession(_customTokens, body?["token"]?.GetValue<string>(), out Session? session))
            {
                return Fail(400, "INVALID_ARGUMENT", "INVALID_CUSTOM_TOKEN");
            }

            string refreshToken = NewToken();
            _refreshTokens[refreshToken] = new Issued(session, DateTimeOffset.MaxValue);
            return Results.Json(new JsonObject
            {
                ["idToken"] = Issue(_idTokens, session),
                ["refreshToken"] = refreshToken,
                ["expiresIn"] = ((int)TokenLifetime.TotalSeconds).ToString()
            });
        }

        private IResult RefreshIdToken(HttpContext context, string grantType, string refreshToken)
        {
            if (string.IsNullOrEmpty(context.Request.Query["key"]))
            {
                return Fail(400, "INVALID_ARGUMENT", "API key not valid.");
            }

            if (grantType != "refresh_token" || !TryGetSession(_refreshTokens, refreshToken, out Session? session))
            {
                return Fail(400, "INVALID_ARGUMENT", "INVALID_REFRESH_TOKEN");
            }

            return Results.Json(new JsonObject
            {
                ["id_token"] = Issue(_idTokens, session),
                ["refresh_token"] = refreshToken,
                ["expires_in"] = ((int)TokenLifetime.TotalSeconds).ToString()
            });
        }

        private IResult Commit(HttpContext context, JsonNode? body)
        {
            if (body?["writes"] is not JsonArray writes)
            {
                return Fail(400, "INVALID_ARGUMENT", "writes is required.");
            }

            var planned = new List<(string Path, JsonObject Write)>();
            foreach (JsonNode? node in writes)
            {
                if (node is not JsonObject write || write["update"]?["name"]?.GetValue<string>() is not string name
                    || name.IndexOf(DocumentsMarker, StringComparison.Ordinal) is var marker && marker < 0)
                {
                    // Only update writes are accepted; Firestore's commit also takes delete and
                    // transform-only writes.
                    return Fail(400, "INVALID_ARGUMENT", "Only update writes with a document name are supported.");
                }

                string path = name[(marker + DocumentsMarker.Length)..];
                if (path.Split('/').Length % 2 != 0)
                {
                    return Fail(400, "INVALID_ARGUMENT", "Not a document path: " + path);
                }

                if (CheckFirestoreAccess(context, path) is { } denied)
                {
                    return denied;
                }

                bool exists = _documents.ContainsKey(path);
                if (write["currentDocument"]?["exists"]?.GetValue<bool>() is bool mustExist && mustExist != exists)
                {
                    return mustExist
                        ? Fail(404, "NOT_FOUND", "No document to update: " + name)
                        : Fail(409, "ALREADY_EXISTS", "Document already exists: " + name);
                }

                foreach (JsonNode? transform in write["updateTransforms"] as JsonArray ?? new JsonArray())
                {
                    if (transform?["setToServerValue"]?.GetValue<string>() != "REQUEST_TIME")
                    {
                        // Other Firestore transforms, such as increment or array union, are
                        // rejected here.
                        return Fail(400, "INVALID_ARGUMENT", "Only REQUEST_TIME transforms are supported.");
                    }
                }

                planned.Add((path, write));
            }

            string now = DateTimeOffset.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.ffffff'Z'");
            foreach ((string path, JsonObject write) in planned)
            {
                JsonObject fields = write["update"]?["fields"] as JsonObject ?? new JsonObject();
                JsonObject document;
                if (write["updateMask"]?["fieldPaths"] is JsonArray mask)
                {
                    document = _documents.TryGetValue(path, out JsonObject? existing) ? existing : new JsonObject();
                    foreach (string field in mask.Select(f => f!.GetValue<string>()))
                    {
                        document.Remove(field);
                        if (fields[field] is { } value)
                        {
                            document[field] = value.DeepClone();
                        }
                    }
                }
                else
                {
                    document = (JsonObject)fields.DeepClone();
                }

                foreach (JsonNode? transform in write["updateTransforms"] as JsonArray ?? new JsonArray())
                {
                    document[transform!["fieldPath"]!.GetValue<string>()] = new JsonObject { ["timestampValue"] = now };
                }

                _documents[path] = document;
            }

            // Replies with an empty object, where Firestore's commit reply carries writeResults
            // and a commitTime.
            return Results.Json(new JsonObject());
        }

        private IResult? CheckFirestoreAccess(HttpContext context, string path)
        {
            if (!TryGetSession(_idTokens, Bearer(context), out Session? session))
            {
                return Fail(401, "UNAUTHENTICATED", "Missing or invalid ID token.");
            }

            if (!TryGetSession(_appCheckTokens, context.Request.Headers["X-Firebase-AppCheck"].ToString(), out _))
            {
                return Fail(401, "UNAUTHENTICATED", "Missing or invalid App Check token.");
            }

            string[] segments = path.Split('/');
            // Access follows one fixed rule, the caller's own group and current membership;
            // Firestore applies the project's security rules.
            return segments.Length >= 3 && segments[0] == "syncGroups" && segments[1] == session.GroupId && IsMember(session)
                ? null
                : Fail(403, "PERMISSION_DENIED", "Missing or insufficient permissions.");
        }

        private bool IsMember(Session session)
            => _documents.ContainsKey($"syncGroups/{session.GroupId}/devices/{session.DeviceId}");

        private static string Issue(Dictionary<string, Issued> tokens, Session session)
        {
            string token = NewToken();
            tokens[token] = new Issued(session, DateTimeOffset.UtcNow + TokenLifetime);
            return token;
        }

        private static bool TryGetSession(Dictionary<string, Issued> tokens, string? token, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Session? session)
        {
            session = token is not null && tokens.TryGetValue(token, out Issued? issued) && issued.Expires > DateTimeOffset.UtcNow
                ? issued.Session
                : null;
            return session is not null;
        }

        private static string? Bearer(HttpContext context)
        {
            string header = context.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.Ordinal) ? header["Bearer ".Length..] : null;
        }

        /// <summary>
        /// Documents carry only name and fields, without the createTime and updateTime that
        /// Firestore returns.
        /// </summary>
        private static JsonObject Document(string prefix, string path, JsonObject fields)
            => new() { ["name"] = prefix + path, ["fields"] = fields.DeepClone() };

        private static string Text(JsonObject data, string key)
            => data[key] is JsonValue value && value.TryGetValue(out string? text) ? text : "";

        private static JsonObject Str(string value) => new() { ["stringValue"] = value };

        /// <summary>
        /// Tokens are random hex strings looked up in memory, whereas Firebase's custom, ID and App
        /// Check tokens are signed JWTs.
        /// </summary>
        private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

        private static IResult Result(JsonObject result) => Results.Json(new JsonObject { ["result"] = result });

        /// <summary>
        /// Error bodies hold only status and message; Google's Firestore and Auth REST errors also
        /// include a numeric code.
        /// </summary>
        private static IResult Fail(int code, string status, string message)
            => Results.Json(new JsonObject
            {
                ["error"] = new JsonObject { ["status"] = status, ["message"] = message }
            }, statusCode: code);
    }
}
