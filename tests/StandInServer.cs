using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Builder;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimpleReminder.Tests;

/// <summary>Starts the Firebase stand-in on 127.0.0.1 and points the app's three settings and its data folder at it.</summary>
internal static class StandInServer
{
    public const string JoinCode = "123456";

    public static string BaseUrl { get; private set; } = "";

    /// <summary>
    /// Runs before any test, so the settings and data folder are in place before the first
    /// FirebaseAuthService is built.
    /// </summary>
    [ModuleInitializer]
    internal static void Start()
    {
        // On Linux, CsWinRT's first activation (MRT's ResourceManager in LiveLanguageResources) leaves a half-built
        // WinRTModule whose finalizer calls COM and crashes the test host; an inert module in its place avoids that.
        Type module = typeof(WinRT.IObjectReference).Assembly.GetType("WinRT.WinRTModule")!;
        object inert = RuntimeHelpers.GetUninitializedObject(module);
        // The object is never constructed, so its own finalizer must not run either.
        GC.SuppressFinalize(inert);
        module.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, inert);

        string data = Directory.CreateTempSubdirectory("simplereminder-tests").FullName;
        // On Linux, LocalApplicationData resolves through XDG_DATA_HOME, so saved membership lands
        // in this fresh temp folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        Environment.SetEnvironmentVariable("LOCALAPPDATA", data);
        WebApplication app = FirebaseStandIn.StandIn.Create(
            ["--urls", "http://127.0.0.1:0", "--group", "Family", "--code", JoinCode]);
        app.StartAsync().GetAwaiter().GetResult();
        BaseUrl = app.Urls.First();
        string host = new Uri(BaseUrl).Authority;
        foreach (string setting in new[] { "FIRESTORE_EMULATOR_HOST", "FIREBASE_AUTH_EMULATOR_HOST", "FUNCTIONS_EMULATOR_HOST" })
        {
            Environment.SetEnvironmentVariable(setting, host);
        }
    }
}
