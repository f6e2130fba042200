/*
 * Defines the log's two columns as separate bit flags that can be combined.
 */
using System;

namespace DWLManager.Core.ComponentModel
{
    [Flags]
    public enum LogColumns
    {
        Time = 1,
        Message = 2
    }
}
