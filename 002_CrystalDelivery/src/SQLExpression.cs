namespace CrystalDelivery
{
    /// <summary>
    /// One condition of the data tab's query builder: field, operator, value and how it joins the
    /// conditions before it ("AND" or "OR").
    /// </summary>
    public class SQLExpression
    {
        public string Field { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
        public string AndOr { get; set; }
    }
}
