using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SimpleReminder.Tests;

public class LanguageFileTests
{
    private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

    private static HashSet<string> Keys(string file)
        => XDocument.Load(file).Root!.Elements("data").Select(data => (string)data.Attribute("name")!).ToHashSet();

    [Fact]
    public void EveryLanguageHasExactlyTheKeysThatEnglishHasAndTheCodeAsksFor()
    {
        string src = AppContext.BaseDirectory;
        // Walks up from the build output until an ancestor holds src/Strings. If none does,
        // GetDirectoryName returns null at the root and Path.Combine throws.
        while (!Directory.Exists(Path.Combine(src, "src", "Strings")))
        {
            src = Path.GetDirectoryName(src)!;
        }

        src = Path.Combine(src, "src");
        var english = Keys(Path.Combine(src, "Strings", "en-US", "Resources.resw"));
        var languages = Directory.GetDirectories(Path.Combine(src, "Strings")).Select(Path.GetFileName).ToList();
        // Adding or removing a language folder requires changing this count.
        Assert.Equal(10, languages.Count);
        foreach (string language in languages.Where(language => language != "en-US"))
        {
            var keys = Keys(Path.Combine(src, "Strings", language!, "Resources.resw"));
            Assert.True(keys.SetEquals(english), $"{language}: missing {string.Join(", ", english.Except(keys))}; extra {string.Join(", ", keys.Except(english))}");
        }

        // Collects every literal key passed to GetString or LiveLanguageResources.Get/TryGet. A
        // '/' becomes '.', so "X/Text" is checked as the resw name "X.Text".
        var asked = Directory.EnumerateFiles(src, "*.cs", SearchOption.AllDirectories)
            .Where(file => !file.Contains(Path.Combine(src, "pkg")) && !file.Contains("node_modules"))
            .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"(?:GetString|LiveLanguageResources\.(?:Get|TryGet))\(\s*""([^""]+)""\s*[,)]")
                .Select(match => match.Groups[1].Value.Replace('/', '.')))
            .ToHashSet();

        string window = File.ReadAllText(Path.Combine(src, "MainWindow.xaml.cs"));
        var controls = XDocument.Load(Path.Combine(src, "MainWindow.xaml")).Descendants()
            .Where(element => element.Attribute(Xaml + "Name") is not null)
            .ToDictionary(element => (string)element.Attribute(Xaml + "Name")!, element => element.Name.LocalName);
        // Reads entries shaped ["control"] = "id" from the window code. Names with no x:Name in
        // the XAML are skipped.
        foreach (Match entry in Regex.Matches(window, @"\[""(\w+)""\] = ""(\w+)"""))
        {
            if (!controls.TryGetValue(entry.Groups[1].Value, out string? kind))
            {
                continue;
            }

            string id = entry.Groups[2].Value;
            // Which resource suffix counts depends on the control kind, and any one candidate is
            // enough.
            string[] candidates = kind switch
            {
                "TextBlock" => [id + ".Text", id],
                "TextBox" => [id + ".PlaceholderText", id + ".Header"],
                _ => [id + ".Content"]
            };
            Assert.True(candidates.Any(english.Contains), $"en-US lacks {candidates[0]} for {entry.Groups[1].Value}");
        }

        // Together with the set equality above, every key the code asks for must then exist in
        // every language.
        Assert.Empty(asked.Except(english));
    }
}
