/*
 * Declares BackupRestore as an empty class with no members.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Data.SqlServerCe;
using System.IO.Compression;
using System.Windows.Forms;

namespace CrystalDelivery
{
    class BackupRestore
    {
    }
}
