namespace CrystalDelivery
{
  using Quartz;

  /// <summary>
  /// Every callback is empty, so attaching this listener changes nothing about how a job runs, is
  /// vetoed or finishes.
  /// </summary>
  public class Job1Listener : IJobListener
  {
      private DynamicConvert timeConvert = new DynamicConvert();

        #region Quartz.Core.IJobListener Members

      /// <summary> Gets the name.</summary>
      /// <value>The name.</value>
      public virtual string Name 
      {
        // Quartz tells job listeners apart by this name, so another listener also named "Job"
        // would clash with this one.
        get { return "Job"; }
      }

      /// <summary> Jobs the to be executed.</summary>
      /// <param name="inContext">The context.</param>
      public virtual void JobToBeExecuted(IJobExecutionContext inContext)
      {
      }

      /// <summary>Jobs the execution vetoed.</summary>
      /// <param name="inContext">The context.</param>
      public virtual void JobExecutionVetoed(IJobExecutionContext inContext)
      {
      }

      /// <summary>Jobs the was executed.</summary>
      /// <param name="inContext">The context.</param>
      /// <param name="inException">The exception.</param>
      public virtual void JobWasExecuted(
          IJobExecutionContext inContext,
          JobExecutionException inException
          )
      {
          
        
      }

      #endregion

      // Quartz 3 calls these; each runs the member of the same name above.
      System.Threading.Tasks.Task IJobListener.JobToBeExecuted(IJobExecutionContext context, System.Threading.CancellationToken cancellationToken) { JobToBeExecuted(context); return System.Threading.Tasks.Task.CompletedTask; }
      System.Threading.Tasks.Task IJobListener.JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, System.Threading.CancellationToken cancellationToken) { JobWasExecuted(context, jobException); return System.Threading.Tasks.Task.CompletedTask; }
      System.Threading.Tasks.Task IJobListener.JobExecutionVetoed(IJobExecutionContext context, System.Threading.CancellationToken cancellationToken) { JobExecutionVetoed(context); return System.Threading.Tasks.Task.CompletedTask; }
  }
}
