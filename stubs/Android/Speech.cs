// Stand-in for Mono.Android's Android.Speech.Tts: the text-to-speech engine the Misarex app reads
// bandos aloud with. The device has no voice: the engine is ready at once and prints what it says.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Speech.Tts
{
    public enum OperationResult { Error = -1, Success = 0 }
    public enum QueueMode { Flush = 0, Add = 1 }
    public enum LanguageAvailableResult { NotSupported = -2, MissingData = -1, Available = 0, CountryAvailable = 1, CountryVarAvailable = 2 }

    public class TextToSpeech : Java.Lang.Object
    {
        /// <summary>As on a phone, the listener hears that the engine is ready once the UI
        /// thread is free.</summary>
        public TextToSpeech(Context context, IOnInitListener listener)
        {
            Android.OS.Looper.MainLooper.Post(() => listener?.OnInit(OperationResult.Success));
        }

        public LanguageAvailableResult SetLanguage(Java.Util.Locale loc) => LanguageAvailableResult.Available;
        public void Shutdown() { }

        /// <summary>Flush drops what is still being said; Add queues after it.</summary>
        public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
        {
            Host.Print("TTS" + (queueMode == QueueMode.Flush ? " (flush)" : "") + ": " + text);
            return OperationResult.Success;
        }

        public interface IOnInitListener : IJavaObject
        {
            void OnInit(OperationResult status);
        }
    }
}
