/*
 * Declares a WCF service contract with two operations that return strings.
 */
namespace CrystalDelivery
{
    using System.ServiceModel;

    [ServiceContract]
    public interface IStringReverser
    {
        [OperationContract]
        string ReverseString(string value);

        /// <summary>
        /// Takes a report id plus its new name, description, source file, export setting and cron
        /// format.
        /// </summary>
        [OperationContract]
        string ServiceRescheduleScheduleJob(int report_id, string newReportName, string newReportDescription,
                                                      string newReportSourceFile, int newReportAllowExport,
                                                      string newReportCronFormat);
    }
}
