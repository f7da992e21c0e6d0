using System.ComponentModel;
using System.Configuration.Install;

namespace CrystalDelivery
{
    /// <summary>
    /// Implementation of the <see cref="Installer"/> class that can be used together with the .NET <see href="https://msdn.microsoft.com/en-us/library/044ha3se(v=vs.110).aspx">Installutil.exe tool</see> to execute our custom actions.
    /// </summary>
    [RunInstaller(true)]
    public class CustomInstallActions : Installer
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomInstallActions"/> class.
        /// </summary>
        public CustomInstallActions()
        {
            // Creates the components container that Dispose later releases.
            this.InitializeComponent();
        }

        /// <summary>
        /// The components container is released only when disposing is true. The base Installer is
        /// always given the same flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
