/*
 * Runs devcon.exe restart, enable and then status for each audio device ID, adding the device name
 * and each command's output to the label text, then shows this form modally and warns if any
 * output mentioned a reboot. All of this runs from the constructor, so the dialog appears only
 * after every command has finished. The reboot flag is recomputed from the whole accumulated text,
 * so once "reboot" appears it stays true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace CREFL2
{
    public partial class InititializeAudioDB : Form
    {
        public InititializeAudioDB(List<string> DeviceIDs, List<string> DeviceNames)
        {           
            InitializeComponent();
            InitializeAudioProcess(DeviceIDs, DeviceNames);

        }

        private void btnInitAudDB_Click(object sender, EventArgs e)
        {
            Close();
        }

        public void InitializeAudioProcess(List<string> deviceIDs, List<string> deviceNames)
        {
            string message = " ";
            string msg;
            bool rebootRequired = false;
            // One Process object is reused for every command. UseShellExecute must be false for
            // standard output to be redirected.
            Process p = new Process();
            p.StartInfo.FileName = "devcon.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;

            // deviceNames is read at the same index, so it needs at least as many entries as
            // deviceIDs. An exception for one device is shown in a message box, and the loop moves
            // on to the next device.
            for (int i = 0; i < deviceIDs.Count; i++)
            {
                try
                {
                    p.StartInfo.Arguments = "restart " + QuoteArgument(deviceIDs[i]);
                    p.Start();
                    // Output is read to the end before WaitForExit, so the child cannot stall on a
                    // full output pipe while this thread waits for it to exit.
                    msg = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    message = message + Environment.NewLine + deviceNames[i] + Environment.NewLine + msg;
                    lblInitAudDB.Text = message;
                    rebootRequired = RequireReboot(message);

                    p.StartInfo.Arguments = "enable " + QuoteArgument(deviceIDs[i]);
                    p.Start();
                    msg = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    message = message + Environment.NewLine + deviceNames[i] + Environment.NewLine + msg;
                    lblInitAudDB.Text = message;
                    rebootRequired = RequireReboot(message);

                    p.StartInfo.Arguments = "status " + QuoteArgument(deviceIDs[i]);
                    p.Start();
                    msg = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    message = message + Environment.NewLine + deviceNames[i] + Environment.NewLine + msg;
                    rebootRequired = RequireReboot(message);
                    message = message + "----------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------";
                    lblInitAudDB.Text = message;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            p.Dispose();

            // This blocks until the Close button closes the form, so the reboot warning appears
            // only afterwards.
            this.ShowDialog();

            if (rebootRequired)
            {
                string Msg = "One of the audio I/O devices was not properly initialized!" + Environment.NewLine + "A system reboot is required for proper audio I/O function! " + Environment.NewLine + Environment.NewLine + "Please restart the computer";
                MessageBox.Show(Msg, "System reboot required...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        public bool RequireReboot(string msg)
        {
            return msg.Contains("reboot");
        }

        /// <summary>
        /// Wraps the value in quotes using Windows command-line escaping. Backslashes before a
        /// quote are doubled plus one, and trailing backslashes are doubled before the closing
        /// quote. For example, C:\x\ becomes "C:\x\\". A null value gives an empty string.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                }
                else if (ch == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                    backslashes = 0;
                }
                else
                {
                    sb.Append('\\', backslashes);
                    sb.Append(ch);
                    backslashes = 0;
                }
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
