namespace CrystalDelivery
{
    /// <summary>
    /// Parameter data class
    /// </summary>
    public class ParameterData
    {
        /// <summary>
        /// Gets or sets the d fparameter type.
        /// </summary>
        /// <value>
        /// The d fparameter type.
        /// </value>
        public string DFparameterType { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter optional.
        /// </summary>
        /// <value>
        /// The d fparameter optional.
        /// </value>
        public string DFparameterOptional { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter source.
        /// </summary>
        /// <value>
        /// The d fparameter source.
        /// </value>
        public string DFparameterSource { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter name.
        /// </summary>
        /// <value>
        /// The d fparameter name.
        /// </value>
        public string DFparameterName { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter value1.
        /// </summary>
        /// <value>
        /// The d fparameter value1.
        /// </value>
        public string DFparameterValue1 { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter value2.
        /// </summary>
        /// <value>
        /// The d fparameter value2.
        /// </value>
        public string DFparameterValue2 { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter subreport.
        /// </summary>
        /// <value>
        /// The d fparameter subreport.
        /// </value>
        public string DFparameterSubreport { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter multiple.
        /// </summary>
        /// <value>
        /// The d fparameter multiple.
        /// </value>
        public string DFparameterMultiple { get; set; }

        /// <summary>
        /// Gets or sets the d fparameter values.
        /// </summary>
        /// <value>
        /// The d fparameter values.
        /// </value>
        public string[] DFparameterValues { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterData"/> class.
        /// </summary>
        public ParameterData()
        {
            //avoid warning
        }
    }
}
