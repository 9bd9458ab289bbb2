/*
 * Defines subclasses of Xamarin.Forms controls plus EntryParams, which bundles length, character
 * and masking rules that the iOSEntry and DroidEntry constructors apply to themselves.
 */
using System.Linq;
using ExtendedEntryControl.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace GALNORA
{
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
        }
    }

    public class CustomButton : Button
    {
        public CustomButton()
        {
        }
    }

    public class CustomPicker : Picker
    {
        public CustomPicker()
        {
        }
    }

    public enum EntryType
    {
        Numbers,
        Free
    }

    public class EntryParams
    {
        public EntryParams(int maxLength, EntryType entryType, bool isTextVisible)
        {
            MaxLength = maxLength;
            EntryType = entryType;
            IsTextVisible = isTextVisible;
        }

        public int MaxLength { get; }
        public EntryType EntryType { get; }
        public bool IsTextVisible { get; }

        /// <summary>
        /// Mask the entry's text unless it is visible, and keep it to the allowed characters and length
        /// </summary>
        public void ApplyTo(Entry entry)
        {
            entry.IsPassword = !IsTextVisible;
            entry.TextChanged += (sender, e) =>
            {
                string text = e.NewTextValue ?? string.Empty;
                // For Numbers, non-digits are dropped first and then the length is capped: "12a34"
                // with MaxLength 3 becomes "1234" and then "123".
                if (EntryType == EntryType.Numbers)
                    text = new string(text.Where(char.IsDigit).ToArray());
                if (text.Length > MaxLength)
                    text = text.Substring(0, MaxLength);
                // Writing Text raises TextChanged again; the second pass finds the text already
                // valid and writes nothing, so this comparison prevents an endless loop.
                if (text != e.NewTextValue)
                    entry.Text = text;
            };
        }
    }

    public class iOSEntry : ExtendedEntry
    {
        public iOSEntry(EntryParams entryParams)
        {
            entryParams.ApplyTo(this);
        }
    }

    public class DroidEntry : ExtendedEntry
    {
        public DroidEntry(EntryParams entryParams)
        {
            entryParams.ApplyTo(this);
        }
    }
}
