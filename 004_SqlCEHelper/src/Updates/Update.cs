/*
 * One numbered database update: its SQL command strings, read from Commands/Command XML elements,
 * and comments written to the log table.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SqlCEHelper.Updates
{
    [Serializable]
    public class Update
    {
        public int Number { get; set; }

        [XmlArray("Commands")]
        [XmlArrayItem("Command")]
        public List<string> Commands { get; set; }

        public string Comments { get; set; }
    }
}
