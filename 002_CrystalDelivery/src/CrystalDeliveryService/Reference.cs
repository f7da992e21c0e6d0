namespace CrystalDelivery.CrystalDeliveryService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICrystalDeliveryProcessCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICrystalDeliveryProcess/TaskProgress")]
        void TaskProgress(int percentDone);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICrystalDeliveryProcess/OpenContractCallback")]
        void OpenContractCallback(string data);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICrystalDeliveryProcess/ReportLastRun")]
        void ReportLastRun(int reportID, string datetime);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICrystalDeliveryProcess/ReportLastStatus")]
        void ReportLastStatus(int reportID, string status, string message);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CrystalDeliveryService.ICrystalDeliveryProcess", CallbackContract=typeof(ICrystalDeliveryProcessCallback))]
    public interface ICrystalDeliveryProcess {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/TaskProcess", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/TaskProcessResponse")]
        void TaskProcess();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/TaskProcess", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/TaskProcessResponse")]
        System.Threading.Tasks.Task TaskProcessAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/ServiceRescheduleScheduleJob", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/ServiceRescheduleScheduleJobResponse")]
        string ServiceRescheduleScheduleJob(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/ServiceRescheduleScheduleJob", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/ServiceRescheduleScheduleJobResponse")]
        System.Threading.Tasks.Task<string> ServiceRescheduleScheduleJobAsync(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/ServiceEnableDisableJob", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/ServiceEnableDisableJobResponse")]
        void ServiceEnableDisableJob(int active, int report_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/ServiceEnableDisableJob", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/ServiceEnableDisableJobResponse")]
        System.Threading.Tasks.Task ServiceEnableDisableJobAsync(int active, int report_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/RemoveJob", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/RemoveJobResponse")]
        void RemoveJob(int report_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/RemoveJob", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/RemoveJobResponse")]
        System.Threading.Tasks.Task RemoveJobAsync(int report_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/OpenContract", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/OpenContractResponse")]
        void OpenContract();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICrystalDeliveryProcess/OpenContract", ReplyAction="http://tempuri.org/ICrystalDeliveryProcess/OpenContractResponse")]
        System.Threading.Tasks.Task OpenContractAsync();
    }
}
