namespace CrystalDelivery
{
    /// <summary>
    /// class contains data about Parameter Values
    /// </summary>
    public class ParameterDataValue
    {
        /// <summary>
        /// Gets or sets the d vparameter type.
        /// </summary>
        /// <value>
        /// The d vparameter type.
        /// </value>
        public string DVparameterType { get; set; }

        /// <summary>
        /// Gets or sets the name of the d vparameter.
        /// </summary>
        /// <value>
        /// The name of the d vparameter.
        /// </value>
        public string DVparameterName { get; set; }

        /// <summary>
        /// Gets or sets the d vparameter value1.
        /// </summary>
        /// <value>
        /// The d vparameter value1.
        /// </value>
        public string DVparameterValue1 { get; set; }

        /// <summary>
        /// Gets or sets the d vparameter value2.
        /// </summary>
        /// <value>
        /// The d vparameter value2.
        /// </value>
        public string DVparameterValue2 { get; set; }

        /// <summary>
        /// Gets or sets the d vparameter dynamic.
        /// </summary>
        /// <value>
        /// The d vparameter dynamic.
        /// </value>
        public string DVparameterDynamic { get; set; }

        /// <summary>
        /// Gets or sets the d vparameter subreport.
        /// </summary>
        /// <value>
        /// The d vparameter subreport.
        /// </value>
        public string DVparameterSubreport { get; set; }

        /// <summary>
        /// Gets or sets the d vparameter multiple.
        /// </summary>
        /// <value>
        /// The d vparameter multiple.
        /// </value>
        public string DVparameterMultiple { get; set; }

        /// <summary>
        /// Gets or sets the d vparameter values.
        /// </summary>
        /// <value>
        /// The d vparameter values.
        /// </value>
        public string[] DVparameterValues { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterDataValue"/> class.
        /// </summary>
        public ParameterDataValue()
        {
            //avoid warning
        }
    }
}
