// Stands in for the NFC reader package the NFC clock-in page imports: the phone stand-in's reader, always
// present and enabled. The phone stand-in presents a tag with NfcReader.Current.PresentTag.
using System.Text;

namespace Evbetra.Xamarin.Nfc
{
    public delegate void TagDetectedEventHandler(INfcTag tag);

    public interface INfcTag
    {
        IEnumerable<NfcRecord> Records { get; }
    }

    public class NfcRecord
    {
        internal NfcRecord(byte[] payload) => Payload = payload;

        public byte[] Payload { get; }
    }

    public class NfcReader
    {
        volatile bool reading;

        public static NfcReader Current { get; } = new NfcReader();

        public event TagDetectedEventHandler TagDetected;

        public Task<bool> IsReaderAvailableAsync() => Task.FromResult(true);

        public Task<bool> IsReaderEnabledAsync() => Task.FromResult(true);

        public Task StartReadingAsync()
        {
            reading = true;
            return Task.CompletedTask;
        }

        public Task StopReadingAsync()
        {
            reading = false;
            return Task.CompletedTask;
        }

        // Presents a tag holding one NDEF text record per text; false when no reading is in progress.
        public bool PresentTag(params string[] texts)
        {
            if (!reading)
                return false;
            TagDetected?.Invoke(new Tag(texts.Select(TextRecord).ToList()));
            return true;
        }

        // NDEF text payload: status byte (UTF-8, length of the language code), language code, text.
        static NfcRecord TextRecord(string text)
        {
            var language = Encoding.ASCII.GetBytes("en");
            return new NfcRecord(new[] { (byte)language.Length }.Concat(language).Concat(Encoding.UTF8.GetBytes(text)).ToArray());
        }

        sealed class Tag : INfcTag
        {
            public Tag(IEnumerable<NfcRecord> records) => Records = records;

            public IEnumerable<NfcRecord> Records { get; }
        }
    }
}
