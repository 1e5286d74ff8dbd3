/*
 * Changes the desktop wallpaper on a schedule through the Quartz default scheduler, every N
 * minutes, where N comes from settings. StartJob builds one job and a repeat-forever trigger,
 * registers them together and starts the scheduler, and Shutdown stops that same scheduler. On
 * each firing, WallPaperChange walks the providers in random order and sets a random image from
 * the first provider that returns any images.
 */
using Quartz;
using Quartz.Collection;
using Quartz.Impl;
using BrineTor.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrineTor.AllTask
{
    internal class AllJob
    {
        /// <summary>
        /// Maps each job to its set of triggers; the whole map is handed to ScheduleJobs in one
        /// call.
        /// </summary>
        readonly IDictionary<IJobDetail, Quartz.Collection.ISet<ITrigger>> _DicJobs = new Dictionary<IJobDetail, Quartz.Collection.ISet<ITrigger>>();
        /// <summary>
        /// Obtained when the object is created; StartJob and Shutdown both use this one instance.
        /// </summary>
        readonly IScheduler _Scheduler = StdSchedulerFactory.GetDefaultScheduler();
        internal void StartJob()
        {
            int changemin = 0;

            try
            {
                changemin = BrineTor.Properties.Settings.Default.wallpaperchange;
            }
            catch (Exception)
            {
                // Fallback when the setting can't be read, in minutes like the setting.
                changemin = 10;
            }

            //declare job
            IJobDetail jobDetail = JobBuilder.Create<WallPaperChange>()
                                       .WithIdentity("job1", "group1")
                                       .Build();

            //declare trigger
            var trigger = TriggerBuilder.Create()
                 .WithIdentity("trigger1", "group1")
                 .StartNow()
                 .WithSimpleSchedule(x => x.WithIntervalInMinutes(changemin).RepeatForever())
                 .Build();

            //Assign task and trigger
            Quartz.Collection.ISet<ITrigger> triggers = new Quartz.Collection.HashSet<ITrigger>();
            triggers.Add(trigger);
            // ScheduleJobs below is called with replace true, so an existing job1 or trigger1 in
            // group1 is overwritten instead of raising an error.
            _DicJobs.Add(jobDetail, triggers);

            //schedule jobs
            _Scheduler.ScheduleJobs(_DicJobs, true);

            //start scheduler
            _Scheduler.Start();


        }

        internal void Shutdown(bool waitForJobsToComplete)
        {
            // With true, this call blocks until any running wallpaper change finishes.
            _Scheduler.Shutdown(waitForJobsToComplete);
        }
    }


    class WallPaperChange : IJob
    {

        public void Execute(IJobExecutionContext context)
        {
            int providerCount = Enum.GetNames(typeof(BrineTor.Utils.Providers)).Length;
            BrineTor.Properties.Settings settings = new BrineTor.Properties.Settings();

            Random rand = new Random();
            // Tries each provider once, in random order, until one yields at least one image; the
            // enum value at ordinal 0 is never picked: with N names, index falls in 1..N-1.
            foreach (int index in Enumerable.Range(1, providerCount - 1).OrderBy(i => rand.Next()))
            {
                BrineTor.Utils.Providers provider = (Providers)index;

                string path = string.Empty;
                // A blank or whitespace path falls back to the user's Personal folder.
                if (string.IsNullOrWhiteSpace(settings.WallPapersPath))
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                else
                    path = settings.WallPapersPath;
                IList<string> pictures = BrineTor.Utils.Util.LoadImage(provider, path);


                if (pictures != null && pictures.Any())
                {
                    // rand.Next(Count) returns 0 to Count-1; for example, 3 pictures gives index
                    // 0, 1 or 2.
                    string pic = pictures[rand.Next(pictures.Count)];
                    BrineTor.Utils.Util.ChangeWallPaper(pic);
                    // The loop stops after the first change; if no provider yields images, the
                    // wallpaper stays as it is.
                    break;
                }
            }
        }
    }
}
