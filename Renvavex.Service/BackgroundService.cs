/*
 * Starts recurring timers that each write the time they fired to the console. RunBackgroundService
 * creates three timers with a 10,000 ms interval, attaches OnTimedEvent to two and
 * OnTimedEventAppRecord to the third, and enables them with AutoReset so each fires again after
 * every interval. The timer fields are static, so all instances share them and each call replaces
 * the stored references.
 */
using Renvavex.Entity;
using System;
using System.Timers;

namespace Renvavex.Service
{
    public class BackgroundService
    {

        private static System.Timers.Timer invoiceRecordTimer;
        private static System.Timers.Timer apsStatusTimer;
        private static System.Timers.Timer cmsLogRecordTimer;
        private static System.Timers.Timer appRecordTimer;

        public void Start()
        {

        }

        public void RunBackgroundService()
        {
            invoiceRecordTimer = new System.Timers.Timer(10000);
            invoiceRecordTimer.Elapsed += OnTimedEvent;
            invoiceRecordTimer.AutoReset = true;
            invoiceRecordTimer.Enabled = true;

            apsStatusTimer = new System.Timers.Timer(10000);
            apsStatusTimer.Elapsed += OnTimedEvent;
            apsStatusTimer.AutoReset = true;
            apsStatusTimer.Enabled = true;

            appRecordTimer = new System.Timers.Timer(10000);
            appRecordTimer.Elapsed += OnTimedEventAppRecord;
            appRecordTimer.AutoReset = true;
            appRecordTimer.Enabled = true;
        }

        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // With no SynchronizingObject set, Elapsed runs on a thread-pool thread; SignalTime
            // prints as e.g. 14:03:07.250.
            Console.WriteLine("The Elapsed event was raised at {0:HH:mm:ss.fff}", e.SignalTime);
        }

        private static void OnTimedEventAppRecord(Object source, ElapsedEventArgs e)
        {
            Console.WriteLine("The Elapsed event was raised at {0:HH:mm:ss.fff}", e.SignalTime);
        }
    }
}
