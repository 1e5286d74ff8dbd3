// Stand-in for the Quartz 2.x scheduler, which the package registry here does not serve (it starts
// at 3.x, whose API differs). It holds only what AllJob calls: each trigger fires a new instance of
// its job at start and then every interval on a timer; an exception from a job is traced and the
// schedule goes on; Shutdown stops the timers.
namespace Quartz
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;

    public interface IJob
    {
        void Execute(IJobExecutionContext context);
    }

    public interface IJobExecutionContext
    {
    }

    public interface IJobDetail
    {
    }

    public interface ITrigger
    {
    }

    public interface IScheduler
    {
        void ScheduleJobs(IDictionary<IJobDetail, Collection.ISet<ITrigger>> triggersAndJobs, bool replace);

        void Start();

        void Shutdown(bool waitForJobsToComplete);
    }

    public class JobBuilder
    {
        private readonly Type _jobType;
        private string _key;

        private JobBuilder(Type jobType)
        {
            _jobType = jobType;
            _key = jobType.FullName;
        }

        public static JobBuilder Create<T>() where T : IJob
        {
            return new JobBuilder(typeof(T));
        }

        public JobBuilder WithIdentity(string name, string group)
        {
            _key = group + "." + name;
            return this;
        }

        public IJobDetail Build()
        {
            return new JobDetail(_jobType, _key);
        }
    }

    public class TriggerBuilder
    {
        private readonly SimpleScheduleBuilder _schedule = new SimpleScheduleBuilder();

        public static TriggerBuilder Create()
        {
            return new TriggerBuilder();
        }

        /// <summary>
        /// Triggers are keyed by their job; the trigger's own name only matters to a job store.
        /// </summary>
        public TriggerBuilder WithIdentity(string name, string group)
        {
            return this;
        }

        /// <summary>
        /// Every trigger here starts at once, so this only keeps the builder chain.
        /// </summary>
        public TriggerBuilder StartNow()
        {
            return this;
        }

        public TriggerBuilder WithSimpleSchedule(Action<SimpleScheduleBuilder> action)
        {
            action(_schedule);
            return this;
        }

        public ITrigger Build()
        {
            return new SimpleTrigger(_schedule.Interval, _schedule.Repeats);
        }
    }

    public class SimpleScheduleBuilder
    {
        internal TimeSpan Interval { get; private set; }

        internal bool Repeats { get; private set; }

        public SimpleScheduleBuilder WithIntervalInMinutes(int minutes)
        {
            Interval = TimeSpan.FromMinutes(minutes);
            return this;
        }

        public SimpleScheduleBuilder RepeatForever()
        {
            Repeats = true;
            return this;
        }
    }

    internal class JobDetail : IJobDetail, IJobExecutionContext
    {
        internal JobDetail(Type jobType, string key)
        {
            JobType = jobType;
            Key = key;
        }

        internal Type JobType { get; private set; }

        internal string Key { get; private set; }
    }

    internal class SimpleTrigger : ITrigger
    {
        internal SimpleTrigger(TimeSpan interval, bool repeats)
        {
            Interval = interval;
            Repeats = repeats;
        }

        internal TimeSpan Interval { get; private set; }

        internal bool Repeats { get; private set; }
    }

    internal class StdScheduler : IScheduler
    {
        private readonly List<KeyValuePair<JobDetail, SimpleTrigger>> _schedules = new List<KeyValuePair<JobDetail, SimpleTrigger>>();
        private readonly List<Timer> _timers = new List<Timer>();

        public void ScheduleJobs(IDictionary<IJobDetail, Collection.ISet<ITrigger>> triggersAndJobs, bool replace)
        {
            foreach (var pair in triggersAndJobs)
            {
                var job = (JobDetail)pair.Key;
                if (_schedules.Exists(s => s.Key.Key == job.Key))
                {
                    if (!replace)
                    {
                        // Quartz throws its ObjectAlreadyExistsException here; this stub throws
                        // InvalidOperationException instead.
                        throw new InvalidOperationException("Job " + job.Key + " is already scheduled.");
                    }

                    _schedules.RemoveAll(s => s.Key.Key == job.Key);
                }

                foreach (var trigger in pair.Value)
                {
                    _schedules.Add(new KeyValuePair<JobDetail, SimpleTrigger>(job, (SimpleTrigger)trigger));
                }
            }
        }

        /// <summary>
        /// Only jobs scheduled before this call get a timer, and a second call adds another timer
        /// per schedule. Quartz also fires jobs scheduled after Start and ignores a repeated Start.
        /// </summary>
        public void Start()
        {
            lock (_timers)
            {
                foreach (var schedule in _schedules)
                {
                    var job = schedule.Key;
                    var trigger = schedule.Value;
                    var period = trigger.Repeats ? trigger.Interval : Timeout.InfiniteTimeSpan;
                    _timers.Add(new Timer(_ => Fire(job), null, TimeSpan.Zero, period));
                }
            }
        }

        /// <summary>
        /// The schedules are kept, so a later Start runs them again, whereas Quartz refuses to
        /// restart a scheduler after Shutdown.
        /// </summary>
        public void Shutdown(bool waitForJobsToComplete)
        {
            lock (_timers)
            {
                foreach (var timer in _timers)
                {
                    if (!waitForJobsToComplete)
                    {
                        timer.Dispose();
                        continue;
                    }

                    using (var stopped = new ManualResetEvent(false))
                    {
                        timer.Dispose(stopped);
                        stopped.WaitOne();
                    }
                }

                _timers.Clear();
            }
        }

        private static void Fire(JobDetail job)
        {
            try
            {
                ((IJob)Activator.CreateInstance(job.JobType)).Execute(job);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Job " + job.Key + " failed: " + ex);
            }
        }
    }
}

namespace Quartz.Impl
{
    public class StdSchedulerFactory
    {
        /// <summary>
        /// This returns a new scheduler on every call, unlike Quartz, which hands back the same
        /// default scheduler each time.
        /// </summary>
        public static IScheduler GetDefaultScheduler()
        {
            return new StdScheduler();
        }
    }
}

namespace Quartz.Collection
{
    using System.Collections.Generic;

    public interface ISet<T> : ICollection<T>
    {
    }

    public class HashSet<T> : System.Collections.Generic.HashSet<T>, ISet<T>
    {
    }
}
