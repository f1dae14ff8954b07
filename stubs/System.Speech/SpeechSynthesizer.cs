// Stand-in for System.Speech.Synthesis (Windows speech): the text is spoken by espeak-ng, run as a
// process (Debian package espeak-ng).
using System.Diagnostics;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer : IDisposable
    {
        private Process process;

        /// <summary>
        /// Starts speaking the text and returns at once. Text still being spoken is stopped first,
        /// so the newest text is the one heard.
        /// </summary>
        public void SpeakAsync(string textToSpeak)
        {
            Stop();
            process = Process.Start(new ProcessStartInfo("espeak-ng", "--stdin")
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            });
            process.StandardInput.Write(textToSpeak);
            process.StandardInput.Close();
        }

        /// <summary>Stops the speech.</summary>
        public void Dispose()
        {
            Stop();
        }

        private void Stop()
        {
            if (process != null)
            {
                try
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
                catch (ComponentModel.Win32Exception)
                {
                    // The speech ended between the check and the kill.
                }
                process.Dispose();
                process = null;
            }
        }
    }
}
