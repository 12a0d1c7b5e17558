/*
 * Pairs a sync status with the list of conflict texts, and starts with Conflicts null.
 */
using System;
using System.Collections.Generic;
using UfficioWebMobileApp.ClientServerShared;

namespace UfficioWebMobileApp.Forms
{
    public class SyncResult
    {
        public SyncStatus Status { get; set; }
        public List<String> Conflicts { get; set; }
    }
}
