/*
 * Root object deserialized from the update XML, holding the list of updates.
 */
using System;
using System.Collections.Generic;

namespace SqlCEHelper.Updates
{
    [Serializable]
    public class DatabaseUpdates
    {
        public List<Update> Updates { get; set; }
    }
}
