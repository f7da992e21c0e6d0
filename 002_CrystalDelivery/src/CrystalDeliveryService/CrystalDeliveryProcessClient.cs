namespace CrystalDelivery.CrystalDeliveryService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CrystalDeliveryProcessClient : System.ServiceModel.DuplexClientBase<CrystalDelivery.CrystalDeliveryService.ICrystalDeliveryProcess>, CrystalDelivery.CrystalDeliveryService.ICrystalDeliveryProcess {
        
        public CrystalDeliveryProcessClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public CrystalDeliveryProcessClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public CrystalDeliveryProcessClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public CrystalDeliveryProcessClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public CrystalDeliveryProcessClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public void TaskProcess() {
            base.Channel.TaskProcess();
        }
        
        public System.Threading.Tasks.Task TaskProcessAsync() {
            return base.Channel.TaskProcessAsync();
        }
        
        public string ServiceRescheduleScheduleJob(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat) {
            return base.Channel.ServiceRescheduleScheduleJob(report_id, newReportName, newReportDescription, newReportSourceFile, newReportAllowExport, newReportCronFormat);
        }
        
        public System.Threading.Tasks.Task<string> ServiceRescheduleScheduleJobAsync(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat) {
            return base.Channel.ServiceRescheduleScheduleJobAsync(report_id, newReportName, newReportDescription, newReportSourceFile, newReportAllowExport, newReportCronFormat);
        }
        
        public void ServiceEnableDisableJob(int active, int report_id) {
            base.Channel.ServiceEnableDisableJob(active, report_id);
        }
        
        public System.Threading.Tasks.Task ServiceEnableDisableJobAsync(int active, int report_id) {
            return base.Channel.ServiceEnableDisableJobAsync(active, report_id);
        }
        
        public void RemoveJob(int report_id) {
            base.Channel.RemoveJob(report_id);
        }
        
        public System.Threading.Tasks.Task RemoveJobAsync(int report_id) {
            return base.Channel.RemoveJobAsync(report_id);
        }
        
        public void OpenContract() {
            base.Channel.OpenContract();
        }
        
        public System.Threading.Tasks.Task OpenContractAsync() {
            return base.Channel.OpenContractAsync();
        }
    }
}
