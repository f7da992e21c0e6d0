using System.ServiceModel;

namespace CrystalDeliveryService
{
    /// <summary>
    /// The service's side of the contract the desktop app calls (its Reference.cs): the same
    /// tempuri.org actions and parameter names. Clients open a session and register their callback
    /// through OpenContract.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(ICrystalDeliveryProcessCallback))]
    public interface ICrystalDeliveryProcess
    {
        [OperationContract(Action = "http://tempuri.org/ICrystalDeliveryProcess/TaskProcess", ReplyAction = "http://tempuri.org/ICrystalDeliveryProcess/TaskProcessResponse")]
        void TaskProcess();

        [OperationContract(Action = "http://tempuri.org/ICrystalDeliveryProcess/ServiceRescheduleScheduleJob", ReplyAction = "http://tempuri.org/ICrystalDeliveryProcess/ServiceRescheduleScheduleJobResponse")]
        string ServiceRescheduleScheduleJob(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat);

        [OperationContract(Action = "http://tempuri.org/ICrystalDeliveryProcess/ServiceEnableDisableJob", ReplyAction = "http://tempuri.org/ICrystalDeliveryProcess/ServiceEnableDisableJobResponse")]
        void ServiceEnableDisableJob(int active, int report_id);

        [OperationContract(Action = "http://tempuri.org/ICrystalDeliveryProcess/RemoveJob", ReplyAction = "http://tempuri.org/ICrystalDeliveryProcess/RemoveJobResponse")]
        void RemoveJob(int report_id);

        [OperationContract(Action = "http://tempuri.org/ICrystalDeliveryProcess/OpenContract", ReplyAction = "http://tempuri.org/ICrystalDeliveryProcess/OpenContractResponse")]
        void OpenContract();
    }

    /// <summary>
    /// What the service pushes to a registered client. One-way, so a push made outside an
    /// operation (a job's status) does not wait for a reply the client never sends.
    /// </summary>
    public interface ICrystalDeliveryProcessCallback
    {
        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ICrystalDeliveryProcess/TaskProgress")]
        void TaskProgress(int percentDone);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ICrystalDeliveryProcess/OpenContractCallback")]
        void OpenContractCallback(string data);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ICrystalDeliveryProcess/ReportLastRun")]
        void ReportLastRun(int reportID, string datetime);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ICrystalDeliveryProcess/ReportLastStatus")]
        void ReportLastStatus(int reportID, string status, string message);
    }
}
