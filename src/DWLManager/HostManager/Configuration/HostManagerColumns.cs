/*
 * These flags name the three columns of the host list grid.
 */
using System;

namespace DWLManager.HostManager.Configuration
{
    [Flags]
    public enum HostManagerColumns
    {
        Host = 1,
        UserName = 2,
        Password = 4
    }
}
