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
        readonly IDictionary<IJobDetail, Quartz.Collection.ISet<ITrigger>> _DicJobs = new Dictionary<IJobDetail, Quartz.Collection.ISet<ITrigger>>();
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
            IJobDetail jobdetailexe = JobBuilder.Create<WallPaperChange>()
                                       .WithIdentity("job1", "group1")
                                       .Build();

            //declare trigger
            var triggerListExe = TriggerBuilder.Create()
                 .WithIdentity("trigger1", "group1")
                 .StartNow()
                 .WithSimpleSchedule(x => x.WithIntervalInMinutes(changemin).RepeatForever())
                 .Build();

            //Assign task and trigger
            Quartz.Collection.ISet<ITrigger> setTrigerExe = new Quartz.Collection.HashSet<ITrigger>();
            setTrigerExe.Add(triggerListExe);
            // Add throws on a duplicate key, so StartJob can only be called once per AllJob
            // instance.
            _DicJobs.Add(jobdetailexe, setTrigerExe);

            //schedule jobs
            _Scheduler.ScheduleJobs(_DicJobs, true);

            //start scheduler
            _Scheduler.Start();


        }

        internal void Shutdown(bool p)
        {
            _Scheduler.Shutdown(p);
        }
    }


    class WallPaperChange : IJob
    {

        public void Execute(IJobExecutionContext context)
        {
            int values = Enum.GetNames(typeof(BrineTor.Utils.Providers)).Length;
            BrineTor.Properties.Settings seting = new BrineTor.Properties.Settings();

            Random rand = new Random();
            // Tries each provider once, in random order, until one yields at least one image; the
            // enum value at ordinal 0 is never picked: with N names, index falls in 1..N-1.
            foreach (int index in Enumerable.Range(1, values - 1).OrderBy(i => rand.Next()))
            {
                BrineTor.Utils.Providers providers = (Providers)index;

                Type getservice = typeof(BL.Providers.IProvider);
                string path = string.Empty;
                // An empty or blank setting falls back to the user's documents folder.
                if (string.IsNullOrWhiteSpace(seting.WallPapersPath))
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                else
                    path = seting.WallPapersPath;
                IList<string> pictrueline = BrineTor.Utils.Util.LoadImage((Providers)providers, path);


                if (pictrueline != null && pictrueline.Any())
                {
                    // Draws 1..Count and subtracts one below, giving every image in the list an
                    // equal chance.
                    int getrand = rand.Next(1, pictrueline.Count + 1);
                    string pic = pictrueline[getrand - 1];
                    BrineTor.Utils.Util.ChangeWallPaper(pic);
                    break;
                }
            }
        }
    }
}
