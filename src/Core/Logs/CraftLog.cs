using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Core.Logs
{
    /// <summary>
    /// Debug logs kept per channel, one timestamped line each, in
    /// Application.persistentDataPath/logs/&lt;channel&gt;.txt. Every line is appended and the file
    /// closed at once, so nothing stays buffered.
    /// </summary>
    public static class CraftLog
    {
        private const string LOGS_FOLDER = "logs";
        private const string DIALOG_CHANNEL = "DIALOG";
        private const string TASK_CHANNEL = "TASK";
        private const string POPUP_CHANNEL = "POPUP";

        public static void LogToFile(string channel, string line)
        {
            string path = GetChannelPath(channel);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "\t" + line + Environment.NewLine);
        }

        /// <summary>
        /// Without arguments the text is written as it is, so braces in it need no escaping.
        /// </summary>
        public static void LogDialog(string format, params object[] args)
        {
            LogToFile(DIALOG_CHANNEL, Format(format, args));
        }

        public static void LogTask(string line)
        {
            LogToFile(TASK_CHANNEL, line);
        }

        public static void LogPopupFormat(string format, params object[] args)
        {
            LogToFile(POPUP_CHANNEL, Format(format, args));
        }

        /// <summary>
        /// There is no share sheet or upload here, so the channel's file is named in the log.
        /// </summary>
        public static void SendLogFromChannel(string channel)
        {
            Debug.Log("CraftLog channel " + channel + ": " + GetChannelPath(channel));
        }

        /// <summary>
        /// Called on application quit. Each line is appended and its file closed at once, so no
        /// writer is left to flush or close.
        /// </summary>
        public static void Quit()
        {
        }

        private static string GetChannelPath(string channel)
        {
            return Path.Combine(Application.persistentDataPath, LOGS_FOLDER, channel + ".txt");
        }

        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return format;
            }
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
