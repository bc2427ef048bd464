/*
 * Runs a job as three events in order, BeforeTask, Task and AfterTask, under a TaskControl created
 * for each run and exposed as TC while it lasts. A call made while already running returns false
 * without raising anything. Task is skipped when the control's Success is false after BeforeTask.
 * AfterTask runs in every case, and errors it raises are handled by Fault.Try.
 */
using System;

namespace ValroVex.Threading
{
    // TaskBase
    internal class JobTask
    {
        public bool IsRunning { get; private set; }
        /// <summary>
        /// Set only during Start, and null otherwise.
        /// </summary>
        public TaskControl TC { get; private set; }
        
        public JobTask(String name = null)
        {
            IsRunning = false;
            TC = null;
            
            Name = name;
        }

        public String Name
        {
            get { return m_name; }
            set
            {
                // Ignored while running; a null or blank value becomes "BaseTask" before
                // ToIdentifier is applied.
                if (!IsRunning) m_name = value.ValidTrimmedString("BaseTask").ToIdentifier();
            }
        }
        private String m_name;
        
        public event EventHandler<EventArgs> BeforeTask;
        public event EventHandler<EventArgs> Task;
        public event EventHandler<EventArgs> AfterTask;

        protected virtual void OnBeforeTask(Object sender, EventArgs e)
        {
            if (BeforeTask != null) BeforeTask(sender, e);
        }

        protected virtual void OnTask(Object sender, EventArgs e)
        {
            if (Task != null) Task(sender, e);
        }

        protected virtual void OnAfterTask(Object sender, EventArgs e)
        {
            if (AfterTask != null) AfterTask(sender, e);
        }
        
        // Attivazione task
        public bool Start(String status = null)
        {
            Action done = () => OnAfterTask(this, EventArgs.Empty);
            // False when already running; otherwise the run's outcome replaces it.
            bool result = !IsRunning;

            if (result)
            {
                using (var tc = new TaskControl(status))
                    try
                    {
                        TC = tc;
                        IsRunning = true;

                        OnBeforeTask(this, EventArgs.Empty);
                        // BeforeTask handlers can stop Task by setting Success to false through
                        // TC.
                        if (tc.Success) OnTask(this, EventArgs.Empty);
                    }
                    catch (Exception e)
                    {
                        // An exception marks the run as failed and is reported under the task
                        // name.
                        tc.Success = false;
                        Fault.Catch(e, Name);
                    }
                    finally
                    {
                        // The finally block resets state even after errors, so Start can be called
                        // again. TC is cleared before the TaskControl is disposed.
                        Fault.Try(done);
                        IsRunning = false;
                        result = tc.Success;
                        TC = null;
                    }
            }

            return result;
        }
    }
}
