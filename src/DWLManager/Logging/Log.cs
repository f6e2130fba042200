/*
 * Keeps an in-memory log for the whole process, where each line is an array of the local time and
 * the message. Every member locks the same list, so background threads can write while the window
 * reads. Since lets a viewer fetch only the lines it has not shown yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DWLManager.Logging
{
    /// <summary>
    /// Журнал программы: строки из времени и сообщения.
    /// </summary>
    public static class Log
    {
        static readonly List<object[]> lines = new List<object[]>();

        public static void Write(string message)
        {
            lock (lines)
                lines.Add(new object[] { DateTime.Now, message });
        }

        public static void Clear()
        {
            lock (lines)
                lines.Clear();
        }

        public static int Count
        {
            get { lock (lines) return lines.Count; }
        }

        /// <summary>
        /// Строки журнала, начиная с указанной.
        /// </summary>
        public static object[][] Since(int index)
        {
            lock (lines)
                return lines.Skip(index).ToArray();
        }
    }
}
