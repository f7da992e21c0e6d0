namespace CrystalDelivery
{
    /// <summary>
    /// StaticParameters class
    /// </summary>
    public class staticParameters
    {
        /// <summary>
        /// Gets or sets the static parameter type.
        /// </summary>
        /// <value>
        /// The static parameter type.
        /// </value>
        public string staticParameterType { get; set; }

        /// <summary>
        /// Gets or sets the static parameter optional.
        /// </summary>
        /// <value>
        /// The static parameter optional.
        /// </value>
        public string staticParameterOptional { get; set; }

        /// <summary>
        /// Gets or sets the static parameter source.
        /// </summary>
        /// <value>
        /// The static parameter source.
        /// </value>
        public string staticParameterSource { get; set; }

        /// <summary>
        /// Gets or sets the name of the static parameter.
        /// </summary>
        /// <value>
        /// The name of the static parameter.
        /// </value>
        public string staticParameterName { get; set; }

        /// <summary>
        /// Gets or sets the static parameter value1.
        /// </summary>
        /// <value>
        /// The static parameter value1.
        /// </value>
        public string staticParameterValue1 { get; set; }

        /// <summary>
        /// Gets or sets the static parameter value2.
        /// </summary>
        /// <value>
        /// The static parameter value2.
        /// </value>
        public string staticParameterValue2 { get; set; }

        /// <summary>
        /// Gets or sets the static parameter subreport.
        /// </summary>
        /// <value>
        /// The static parameter subreport.
        /// </value>
        public string staticParameterSubreport { get; set; }

        /// <summary>
        /// Gets or sets the static parameter multiple.
        /// </summary>
        /// <value>
        /// The static parameter multiple.
        /// </value>
        public string staticParameterMultiple { get; set; }

        /// <summary>
        /// Gets or sets the static parameter values.
        /// </summary>
        /// <value>
        /// The static parameter values.
        /// </value>
        public string[] staticParameterValues { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="staticParameters"/> class.
        /// </summary>
        public staticParameters()
        {
            //avoid warning
        }
    }
}
