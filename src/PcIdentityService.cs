/*
 * Supplies this computer's name and a persistent random identifier, stored in a text file under
 * the user's local application data folder. It also creates pairing tokens and the pairing link
 * that carries all three.
 */
namespace SimpleReminder;

public class PcIdentityService
{
    private readonly string _identityFolder;
    private readonly string _identityFile;

    public PcIdentityService()
    {
        _identityFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "SimpleReminder");

        _identityFile = Path.Combine(_identityFolder, "pcId.txt");
        // Creating the folder up front lets GetOrCreatePcIdAsync write the file without checking.
        Directory.CreateDirectory(_identityFolder);
    }

    public string GetPcName()
    {
        return Environment.MachineName;
    }

    public async Task<string> GetOrCreatePcIdAsync()
    {
        if (File.Exists(_identityFile))
        {
            var existing = await File.ReadAllTextAsync(_identityFile);
            // A blank file is treated as missing, and a new GUID replaces it.
            if (!string.IsNullOrWhiteSpace(existing))
                return existing.Trim();
        }

        var newId = Guid.NewGuid().ToString();
        await File.WriteAllTextAsync(_identityFile, newId);
        return newId;
    }

    public string CreatePairingToken()
    {
        // The N format gives 32 hex digits with no hyphens.
        return Guid.NewGuid().ToString("N");
    }

    public string CreatePairingPayload(string pcName, string pcId, string pairingToken)
    {
        // Escaping keeps spaces, & or = in a machine name from breaking the query string.
        var escapedName = Uri.EscapeDataString(pcName);
        var escapedPcId = Uri.EscapeDataString(pcId);
        var escapedToken = Uri.EscapeDataString(pairingToken);

        return $"simplereminder://pair" +
               $"?pcName={escapedName}&pcId={escapedPcId}&token={escapedToken}";
    }
}
