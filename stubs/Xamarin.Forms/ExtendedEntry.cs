// Stand-in for the ExtendedEntryControl plugin's ExtendedEntry (not served by NuGet here): an Entry with a placeholder colour.
using Xamarin.Forms;

namespace ExtendedEntryControl.Forms.Plugin.Abstractions
{
    public class ExtendedEntry : Entry
    {
        public Color PlaceholderTextColor { get; set; }
    }
}
