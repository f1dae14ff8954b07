using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace FSRadio
{
    /// <summary>
    /// Unpacks a cabinet (.cab) file into a folder with the cabextract program (Debian package
    /// cabextract), which must be on the PATH. FileExtracted is raised after each file, on the
    /// calling thread; setting Cancel stops the unpacking.
    /// </summary>
    public class CabExtractor : IDisposable
    {
        public delegate void OnFileExtractedHandler(CabExtractorEventArgs e);

        public class CabExtractorEventArgs : EventArgs
        {
            /// <summary>
            /// Files unpacked so far, from 1 to TotalFiles.
            /// </summary>
            public int Index { get; }
            public int TotalFiles { get; }

            public CabExtractorEventArgs(int index, int totalFiles)
            {
                Index = index;
                TotalFiles = totalFiles;
            }
        }

        public event OnFileExtractedHandler FileExtracted;

        /// <summary>
        /// Why the last ExtractCabFiles failed; empty when it did not, or was cancelled.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;
        public bool Cancel { get; set; }

        private readonly string cabFile;
        private readonly string outFolder;

        public CabExtractor(string cabFile, string outFolder)
        {
            this.cabFile = cabFile;
            this.outFolder = outFolder;
        }

        /// <summary>
        /// Existing files in the folder are overwritten. True when every file was unpacked.
        /// </summary>
        public bool ExtractCabFiles()
        {
            ErrorMessage = string.Empty;
            try
            {
                // The listing has a header row and then one row per file, each with two " | ".
                int totalFiles = RunCabextract($"-l \"{cabFile}\"", null).Count(line => line.Contains(" | ")) - 1;
                int index = 0;
                if (ErrorMessage.Length == 0)
                    RunCabextract($"-d \"{outFolder}\" \"{cabFile}\"", line =>
                    {
                        if (line.StartsWith("  extracting "))
                            FileExtracted?.Invoke(new CabExtractorEventArgs(++index, totalFiles));
                    });
            }
            catch (Win32Exception ex)
            {
                ErrorMessage = "cabextract could not be started: " + ex.Message;
            }
            return !Cancel && ErrorMessage.Length == 0;
        }

        private List<string> RunCabextract(string arguments, Action<string> onLine)
        {
            var lines = new List<string>();
            var startInfo = new ProcessStartInfo("cabextract", arguments) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(startInfo))
            {
                string line;
                while (!Cancel && (line = process.StandardOutput.ReadLine()) != null)
                {
                    lines.Add(line);
                    onLine?.Invoke(line);
                }
                if (Cancel && !process.HasExited)
                    process.Kill();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (!Cancel && process.ExitCode != 0)
                    ErrorMessage = error.Trim();
            }
            return lines;
        }

        /// <summary>
        /// Stops an unpacking still running on another thread.
        /// </summary>
        public void Dispose()
        {
            Cancel = true;
        }
    }
}
