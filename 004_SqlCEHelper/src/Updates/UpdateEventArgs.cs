/*
 * Event data carrying the update that is about to be applied or has just been applied.
 */
using System;

namespace SqlCEHelper.Updates
{
    public class UpdateEventArgs : EventArgs
    {
        public Update Update { get; set; }
    }
}
